namespace PotterySaas.Application.Common;

public static class CurrentTenantExtensions
{
    /// <summary>
    /// Tenant-scoped services call this, so a request with no current tenant is forbidden.
    /// </summary>
    public static Guid RequireTenantId(this ICurrentTenantService tenant) =>
        tenant.TenantId ?? throw new ForbiddenException("This action needs a tenant.");
}
