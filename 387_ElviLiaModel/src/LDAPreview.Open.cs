using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace ElviLia.Model
{
    /// <summary>
    /// Opening an LDA file: the file is a zip archive whose root folder holds the archive document
    /// (the XML file with the <see cref="LDAArchive.ArchiveElementName"/> root element) and may hold
    /// the LDA XML document; the files of the areas lie in the sub folders named by GetFolderName.
    /// </summary>
    public partial class LDAPreview
    {
        /// <summary>
        /// The archive document of the opened file.
        /// </summary>
        public LDAArchive LDAArchive { get; protected set; }

        /// <summary>
        /// The LDA XML document (parameter values, description and tooling) of the opened file;
        /// null when the file holds none.
        /// </summary>
        public LDAXml LDAXml { get; protected set; }

        /// <summary>
        /// The file that was opened, or the one last saved to.
        /// </summary>
        public FileInfo LdaFile { get; protected set; }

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
                        // Files of the areas (sub folders) are kept for GetFileNames and OpenFile;
                        // folder entries themselves carry no content.
                        if (entry.FullName.IndexOfAny(new[] { '/', '\\' }) >= 0 || !entry.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            if (entry.Name.Length > 0)
                            {
                                lda.ReadFile(entry);
                            }
                            continue;
                        }

                        using (var xmlReader = XmlReader.Create(entry.Open()))
                        {
                            xmlReader.MoveToContent();
                            LDADocument document;
                            if (xmlReader.LocalName == LDAArchive.ArchiveElementName)
                            {
                                document = lda.LDAArchive = new LDAArchive();
                            }
                            else if (xmlReader.LocalName == LDAXml.DocumentElementName)
                            {
                                document = lda.LDAXml = new LDAXml();
                            }
                            else
                            {
                                // Any other XML file of the root folder is a file of the archive area.
                                lda.ReadFile(entry);
                                continue;
                            }

                            if (previewOnly)
                            {
                                document.ReadPreview(xmlReader);
                            }
                            else
                            {
                                document.Read(xmlReader);
                            }
                        }
                    }
                }

                if (lda.LDAArchive != null)
                {
                    lda.LdaFile = ldaFile;
                    return new LDAResult<T>(lda, null);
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
