/*
 * Computes a CRC-32 over the canonical serialized form of an archivable object. The object is
 * saved through the caller's writer into an in-memory UTF-8 stream, which is then rewound and
 * hashed in 1024-byte blocks.
 */
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Text;

namespace ChecksumTools
{
    internal static class ObjectContentChecksum
    {
        internal static long CalculateObjectChecksum(IArchivable obj, IArchiveWriter3 writer,
           Profile optSaveAsProfile = null)
        {
            // A null object or a null writer yields 0.
            if (obj == null || writer == null)
            {
                return 0;
            }

            ChunkedMemoryStream outStream = new ChunkedMemoryStream();

            // This flag is set before Initialize binds the writer to the stream, and it stays set
            // on the caller's writer after the call returns.
            writer.WriteCanonicalRepresentation = true;
            writer.Initialize(outStream, Encoding.UTF8);

            if (optSaveAsProfile != null)
            {
                writer.Save(obj as IArchivable2, optSaveAsProfile, new DummyArchiveReporter());
            }
            else
            {
                writer.Save(obj);
            }

            // Saving leaves the position at the end; without rewinding, Read would return 0 and no
            // data would be hashed.
            outStream.Seek(0, System.IO.SeekOrigin.Begin);
            Crc32 hashProvider = new Crc32();

            byte[] buffer = new byte[1024];
            int bytesRead;

            while ((bytesRead = outStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                hashProvider.Update(buffer, 0, bytesRead);
            }

            return hashProvider.Value;
        }

        /// <summary>
        /// Discards cancel messages, skipped-data reports and warnings raised while saving with a
        /// profile.
        /// </summary>
        class DummyArchiveReporter : IArchiveReporter2
        {
            #region IArchiveReporter Member

            public void Cancel(string stMessage)
            {
            }

            public void ReportDataSkipped(Type type, string stSerializableValueName)
            {
            }

            public void Warn(string stMessage)
            {
            }
            #endregion
        }//class

    }
}
