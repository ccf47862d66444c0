// Stand-in additions for the Xceed file system and zip classes that 160 (9400 oscilloscope tool)
// calls (not served by a registry): a file over a stream, the full name of a file and the
// archive's files matching name filters.
using System.IO;
using Xceed.FileSystem;

namespace Xceed.FileSystem
{
    public abstract partial class AbstractFile
    {
        /// <summary>The full name: the path of a file on disk, else the name under the root.</summary>
        public string FullName => this is DiskFile disk ? disk.FullName : "\\" + Name;
    }

    public class StreamFile : AbstractFile
    {
        private readonly Stream stream;

        public StreamFile(Stream stream)
        {
            this.stream = stream;
        }

        public override bool Exists => true;

        public override string Name => string.Empty;

        /// <summary>A new reader over the whole content each time (the callers close what they read).</summary>
        public override Stream OpenRead()
        {
            var content = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(content);
            content.Position = 0;
            return content;
        }
    }
}

namespace Xceed.Zip
{
    public partial class ZipArchive
    {
        public AbstractFile[] GetFiles(bool recursive, params object[] filters) => RootFolder.GetFiles(recursive, filters);
    }
}
