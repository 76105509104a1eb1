namespace PotterySaas.Domain.Entities;

public class OtpCode
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public string PhoneNumber { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public bool IsUsed { get; set; }
}
