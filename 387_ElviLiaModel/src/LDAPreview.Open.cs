using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace ElviLia.Model
{
    /// <summary>
    /// Opening an LDA file: the file is a zip archive whose root folder holds the archive document
    /// (the XML file with the <see cref="LDAArchive.ArchiveElementName"/> root element).
    /// </summary>
    public partial class LDAPreview
    {
        /// <summary>
        /// The archive document of the opened file.
        /// </summary>
        public LDAArchive LDAArchive { get; private set; }

        /// <summary>
        /// Opens the LDA file for a preview of its metadata.
        /// </summary>
        public static LDAResult<LDAPreview> OpenPreview(FileInfo ldaFile)
        {
            return Open(ldaFile, new LDAPreview(), true);
        }

        /// <summary>
        /// Reads the archive document of <paramref name="ldaFile"/> into <paramref name="lda"/>; a
        /// missing file, a file that is no zip archive or one without an archive document gives a
        /// result without object that holds the error.
        /// </summary>
        protected static LDAResult<T> Open<T>(FileInfo ldaFile, T lda, bool previewOnly) where T : LDAPreview
        {
            if (ldaFile == null)
            {
                throw new ArgumentNullException(nameof(ldaFile));
            }

            try
            {
                using (var zipArchive = ZipFile.OpenRead(ldaFile.FullName))
                {
                    foreach (var entry in zipArchive.Entries)
                    {
                        // Only XML files of the root folder (the archive area) are looked at.
                        if (entry.FullName.IndexOfAny(new[] { '/', '\\' }) >= 0 || !entry.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        using (var xmlReader = XmlReader.Create(entry.Open()))
                        {
                            xmlReader.MoveToContent();
                            if (xmlReader.LocalName != LDAArchive.ArchiveElementName)
                            {
                                continue;
                            }

                            var archive = new LDAArchive();
                            if (previewOnly)
                            {
                                archive.ReadPreview(xmlReader);
                            }
                            else
                            {
                                archive.Read(xmlReader);
                            }

                            lda.LDAArchive = archive;
                            return new LDAResult<T>(lda, null);
                        }
                    }
                }

                return new LDAResult<T>(null, new InvalidDataException("No archive document in " + ldaFile.FullName));
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException || exception is XmlException || exception is UnauthorizedAccessException)
            {
                return new LDAResult<T>(null, exception);
            }
        }
    }
}
