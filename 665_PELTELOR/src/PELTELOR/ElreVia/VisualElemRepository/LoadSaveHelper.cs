// Written from its callers in this part (no part holds it): the repository keeps its persistent data (element and
// input information, profile information, persistent texts) as the host's binary archives in streams.
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Saves an archivable object into a stream and loads it back, through the host's binary archive writer and reader.
    /// </summary>
    internal static class LoadSaveHelper
    {
        internal static void SaveObject(IArchivable obj, Stream stream)
        {
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
            writer.Initialize(stream, Encoding.UTF8);
            writer.Save(obj);
        }

        internal static IArchivable LoadObject(Stream stream)
        {
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            reader.Initialize(stream);
            return reader.Load();
        }
    }
}
