/*
 * Output record of a definition: the create fields plus its Guid identifier.
 */
namespace PotterySaas.Application.Dtos.Definitions;

public record DefinitionDto(
    Guid Id,
    string DefinitionType,
    string Name,
    decimal PriceMultiplier,
    string CodePrefix,
    int SortOrder,
    bool IsActive);
