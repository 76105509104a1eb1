namespace PotterySaas.Application.Dtos.TenantSettingsDtos;
/// <summary>
/// DTO for tenant settings
/// </summary>
public record TenantSettingsDto(
    decimal? DefaultBasePrice,
    decimal PriceRoundingStep,
    string? CodePattern
);
