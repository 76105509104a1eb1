using System;

namespace PotterySaas.Application.Dtos.Products;

/// <summary>
/// DTO for product image response.
/// </summary>
public record ProductImageDto(
    Guid Id,
    string Angle,
    string S3Url,
    int SortOrder
);
