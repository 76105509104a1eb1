using Microsoft.EntityFrameworkCore;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.TenantSettingsDtos;
using PotterySaas.Infrastructure;

namespace PotterySaas.Application.Services.TenantSettingsService;

public class TenantSettingsService(AppDbContext db, ICurrentTenantService current) : ITenantSettingsService
{
    public async Task<TenantSettingsDto> GetAsync(CancellationToken cancellationToken = default)
    {
        var s = await Settings(cancellationToken);
        return new TenantSettingsDto(s.DefaultBasePrice, s.PriceRoundingStep, s.CodePattern);
    }

    public async Task<TenantSettingsDto> UpdateAsync(UpdateTenantSettingsDto dto, CancellationToken cancellationToken = default)
    {
        var s = await Settings(cancellationToken);
        s.DefaultBasePrice = dto.DefaultBasePrice;
        s.PriceRoundingStep = dto.PriceRoundingStep;
        s.CodePattern = dto.CodePattern;
        await db.SaveChangesAsync(cancellationToken);
        return await GetAsync(cancellationToken);
    }

    private Task<Domain.Entities.TenantSettings> Settings(CancellationToken cancellationToken)
    {
        var tenantId = current.RequireTenantId();
        return db.TenantSettings.FirstAsync(s => s.TenantId == tenantId, cancellationToken);
    }
}
