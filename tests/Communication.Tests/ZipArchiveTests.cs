/*
 * Two round trips through ZipArchive. The first builds an archive in a MemoryFile, writes one
 * entry, copies the archive bytes to a temporary file and reads the entry back through a second
 * archive opened by path. The second zips a text file with a password through QuickZip and
 * QuickZipFastZip, checks with SharpZipLib that each entry uses 256-bit AES, and reads it back
 * with the same password. Each test removes its temporary files in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.Zip;
using Xunit;

public class ZipArchiveTests
{
    [Fact]
    public void FileWrittenIntoInMemoryZipReadsBackFromTheSavedArchive()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
        // "module data " is 12 characters, so the content is 2400 bytes of repeated text that
        // Normal compression can shrink.
        byte[] content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("module data ", 200)));
        try
        {
            var memoryFile = new MemoryFile();
            var archive = new ZipArchive(memoryFile) { DefaultCompressionLevel = CompressionLevel.Normal };
            AbstractFile file = archive.CreateFolder("modules").CreateFile("a.bin");
            using (Stream s = file.CreateWrite())
            {
                s.Write(content, 0, content.Length);
            }
            Assert.True(file.Exists);
            Assert.Single(archive.GetFiles(true, "*.bin"));
            // The in-memory bytes are copied to disk before the archive is disposed, and the
            // second archive reads from that file alone.
            memoryFile.CopyTo(path);
            archive.Dispose();

            using (var saved = new ZipArchive(path))
            using (var ms = new MemoryStream())
            {
                using (Stream read = saved.GetFile("modules/a.bin").OpenRead())
                {
                    read.CopyTo(ms);
                }
                Assert.Equal(content, ms.ToArray());
            }
        }
        finally
        {
            // File.Delete does not throw when the file is missing, so cleanup also works if the
            // test fails before CopyTo.
            File.Delete(path);
        }
    }

    [Fact]
    public void ArchivesZippedWithAPasswordAreAesEncryptedAndReadBackWithIt()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        try
        {
            string source = Path.Combine(folder, "a.txt");
            File.WriteAllText(source, "module data");
            string quick = Path.Combine(folder, "quick.zip"), fast = Path.Combine(folder, "fast.zip");
            QuickZip.Zip(quick, "secret", true, true, false, source);
            QuickZipFastZip.Zip(fast, "secret", true, true, false, source);

            foreach (string path in new[] { quick, fast })
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(path))
                {
                    // SharpZipLib reports the key size in bits; 256 means AES-256, not the older
                    // ZipCrypto scheme.
                    Assert.Equal(256, zip.GetEntry("a.txt").AESKeySize);
                }
                using (var archive = new ZipArchive(path) { DefaultDecryptionPassword = "secret" })
                using (var reader = new StreamReader(archive.GetFile("a.txt").OpenRead()))
                {
                    Assert.Equal("module data", reader.ReadToEnd());
                }
            }
        }
        finally
        {
            // The recursive delete removes the source text and both archives.
            Directory.Delete(folder, true);
        }
    }
}
