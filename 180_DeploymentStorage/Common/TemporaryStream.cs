using System.IO.Abstractions;

namespace Deployment.Common;

/// <summary>
/// Read/write stream for content of unknown size: it stays in memory up to a threshold and moves
/// to a temporary file of the given file system once it grows past it.
/// </summary>
public sealed class TemporaryStream : Stream, IAsyncDisposable
{
    private const long DefaultMemoryThreshold = 1024 * 1024;

    private readonly IFileSystem _fileSystem;
    private readonly long _memoryThreshold;
    private readonly bool _deleteOnDispose;
    private Stream _inner = new MemoryStream();
    private string? _path;

    public TemporaryStream(IFileSystem fileSystem)
        : this(fileSystem, DefaultMemoryThreshold, true)
    {
    }

    public TemporaryStream(IFileSystem fileSystem, long memoryThreshold, bool deleteOnDispose)
    {
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        _memoryThreshold = memoryThreshold;
        _deleteOnDispose = deleteOnDispose;
    }

    /// <summary>
    /// A stream that holds the given content, positioned at its start.
    /// </summary>
    public TemporaryStream(byte[]? content, IFileSystem fileSystem)
        : this(fileSystem)
    {
        if (content != null)
            Write(content, 0, content.Length);
        Position = 0;
    }

    public override bool CanRead => true;
    public override bool CanSeek => true;
    public override bool CanWrite => true;
    public override long Length => _inner.Length;

    public override long Position
    {
        get => _inner.Position;
        set => _inner.Position = value;
    }

    public override void Flush() => _inner.Flush();
    public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
    public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);

    public override void SetLength(long value)
    {
        SpillIfNeeded(value);
        _inner.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        SpillIfNeeded(_inner.Position + count);
        _inner.Write(buffer, offset, count);
    }

    /// <summary>
    /// The whole content, whatever the position.
    /// </summary>
    public byte[] ToArray()
    {
        if (_inner is MemoryStream memoryStream)
            return memoryStream.ToArray();
        _inner.Flush();
        return _fileSystem.File.ReadAllBytes(_path!);
    }

    /// <summary>
    /// A new read-only stream over the current content, with its own position; several can be
    /// open at once.
    /// </summary>
    public Stream CreateMultipleReadStream()
    {
        if (_inner is MemoryStream memoryStream)
            return new MemoryStream(memoryStream.GetBuffer(), 0, (int)memoryStream.Length, false);
        _inner.Flush();
        return _fileSystem.File.Open(_path!, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
    }

    private void SpillIfNeeded(long newLength)
    {
        if (_path != null || newLength <= _memoryThreshold)
            return;
        _path = _fileSystem.Path.GetTempFileName();
        var fileStream = _fileSystem.File.Open(_path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
        var position = _inner.Position;
        _inner.Position = 0;
        _inner.CopyTo(fileStream);
        fileStream.Position = position;
        _inner.Dispose();
        _inner = fileStream;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _inner.Dispose();
            if (_path != null && _deleteOnDispose)
                _fileSystem.File.Delete(_path);
        }
        base.Dispose(disposing);
    }

    public ValueTask DisposeAsync()
    {
        Dispose();
        return default;
    }
}
