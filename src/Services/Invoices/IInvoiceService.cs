/*
 * Invoice contract for listing, fetching, creating and canceling. CreateAsync and CancelAsync take
 * the acting user's id as an argument, and canceling returns the invoice as an InvoiceDto.
 */
using PotterySaas.Application.Dtos.Invoices;
namespace PotterySaas.Application.Services.Invoices;
public interface IInvoiceService
{
    Task<List<InvoiceListItemDto>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<InvoiceDto> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
    Task<InvoiceDto> CreateAsync(CreateInvoiceDto dto, Guid createdByUserId, CancellationToken cancellationToken = default);
    Task<InvoiceDto> CancelAsync(Guid id, Guid canceledByUserId, CancellationToken cancellationToken = default);
}
