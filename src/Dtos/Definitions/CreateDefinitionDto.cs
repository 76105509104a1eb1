/*
 * Input for creating a definition, including its type, which the update record omits.
 */
namespace PotterySaas.Application.Dtos.Definitions;

public record CreateDefinitionDto(
    string DefinitionType,
    string Name,
    decimal PriceMultiplier,
    string CodePrefix,
    int SortOrder,
    bool IsActive);
