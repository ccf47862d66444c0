/*
 * Static entry points create, list, pack and unpack .ldp archives, and one instance method opens
 * an archive while relaying its Opening event. Pack and Unpack treat an archive file and a sibling
 * folder, named like the file without its extension, as two forms of one archive. Pack rebuilds
 * the zip from the folder, and Unpack rebuilds the folder from the zip.
 */
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Engineering.Ldp.DocumentArchive;

public enum CompressionLevel { High, Normal, Low, None }

public class LanrovelDocumentArchive
{
    private const string ArchiveSearchPattern = "*.ldp";

    /// <summary>
    /// Relays the opened archive's Opening events, passing the archive's sender through unchanged.
    /// </summary>
    public event EventHandler<DocumentArchiveOpenArgs> Opening;

    public static IArchive CreateArchive(FileInfo archiveFile)
    {
        return CreateArchive(archiveFile, CompressionLevel.Normal);
    }

    public static IArchive CreateArchive(FileInfo archiveFile, CompressionLevel compressionLevel)
    {
        var archive = new Archive();
        archive.Create(archiveFile, compressionLevel);
        return archive;
    }

	public IArchive OpenArchive(FileInfo archiveFile, FileAccess access)
	{
        var archive = new Archive();
        // The handler is attached only while Open runs, so events the archive raises afterwards
        // are not relayed.
        archive.Opening += this.archive_Opening;
        archive.Open(archiveFile, access);
        archive.Opening -= this.archive_Opening;
        return archive;
	}

	public static IEnumerable<FileInfo> DocumentArchives(DirectoryInfo folder)
	{
		// Searches only the top folder. Under GetFiles' rule for three-letter extension patterns,
		// names such as x.ldpx also match.
		return new List<FileInfo>(folder.GetFiles(ArchiveSearchPattern));
	}

	public static void Pack(FileInfo archiveFile)
	{
        Pack(archiveFile, CompressionLevel.Normal);
	}

	public static void Pack(FileInfo archiveFile, CompressionLevel compressionLevel)
	{
		if (archiveFile?.DirectoryName == null) throw new ArgumentNullException(nameof(archiveFile));

		string archiveName = Path.GetFileNameWithoutExtension(archiveFile.Name);
		if (archiveName == null) throw new ArgumentException("Archive has invalid name.", nameof(archiveFile));

		// For a\report.ldp the source folder is a\report.
		var archiveFolder = new DirectoryInfo(Path.Combine(archiveFile.DirectoryName, archiveName));
		if(!archiveFolder.Exists) throw new ArgumentException("Archive folder does not exists.", nameof(archiveFile));

		// Deleting first makes Pack build the zip from the folder alone rather than add to an
		// existing one.
		if (archiveFile.Exists) archiveFile.Delete();

		var destArchive = new ZipArchive(new DiskFile(archiveFile.FullName));
		if (!destArchive.Exists) destArchive.Create();

		// Maps the public level onto the zip library's level, which is set before copying begins.
		switch (compressionLevel)
		{
			case CompressionLevel.High :
				destArchive.DefaultCompressionLevel = Lanrovel.Engineering.Compression.Zip.CompressionLevel.Highest;
				break;
			case CompressionLevel.Normal :
				destArchive.DefaultCompressionLevel = Lanrovel.Engineering.Compression.Zip.CompressionLevel.Normal;
				break;
			case CompressionLevel.Low :
				destArchive.DefaultCompressionLevel = Lanrovel.Engineering.Compression.Zip.CompressionLevel.Lowest; //zlib has no "faster" option
				break;
			case CompressionLevel.None :
				destArchive.DefaultCompressionLevel = Lanrovel.Engineering.Compression.Zip.CompressionLevel.None;
				break;
		}

		var destFolder = new DiskFolder(archiveFolder.FullName);
		destFolder.CopyFilesTo(destArchive, true, true);
	}

	public static void Unpack(FileInfo archiveFile)
	{
		if (archiveFile?.DirectoryName == null) throw new ArgumentNullException(nameof(archiveFile));

		if (!archiveFile.Exists) throw new ArgumentException("Archive file does not exist.", nameof(archiveFile));

		string archiveName = Path.GetFileNameWithoutExtension(archiveFile.Name);
		if (archiveName == null) throw new ArgumentException("Archive has invalid name.", nameof(archiveFile));

	var archiveFolder = new DirectoryInfo(Path.Combine(archiveFile.DirectoryName, archiveName));

		var sourceArchive = new ZipArchive(new DiskFile(archiveFile.FullName));
		var destFolder = new DiskFolder(archiveFolder.FullName);
		// Any existing folder is deleted first, so files in it that are not in the archive are
		// lost.
		if (destFolder.Exists) destFolder.Delete();
		destFolder.Create();
		sourceArchive.CopyFilesTo(destFolder, true, true);
	}

        private void archive_Opening(object sender, DocumentArchiveOpenArgs e)
        {
            this.Opening?.Invoke(sender, e);
        }
    }
