/*
 * Storage error raised for a key that has no stored object. It adds nothing to StorageException
 * beyond its type, which lets callers catch this case separately.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Deployment.Storage;

[Serializable]
public class StorageNoSuchKeyException : StorageException
{
    public StorageNoSuchKeyException(string? paramName, string? message, Exception? innerException = null)
        : base(paramName, message, innerException)
    {}

    [ExcludeFromCodeCoverage]
    protected StorageNoSuchKeyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {}
}
