/*
 * Object size, last-modified time and ETag, all fixed by the constructor. The ETag is the value
 * CalculateCombinedETagAsync hashes.
 */
namespace Deployment.Storage;

public class StorageObjectMetadata
{
    public long Size { get; }
    public DateTime LastModified { get; }
    public string ETag { get; }
    public StorageObjectMetadata(long size, DateTime lastModified, string eTag)
    {
        Size = size;
        LastModified = lastModified;
        ETag = eTag;
    }
}
