/*
 * Tests how the package dictionary is written, read and given a content folder. A dictionary with
 * one manifest is written into a new temporary directory and read back with the same id and
 * version. SetContentFolder is checked on a dictionary in which only one package has file info. A
 * write whose checksum file path is taken by a directory must throw. The file tests delete their
 * random directory recursively in finally.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Xunit;

namespace Engineering.Tests
{
    public class PackageDictionaryTests
    {
        [Fact]
        public void WrittenDictionaryIsReadBackWithItsPackages()
        {
            var id = Guid.NewGuid();
            var dictionary = new PackageDictionary();
            dictionary.Add(new PackageManifest(id, new Version(2, 1)));
            var directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                var file = new FileInfo(Path.Combine(directory.FullName, "packages.xml"));
                // The directory was never created by the test, so Write has to create it.
                PackageDictionaryWriter.Write(dictionary, file);

                var read = PackageDictionaryReader.Read(file);
                Assert.Equal(1, read.Count);
                Assert.True(read.Contains(id));
                Assert.Equal(new Version(2, 1), read.GetPackage(id).Version);
            }
            finally
            {
                directory.Delete(true);
            }
        }

        [Fact]
        public void ContentFolderIsSetWhenAPackageHasNoFileInfo()
        {
            var dictionary = new PackageDictionary();
            dictionary.Add(new PackageManifest(Guid.NewGuid(), new Version(1, 0)));
            var withFile = new PackageManifest(Guid.NewGuid(), new Version(1, 0));
            // Only the second package is added with file info; the first one has none.
            var info = new PackageFileInfo { Name = "a.lpk" };
            dictionary.Add(withFile, info);

            dictionary.SetContentFolder("http://feed/");

            // The folder ends up in the file info passed with the second package, and the first
            // package, which has no file info, does not stop the call.
            Assert.Equal("http://feed/", info.ContentFolder);
        }

        [Fact]
        public void DictionaryWhoseChecksumCannotBeWrittenIsNotReportedSaved()
        {
            var directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                // A directory takes the name of the checksum file that goes next to packages.xml,
                // so that file cannot be written.
                directory.CreateSubdirectory("packages.xml.chk");
                var file = new FileInfo(Path.Combine(directory.FullName, "packages.xml"));

                // Any exception type passes the test, but the failure has to surface as an
                // exception.
                Assert.ThrowsAny<Exception>(() => PackageDictionaryWriter.Write(new PackageDictionary(), file));
            }
            finally
            {
                directory.Delete(true);
            }
        }
    }
}
