using System;
using System.IO;
using System.Linq;

using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller.Linq;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Read-only helper for Windows Installer databases, built on the WiX Deployment Tools
    /// Foundation query API.
    /// </summary>
    internal class MsiAccess
    {
        /// <summary>
        /// Gets the version of the setup
        /// </summary>
        /// <returns>The version of the windows installer package</returns>
        public static Version GetVersion(FileInfo msiFile)
        {
            // The database is opened read-only and disposed before returning, so the file is not
            // held open.
            using (QDatabase db = new QDatabase(msiFile.FullName, DatabaseOpenMode.ReadOnly))
            {
                Version newVersion;
                // A missing or unparsable ProductVersion leads to null instead of an exception.
                if (Version.TryParse(GetProperty(db, "ProductVersion"), out newVersion))
                {
                    return newVersion;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the value of a given property
        /// </summary>
        /// <param name="db">The opened installer database</param>
        /// <param name="name">The name of the property</param>
        /// <returns>The value of the property or null</returns>
        private static string GetProperty(QDatabase db, string name)
        {
            // Property names are compared with ordinal, case-sensitive equality, and the first
            // match wins.
            return db.Properties.AsEnumerable().Where(i => i.Property == name).Select(i => i.Value).FirstOrDefault();
        }
    }
}
