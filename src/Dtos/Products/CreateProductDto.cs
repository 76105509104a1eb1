/*
 * Immutable input for creating a product, referencing each descriptive attribute by its definition
 * ID.
 */
using System;

namespace PotterySaas.Application.Dtos.Products
{
    /// <summary>
    /// Both prices are nullable, so either may be absent.
    /// </summary>
    public record CreateProductDto(
        string Name,
        Guid SizeDefinitionId,
        Guid TypeDefinitionId,
        Guid MethodDefinitionId,
        Guid MaterialDefinitionId,
        Guid CreatorDefinitionId,
        Guid PlaceDefinitionId,
        Guid StatusDefinitionId,
        decimal HeightCm,
        decimal DiagonalCm,
        decimal? BasePrice,
        decimal? FinalPrice
    );
}
