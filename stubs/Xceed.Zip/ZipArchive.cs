// Stand-in for the Xceed Zip library (not served by a registry): it reads the entries of a zip
// archive, decrypting them with the default password, through the served DotNetZip package.
using System.IO;
using System.Linq;
using Ionic.Zip;
using Xceed.FileSystem;

namespace Xceed.Zip
{
    /// <summary>
    /// Any key, or none, is accepted here, because the property only holds the key and nothing
    /// reads it, whereas Xceed Zip checks the key and will not work without a valid one.
    /// </summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public partial class ZipArchive
    {
        private readonly AbstractFile zipFile;

        public ZipArchive(AbstractFile zipFile)
        {
            this.zipFile = zipFile;
        }

        public string DefaultDecryptionPassword { get; set; }

        public AbstractFile GetFile(string name)
        {
            return new ZippedFile(this, name);
        }

        /// <summary>The files of the archive; recursive takes those in its folders too.</summary>
        public AbstractFile[] GetFiles(bool recursive)
        {
            using (var stream = zipFile.OpenRead())
            using (var zip = Ionic.Zip.ZipFile.Read(stream))
            {
                return zip.Entries.Where(e => !e.IsDirectory && (recursive || !e.FileName.TrimEnd('/').Contains('/')))
                          .Select(e => (AbstractFile)new ZippedFile(this, e.FileName)).ToArray();
            }
        }

        private class ZippedFile : AbstractFile
        {
            private readonly ZipArchive archive;
            private readonly string name;

            public ZippedFile(ZipArchive archive, string name)
            {
                this.archive = archive;
                this.name = name;
            }

            public override string Name => Path.GetFileName(name);

            public override bool Exists
            {
                get
                {
                    using (var stream = archive.zipFile.OpenRead())
                    using (var zip = Ionic.Zip.ZipFile.Read(stream))
                    {
                        return zip[name] != null;
                    }
                }
            }

            public override Stream OpenRead()
            {
                using (var stream = archive.zipFile.OpenRead())
                using (var zip = Ionic.Zip.ZipFile.Read(stream))
                {
                    var entry = zip[name];
                    if (entry == null)
                    {
                        throw new FileNotFoundException("The archive holds no such file.", name);
                    }

                    var content = new MemoryStream();
                    entry.ExtractWithPassword(content, archive.DefaultDecryptionPassword);
                    content.Position = 0;
                    return content;
                }
            }
        }
    }
}
