/*
 * Product contract covering filtered listing, lookup by id, create, update, delete, per-product
 * images and export. The same ProductFilterDto drives both GetAllAsync and ExportToExcelAsync, so
 * one filter can list products and export them.
 */
using PotterySaas.Application.Dtos.Products;

namespace PotterySaas.Application.Services.Products;

public interface IProductService
{
    Task<List<ProductListItemDto>> GetAllAsync(ProductFilterDto filter, CancellationToken cancellationToken = default);
    Task<ProductDto> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
    Task<ProductDto> CreateAsync(CreateProductDto dto, CancellationToken cancellationToken = default);
    Task<ProductDto> UpdateAsync(Guid id, UpdateProductDto dto, CancellationToken cancellationToken = default);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes the image content as a stream, with its angle, file name and content type; images are
    /// reached through their product's id.
    /// </summary>
    Task<ProductImageDto> AddImageAsync(Guid productId, string angle, string fileName, string contentType, Stream content, CancellationToken cancellationToken = default);
    Task DeleteImageAsync(Guid productId, Guid imageId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the whole export as a byte array, not as a stream.
    /// </summary>
    Task<byte[]> ExportToExcelAsync(ProductFilterDto filter, CancellationToken cancellationToken = default);
}
