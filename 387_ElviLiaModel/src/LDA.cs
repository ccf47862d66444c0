using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace ElviLia.Model
{
    /// <summary>
    /// An LDA file opened in full, or created new: its documents and area files are held in memory
    /// and written as a zip archive by <see cref="Save"/>.
    /// </summary>
    public class LDA : LDAPreview
    {
        /// <summary>
        /// Name of the archive document in the root folder of a saved file.
        /// </summary>
        public const string ArchiveFileName = "LdaArchive.xml";

        /// <summary>
        /// Name of the LDA XML document in the root folder of a saved file.
        /// </summary>
        public const string LdaXmlFileName = "LdaXml.xml";

        /// <summary>
        /// Opens the LDA file.
        /// </summary>
        public static LDAResult<LDA> Open(FileInfo ldaFile)
        {
            return Open(ldaFile, new LDA(), false);
        }

        /// <summary>
        /// Creates a new LDA with an archive document of the current schema version, a new identifier
        /// and its creation record; it holds no LDA XML document until one is added.
        /// </summary>
        public static LDA Create()
        {
            var archive = new LDAArchive { SchemaVersion = LDAArchive.LdaArchiveSchemaVersion };
            archive.UniqueIdentifierGuid = Guid.NewGuid();
            LDAArchiveInformation archiveInformation = archive.CreateChild<LDAArchiveInformation>();
            archiveInformation.ArchiveVersion = new Version(1, 0, 0, 0);
            archiveInformation.ArchiveFormat = LDAArchive.LdaArchiveFormat;
            LDADocumentModification creation = archiveInformation.CreateChild<LDADocumentModification>(LDAArchiveInformation.CreationElementName);
            creation.DateTime = DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern);
            creation.Author = Environment.UserName;
            return new LDA { LDAArchive = archive };
        }

        /// <summary>
        /// Creates a new LDA XML document; it becomes part of this LDA once added by <see cref="AddLdaXml"/>.
        /// </summary>
        public LDAXml CreateLDAXml()
        {
            return LDAXml.Create();
        }

        /// <summary>
        /// Sets the LDA XML document, replacing the one held before.
        /// </summary>
        public void AddLdaXml(LDAXml ldaXml)
        {
            LDAXml = ldaXml;
        }

        /// <summary>
        /// Adds a copy of the file to the area, replacing a file of the same name.
        /// </summary>
        public void AddFile(FileInfo file, FileArea fileArea)
        {
            Files[GetPath(file.Name, fileArea)] = File.ReadAllBytes(file.FullName);
        }

        /// <summary>
        /// Adds the rest of the stream as a file of the area, replacing a file of the same name.
        /// </summary>
        public void AddFile(Stream stream, string fileName, FileArea fileArea)
        {
            using (var content = new MemoryStream())
            {
                stream.CopyTo(content);
                Files[GetPath(fileName, fileArea)] = content.ToArray();
            }
        }

        /// <summary>
        /// The file of the area as a file of the compression file system; null when there is none.
        /// </summary>
        public AbstractFile GetFile(string fileName, FileArea fileArea)
        {
            Stream content = OpenFile(fileName, fileArea);
            return content == null ? null : new StreamFile(content);
        }

        /// <summary>
        /// Copies a file of the area into the same area of the target LDA.
        /// </summary>
        public void CopyFile(LDA target, string fileName, FileArea fileArea)
        {
            string path = GetPath(fileName, fileArea);
            target.Files[path] = Files[path];
        }

        /// <summary>
        /// Removes all files of the area.
        /// </summary>
        public void DeleteArea(FileArea fileArea)
        {
            DeleteFiles(fileArea, GetFileNames(fileArea));
        }

        /// <summary>
        /// Removes the named files of the area.
        /// </summary>
        public void DeleteFiles(FileArea fileArea, IEnumerable<string> fileNames)
        {
            foreach (string fileName in fileNames)
            {
                Files.Remove(GetPath(fileName, fileArea));
            }
        }

        /// <summary>
        /// Writes the documents and the area files as a zip archive to the file, replacing it.
        /// </summary>
        public void Save(FileInfo file)
        {
            using (var zipArchive = new ZipArchive(new FileStream(file.FullName, FileMode.Create), ZipArchiveMode.Create))
            {
                WriteDocument(zipArchive, ArchiveFileName, LDAArchive);
                if (LDAXml != null)
                {
                    WriteDocument(zipArchive, LdaXmlFileName, LDAXml);
                }

                foreach (KeyValuePair<string, byte[]> areaFile in Files)
                {
                    using (Stream stream = zipArchive.CreateEntry(areaFile.Key).Open())
                    {
                        stream.Write(areaFile.Value, 0, areaFile.Value.Length);
                    }
                }
            }

            file.Refresh();
            LdaFile = file;
        }

        private static void WriteDocument(ZipArchive zipArchive, string entryName, LDADocument document)
        {
            using (Stream stream = zipArchive.CreateEntry(entryName).Open())
            {
                new LDADocumentWriter().Write(document, stream);
            }
        }
    }
}
