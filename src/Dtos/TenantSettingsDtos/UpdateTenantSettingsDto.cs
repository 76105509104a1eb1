namespace PotterySaas.Application.Dtos.TenantSettingsDtos;

/// <summary>
/// DTO for updating tenant settings
/// </summary>
public record UpdateTenantSettingsDto(
    decimal? DefaultBasePrice,
    decimal PriceRoundingStep,
    string? CodePattern
);
