/*
 * Contract for reading and setting tenant and user context. RequireTenantId is a default method,
 * callable only through this interface type, and throws ForbiddenException when TenantId is null.
 */
namespace PotterySaas.Application.Common;

public interface ICurrentTenantService
{
    Guid?  TenantId      { get; }
    string? TenantSlug   { get; }
    bool   IsSuperAdmin  { get; }
    Guid?  UserId        { get; }
    string? Role         { get; }
    void   SetTenant(Guid? tenantId, string? tenantSlug);
    void   SetUser(Guid? userId, string? role);
    Guid   RequireTenantId() => TenantId ?? throw new ForbiddenException("This action needs a tenant.");
}
