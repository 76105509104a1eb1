namespace PotterySaas.Domain.Entities;

public class Product
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    public int SequenceNumber { get; set; }
    public Guid SizeDefinitionId { get; set; }
    public Definition SizeDefinition { get; set; } = null!;
    public Guid TypeDefinitionId { get; set; }
    public Definition TypeDefinition { get; set; } = null!;
    public Guid MethodDefinitionId { get; set; }
    public Definition MethodDefinition { get; set; } = null!;
    public Guid MaterialDefinitionId { get; set; }
    public Definition MaterialDefinition { get; set; } = null!;
    public Guid CreatorDefinitionId { get; set; }
    public Definition CreatorDefinition { get; set; } = null!;
    public Guid PlaceDefinitionId { get; set; }
    public Definition PlaceDefinition { get; set; } = null!;
    public Guid StatusDefinitionId { get; set; }
    public Definition StatusDefinition { get; set; } = null!;
    public decimal HeightCm { get; set; }
    public decimal DiagonalCm { get; set; }
    public decimal? BasePrice { get; set; }
    public decimal SuggestedPrice { get; set; }
    public decimal? FinalPrice { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public List<ProductImage> Images { get; set; } = [];
}
