/*
 * Tests of the local package repository built from key/value configuration. WritePackage builds
 * package archives with a manifest, read-me, tags and a 64-bit marker; PackageFolder places one
 * Tool 1.2.0 package in a new temporary folder and configures two file-system storages, one for
 * packages and one for metadata, plus one public Local repository using them. The tests enumerate
 * keys and versions, read metadata and content, check that a package without manifest is skipped
 * and an unknown version refused, and exercise PackageHandler's key parsing directly.
 */
using System.IO.Compression;
using System.Reactive.Linq;
using System.Text;
using Deployment.Repository;
using Deployment.Repository.Package;
using Deployment.Repository.Versioning;
using Deployment.Storage.FileSystem;
using Xunit;

namespace Deployment.Tests;

public class PackageRepositoryTests
{
    /// <summary>
    /// Only the package named "Tool" gets this fixed id, so tests can compare its key; every other
    /// package gets a new GUID.
    /// </summary>
    internal const string ToolId = "3f1c2a9e-5b7d-4e21-9a0c-6d8e2f4b1a70";

    /// <summary>
    /// A package file as the package manager writes it: an archive with the manifest at its root.
    /// </summary>
    internal static void WritePackage(string path, string id2, string version, string name, bool withManifest = true, string tags = "Drive;Motion; bad-tag")
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // Create mode requires that no file exists at the path yet.
        using var archive = ZipFile.Open(path, ZipArchiveMode.Create);
        void Entry(string entryName, string text)
        {
            // UTF-8 without a byte order mark, so entries hold exactly the given text.
            using var writer = new StreamWriter(archive.CreateEntry(entryName).Open(), new UTF8Encoding(false));
            writer.Write(text);
        }
        // With withManifest false the archive has every other entry but no package.manifest.
        if (withManifest)
            Entry("package.manifest", $@"<Package>
  <Strings><String Id=""name""><Neutral>{name}</Neutral><Localized Culture=""de"">{name} (de)</Localized></String></Strings>
  <General>
    <Id>{(id2 == "Tool" ? ToolId : Guid.NewGuid().ToString())}</Id><Id2>{id2}</Id2><Version>{version}</Version>
    <Name>$name</Name><Vendor>Lanrovel</Vendor><Description>Drive tools</Description><ReadMe>readme.txt</ReadMe>
  </General>
  <Components><Component><General><Id>1</Id><Name>Main</Name></General><Items><PlugIn/></Items></Component></Components>
</Package>");
        Entry("readme.txt", "Read me first.");
        Entry("Tags", tags);
        // An empty entry; its presence alone is what Is64BitCompatible is checked against.
        Entry("64BitCompatible", "");
        Entry("plugins/readme.txt", "no plug-in assemblies");
    }

    internal static (Microsoft.Extensions.Configuration.IConfiguration Configuration, string Root) PackageFolder()
    {
        var root = TestEnvironment.NewTempDirectory();
        // The package sits at packages/tool/1.2.0/Tool.package under the root.
        WritePackage(Path.Combine(root, "packages", "tool", "1.2.0", "Tool.package"), "Tool", "1.2.0", "Tool");
        var configuration = TestEnvironment.Configuration(
            ("storages:0:name", "packages"), ("storages:0:kind", "FileSystem"),
            ("storages:0:RootDirectory", Path.Combine(root, "packages")), ("storages:0:CreateIfNotExisting", "true"),
            ("storages:1:name", "metadata"), ("storages:1:kind", "FileSystem"),
            ("storages:1:RootDirectory", Path.Combine(root, "metadata")), ("storages:1:CreateIfNotExisting", "true"),
            ("Packagerepositories:0:name", "public"), ("Packagerepositories:0:kind", "Local"), ("Packagerepositories:0:isPublic", "true"),
            ("Packagerepositories:0:storage", "packages"), ("Packagerepositories:0:metadataStorage", "metadata"));
        return (configuration, root);
    }

