/*
 * Runs the download manager against feeds built as local folders and addressed by file URI.
 * CreateFeed writes one package, rebuilds the feed's package dictionary and stores that
 * dictionary's hash in a checksum file beside it. The main test then walks the manager's calls in
 * order (hash, dictionary, package, then hash again) and checks the states it reports and the
 * events it raises. Other cases cover a package file changed after its dictionary was read, a
 * missing feed folder, and a tool hint file whose checksum is saved as taken.
 */
namespace PackageManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    /// <summary>
    /// The download manager that 375's module registers, on a package feed in a local folder
    /// reached through its file URI.
    /// </summary>
    public class DownloadManagerTests
    {
        private static DirectoryInfo CreateFeed(string name)
        {
            PackageEnvironment.Start();
            PackageEnvironment.CreatePackageFile(Path.Combine(name, "Motors"), "Motors", "Motor.xml", "<motor/>");
            var feed = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, name));
            // The dictionary must exist before its hash is computed, since the next lines read
            // packages.dictionary from the feed folder.
            SystemManager.GetService<IPackageRepository>().UpdateDictionaryFromFolder(feed);
            var hash = new HashValue();
            hash.Compute(new FileInfo(Path.Combine(feed.FullName, "packages.dictionary")));
            HashValueWriter.Write(hash, new FileInfo(Path.Combine(feed.FullName, "packages.dictionary.chk")));
            return feed;
        }

        [Fact]
        public void DownloadsTheFeedsDictionaryAndPackageAndTellsNewContentByItsHash()
        {
            var feed = CreateFeed("Feed");
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            downloadManager.ServerAddress = new Uri(feed.FullName).AbsoluteUri;
            // A file URI of an existing folder counts as connected; the missing-folder test shows
            // the opposite case.
            Assert.True(downloadManager.Connected);

            var states = new List<DownloadState>();
            // The handler is attached before the first hash download, so the recorded list starts
            // with that download's Busy state.
            downloadManager.StateChanged += (s, e) => states.Add(e.State);
            downloadManager.DownloadHash();
            Assert.Equal(DownloadState.DownloadPackage, downloadManager.State);

            PackageDictionary dictionary = null;
            // The test reads the dictionary right after this call, so it relies on the callback
            // having run before the call returns for a file feed. When success is false the
            // callback leaves null.
            downloadManager.DownloadPackageDictionaryAsync((d, groups, success) => dictionary = success ? d : null);
            PackageManifest manifest = Assert.Single(dictionary.PackageManifests);

            DownloadEventArgs completed = null;
            EventHandler<DownloadEventArgs> handler = (s, e) => completed = e;
            downloadManager.DownloadCompleted += handler;
            var target = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "Downloaded"));
            // DownloadCompleted is watched only around this call. A null Error there, together
            // with a byte-for-byte equal copy, shows the file was taken intact.
            FileInfo file = downloadManager.DownloadPackage(dictionary, manifest, target);
            downloadManager.DownloadCompleted -= handler;
            Assert.Null(completed.Error);
            Assert.True(file.Exists);
            Assert.Equal(File.ReadAllBytes(Path.Combine(feed.FullName, "Motors", file.Name)), File.ReadAllBytes(file.FullName));

            // Once the content is taken, the same server hash tells no new packages.
            downloadManager.ResetHash();
            downloadManager.DownloadHash();
            Assert.Equal(DownloadState.NoPackagesAvailable, downloadManager.State);
            // There are five states in order. The first hash download gives Busy then
            // DownloadPackage, and taking the dictionary and package adds NoPackagesAvailable. The
            // second hash download gives Busy then NoPackagesAvailable, and ResetHash adds none.
            Assert.Equal(new[] { DownloadState.Busy, DownloadState.DownloadPackage, DownloadState.NoPackagesAvailable, DownloadState.Busy, DownloadState.NoPackagesAvailable }, states.ToArray());
        }

        [Fact]
        public void APackageWhoseFileDiffersFromItsDictionaryHashFailsItsDownload()
        {
            var feed = CreateFeed("ChangedFeed");
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            downloadManager.ServerAddress = new Uri(feed.FullName).AbsoluteUri;
            PackageDictionary dictionary = null;
            // The dictionary is read before the package file changes, so it still holds the hash
            // of the unchanged file.
            downloadManager.DownloadPackageDictionaryAsync((d, groups, success) => dictionary = d);
            PackageManifest manifest = dictionary.PackageManifests.Single();
            // Appending text to the single .lpk makes its content differ from the hash the
            // dictionary recorded, and the download reports that as an IOException.
            File.AppendAllText(feed.GetFiles("*.lpk", SearchOption.AllDirectories).Single().FullName, "changed");

            DownloadEventArgs completed = null;
            EventHandler<DownloadEventArgs> handler = (s, e) => completed = e;
            downloadManager.DownloadCompleted += handler;
            downloadManager.DownloadPackage(dictionary, manifest, new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "DownloadedChanged")));
            downloadManager.DownloadCompleted -= handler;
            Assert.IsType<IOException>(completed.Error);
        }

        [Fact]
        public void AServerFolderThatIsMissingIsNotConnectedAndGivesNoDictionary()
        {
            PackageEnvironment.Start();
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            downloadManager.ServerAddress = new Uri(Path.Combine(PackageEnvironment.Root.FullName, "NoFeed")).AbsoluteUri;
            Assert.False(downloadManager.Connected);
            bool? result = null;
            downloadManager.DownloadPackageDictionaryAsync((d, groups, success) => result = success);
            // Assert.False fails on null, so the callback must actually run, and it must report
            // false.
            Assert.False(result);
        }
        [Fact]
        public void AToolHintFileWithAnotherChecksumThanTheOneTakenTellsNewTools()
        {
            PackageEnvironment.Start();
            var feed = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "ToolFeed"));
            File.WriteAllText(Path.Combine(feed.FullName, "ToolHintFile.xml"), "<LanrovelToolHints SchemaVersion=\"1\" Checksum=\"4711\"><Tool name=\"Motor Tool\" Version=\"2.0\" /></LanrovelToolHints>");
            Directory.CreateDirectory(PackageEnvironment.Repository.FullName);
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            downloadManager.ServerAddress = new Uri(feed.FullName).AbsoluteUri;

            // No checksum has been saved yet, so this hint file's checksum counts as new.
            downloadManager.DownloadToolHintFile();
            Assert.Equal(ToolsState.LibrariesAvailable, downloadManager.ToolState);
            Assert.Equal("Motor Tool", Assert.Single(SystemManager.GetService<IToolsHintManager>().ReadServerHintFile()).name);

            // Once the server's checksum is taken, the same hint file tells no new tools.
            SystemManager.GetService<IToolsHintManager>().SaveServerChecksum();
            downloadManager.DownloadToolHintFile();
            Assert.Equal(ToolsState.ToolsInstalled, downloadManager.ToolState);
        }
    }
}
