namespace PotterySaas.Application.Dtos.Tenants;
/// <summary>
/// DTO for updating an existing tenant
/// </summary>
public record UpdateTenantDto(
    string Name,

    string BrandName,

    string? LogoUrl,

    bool IsActive
);
