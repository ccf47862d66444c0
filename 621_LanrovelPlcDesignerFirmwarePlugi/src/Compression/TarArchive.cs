// The engineering suite's tar archive (namespace Lanrovel.Engineering.Compression.Tar, declared by no part): the
// files of a tar archive given as an engineering file, read through the served SharpZipLib package.
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Tar;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Lanrovel.Engineering.Compression.Tar
{
    public class TarArchive
    {
        private readonly AbstractFile tarFile;

        public TarArchive(AbstractFile tarFile)
        {
            this.tarFile = tarFile;
        }

        /// <summary>The archived files; recursive takes those in its folders too. Each file's name is its entry path.</summary>
        public AbstractFile[] GetFiles(bool recursive)
        {
            List<AbstractFile> files = new List<AbstractFile>();
            using (TarInputStream tar = new TarInputStream(tarFile.OpenRead(), Encoding.UTF8))
            {
                for (TarEntry entry = tar.GetNextEntry(); entry != null; entry = tar.GetNextEntry())
                {
                    string path = entry.Name.Replace('\\', '/').TrimStart('.', '/');
                    if (entry.IsDirectory || (!recursive && path.Contains("/")))
                    {
                        continue;
                    }

                    MemoryStream content = new MemoryStream();
                    tar.CopyEntryContents(content);
                    files.Add(new TarredFile(path, content));
                }
            }

            return files.ToArray();
        }

        private class TarredFile : StreamFile
        {
            public TarredFile(string path, Stream content)
                : base(content)
            {
                this.FilePath = path;
            }
        }
    }
}
