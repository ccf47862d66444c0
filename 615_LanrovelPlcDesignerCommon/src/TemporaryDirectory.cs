using System;
using System.IO;
using System.Linq;

namespace Lanrovel.PlcDesigner.Common
{
    /// <summary>
        /// The code searches for a temporary directory represented by an environment variable. 
        /// In case there is none within this process environment block, the LocalApplicationData folder is used and
        /// a subdirectory is created with the name "Lanrovel_PlcDesigner" .
        /// The name and the path of the diretory can be taken from <see cref="Directory"/>
        /// </summary>
    public static class TemporaryDirectory
    {
        #region static public fields and properties

        /// <summary>
        /// Reference to a DirectoryInfo object which represents the temporary directory.
        /// </summary>
        public static DirectoryInfo Directory { get; private set; }

        #endregion


        #region static constructor

        /// <summary>
        /// Creates combined path of LocalApplicationPath with subdirectory "Lanrovel_PlcDesigner"
        /// </summary>
        static TemporaryDirectory()
        {
            // Runs once, on first use of the class. If creating the folder throws, the type
            // initialiser fails, and every later access to the class throws
            // TypeInitializationException.
            Directory = CreateTemporaryDirectory();
        }

        #endregion

        #region methods

        /// <summary>
        /// Checks for a temporary environment variable. In case that nothing can be found
        /// a subdirectory in <c>LocalApplicationData</c> is combined with a generated path
        /// </summary>
        /// <returns>subdirectory <c>Lanrovel_PlcDesigner</c> in process environment block directory or in 
        /// <c>LocalApplicationData</c> directory
        /// </returns>
        private static DirectoryInfo CreateTemporaryDirectory()
        {

            // Source: http://msdn.microsoft.com/en-us/library/kaabdzk5.aspx
            // If the TEMP environment variable is defined, it is used as the temporary directory. 
            // Otherwise, if the TMP environment variable is defined, it is used as the temporary directory. 
            // Otherwise, if the TMPDIR environment variable is defined, it is used as the temporary directory.

            // search process environment block for environment variable and store result 
            string directoryPath = null;
            // Checked in this order. A variable holding an empty string counts as unset.
            string[] variables = new[] { "TEMP", "TMP", "TMPDIR" };

            // find the first set environment variable by testing each entry of variables
            foreach (var enVariable in variables)
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(enVariable)))
                {
                    directoryPath = Environment.GetEnvironmentVariable(enVariable);
                    break;
                }
            }

            // no variable found. Use LocalApplicationData folder as temporary path
            if (string.IsNullOrEmpty(directoryPath))
            {
                string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Both branches append the same subfolder name, so Directory always points to that
                // subfolder and never to the temp folder itself.
                directoryPath = Path.Combine(localAppDataPath, "Lanrovel_PlcDesigner");
            }
            // found a variable use it
            else
            {
                directoryPath = Path.Combine(directoryPath, "Lanrovel_PlcDesigner");
            }

            // create info object for subdirectory
            DirectoryInfo directory = new DirectoryInfo(directoryPath);

            // create subdirectory if it does not exist
            if (!directory.Exists)
            {
                // Also creates any missing parent folders. If the folder appears in between,
                // Create does nothing.
                directory.Create();
            }
            // return generated path for later removal
            return directory;
        }

        /// <summary>
        /// This method deletes the directory at the end of the process. The <c>Directory.Delete()</c> method expects to
        /// be called on an existing object, hence this <c>static</c> method was defined.
        /// </summary>
        public static void RemoveTemporaryDirectory()
        {
            if (Directory != null)
            {
                try
                {
                    // recursive: true removes every file and subfolder. Without it, Delete throws
                    // on a non-empty folder.
                    Directory.Delete(recursive: true);
                }
                catch (Exception)
                {
                    // may be access rights problem, may be that a file is still open or any other
                    // exception.
                }
            }
        }

        #endregion
    }
}
