/*
 * Finds and creates customers inside the caller's tenant, and each call requires a tenant. Invoice
 * creation uses both: it looks a customer up by phone and adds one when none is found.
 */
using PotterySaas.Application.Dtos.Customers;

namespace PotterySaas.Application.Services.Customers;

public class CustomerService(AppDbContext db, ICurrentTenantService current) : ICustomerService
{
    public async Task<CustomerDto?> FindByPhoneAsync(string phone, CancellationToken cancellationToken)
    {
        var tenantId = current.RequireTenantId();
        var customer = await db.Customers.FirstOrDefaultAsync(c => c.TenantId == tenantId && c.PhoneNumber == phone);
        return customer == null ? null : ToDto(customer);
    }

    public async Task<CustomerDto> CreateAsync(CreateCustomerDto dto, CancellationToken cancellationToken)
    {
        // No phone uniqueness is checked here, and a lookup by phone returns the first matching
        // row.
        var customer = db.Customers.Add(new Customer
        {
            TenantId = current.RequireTenantId(), Name = dto.Name, PhoneNumber = dto.PhoneNumber, CreatedAt = DateTime.UtcNow
        }).Entity;
        await db.SaveChangesAsync();
        return ToDto(customer);
    }

    private static CustomerDto ToDto(Customer c) => new(c.Id, c.Name, c.PhoneNumber, c.CreatedAt);
}
