/*
 * Copies disk content into the compression file-system types and checks that nothing is lost. A
 * disk file copied into an in-memory file reads back the same text and size. A disk folder copied
 * to a new disk folder keeps its nested subfolder and each file's text.
 */
using System.IO;
using System.Text;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Xunit;

public class CompressionFileSystemTests
{
    [Fact]
    public void DiskFileCopiedIntoMemoryFileKeepsItsContent()
    {
        // A random name under the temp folder, deleted in finally even when an assertion fails.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        File.WriteAllText(path, "package content");
        try
        {
            var memoryFile = new MemoryFile();
            new DiskFile(path).CopyTo(memoryFile, true);

            // leaveOpen true keeps the stream from OpenRead open after the reader is disposed, and
            // BOM detection is off, so the bytes are read strictly as UTF-8.
            using (var reader = new StreamReader(memoryFile.OpenRead(), Encoding.UTF8, false, 1024, true))
            {
                Assert.Equal("package content", reader.ReadToEnd());
            }
            // Size must equal the byte length on disk: 15 for this ASCII text.
            Assert.Equal(new FileInfo(path).Length, memoryFile.Size);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void DiskFolderCopyKeepsItsSubfolders()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(root, "src", "docs"));
        File.WriteAllText(Path.Combine(root, "src", "readme.txt"), "top");
        File.WriteAllText(Path.Combine(root, "src", "docs", "readme.txt"), "nested");
        try
        {
            // dst does not exist yet, so the copy must create it along with docs beneath it.
            new DiskFolder(Path.Combine(root, "src")).CopyTo(new DiskFolder(Path.Combine(root, "dst")), true);

            Assert.Equal("top", File.ReadAllText(Path.Combine(root, "dst", "readme.txt")));
            Assert.Equal("nested", File.ReadAllText(Path.Combine(root, "dst", "docs", "readme.txt")));
        }
        finally
        {
            // The recursive delete removes both src and dst, even when an assertion failed.
            Directory.Delete(root, true);
        }
    }
}
