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
            File.Delete(path);
        }
    }
}
