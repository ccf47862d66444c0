/*
 * Base for the storage exceptions. It records the name of the offending parameter in ParamName
 * alongside the message and inner exception, and its protected constructor supports serialization.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Deployment.Storage;

[Serializable]
public class StorageException : Exception
{
    public StorageException(string? paramName, string? message, Exception? innerException)
        : base(message, innerException)
    {
        ParamName = paramName;
    }

    [ExcludeFromCodeCoverage]
    protected StorageException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {}

    public string? ParamName { get; }
}
