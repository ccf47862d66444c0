/*
 * Creates, opens, lists, packs and unpacks document archives on top of the Xceed Zip library.
 * CreateArchive and OpenArchive build an Archive object and return it as IArchive. While Open
 * runs, OpenArchive passes that object's Opening events on to this instance's own Opening
 * subscribers. Pack and Unpack move contents between an archive file and a sibling folder named
 * after the file without its extension, so "docs\report.ldp" pairs with "docs\report".
 */
using System;
using System.Collections.Generic;
using System.IO;
using NordeVo.DocumentArchive.Model;
using Xceed.Zip;
using Xceed.FileSystem;
using Licenser = Xceed.Zip.Licenser;

namespace NordeVo.DocumentArchive
{
    public class LanrovelDocumentArchive
    {
        /// <summary>
        /// Sets the Xceed license key once, before this class is first used, so later zip calls run
        /// under it.
        /// </summary>
        static LanrovelDocumentArchive()
        {
            Licenser.LicenseKey = @"XXXXX-XXXXX-XXXXX-XXXX";
        }

        public static IArchive CreateArchive(FileInfo archiveFile)
        {
            // Normal is the level used when the caller gives none.
            return CreateArchive(archiveFile, global::NordeVo.DocumentArchive.CompressionLevel.Normal);
        }

        public static IArchive CreateArchive(FileInfo archiveFile, global::NordeVo.DocumentArchive.CompressionLevel compressionLevel)
        {
            var archive = new Archive();
            archive.Create(archiveFile, compressionLevel);

            return archive;
        }

        public event EventHandler<DocumentArchiveOpenArgs> Opening;

        public IArchive OpenArchive(FileInfo archiveFile, FileAccess access)
        {
            var archive = new Archive();
            // The handler is attached only for the Open call and removed afterwards, so events the
            // returned archive raises later do not reach Opening subscribers.
            archive.Opening += archive_Opening;
            archive.Open(archiveFile, access);
            archive.Opening -= archive_Opening;

            return archive;
        }

        void archive_Opening(object sender, DocumentArchiveOpenArgs e)
        {
            // Without subscribers the event is dropped instead of raising a
            // NullReferenceException.
            if (Opening != null)
                Opening(sender, e);
        }
        
        private const string ArchiveSearchPattern = @"*.ldp";
        public static IEnumerable<FileInfo> DocumentArchives(DirectoryInfo folder)
        {
            // Searches only the top level of the folder and returns the matching files as a new
            // list.
            return new List<FileInfo>(folder.GetFiles(ArchiveSearchPattern));
        }

        public static void Pack(FileInfo archiveFile)
        {
            Pack(archiveFile, global::NordeVo.DocumentArchive.CompressionLevel.Normal);
        }

        public static void Pack(FileInfo archiveFile, global::NordeVo.DocumentArchive.CompressionLevel compressionLevel)
        {
            // Both the file and its directory are needed, because the source folder path is built
            // from them.
            if (archiveFile == null || archiveFile.DirectoryName == null)
                throw new ArgumentNullException(@"archiveFile");
            var archiveName = Path.GetFileNameWithoutExtension(archiveFile.Name);
            if (archiveName == null)
                throw new ArgumentException(@"Archive has invalid name.", @"archiveFile");

            var archiveFolder = new DirectoryInfo(Path.Combine(archiveFile.DirectoryName, archiveName));
            // Packing needs the source folder to exist already beside the archive file.
            if (!archiveFolder.Exists)
                throw new ArgumentException(@"Archive folder does not exists.", @"archiveFile");

            // Any existing archive file is deleted first, so the new zip holds only the folder's
            // current contents.
            if (archiveFile.Exists) archiveFile.Delete(); 
            var archive = new ZipArchive(new DiskFile(archiveFile.FullName));
            if (!archive.Exists) archive.Create();

            // Maps this library's levels onto Xceed's, with High becoming Highest and Low becoming
            // Lowest; a value outside the enum leaves the zip's default level unchanged.
            switch (compressionLevel)
            {
                case global::NordeVo.DocumentArchive.CompressionLevel.High:
                    archive.DefaultCompressionLevel = Xceed.Compression.CompressionLevel.Highest;
                    break;
                case global::NordeVo.DocumentArchive.CompressionLevel.Normal:
                    archive.DefaultCompressionLevel = Xceed.Compression.CompressionLevel.Normal;
                    break;
                case global::NordeVo.DocumentArchive.CompressionLevel.Low:
                    archive.DefaultCompressionLevel = Xceed.Compression.CompressionLevel.Lowest;
                    break;
                case global::NordeVo.DocumentArchive.CompressionLevel.None:
                    archive.DefaultCompressionLevel = Xceed.Compression.CompressionLevel.None;
                    break;
            }
            // The folder's files are copied into the zip using the default compression level set
            // above.
            new DiskFolder(archiveFolder.FullName).CopyFilesTo(archive, true, true);
        }

        public static void Unpack(FileInfo archiveFile)
        {
            if (archiveFile == null || archiveFile.DirectoryName == null)
                throw new ArgumentNullException(@"archiveFile");
            // Unlike Pack, unpacking requires the archive file to exist.
            if (!archiveFile.Exists)
                throw new ArgumentException(@"Archive file does not exist.", @"archiveFile");
            var archiveName = Path.GetFileNameWithoutExtension(archiveFile.Name);
            if (archiveName == null)
                throw new ArgumentException(@"Archive has invalid name.", @"archiveFile");

            var archiveFolder = new DirectoryInfo(Path.Combine(archiveFile.DirectoryName, archiveName));

            var archive = new ZipArchive(new DiskFile(archiveFile.FullName));
            var file = new DiskFolder(archiveFolder.FullName);
            // The target folder is deleted and created again, so no files from earlier contents
            // remain next to the extracted ones.
            if (file.Exists) file.Delete();
            file.Create();
            archive.CopyFilesTo(file, true, true);
        }
    }
}
