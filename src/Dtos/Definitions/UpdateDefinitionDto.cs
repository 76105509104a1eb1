/*
 * Update input for a definition, with neither the Id nor the definition type.
 */
namespace PotterySaas.Application.Dtos.Definitions;

public record UpdateDefinitionDto(
    string Name,
    decimal PriceMultiplier,
    string CodePrefix,
    int SortOrder,
    bool IsActive);
