/*
 * Customer contract: FindByPhoneAsync may return null, and CreateAsync returns the resulting
 * customer.
 */
using PotterySaas.Application.Dtos.Customers;

namespace PotterySaas.Application.Services.Customers;

public interface ICustomerService
{
    Task<CustomerDto?> FindByPhoneAsync(string phone, CancellationToken cancellationToken = default);
    Task<CustomerDto> CreateAsync(CreateCustomerDto dto, CancellationToken cancellationToken = default);
}
