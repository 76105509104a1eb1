/*
 * Three strings of an upload result, each defaulting to empty so that none starts out null.
 */
namespace PotterySaas.Application.Common;

public class PresignedUploadResult
{
    public string UploadUrl  { get; set; } = string.Empty;
    public string PublicUrl  { get; set; } = string.Empty;
    public string StorageKey { get; set; } = string.Empty;
}
