namespace PotterySaas.Domain.Entities;

public class Invoice
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public Guid CustomerId { get; set; }
    public Customer Customer { get; set; } = null!;
    public DateTime Date { get; set; }
    public decimal TotalPrice { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? CanceledAt { get; set; }
    public Guid? CanceledByUserId { get; set; }
    public Guid CreatedByUserId { get; set; }
    public List<InvoiceItem> Items { get; set; } = [];
}
