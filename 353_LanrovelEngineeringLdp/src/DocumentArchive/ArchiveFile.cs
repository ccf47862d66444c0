/*
 * Wraps one AbstractFile held in the archive and passes its name, size, timestamps, streams and
 * export straight to it. ArchivePart builds one for each description file and each additional
 * file, and reaches the wrapped file through File to delete it.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
	internal class ArchiveFile : IArchiveFile
	{
		private readonly AbstractFile archiveFile;

		public ArchiveFile(AbstractFile archiveFile)
		{
			this.archiveFile = archiveFile;
		}

		public string Name
		{
			get { return archiveFile.Name; }
		}

		public Stream OpenWrite()
		{
			return archiveFile.OpenWrite(true);
		}

		public Stream OpenRead()
		{
			return archiveFile.OpenRead();
		}

		public void Export(DirectoryInfo destination)
		{
			// Wrapping the destination directory in a DiskFolder lets the same CopyTo used inside
			// zip or folder archives write the file onto plain disk.
			archiveFile.CopyTo(new DiskFolder(destination.FullName), true);
		}

		public long Size
		{
			get { return archiveFile.Size; }
		}

		public DateTime CreationDateTime
		{
			get { return archiveFile.CreationDateTime; }
		}

		public DateTime LastWriteDateTime
		{
			get { return archiveFile.LastWriteDateTime; }
		}

		internal AbstractFile File
		{
			get { return archiveFile; }
		}

		public string FullName => File.FullName;
	}
}
