/*
 * Settings contract with get and update. Neither method takes an id, so the arguments do not
 * choose which settings apply.
 */
using PotterySaas.Application.Dtos.TenantSettingsDtos;
namespace PotterySaas.Application.Services.TenantSettingsService;
public interface ITenantSettingsService
{
    Task<TenantSettingsDto> GetAsync(CancellationToken cancellationToken = default);
    Task<TenantSettingsDto> UpdateAsync(UpdateTenantSettingsDto dto, CancellationToken cancellationToken = default);
}
