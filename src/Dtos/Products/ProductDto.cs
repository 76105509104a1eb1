/*
 * Immutable positional record carrying one product in full, pairing each linked definition's Guid
 * id with its display name.
 */
namespace PotterySaas.Application.Dtos.Products;

/// <summary>
/// Record equality compares Images by list reference, not by contents; BasePrice and FinalPrice are
/// nullable, unlike SuggestedPrice.
/// </summary>
public record ProductDto(
    Guid Id,
    string Name,
    string Code,
    Guid SizeDefinitionId,
    string SizeName,
    Guid TypeDefinitionId,
    string TypeName,
    Guid MethodDefinitionId,
    string MethodName,
    Guid MaterialDefinitionId,
    string MaterialName,
    Guid CreatorDefinitionId,
    string CreatorName,
    Guid PlaceDefinitionId,
    string PlaceName,
    Guid StatusDefinitionId,
    string StatusName,
    decimal HeightCm,
    decimal DiagonalCm,
    decimal? BasePrice,
    decimal SuggestedPrice,
    decimal? FinalPrice,
    DateTime CreatedAt,
    DateTime UpdatedAt,
    List<ProductImageDto> Images
);
