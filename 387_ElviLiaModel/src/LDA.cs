using System.IO;

namespace ElviLia.Model
{
    /// <summary>
    /// An LDA file opened in full.
    /// </summary>
    public class LDA : LDAPreview
    {
        /// <summary>
        /// Opens the LDA file.
        /// </summary>
        public static LDAResult<LDA> Open(FileInfo ldaFile)
        {
            return Open(ldaFile, new LDA(), false);
        }
    }
}
