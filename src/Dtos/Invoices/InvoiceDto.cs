/*
 * Read-side invoice records: a full invoice that nests its item lines, one item line with product
 * details and price, and a compact list row carrying an item count.
 */
namespace PotterySaas.Application.Dtos.Invoices;

public record InvoiceItemDto(
    Guid Id, 
    Guid ProductId, 
    string ProductName, 
    string ProductCode, 
    decimal Price
);

/// <summary>
/// CanceledAt and CanceledByUserId are nullable, unlike CreatedByUserId, so an invoice can be
/// represented without any cancel data.
/// </summary>
public record InvoiceDto(
    Guid Id, 
    Guid CustomerId, 
    string CustomerName, 
    string CustomerPhone, 
    DateTime Date, 
    decimal TotalPrice, 
    string Status, 
    DateTime? CanceledAt, 
    Guid? CanceledByUserId, 
    Guid CreatedByUserId,
    List<InvoiceItemDto> Items
);

public record InvoiceListItemDto(
    Guid Id, 
    string CustomerName, 
    string CustomerPhone, 
    DateTime Date, 
    decimal TotalPrice, 
    string Status, 
    int ItemCount
);
