/*
 * Builds an S3 storage through StorageBuilder against a LoopbackS3Server and checks that it
 * behaves like the other storages. Objects written to it can be listed, sized, read back and given
 * a download link, and bad keys raise the storage exceptions. Each test starts its own server and
 * disposes it when the test ends.
 */
using System.IO.Abstractions;
using System.Text;
using Deployment.Storage;
using Deployment.Storage.S3;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Deployment.Tests;

public class S3StorageTests
{
    /// <summary>
    /// The configuration is flat and keyed straight at the storage's settings. Kind "S3" selects
    /// the provider that UseS3 adds, and ServiceUrl points the client at the loopback server rather
    /// than at a regional endpoint.
    /// </summary>
    private static Task<IStorage> BuildStorageAsync(LoopbackS3Server server)
    {
        var configuration = TestEnvironment.Configuration(("kind", "S3"), ("Bucket", "deploy"), ("Region", "eu-central-1"),
            ("AccessKey", "test"), ("SecretKey", "test"), ("ServiceUrl", server.ServiceUrl));
        return new StorageBuilder(configuration, new FileSystem(), new Dictionary<string, IStorage>(), NullLogger.Instance)
            .UseS3().BuildAsync();
    }

    [Fact]
    public async Task S3Storage_OnLoopbackEndpoint_StoresListsAndReadsBack()
    {
        using var server = new LoopbackS3Server();
        var storage = await BuildStorageAsync(server);

        await storage.CreateObjectAsync("packages/a.package", new MemoryStream(Encoding.UTF8.GetBytes("content")));

        // Enumerating "packages/" returns whole keys, not names relative to the prefix.
        Assert.Equal(new[] { "packages/a.package" }, await storage.EnumerateObjectsAsync("packages/"));
        // Size is the byte count of the UTF-8 text "content", which is 7.
        Assert.Equal(7, (await storage.GetObjectMetadataAsync("packages/a.package")).Size);
        using (var content = await storage.GetObjectContentAsync("packages/a.package"))
            Assert.Equal("content", new StreamReader(content.Stream!).ReadToEnd());
        // "packages" is only a prefix and has no object of its own, so it counts as an invalid
        // key, not a missing one.
        await Assert.ThrowsAsync<StorageInvalidKeyException>(() => storage.GetObjectMetadataAsync("packages"));
        // The link uses path-style addressing on the loopback host: the bucket comes first in the
        // path, then the key.
        var link = (await storage.GetDirectDownloadUriAsync("packages/a.package"))!;
        Assert.Equal(("127.0.0.1", "/deploy/packages/a.package"), (link.Host, link.AbsolutePath));
    }

    [Fact]
    public async Task S3Storage_KeyThatPrefixesAnotherKey_IsAFileAndAMissingKeyWithETagIsNoSuchKey()
    {
        using var server = new LoopbackS3Server();
        var storage = await BuildStorageAsync(server);
        await storage.CreateObjectAsync("packages/a.package", new MemoryStream(Encoding.UTF8.GetBytes("content")));

        // "packages/a" is a string prefix of "packages/a.package" but not a folder of it, so it
        // must still be stored and read as an object of its own.
        await storage.CreateObjectAsync("packages/a", new MemoryStream(Encoding.UTF8.GetBytes("x")));

        Assert.Equal(1, (await storage.GetObjectMetadataAsync("packages/a")).Size);
        // An ETag does not turn a missing key into a not-modified answer; the storage still throws
        // no-such-key.
        await Assert.ThrowsAsync<StorageNoSuchKeyException>(() => storage.GetObjectContentAsync("packages/missing", "FS-1 DT-20200102 030405"));
    }
}
