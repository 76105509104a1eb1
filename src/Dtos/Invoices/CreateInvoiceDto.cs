/*
 * Positional record holding the customer's phone and name plus the item inputs used to create an
 * invoice.
 */
namespace PotterySaas.Application.Dtos.Invoices;

public record CreateInvoiceDto(
    string CustomerPhone, 
    string CustomerName, 
    List<InvoiceItemInputDto> Items
);
