namespace PotterySaas.Domain.Entities;

public class TenantSettings
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public decimal? DefaultBasePrice { get; set; }
    public decimal PriceRoundingStep { get; set; }
    public string? CodePattern { get; set; }
}
