/*
 * Storage contract with two ways to get a PresignedUploadResult: a URL for a later upload, or an
 * immediate save of a stream. DeleteAsync takes a storage key, such as a result's StorageKey.
 */
namespace PotterySaas.Application.Common;

public interface IFileStorage
{
    Task<PresignedUploadResult> GetUploadUrlAsync(
        string tenantSlug,
        string fileName,
        string contentType,
        CancellationToken cancellationToken = default);

    Task<PresignedUploadResult> SaveAsync(
        string tenantSlug,
        string fileName,
        string contentType,
        Stream content,
        CancellationToken cancellationToken = default);

    Task DeleteAsync(string storageKey, CancellationToken cancellationToken = default);
}
