using Microsoft.EntityFrameworkCore;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Domain.Entities;
using PotterySaas.Infrastructure;

namespace PotterySaas.Application.Services.Tenants;

public class TenantService(AppDbContext db, ICurrentTenantService current) : ITenantService
{
    public async Task<List<TenantDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        RequireSuperAdmin();
        return (await db.Tenants.ToListAsync(cancellationToken)).Select(ToDto).ToList();
    }

    public async Task<TenantDto> CreateAsync(CreateTenantDto dto, CancellationToken cancellationToken = default)
    {
        RequireSuperAdmin();
        if (await db.Tenants.AnyAsync(t => t.Slug == dto.Slug, cancellationToken))
            throw new BusinessRuleException($"The slug '{dto.Slug}' is taken.");
        var tenant = new Tenant
        {
            Id = Guid.NewGuid(), Name = dto.Name, BrandName = dto.BrandName, LogoUrl = dto.LogoUrl, Slug = dto.Slug,
            CreatedAt = DateTime.UtcNow, IsActive = true
        };
        db.Tenants.Add(tenant);
        db.TenantSettings.Add(new TenantSettings { TenantId = tenant.Id, PriceRoundingStep = 1 });
        if (dto.AdminPhoneNumber != null)
            db.Users.Add(new User
            {
                TenantId = tenant.Id, PhoneNumber = dto.AdminPhoneNumber, FullName = dto.AdminFullName ?? "", Role = "Admin"
            });
        await db.SaveChangesAsync(cancellationToken);
        return ToDto(tenant);
    }

    public async Task<TenantDto> UpdateAsync(Guid id, UpdateTenantDto dto, CancellationToken cancellationToken = default)
    {
        RequireSuperAdmin();
        var tenant = await db.Tenants.FindAsync([id], cancellationToken) ?? throw new NotFoundException("Tenant not found.");
        tenant.Name = dto.Name;
        tenant.BrandName = dto.BrandName;
        tenant.IsActive = dto.IsActive;
        tenant.LogoUrl = dto.LogoUrl ?? tenant.LogoUrl;
        await db.SaveChangesAsync(cancellationToken);
        return ToDto(tenant);
    }

    private void RequireSuperAdmin()
    {
        if (!current.IsSuperAdmin) throw new ForbiddenException("Only the super admin manages tenants.");
    }

    private static TenantDto ToDto(Tenant t) => new(t.Id, t.Name, t.BrandName, t.LogoUrl, t.Slug, t.CreatedAt, t.IsActive);
}
