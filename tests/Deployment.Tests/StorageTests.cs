/*
 * Checks implementations of IStorage. The file system and in-memory storages are built through
 * StorageBuilder from configuration, and a ZipArchiveStorage is opened over an archive created in
 * memory. Each test writes or packs objects, then checks listing, content, metadata and the key
 * exceptions. ReadTextAsync reads one object's content as text.
 */
using System.IO.Abstractions;
using System.IO.Compression;
using System.Reactive.Linq;
using System.Text;
using Deployment.Storage;
using Deployment.Storage.FileSystem;
using Deployment.Storage.InMemory;
using Deployment.Storage.ZipArchive;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Deployment.Tests;

public class StorageTests
{
    /// <summary>
    /// A get without an ETag returns the object, so Stream is expected to be set here. The content
    /// result and the reader are both disposed after reading.
    /// </summary>
    private static async Task<string> ReadTextAsync(IStorage storage, string key)
    {
        using var content = await storage.GetObjectContentAsync(key);
        using var reader = new StreamReader(content.Stream!);
        return await reader.ReadToEndAsync();
    }

    [Fact]
    public async Task FileSystemStorage_BuiltFromConfiguration_StoresAndReadsBack()
    {
        var root = TestEnvironment.NewTempDirectory();
        // Kind is matched regardless of case ("filesystem"). DeleteOnDispose makes disposing the
        // storage remove its root, which the end of the test checks.
        var configuration = TestEnvironment.Configuration(("kind", "filesystem"), ("RootDirectory", root), ("CreateIfNotExisting", "true"), ("DeleteOnDispose", "true"));
        var storage = await new StorageBuilder(configuration, new FileSystem(), new Dictionary<string, IStorage>(), NullLogger.Instance)
            .UseFileSystem().BuildAsync();

        await storage.CreateObjectAsync("setups/a.txt", new MemoryStream(Encoding.UTF8.GetBytes("hello")));

        // A '/' in a key maps to a subfolder under the root.
        Assert.True(File.Exists(Path.Combine(root, "setups", "a.txt")));
        Assert.Equal("hello", await ReadTextAsync(storage, "setups/a.txt"));
        var metadata = await storage.GetObjectMetadataAsync("setups/a.txt");
        Assert.Equal(5, metadata.Size);
        // Giving the object's current ETag yields a result with no stream, which means unchanged;
        // the result is still disposed.
        using (var unchanged = await storage.GetObjectContentAsync("setups/a.txt", metadata.ETag))
            Assert.Null(unchanged.Stream);
        // A missing file is no-such-key, while a key that names a folder is invalid.
        await Assert.ThrowsAsync<StorageNoSuchKeyException>(() => storage.GetObjectMetadataAsync("setups/missing.txt"));
        await Assert.ThrowsAsync<StorageInvalidKeyException>(() => storage.GetObjectMetadataAsync("setups"));

        await storage.DisposeAsync();
        Assert.False(Directory.Exists(root));
    }

    [Fact]
    public async Task FileSystemStorage_RootFromVariableEndingInSeparator_KeepsWholeKeys()
    {
        var root = TestEnvironment.NewTempDirectory();
        // The root comes from an environment variable that ends in a separator. The listing must
        // still return the whole key "setups/a.txt", with no character cut from its front.
        Environment.SetEnvironmentVariable("H16_DEPLOY_ROOT", root + Path.DirectorySeparatorChar);
        var configuration = TestEnvironment.Configuration(("kind", "filesystem"), ("RootDirectory", "%H16_DEPLOY_ROOT%"), ("CreateIfNotExisting", "true"), ("DeleteOnDispose", "true"));
        var storage = await new StorageBuilder(configuration, new FileSystem(), new Dictionary<string, IStorage>(), NullLogger.Instance)
            .UseFileSystem().BuildAsync();

        await storage.CreateObjectAsync("setups/a.txt", new MemoryStream(Encoding.UTF8.GetBytes("hello")));

        Assert.Equal(new[] { "setups/a.txt" }, await storage.EnumerateObjectsAsync("setups/"));
        await storage.DisposeAsync();
    }

    [Fact]
    public async Task InMemoryStorage_EnumeratesCopiesAndDeletes()
    {
        var configuration = TestEnvironment.Configuration(("kind", "InMemory"));
        var storage = await new StorageBuilder(configuration, new FileSystem(), new Dictionary<string, IStorage>(), NullLogger.Instance)
            .UseInMemory().BuildAsync();

        await storage.CreateObjectAsync("a/one.txt", new MemoryStream(Encoding.UTF8.GetBytes("1")));
        await storage.CreateObjectAsync("b/two.txt", new MemoryStream(Encoding.UTF8.GetBytes("2")));
        // The target storage is passed explicitly; here it is the same storage.
        await storage.CopyObjectAsync("a/one.txt", storage, "a/copy.txt");

        // The "a/" prefix leaves out b/two.txt, and sorting makes the comparison independent of
        // enumeration order.
        Assert.Equal(new[] { "a/copy.txt", "a/one.txt" }, (await storage.EnumerateObjectsAsync("a/")).OrderBy(k => k));
        Assert.Equal("1", await ReadTextAsync(storage, "a/copy.txt"));

        await storage.DeleteObjectAsync("a/one.txt");
        Assert.False(await storage.ExistsObjectAsync("a/one.txt"));
        Assert.True(await storage.ExistsObjectAsync("b/two.txt"));
        // A second InMemoryStorage does not see the first one's objects, because each instance
        // holds its own.
        var other = new InMemoryStorage();
        await other.InitializeAsync();
        Assert.False(await other.ExistsObjectAsync("b/two.txt"));
    }

    [Fact]
    public async Task ZipArchiveStorage_ReadsEntriesAndRefusesWrites()
    {
        var zip = new MemoryStream();
        // leaveOpen is true so the MemoryStream stays usable after the archive is disposed, which
        // is when the archive is written out.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            using var writer = new StreamWriter(archive.CreateEntry("docs/readme.txt").Open());
            writer.Write("inside");
        }
        // Rewinds so the storage reads the archive from its start.
        zip.Position = 0;
        var storage = new ZipArchiveStorage(zip, false, new FileSystem());
        await storage.InitializeAsync();

        Assert.Equal(new[] { "docs/readme.txt" }, await storage.EnumerateObjectsAsync("docs/"));
        Assert.Equal("inside", await ReadTextAsync(storage, "docs/readme.txt"));
        // Size is the uncompressed length of "inside", which is 6.
        Assert.Equal(6, (await storage.GetObjectMetadataAsync("docs/readme.txt")).Size);
        await Assert.ThrowsAsync<StorageInvalidKeyException>(() => storage.GetObjectMetadataAsync("docs"));
        // The archive storage only reads, so creating an object throws NotSupportedException.
        await Assert.ThrowsAsync<NotSupportedException>(() => storage.CreateObjectAsync("x", new MemoryStream()));
        await storage.DisposeAsync();
    }
}
