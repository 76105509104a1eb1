// Stand-in for the cloud file bucket: files stay on disk under Storage:Root, served at /uploads.
namespace PotterySaas.Stubs;

public class LocalFileStorage(IConfiguration config) : IFileStorage
{
    public string Root { get; } = Path.GetFullPath(config["Storage:Root"] ?? "uploads");

    public Task<PresignedUploadResult> GetUploadUrlAsync(string tenantSlug, string fileName, string contentType, CancellationToken cancellationToken = default)
    {
        var key = $"{tenantSlug}/{Guid.NewGuid()}{Path.GetExtension(fileName)}";
        return Task.FromResult(new PresignedUploadResult { UploadUrl = "/uploads/" + key, PublicUrl = "/uploads/" + key, StorageKey = key });
    }

    public async Task<PresignedUploadResult> SaveAsync(string tenantSlug, string fileName, string contentType, Stream content, CancellationToken cancellationToken = default)
    {
        var result = await GetUploadUrlAsync(tenantSlug, fileName, contentType);
        var path = Path.Combine(Root, result.StorageKey);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await using var file = File.Create(path);
        await content.CopyToAsync(file);
        return result;
    }

    public Task DeleteAsync(string storageKey, CancellationToken cancellationToken = default)
    {
        File.Delete(Path.Combine(Root, storageKey));
        return Task.CompletedTask;
    }
}
