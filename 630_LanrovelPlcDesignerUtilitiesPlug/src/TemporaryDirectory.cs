using System;
using System.IO;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Represents the current temporary directory.
    /// </summary>
    internal class TemporaryDirectory
    {
        /// <summary>
        /// Initializes the static members of the <see cref="TemporaryDirectory"/> class.
        /// </summary>
        static TemporaryDirectory()
        {
            // Runs on first use of the class; an IO failure here surfaces as a
            // TypeInitializationException and leaves the class unusable.
            Directory = CreateTemporaryDirectory();
        }

        /// <summary>
        /// Gets the globally available <see cref="System.IO.DirectoryInfo"/> instance of the current temporary directory.
        /// </summary>
        public static DirectoryInfo Directory { get; private set; }

        /// <summary>
        /// Creates the temporary directory.
        /// </summary>
        /// <returns>Returns the newly created temporary directory.</returns>
        private static DirectoryInfo CreateTemporaryDirectory()
        {
            string tempFolderPath = null;
            // The first non-empty variable in this order wins.
            foreach (string envVarName in new[] { "TEMP", "TMP", "TMPDIR" })
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(envVarName)))
                {
                    tempFolderPath = Environment.GetEnvironmentVariable(envVarName);
                    break;
                }
            }

            // A fixed subfolder name is used, so all instances in the same account share one
            // folder.
            if (string.IsNullOrEmpty(tempFolderPath))
                tempFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lanrovel_PlcDesigner");
            else
                tempFolderPath = Path.Combine(tempFolderPath, "Lanrovel_PlcDesigner");

            DirectoryInfo tempFolder = new DirectoryInfo(tempFolderPath);
            // An existing folder and its contents are reused, not cleared.
            if (!tempFolder.Exists)
                tempFolder.Create();

            return tempFolder;
        }

        /// <summary>
        /// Removes the temporary directory.
        /// </summary>
        public static void RemoveTemporaryDirectory()
        {
            if (Directory != null)
            {
                try
                {
                    // Deletes recursively, including anything other instances sharing the folder
                    // placed there; errors are ignored.
                    Directory.Delete(true);
                }
                catch (Exception)
                {
                    /* fail silently
                       we expect the root structure to always be deleted with success */
                }
            }
        }
    }
}
