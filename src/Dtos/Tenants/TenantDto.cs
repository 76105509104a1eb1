/*
 * Records carrying tenant data, one for reading a tenant and one for creating it.
 */
namespace PotterySaas.Application.Dtos.Tenants;

public record TenantDto(
    Guid Id,
    string Name,
    string BrandName,
    string LogoUrl,
    string Slug,
    DateTime CreatedAt,
    bool IsActive);

/// <summary>
/// Admin name and phone default to null, so callers may leave them out.
/// </summary>
public record CreateTenantDto(
    string Name,
    string BrandName,
    string LogoUrl,
    string Slug,
    string? AdminFullName = null,
    string? AdminPhoneNumber = null);
