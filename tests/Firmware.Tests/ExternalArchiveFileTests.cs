/*
 * Writes a one-entry .tar.gz to a temporary file, then checks that an ExternalArchiveFile pointing
 * at it by archive path, folder and name gives the entry's bytes and its display name. It also
 * checks that the same file gives null once its name matches no entry in the archive.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Xunit;

namespace Firmware.Tests
{
    public class ExternalArchiveFileTests
    {
        // A firmware package entry is read out of its .tar.gz archive by folder and name; an entry
        // the archive does not hold gives no stream.
        [Fact]
        public void EntryOfTheFirmwareFolderIsReadFromTheArchive()
        {
            var archivePath = Path.Combine(Path.GetTempPath(), "FirmwareTests-" + Path.GetRandomFileName() + ".tar.gz");
            var content = Encoding.ASCII.GetBytes("firmware image");
            using (var tar = new TarOutputStream(new GZipOutputStream(File.Create(archivePath)), Encoding.UTF8))
            {
                var entry = TarEntry.CreateTarEntry("Firmware/image.bin");
                // A tar header records the entry size ahead of the data, so the size is set before
                // PutNextEntry and must match the bytes written.
                entry.Size = content.Length;
                tar.PutNextEntry(entry);
                tar.Write(content, 0, content.Length);
                tar.CloseEntry();
            }

            try
            {
                // The folder is given with backslashes while the tar entry uses a forward slash,
                // and the lookup still finds the entry.
                var file = new ExternalArchiveFile { TarGzArchive = archivePath, ArchiveFilePath = "\\" + ExternalArchiveFile.FirmwareFolder + "\\", ArchiveFileName = "image.bin" };
                Assert.Equal(Path.Combine("Firmware", "image.bin"), file.GetDisplayName);
                using (var stream = file.MemoryDataStream)
                using (var reader = new StreamReader(stream))
                {
                    Assert.Equal("firmware image", reader.ReadToEnd());
                }

                file.ArchiveFileName = "missing.bin";
                Assert.Null(file.MemoryDataStream);
            }
            finally
            {
                // The temporary archive is removed in finally, so it goes away even when an
                // assertion fails.
                File.Delete(archivePath);
            }
        }
    }
}
