using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
	/// <summary>
	/// Container for an lanrovel Ldp document's parts
	/// </summary>
	internal class Archive : IArchive
	{
		/// <summary>
		/// Emitted when the archive is opening. Handlers can specify, that an alternate folder will be used instead of the archive.
		/// </summary>
		internal event EventHandler<DocumentArchiveOpenArgs> Opening;

		/// <summary>
		/// the collection of archive parts (Documents) in this archive
		/// </summary>
		private readonly Dictionary<string, ArchivePart> parts = new Dictionary<string, ArchivePart>();

		// Property to hold an IProperties object containg custom properties
		private ArchiveProperties properties;

		/// <summary>
		/// Stored at a fixed relative path inside the root folder, so it is read on open and
		/// rewritten on close no matter whether the root is the package or the unpacked folder.
		/// </summary>
		private const string PropertiesPath = "Archive/Properties.xml";

		// the root folder of the archive 
		private AbstractFolder archiveRootFolder;

		/// <summary>
		/// Set only by Create (false) and Open (from the requested access); it gates property
		/// saving in Close and every mutating call on parts.
		/// </summary>
		private bool isReadOnly;

		/// <summary>
		/// Create the archive
		/// </summary>
		/// <param name="archiveFile">the archive file</param>
		/// <param name="compressionLevel">The compression level of the file</param>
		internal void Create(FileInfo archiveFile, CompressionLevel compressionLevel)
		{
			// An existing file at the target path is deleted first, so Create always starts from
			// an empty package rather than appending to an old one.
			if (archiveFile.Exists) archiveFile.Delete();

			DiskFile file = new DiskFile(archiveFile.FullName);

			ZipArchive archive = new ZipArchive(file);
			// Maps the four public levels onto package levels 9, 6, 1 and 0; any other enum value
			// leaves the package's own default level in place.
			switch (compressionLevel)
			{
				case CompressionLevel.High:
					archive.DefaultCompressionLevel = Compression.Zip.CompressionLevel.Highest;
					break;
				case CompressionLevel.Normal:
					archive.DefaultCompressionLevel = Compression.Zip.CompressionLevel.Normal;
					break;
				case CompressionLevel.Low:
					archive.DefaultCompressionLevel = Compression.Zip.CompressionLevel.Lowest;
					break;
				case CompressionLevel.None:
					archive.DefaultCompressionLevel = Compression.Zip.CompressionLevel.None;
					break;
			}
			archiveRootFolder = archive;
			properties = new ArchiveProperties();

			isReadOnly = false;
		}

		/// <summary>
		/// Opens an existing archive. A folder beside the file with the file's name minus its
		/// extension (for example "Plant.ldp" next to folder "Plant") is offered as an alternate
		/// root.
		/// </summary>
		internal void Open(FileInfo archiveFile, FileAccess access)
		{
			string alternateDirectoryName = Path.GetFileNameWithoutExtension(archiveFile.Name);
			DirectoryInfo alternateDirectory = null;
			if (alternateDirectoryName != null)
			{
				alternateDirectory = new DirectoryInfo(Path.Combine(archiveFile.DirectoryName, alternateDirectoryName));
				if (!alternateDirectory.Exists)
					alternateDirectory = null;
			}

			// Must be set before Opening fires and before parts are read, because handlers and
			// later calls depend on the access mode.
			isReadOnly = (access == FileAccess.Read);
			// The first argument tells handlers whether an alternate folder exists; the folder is
			// only used if a handler also sets UseAlternateFolder.
			var args = new DocumentArchiveOpenArgs(alternateDirectory != null, false);
			if (Opening != null)
				Opening(this, args);
			// Both conditions are required: a handler asking for the folder when none exists still
			// gets the package.
			if (alternateDirectory != null && args.UseAlternateFolder)
			{
				archiveRootFolder = new DiskFolder(alternateDirectory.FullName);
			}
			else
			{
				archiveRootFolder = new ZipArchive(new DiskFile(archiveFile.FullName));
			}

			// Only top-level files become parts; each file name is the document name, so a
			// duplicate name from the root folder would make Add throw.
			foreach (AbstractFile file in archiveRootFolder.GetFiles(false))
			{
				ArchivePart part = new ArchivePart(this, file.Name, file);
				parts.Add(file.Name, part);
			}
			// Properties start empty and are filled only when the properties file exists, so a new
			// or older archive opens with no custom properties.
			properties = new ArchiveProperties();
			var propertiesFile = archiveRootFolder.GetFile(PropertiesPath);
			if(propertiesFile.Exists)
			{
				properties.Load(propertiesFile.OpenRead());
			}
		}

		/// <summary>
		/// The archive counts as open exactly while a root folder is held; Close clears it, so
		/// every guarded call fails afterwards.
		/// </summary>
		internal bool IsOpen
		{
			get { return archiveRootFolder != null; }
		}

		internal AbstractFolder RootFolder
		{
			get { return archiveRootFolder; }
		}

		#region MLIArchive Members

		public IArchiveProperties Properties
		{
			get { return properties; }
		}


		/// <summary>
		/// Close the archive and release all allocated ressources
		/// </summary>
		public void Close()
		{
			if (!IsOpen)
				return;

			// Properties are written only for writable archives, and this must happen before the
			// root folder is disposed, since the write goes through it.
			if (!isReadOnly)
			{
				var propertiesFile = archiveRootFolder.CreateFile(PropertiesPath, true);
				var propertiesStream = propertiesFile.OpenWrite(true);
				properties.Save(propertiesStream);
			}
			parts.Clear();

			// Disposing the root is what releases the package file or folder; setting it to null
			// afterwards marks the archive closed.
			IDisposable disposable = archiveRootFolder;
			if (disposable != null)
				disposable.Dispose();
			archiveRootFolder = null;
		}

		/// <summary>
		/// Create a new archive part (Document)
		/// </summary>
		/// <param name="documentName">the name of the document</param>
		/// <returns>the created IArchivePart</returns>
		public IArchivePart CreatePart(string documentName)
		{
			if (string.IsNullOrEmpty(documentName)) throw new ArgumentNullException("documentName");
			if (!IsOpen) throw new ArchiveException("Archive is not opened.");
			if (PartExists(documentName)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
			                                                                       "Part {0} already exists.",
			                                                                       documentName));
			if (isReadOnly) throw new UnauthorizedAccessException("Archive can not be changed.");

			AbstractFile file = archiveRootFolder.CreateFile(documentName, true);
			ArchivePart part = new ArchivePart(this, documentName, file);
			parts.Add(documentName, part);
			return part;
		}

		/// <summary>
		/// Add an archive part to the archive and import it from disk
		/// </summary>
		/// <param name="documentName">the name of the document</param>
		/// <param name="file">the file that contains the description</param>
		/// <returns>the created IArchivePart</returns>
		public IArchivePart AddPart(string documentName, FileInfo file)
		{
			if (string.IsNullOrEmpty(documentName)) throw new ArgumentNullException("documentName");
			if (!IsOpen) throw new ArchiveException("Archive is not opened.");
			if (PartExists(documentName)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
			                                                                       "Part {0} already exists.",
			                                                                       documentName));
			if (isReadOnly) throw new UnauthorizedAccessException("Archive can not be changed.");

			AbstractFile add = new DiskFile(file.FullName);
			AbstractFile addTo = (AbstractFile)add.CopyTo(archiveRootFolder.RootFolder, true);
			ArchivePart part = new ArchivePart(this, documentName, addTo);
			parts.Add(documentName, part);
			return part;
		}

		/// <summary>
		/// Get an IArchivePart. Null if the Document does not exist
		/// </summary>
		/// <param name="documentName">the name of the Document</param>
		/// <returns>the IArchivePart</returns>
		public IArchivePart GetPart(string documentName)
		{
			if (!IsOpen) throw new ArchiveException("Archive is not opened.");
			if (parts.ContainsKey(documentName)) return parts[documentName];
			return null;
		}

		/// <summary>
		/// Indicates if the requested IArchivePart is present in the archive.
		/// </summary>
		/// <param name="documentName">the name of the Document</param>
		/// <returns>true if the Document exists, otherwise false</returns>
		public bool PartExists(string documentName)
		{
			if (!IsOpen) throw new ArchiveException("Archive is not opened.");
			return parts.ContainsKey(documentName);
		}

		/// <summary>
		/// Get all archive parts in this archive
		/// </summary>
		public ICollection<IArchivePart> Parts
		{
			// Returns a fresh list, so callers can change it without touching the archive's own
			// set of parts.
			get
			{
				if (!IsOpen) throw new ArchiveException("Archive is not opened.");

				List<IArchivePart> parts = new List<IArchivePart>();
				foreach (ArchivePart part in this.parts.Values)
				{
					parts.Add(part);
				}
				return parts;
			}
		}

		/// <summary>
		/// Remove a part (document) from the archive.
		/// </summary>
		/// <param name="documentName">the name of the document</param>
		public void RemovePart(string documentName)
		{
			if (isReadOnly) throw new UnauthorizedAccessException("Archive can not be changed.");

			if (!parts.ContainsKey(documentName)) return;

			ArchivePart part = parts[documentName];

			// String tables and attached files are copied into arrays first because the removal
			// calls change the dictionaries the collections are built from.
			IStringTable[] stringTables = new IStringTable[part.StringTables.Count];
			part.StringTables.CopyTo(stringTables, 0);
			foreach (IStringTable table in stringTables)
			{
				part.RemoveStringTable(table.Culture);
			}
			IArchiveFile[] additionalFiles = new IArchiveFile[part.AdditionalFiles.Count];
			part.AdditionalFiles.CopyTo(additionalFiles, 0);
			foreach (IArchiveFile file in additionalFiles)
			{
				part.RemoveAdditionalFile(file.Name);
			}

			// The description file goes last, after its string tables and attached files, and the
			// part is dropped from the set only once all files are deleted.
			part.DeleteDescriptionFile();
			parts.Remove(documentName);
		}

		#endregion
	}
}
