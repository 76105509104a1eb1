/*
 * Reads and replaces the caller's tenant pricing and code settings. Both methods go through
 * Settings(), which needs a tenant and expects the one row that tenant creation adds; FirstAsync
 * throws if that row is missing.
 */
using PotterySaas.Application.Dtos.TenantSettingsDtos;

namespace PotterySaas.Application.Services.TenantSettingsService;

public class TenantSettingsService(AppDbContext db, ICurrentTenantService current) : ITenantSettingsService
{
    public async Task<TenantSettingsDto> GetAsync(CancellationToken cancellationToken)
    {
        var s = await Settings();
        return new(s.DefaultBasePrice, s.PriceRoundingStep, s.CodePattern);
    }

    public async Task<TenantSettingsDto> UpdateAsync(UpdateTenantSettingsDto dto, CancellationToken cancellationToken)
    {
        var s = await Settings();
        (s.DefaultBasePrice, s.PriceRoundingStep, s.CodePattern) = (dto.DefaultBasePrice, dto.PriceRoundingStep, dto.CodePattern);
        await db.SaveChangesAsync();
        // Rereads after saving so the reply matches GetAsync.
        return await GetAsync(cancellationToken);
    }

    private Task<TenantSettings> Settings()
    {
        var tenantId = current.RequireTenantId();
        return db.TenantSettings.FirstAsync(s => s.TenantId == tenantId);
    }
}
