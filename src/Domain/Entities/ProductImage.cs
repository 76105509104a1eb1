namespace PotterySaas.Domain.Entities;

public class ProductImage
{
    public Guid Id { get; set; }
    public Guid ProductId { get; set; }
    public Product Product { get; set; } = null!;
    public string Angle { get; set; } = string.Empty;
    public string S3Url { get; set; } = string.Empty;
    public string StorageKey { get; set; } = string.Empty;
    public int SortOrder { get; set; }
}
