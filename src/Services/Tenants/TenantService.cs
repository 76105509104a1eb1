/*
 * Lets only the super admin list, create and update tenants, and each method checks that first.
 * Creating a tenant also adds its settings row with a rounding step of 1. When an admin phone is
 * given, it adds an Admin user too, and all of it is saved together.
 */
using PotterySaas.Application.Dtos.Tenants;

namespace PotterySaas.Application.Services.Tenants;

public class TenantService(AppDbContext db, ICurrentTenantService current) : ITenantService
{
    public async Task<List<TenantDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        RequireSuperAdmin();
        return (await db.Tenants.ToListAsync()).Select(ToDto).ToList();
    }

    public async Task<TenantDto> CreateAsync(CreateTenantDto dto, CancellationToken cancellationToken)
    {
        RequireSuperAdmin();
        // Checked here to give a readable 400; the unique index still rejects a slug taken in
        // between.
        if (await db.Tenants.AnyAsync(t => t.Slug == dto.Slug))
            throw new BusinessRuleException($"The slug '{dto.Slug}' is taken.");
        var tenant = db.Tenants.Add(new Tenant
        {
            Name = dto.Name, BrandName = dto.BrandName, LogoUrl = dto.LogoUrl, Slug = dto.Slug, CreatedAt = DateTime.UtcNow, IsActive = true
        }).Entity;
        // tenant.Id is read before saving. EF Core generates Guid keys when the entity is added,
        // so the settings row and the admin user point at it.
        db.TenantSettings.Add(new TenantSettings { TenantId = tenant.Id, PriceRoundingStep = 1 });
        if (dto.AdminPhoneNumber != null)
            db.Users.Add(new User { TenantId = tenant.Id, PhoneNumber = dto.AdminPhoneNumber, FullName = dto.AdminFullName ?? "", Role = "Admin" });
        await db.SaveChangesAsync();
        return ToDto(tenant);
    }

    public async Task<TenantDto> UpdateAsync(Guid id, UpdateTenantDto dto, CancellationToken cancellationToken)
    {
        RequireSuperAdmin();
        // A null LogoUrl keeps the current logo, and Slug cannot be changed here.
        var tenant = await db.Tenants.FindAsync(id) ?? throw new NotFoundException("Tenant not found.");
        (tenant.Name, tenant.BrandName, tenant.IsActive, tenant.LogoUrl) = (dto.Name, dto.BrandName, dto.IsActive, dto.LogoUrl ?? tenant.LogoUrl);
        await db.SaveChangesAsync();
        return ToDto(tenant);
    }

    private void RequireSuperAdmin()
    {
        if (!current.IsSuperAdmin) throw new ForbiddenException("Only the super admin manages tenants.");
    }

    private static TenantDto ToDto(Tenant t) => new(t.Id, t.Name, t.BrandName, t.LogoUrl, t.Slug, t.CreatedAt, t.IsActive);
}