    [Fact]
    public async Task LocalPackageRepository_FromConfiguration_ServesThePackagesOfItsFolder()
    {
        var (configuration, root) = PackageFolder();
        await using var collection = new ConfigurationBasedPackageRepositoryCollection(configuration, builder => builder.UseFileSystem(), new TestEnvironment(), null, null);
        var repository = await collection.GetRepositoryAsync("public");
        // The observable is collected into a list and awaited before counting.
        var key = Assert.Single(await repository.EnumerateKeys().ToList());
        Assert.Equal(new PackageKey { Id = Guid.Parse(ToolId), Id2 = "Tool" }, key);
        var version = Assert.Single(await repository.EnumerateVersions(key).ToList()).Version;
        Assert.Equal(new SemanticVersion("1.2.0"), version);

        // Metadata comes from the display archive that the full analysis of the package stored.
        using (var metadata = await repository.GetMetadataAsync(key, version))
        {
            var manifest = repository.PackageHandler.GetPackageManifest(metadata);
            Assert.Equal("Tool", manifest.Name.Neutral);
            Assert.Equal("Tool (de)", manifest.Name.GetLocalized(new System.Globalization.CultureInfo("de-DE")));
            Assert.True(repository.PackageHandler.Is64BitCompatible(metadata));
            Assert.Equal(new[] { "Drive", "Motion" }, repository.PackageHandler.GetTags(metadata));
            Assert.Null(repository.PackageHandler.GetCertificateInfo(metadata));
            // The read-me entry named in the manifest is opened in its neutral form.
            using var readMe = new StreamReader(repository.PackageHandler.GetReadMe(metadata)!.OpenNeutral());
            Assert.Equal("Read me first.", readMe.ReadToEnd());
        }

        using (var content = await repository.GetContentAsync(key, version))
        {
            using var package = repository.PackageHandler.OpenPackage(content);
            // The content keeps the package's file name.
            Assert.Equal("Tool.package", package.FileName);
            Assert.Equal("Main", Assert.Single(repository.PackageHandler.GetPackageManifest(content).Components).Name.Neutral);
            Assert.Null(repository.PackageHandler.GetCertificateInfo(content));
        }
        // Runs only when every assertion before it passed.
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task LocalPackageRepository_SkipsAPackageWithoutManifest_AndRefusesUnknownVersions()
    {
        var (configuration, root) = PackageFolder();
        // A second package without manifest sits beside the valid one; enumeration must still
        // yield only the Tool key.
        WritePackage(Path.Combine(root, "packages", "broken", "1.0.0", "Broken.package"), "Broken", "1.0.0", "Broken", withManifest: false);
        await using var collection = new ConfigurationBasedPackageRepositoryCollection(configuration, builder => builder.UseFileSystem(), new TestEnvironment(), null, null);
        var repository = await collection.GetRepositoryAsync("public");

        var key = Assert.Single(await repository.EnumerateKeys().ToList());
        Assert.Equal("Tool", key.Id2);
        // A key that exists but a version that does not.
        await Assert.ThrowsAsync<RepositoryNoSuchArtifactException>(() => repository.GetContentAsync(key, new SemanticVersion("9.9.9")));
        Directory.Delete(root, true);
    }

    [Fact]
    public void PackageHandler_KeysNeedAnIdOrAGlobalName()
    {
        var handler = PackageHandler.Bare;
        // A string that parses as a GUID becomes the Id; any other string becomes Id2.
        Assert.Equal(Guid.Parse(ToolId), handler.GetKeyFromConfigurationString(ToolId).Id);
        Assert.Equal("Tool", handler.GetKeyFromConfigurationString("Tool").Id2);

        var parts = new Dictionary<string, string>();
        // Key and version written into a dictionary must read back unchanged.
        handler.PutKeyIntoDictionary(new PackageKey { Id2 = "Tool" }, parts);
        handler.PutVersionIntoDictionary(new SemanticVersion("1.2.0"), parts);
        Assert.Equal("Tool", handler.GetKeyFromDictionary(parts).Id2);
        Assert.Equal(new SemanticVersion("1.2.0"), handler.GetVersionFromDictionary(parts));

        // A dictionary with no key parts, or with an "id" that is not a GUID, is refused.
        Assert.Throws<ArgumentException>(() => handler.GetKeyFromDictionary(new Dictionary<string, string>()));
        Assert.Throws<ArgumentException>(() => handler.GetKeyFromDictionary(new Dictionary<string, string> { ["id"] = "not a guid" }));
        // A key with neither an Id nor an Id2 cannot form a package id.
        Assert.Throws<ArgumentException>(() => new PackageId(new PackageKey(), new SemanticVersion("1.0.0")));
    }
}
