using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
	/// <summary>
	/// Part of an lanrovel Ldp document. 
	/// </summary>
	internal class ArchivePart : IArchivePart
	{
		/// <summary>
		/// Tables are keyed by culture and then by variant, so each culture holds at most one table
		/// of each variant.
		/// </summary>
		private readonly Dictionary<CultureInfo, Dictionary<StringTableType, StringTable>> stringTables = new Dictionary<CultureInfo, Dictionary<StringTableType, StringTable>>();
		/// <summary>
		/// Attached files are keyed by file name only; names must be unique within one document.
		/// </summary>
		private readonly Dictionary<string, ArchiveFile> additionalFiles = new Dictionary<string, ArchiveFile>();
		private readonly ArchiveFile descriptionFile;
		private readonly Archive hostArchive;
		private const string CulturesFolder = "Cultures";


		/// <summary>
		/// Existing string tables and attached files are discovered at construction, so a part
		/// reflects what is already stored in the root folder.
		/// </summary>
		public ArchivePart(Archive hostArchive, string documentName, AbstractFile file)
		{
			this.hostArchive = hostArchive;
			DocumentName = documentName;
			descriptionFile = new ArchiveFile(file);

			ReadStringTables();
			ReadAdditionalFiles();
		}

		#region Implementation of IArchivePart

		/// <summary>
		/// the name of the document in the archive
		/// </summary>
		public string DocumentName { get; }

		/// <summary>
		/// the documentDescription of this archive part
		/// </summary>
		public IArchiveFile DescriptionFile
		{
			get { return descriptionFile; }
		}

		/// <summary>
		/// Create a base StringTable
		/// </summary>
		/// <param name="culture">The culture of the new file</param>
		/// <returns>the string table</returns>
		public IStringTable CreateStringTable(CultureInfo culture)
		{
			return CreateStringTable(culture, StringTableType.Standard);
		}

		/// <summary>
		/// Create a base StringTable
		/// </summary>
		/// <param name="culture">The culture of the new file</param>
		/// <returns>the string table</returns>
		public IStringTable CreateStringTable(CultureInfo culture, StringTableType stringTableType)
		{
			if (culture == null) throw new ArgumentNullException("culture");
			if (!hostArchive.IsOpen) throw new ArchiveException("Archive is not opened.");
			// Duplicates are judged against the in-memory index, not the files on disk.
			if (StringTableExists(culture, stringTableType)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "String table {0} : {1} already exists.", culture.Name, stringTableType));

			// All documents share the Cultures/<culture name> folder; file names are kept apart by
			// the document-name prefix from GetStringTableFilename.
			AbstractFolder container = hostArchive.RootFolder.GetFolder(Path.Combine(CulturesFolder, culture.Name));
			if (!container.Exists) container.Create();
			// The file is created with the name the reader looks for, so the table is found again
			// when the archive is reopened.
			AbstractFile file = container.CreateFile(GetStringTableFilename(culture, stringTableType), true);

			StringTable stringTable = new StringTable(culture, stringTableType, file);
			if (!stringTables.ContainsKey(culture)) stringTables.Add(culture, new Dictionary<StringTableType, StringTable>());
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			cultureTables.Add(stringTableType, stringTable);
			return stringTable;
		}

		/// <summary>
		/// Add an (existing) string table to the documentarchive and import it from disk
		/// </summary>
		/// <param name="culture">the culture of the new file</param>
		/// <param name="file">the file to add</param>
		/// <returns>the string table object</returns>
		public IStringTable AddStringTable(CultureInfo culture, FileInfo file)
		{
			return AddStringTable(culture, StringTableType.Standard, file);
		}

		/// <summary>
		/// Add an (existing) string table to the documentarchive and import it from disk
		/// </summary>
		/// <param name="culture">the culture of the new file</param>
		/// <param name="file">the file to add</param>
		/// <returns>the string table object</returns>
		public IStringTable AddStringTable(CultureInfo culture, StringTableType stringTableType, FileInfo file)
		{
			if (culture == null) throw new ArgumentNullException("culture");
			if (!hostArchive.IsOpen) throw new ArchiveException("Archive is not opened.");
			if (StringTableExists(culture, stringTableType)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "String table {0} : {1} already exists.", culture.Name, stringTableType));

			AbstractFile add = new DiskFile(file.FullName);
			AbstractFolder container = hostArchive.RootFolder.GetFolder(Path.Combine(CulturesFolder, culture.Name));
			if (!container.Exists) container.Create();
			AbstractFile addTo = container.CreateFile(GetStringTableFilename(culture, stringTableType), true);

			// The source is copied onto the newly created target file, so the stored name follows
			// the document and culture, not the source file name.
			add.CopyTo(addTo, true);

			StringTable stringTable = new StringTable(culture, stringTableType, addTo);
			if (!stringTables.ContainsKey(culture)) stringTables.Add(culture, new Dictionary<StringTableType, StringTable>());
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			cultureTables.Add(stringTableType, stringTable);
			return stringTable;
		}

		/// <summary>
		/// Get a base string table
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		/// <returns>the string table as IStringTable, null if there is no StringTable for this culture</returns>
		public IStringTable GetStringTable(CultureInfo culture)
		{
			return GetStringTable(culture, StringTableType.Standard);
		}

		/// <summary>
		/// Get a base string table
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		/// <returns>the string table as IStringTable, null if there is no StringTable for this culture</returns>
		public IStringTable GetStringTable(CultureInfo culture, StringTableType stringTableType)
		{
			if (!stringTables.ContainsKey(culture)) return null;
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			if (cultureTables.ContainsKey(stringTableType)) return cultureTables[stringTableType];
			return null;
		}

		/// <summary>
		/// The available string table cultures
		/// </summary>
		public ICollection<CultureInfo> AvailableStringTableCultures
		{
			// This is the live key collection of the index, so it changes as tables are added or
			// removed.
			get { return stringTables.Keys; }
		}

		/// <summary>
		/// Indicates whether a certain string table exists
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		/// <returns>true if it exists, otherwise false</returns>
		public bool StringTableExists(CultureInfo culture)
		{
			return StringTableExists(culture, StringTableType.Standard);
		}

		/// <summary>
		/// Indicates whether a certain string table exists
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		/// <returns>true if it exists, otherwise false</returns>
		public bool StringTableExists(CultureInfo culture, StringTableType stringTableType)
		{
			if (!stringTables.ContainsKey(culture)) return false;
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			return cultureTables.ContainsKey(stringTableType);
		}

		/// <summary>
		/// All available string tables
		/// </summary>
		public ICollection<IStringTable> StringTables
		{
			get
			{
				// Gives a snapshot of all variants of all cultures; RemovePart relies on this
				// while removing tables.
				Collection<IStringTable> tables = new Collection<IStringTable>();
				foreach (Dictionary<StringTableType, StringTable> cultureTables in stringTables.Values)
				{
					foreach (StringTable stringTable in cultureTables.Values)
					{
						tables.Add(stringTable);
					}
				}
				return tables;
			}
		}

		/// <summary>
		/// Remove a base string table from the archive part
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		public void RemoveStringTable(CultureInfo culture)
		{
			RemoveStringTable(culture, StringTableType.Standard);
		}

		/// <summary>
		/// Remove a base string table from the archive part
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		public void RemoveStringTable(CultureInfo culture, StringTableType stringTableType)
		{
			if (!stringTables.ContainsKey(culture)) return;
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			if (cultureTables.ContainsKey(stringTableType))
			{
				StringTable table = cultureTables[stringTableType];
				table.File.Delete();
				cultureTables.Remove(stringTableType);
			}

			// A culture with no variants left is dropped, so it no longer shows in
			// AvailableStringTableCultures.
			if (cultureTables.Count == 0) stringTables.Remove(culture);
		}

		/// <summary>
		/// Create a new additional file for this archive part
		/// </summary>
		/// <param name="fileName">the name of the file</param>
		/// <returns></returns>
		public IArchiveFile CreateAdditionalFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
			if (!hostArchive.IsOpen) throw new ArchiveException("Archive is not opened.");
			if (AdditionalFileExists(fileName)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "Additional file {0} already exists.", fileName));

			// Attached files live in a folder named after the document without its extension, for
			// example "Pump.xml" uses folder "Pump".
			string documentFolderName = Path.GetFileNameWithoutExtension(DocumentName);

			AbstractFolder folder = hostArchive.RootFolder.GetFolder(documentFolderName);
			if (!folder.Exists) { folder.Create(); }

			AbstractFile addFile = folder.CreateFile(fileName, true);
			ArchiveFile result = new ArchiveFile(addFile);
			additionalFiles.Add(fileName, result);
			return result;
		}

		/// <summary>
		/// Add an additional file to this archive part and import from disk
		/// </summary>
		/// <param name="file">the name of the file to add</param>
		/// <returns>the ArchieFile object</returns>
		public IArchiveFile AddAdditionalFile(FileInfo file)
		{
			if (file == null) throw new ArgumentNullException("file");
			if (!hostArchive.IsOpen) throw new ArchiveException("Archive is not opened.");
			// The check uses the source file's own name, which is also the key stored below and
			// the name the copy gets in the folder.
			if (AdditionalFileExists(file.Name)) throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "Additional file {0} already exists.", file.Name));

			string documentFolderName = Path.GetFileNameWithoutExtension(DocumentName);

			AbstractFolder folder = hostArchive.RootFolder.GetFolder(documentFolderName);
			if (!folder.Exists) { folder.Create(); }

			DiskFile addFile = new DiskFile(file.FullName);
			AbstractFile addTo = (AbstractFile)addFile.CopyTo(folder, true);
			ArchiveFile result = new ArchiveFile(addTo);
			additionalFiles.Add(file.Name, result);
			return result;
		}

		/// <summary>
		/// Indicates if a certain file exists
		/// </summary>
		/// <param name="fileName">the name of the file</param>
		/// <returns>true if the file exists, otherwise false</returns>
		public bool AdditionalFileExists(string fileName)
		{
			return additionalFiles.ContainsKey(fileName);
		}

		/// <summary>
		/// Get an additional file
		/// </summary>
		/// <param name="fileName">the name of the file</param>
		/// <returns>The ArchiveFile</returns>
		public IArchiveFile GetAdditionalFile(string fileName)
		{
			if (additionalFiles.ContainsKey((fileName))) return additionalFiles[fileName];
			return null;
		}

		/// <summary>
		/// All available additional files
		/// </summary>
		public ICollection<IArchiveFile> AdditionalFiles
		{
			get
			{
				Collection<IArchiveFile> files = new Collection<IArchiveFile>();
				foreach (ArchiveFile file in additionalFiles.Values)
				{
					files.Add(file);
				}
				return files;
			}
		}

		/// <summary>
		/// Remove an additional file from the archive part
		/// </summary>
		/// <param name="fileName">the name of the file</param>
		public void RemoveAdditionalFile(string fileName)
		{
			if (!additionalFiles.ContainsKey(fileName)) return;
			ArchiveFile result = additionalFiles[fileName];
			result.File.Delete();
			additionalFiles.Remove(fileName);
		}

		#endregion


		/// <summary>
		/// Remove the description file from part
		/// </summary>
		internal void DeleteDescriptionFile()
		{
			descriptionFile.File.Delete();
		}

		/// <summary>
		/// Build the file name of string table
		/// </summary>
		/// <param name="culture">the culture of the string table</param>
		/// <returns>the filename</returns>
		private string GetStringTableFilename(CultureInfo culture, StringTableType stringTableType)
		{
			// Standard tables are named <base>.<culture><ext> and other variants
			// <base>.<culture>.<variant><ext>; for "Pump.xml" in de-DE that gives "Pump.de-DE.xml"
			// and "Pump.de-DE.ShortTxt.xml".
			string documentNameBase = Path.GetFileNameWithoutExtension(DocumentName);
			string ext = Path.GetExtension(DocumentName);
			if (stringTableType == StringTableType.Standard) return String.Format(CultureInfo.InvariantCulture, "{0}.{1}{2}", documentNameBase, culture.Name, ext);
			return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}{3}", documentNameBase, culture.Name, stringTableType, ext);
		}

		/// <summary>
		/// Search the archive for available string tables and mount them.
		/// </summary>
		private void ReadStringTables()
		{
			AbstractFolder stringsFolder = hostArchive.RootFolder.GetFolder(CulturesFolder);
			if (!stringsFolder.Exists) return;
			// Each subfolder name is taken as a culture name; a name that is not a culture throws
			// and that folder is skipped by the catch.
			foreach (AbstractFolder cultureFolder in stringsFolder.GetFolders(false))
			{
				try
				{
					CultureInfo culture = CultureInfo.GetCultureInfo(cultureFolder.Name);
					AbstractFile file = cultureFolder.GetFile(GetStringTableFilename(culture, StringTableType.Standard));
					var stringTable = new StringTable(culture, StringTableType.Standard, file);
					// Only the three variants Standard, SimpleTxt and ShortTxt are looked for, and
					// a table is registered only if its file already exists.
					if (file.Exists) ReadStringTable(stringTable, culture, StringTableType.Standard);
					file = cultureFolder.GetFile(GetStringTableFilename(culture, StringTableType.SimpleTxt));
					stringTable = new StringTable(culture, StringTableType.SimpleTxt, file);
					if (file.Exists) ReadStringTable(stringTable, culture, StringTableType.SimpleTxt);
					file = cultureFolder.GetFile(GetStringTableFilename(culture, StringTableType.ShortTxt));
					stringTable = new StringTable(culture, StringTableType.ShortTxt, file);
					if (file.Exists) ReadStringTable(stringTable, culture, StringTableType.ShortTxt);
				}
				catch
				{
					//If an error occurs, do not add string table.
				}
			}
		}

		private void ReadStringTable(StringTable stringTable, CultureInfo culture, StringTableType stringTableType)
		{
			if (!stringTables.ContainsKey(culture)) stringTables.Add(culture, new Dictionary<StringTableType, StringTable>());
			Dictionary<StringTableType, StringTable> cultureTables = stringTables[culture];
			// Replaces rather than adds, so reading the same variant twice never throws a
			// duplicate-key error.
			if (cultureTables.ContainsKey(stringTableType)) cultureTables.Remove(stringTableType);
			cultureTables.Add(stringTableType, stringTable);
		}

		/// <summary>
		/// Search archive for additional file
		/// </summary>
		private void ReadAdditionalFiles()
		{
			string documentFolderName = Path.GetFileNameWithoutExtension(DocumentName);

			AbstractFolder documentFolder = hostArchive.RootFolder.GetFolder(documentFolderName);
			if (!documentFolder.Exists) { return; }

			// Only files directly in the document folder count; nested folders are not scanned.
			foreach (AbstractFile file in documentFolder.GetFiles(false))
			{
				ArchiveFile result = new ArchiveFile(file);
				additionalFiles.Add(file.Name, result);
			}
		}
	}
}
