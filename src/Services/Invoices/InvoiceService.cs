/*
 * Issues, lists and cancels invoices for the caller's tenant. Every read goes through Invoices(),
 * which filters by tenant, so another tenant's invoice looks not found. Creation checks the
 * products, then finds or creates the customer by phone. It stores the items with their given
 * prices and a summed total, then rereads the invoice through GetByIdAsync, so create and cancel
 * return the same shape as a lookup.
 */
using PotterySaas.Application.Dtos.Invoices;
using PotterySaas.Application.Services.Customers;

namespace PotterySaas.Application.Services.Invoices;

public class InvoiceService(AppDbContext db, ICurrentTenantService current, ICustomerService customers) : IInvoiceService
{
    public async Task<List<InvoiceListItemDto>> GetAllAsync(CancellationToken cancellationToken) =>
        await Invoices().OrderByDescending(i => i.Date).Select(i => new InvoiceListItemDto(i.Id, i.Customer.Name,
            i.Customer.PhoneNumber, i.Date, i.TotalPrice, i.Status, i.Items.Count)).ToListAsync();

    public async Task<InvoiceDto> GetByIdAsync(Guid id, CancellationToken cancellationToken) =>
        await Invoices().Where(i => i.Id == id).Select(i => new InvoiceDto(i.Id, i.CustomerId, i.Customer.Name,
            i.Customer.PhoneNumber, i.Date, i.TotalPrice, i.Status, i.CanceledAt, i.CanceledByUserId, i.CreatedByUserId,
            i.Items.Select(x => new InvoiceItemDto(x.Id, x.ProductId, x.Product.Name, x.Product.Code, x.Price)).ToList()))
            .FirstOrDefaultAsync() ?? throw new NotFoundException("Invoice not found.");

    public async Task<InvoiceDto> CreateAsync(CreateInvoiceDto dto, Guid createdByUserId, CancellationToken cancellationToken)
    {
        var tenantId = current.RequireTenantId();
        if (dto.Items is not { Count: > 0 }) throw new BusinessRuleException("An invoice needs at least one item.");
        // Ids are deduplicated before counting, so ids {A, A, B} give 2 distinct ids and need 2
        // matching rows. Fewer matches means an id is missing or belongs to another tenant.
        var productIds = dto.Items.Select(i => i.ProductId).Distinct().ToList();
        if (await db.Products.CountAsync(p => p.TenantId == tenantId && productIds.Contains(p.Id)) != productIds.Count)
            throw new NotFoundException("Product not found.");
        // The name from the request is used only when the phone is new; an existing customer keeps
        // its stored name.
        var customer = await customers.FindByPhoneAsync(dto.CustomerPhone)
            ?? await customers.CreateAsync(new(dto.CustomerName, dto.CustomerPhone));
        var invoice = db.Invoices.Add(new Invoice
        {
            TenantId = tenantId, CustomerId = customer.Id, Date = DateTime.UtcNow, Status = "Issued",
            TotalPrice = dto.Items.Sum(i => i.Price), CreatedByUserId = createdByUserId,
            Items = dto.Items.Select(i => new InvoiceItem { ProductId = i.ProductId, Price = i.Price }).ToList()
        }).Entity;
        await db.SaveChangesAsync();
        return await GetByIdAsync(invoice.Id, cancellationToken);
    }

    public async Task<InvoiceDto> CancelAsync(Guid id, Guid canceledByUserId, CancellationToken cancellationToken)
    {
        var invoice = await Invoices().FirstOrDefaultAsync(i => i.Id == id)
            ?? throw new NotFoundException("Invoice not found.");
        // A second cancel is refused. Only the status and cancel fields change; items and products
        // are left as they are.
        if (invoice.Status == "Canceled") throw new BusinessRuleException("The invoice is already canceled.");
        (invoice.Status, invoice.CanceledAt, invoice.CanceledByUserId) = ("Canceled", DateTime.UtcNow, canceledByUserId);
        await db.SaveChangesAsync();
        return await GetByIdAsync(id, cancellationToken);
    }

    private IQueryable<Invoice> Invoices()
    {
        var tenantId = current.RequireTenantId();
        return db.Invoices.Where(i => i.TenantId == tenantId);
    }
}
