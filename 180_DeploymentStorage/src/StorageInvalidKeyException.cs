/*
 * Storage error raised for a key that is not acceptable. It adds nothing to StorageException
 * beyond its type, which lets callers catch this case on its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Deployment.Storage;

[Serializable]
public class StorageInvalidKeyException : StorageException
{
    public StorageInvalidKeyException(string? paramName, string? message, Exception? innerException = null)
        : base(paramName, message, innerException)
    {}

    [ExcludeFromCodeCoverage]
    protected StorageInvalidKeyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {}
}
