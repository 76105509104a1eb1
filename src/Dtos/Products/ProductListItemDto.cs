/*
 * Slimmer immutable record for product lists, naming definitions without their ids and omitting
 * dimensions, images and UpdatedAt.
 */
namespace PotterySaas.Application.Dtos.Products;

public record ProductListItemDto(
    Guid Id,
    string Name,
    string Code,
    string SizeName,
    string TypeName,
    string CreatorName,
    string PlaceName,
    string StatusName,
    decimal? BasePrice,
    decimal SuggestedPrice,
    decimal? FinalPrice,
    DateTime CreatedAt
);
