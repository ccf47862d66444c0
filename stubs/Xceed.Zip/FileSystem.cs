// Stand-in for the Xceed file system classes the callers use (not served by a registry): a file
// that can be opened for reading, on disk or inside a zip archive.
using System.IO;

namespace Xceed.FileSystem
{
    public abstract partial class AbstractFile
    {
        public abstract bool Exists { get; }

        public abstract string Name { get; }

        public abstract Stream OpenRead();
    }

    public partial class DiskFile : AbstractFile
    {
        public DiskFile(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public override bool Exists => File.Exists(FullName);

        public override string Name => Path.GetFileName(FullName);

        public override Stream OpenRead()
        {
            return File.OpenRead(FullName);
        }
    }
}
