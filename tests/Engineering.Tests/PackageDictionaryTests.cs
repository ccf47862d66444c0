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
    }
}
