/*
 * Pairs an object's metadata with an optional content stream. Dispose closes the stream and clears
 * it, so Stream reads null afterwards and a second Dispose does nothing.
 */
using System;
using System.IO;

namespace Deployment.Storage;

public sealed class StorageObjectContent : IDisposable
{
    public StorageObjectMetadata Metadata { get; }

    public Stream? Stream { get; private set; }

    public StorageObjectContent(StorageObjectMetadata metadata, Stream? stream = null)
    {
        Metadata = metadata;
        Stream = stream;
    }

    public void Dispose()
    {
        Stream?.Dispose();
        Stream = null;
    }
}
