/*
 * Input for updating a product, with the same fields as the creation input.
 */
using System;

namespace PotterySaas.Application.Dtos.Products
{
    /// <summary>
    /// Prices are nullable here too, so an update may leave them unset.
    /// </summary>
    public record UpdateProductDto(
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
