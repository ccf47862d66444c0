using System.IO;
using System.Text;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xunit;

public class CompressionFileSystemTests
{
    [Fact]
    public void DiskFileCopiedIntoMemoryFileKeepsItsContent()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        File.WriteAllText(path, "package content");
        try
        {
            var memoryFile = new MemoryFile();
            new DiskFile(path).CopyTo(memoryFile, true);

            using (var reader = new StreamReader(memoryFile.OpenRead(), Encoding.UTF8, false, 1024, true))
            {
                Assert.Equal("package content", reader.ReadToEnd());
            }
            Assert.Equal(new FileInfo(path).Length, memoryFile.Size);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
