namespace PotterySaas.Domain.Entities;

public class Definition
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string DefinitionType { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public decimal PriceMultiplier { get; set; }
    public string CodePrefix { get; set; } = string.Empty;
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
}
