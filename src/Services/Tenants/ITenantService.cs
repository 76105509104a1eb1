/*
 * Tenant contract to list all, create, and update by Guid id. It offers no delete, and each write
 * returns the resulting TenantDto.
 */
using PotterySaas.Application.Dtos.Tenants;
namespace PotterySaas.Application.Services.Tenants;
public interface ITenantService
{
    Task<List<TenantDto>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<TenantDto> CreateAsync(CreateTenantDto dto, CancellationToken cancellationToken = default);
    Task<TenantDto> UpdateAsync(Guid id, UpdateTenantDto dto, CancellationToken cancellationToken = default);
}
