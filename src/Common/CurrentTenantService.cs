/*
 * Keeps the tenant and user identity in properties that change only through SetTenant and SetUser,
 * each of which overwrites both of its values, nulls included.
 */
namespace PotterySaas.Application.Common;

public class CurrentTenantService : ICurrentTenantService
{
    public Guid? TenantId   { get; private set; }
    public string? TenantSlug { get; private set; }
    public Guid? UserId     { get; private set; }
    public string? Role     { get; private set; }

    /// <summary>
    /// The match ignores case, so "superadmin" also counts, and a null Role yields false.
    /// </summary>
    public bool IsSuperAdmin =>
        string.Equals(Role, "SuperAdmin", StringComparison.OrdinalIgnoreCase);

    public void SetTenant(Guid? tenantId, string? tenantSlug)
    {
        TenantId   = tenantId;
        TenantSlug = tenantSlug;
    }

    public void SetUser(Guid? userId, string? role)
    {
        UserId = userId;
        Role   = role;
    }
}
