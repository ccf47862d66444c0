/*
 * Pairs a file path, relative to the installation directory, with its checksum, and gives it value
 * equality so entries scanned from disk can be matched against entries read from the verification
 * list.
 */
using System;
using System.Globalization;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.InstallationVerification.Properties;

namespace Lanrovel.Safety.InstallationVerification
{
    class InstallationFile
    {
        public InstallationFile(string filename, Checksum checksum)
        {
            FileName = filename;
            Checksum = checksum;
        }

        public string FileName { get; private set; }

        public Checksum Checksum { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", FileName, Checksum);
        }

        public override bool Equals(object obj)
        {
            var item = obj as InstallationFile;
            if (item == null)
            {
                return false;
            }
            // Equality and the hash both combine name and checksum; the name comparison is ordinal
            // and case-sensitive.
            return FileName.Equals(item.FileName) && Checksum.Equals(item.Checksum);
        }

        public override int GetHashCode()
        {
            return FileName.GetHashCode() + Checksum.GetHashCode();
        }
    }
}
