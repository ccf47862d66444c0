using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.Core;

namespace ChecksumTools {
    /// <summary>
    /// Calculates a CRC32 checksum of the canonical representation of an object.
    /// </summary>
    public static class ObjectContentChecksum {
        /// <summary>
        /// Calculates a CRC32 checksum of the canonical representation of the given object.
        /// </summary>
        /// <returns>The checksum value as Int64 data type or zero if the object is null or no writer is given.</returns>
        /// <param name="obj">Object to calculate the checksum for.</param>
        /// <param name="writer">Archive writer that shall be used to persist the object.</param>
        /// <param name="optSaveAsProfile">Profile for calculating the checksum retrieved via Save.</param>
        public static long CalculateObjectChecksum(IArchivable obj, IArchiveWriter3 writer, Profile optSaveAsProfile = null) {
            if (obj == null || writer == null) {
                return 0;
            }
            // The writer is switched to canonical output before Initialize, so the same content
            // always yields the same bytes and thus the same checksum.
            var ms = new ChunkedMemoryStream();
            writer.WriteCanonicalRepresentation = true;
            writer.Initialize(ms, Encoding.UTF8);

            if (optSaveAsProfile != null) {
                // The profile overload needs IArchivable2; an object that only implements
                // IArchivable throws an InvalidCastException here.
                writer.Save((IArchivable2)obj, optSaveAsProfile, new DummyArchiveReporter());
            } else {
                writer.Save(obj);
            }

            // Rewind the stream before reading it back, or Read returns 0 at once and the checksum
            // covers no bytes.
            ms.Seek(0, SeekOrigin.Begin);
            var crc = new Crc32();
            var buf = new byte[1024];
            int bytesRead;

            while ((bytesRead = ms.Read(buf, 0, buf.Length)) > 0) {
                crc.Update(buf, 0, bytesRead);
            }

            return crc.Value;
        }

        /// <summary>
        /// Accepts and drops every cancel, skip and warning, so a profile save reports nothing back
        /// to the caller.
        /// </summary>
        private class DummyArchiveReporter : IArchiveReporter2 {
            #region IArchiveReporter2 Members

            public void Cancel(string stMessage) {
            }

            public void ReportDataSkipped(System.Type type, string stSerializableValueName) {
            }

            #endregion

            #region IArchiveReporter Members

            public void Warn(string stMessage) {
            }

            #endregion
        }
    }
}
