/*
 * Copies files with overwrite and logging. CopyDirectoryFlat lists the top-level files of a folder
 * and hands each one to ReplaceFile, keeping the file name under the target folder. ReplaceFile
 * creates the target folder when needed and overwrites any existing file.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives

    using System.IO;

    using Lanrovel.Setup.Contracts;

    #endregion

    public class FileHelper
    {
        #region Fields

        private readonly ILog log;

        #endregion

        #region Constructors and Destructors

        public FileHelper(ILog log)
        {
            this.log = log;
        }

        #endregion

        #region Public Methods and Operators

        public void CopyDirectoryFlat(string sourceDir, string destDir)
        {
            // Subfolders are not copied. A missing sourceDir makes GetFiles throw before anything
            // is logged.
            string[] files = Directory.GetFiles(sourceDir, "*.*", SearchOption.TopDirectoryOnly);
            this.log.Log(TextData.FileHelper_CopyDir, sourceDir, destDir, files.Length);

            foreach (string file in files)
            {
                string copyTargetFile = Path.Combine(destDir, Path.GetFileName(file));
                this.ReplaceFile(file, copyTargetFile);
            }
        }

        public void ReplaceFile(string sourceFile, string destFile)
        {
            if (File.Exists(sourceFile))
            {
                // GetDirectoryName gives null for a root path and an empty string for a bare file
                // name; both skip folder creation.
                var path = Path.GetDirectoryName(destFile) ?? "";

                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    this.log.Log(TextData.FileHelper_CreateDir, path);
                    Directory.CreateDirectory(path);
                }

                this.log.Log(TextData.FileHelper_ReplaceFile, sourceFile, destFile);
                // Because overwrite is true, an existing destFile is replaced rather than causing
                // an exception.
                File.Copy(sourceFile, destFile, true);
            }
            else
            {
                // A missing source is only logged, and the method returns normally.
                this.log.Log(TextData.FileHelper_MissingSourceFile, destFile, sourceFile);
            }
        }

        #endregion
    }
}
