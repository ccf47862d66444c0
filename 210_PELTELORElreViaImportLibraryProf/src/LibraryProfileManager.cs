/*
 * Loads a repository's profile file into memory, merges entries and blacklist names from an
 * imported profile stream, and writes the result back to that file. Entries live in two tables,
 * plain and default resolutions, each keyed by placeholder name and then by compiler version, so a
 * later entry with the same pair replaces an earlier one. The constructor reads the stored
 * profile; Import parses the new stream, merges it and calls Save, which rewrites the whole file
 * through Export. A missing or empty profile just yields empty tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ImportLibraryProfile
{
	class LibraryProfileManager
	{
		internal LibraryProfileManager(string stReposFolder)
		{
			// The profile file is named "profile" inside the repository folder and does not have
			// to exist yet.
			_stReposProfile	= Path.Combine(stReposFolder, "profile");

			Initialize();   
		}

		public LibraryProfileEntry[] GetEntries(bool defaultResolution)
		{  
			if (GetEntryTable(defaultResolution) == null)
				Initialize();
			 
			List<LibraryProfileEntry> list = new List<LibraryProfileEntry>();
			// Flattens every version of every placeholder into one array; the order follows
			// dictionary enumeration, not file order.
			foreach (Dictionary<Version, LibraryProfileEntry> dict in GetEntryTable(defaultResolution).Values)
				list.AddRange(dict.Values);

			return list.ToArray();
		}

		void Initialize()
		{
			// All state is reset first, so in-memory changes not yet saved are dropped before the
			// file is read again.
			_entries					= new Dictionary<string, Dictionary<Version, LibraryProfileEntry>>();
			_defaultResolutionEntries	= new Dictionary<string, Dictionary<Version, LibraryProfileEntry>>();
			_blacklist					= new LibraryProfileBlacklist();
 
			if (File.Exists(_stReposProfile))
				using (Stream stream = File.OpenRead(_stReposProfile))
				{
					LibraryProfileEntry[] entries, defaultResolutionEntries;
					LibraryProfileBlacklist blacklist;

					LoadProfile(stream, out entries, out defaultResolutionEntries, out blacklist);

					// With no overwrite handler, a later duplicate in the file replaces an earlier
					// one with the same placeholder name and version.
					MergeEntries(entries, false, null);
					MergeEntries(defaultResolutionEntries, true, null);
					MergeBlacklist(blacklist);
				}
		}

		private static void LoadProfile(	Stream stream,
											out LibraryProfileEntry[] entries,
											out LibraryProfileEntry[] defaultResolutionEntries,
											out LibraryProfileBlacklist blacklist	)
		{
			List<LibraryProfileEntry>	list				= new List<LibraryProfileEntry>();
			List<LibraryProfileEntry>	defaultResoultionList = new List<LibraryProfileEntry>();
			blacklist										= new LibraryProfileBlacklist();

			// A null or empty stream gives empty arrays and an empty blacklist instead of an XML
			// error.
			if ((stream != null) && (stream.Length > 0))
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(stream);

				// Only direct children of the root are read; unknown element names and comment or
				// text nodes are skipped.
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					XmlElement element = node as XmlElement;
					if (element != null)
					{
						if ((element.Name == "Resolution") || (element.Name == "DefaultResolution"))
						{
							string	stPlaceholderName	= element.GetAttribute("PlaceholderName");
							string	stCompilerVersion	= element.GetAttribute("CompilerVersion");
							string	stGroupName			= element.GetAttribute("GroupName");
							string  stResolution		= element.InnerText;

							Version compilerVersion = NULL_VERSION;
							if (!string.IsNullOrEmpty(stCompilerVersion))
								try
								{
									compilerVersion = new Version(stCompilerVersion);
								}
								catch
								{
									// Version needs at least major and minor parts, so a value
									// like "1" throws and only this element is dropped; the load
									// goes on.
									continue;
								}

							LibraryProfileEntry entry = new LibraryProfileEntry(stPlaceholderName, stResolution, compilerVersion, stGroupName);

							if (element.Name == "Resolution")
								list.Add(entry);
							else
								defaultResoultionList.Add(entry);
						}
						else if (element.Name == "BlacklistEntry")
						{
							string stDisplayName = element.InnerText;

							// Names made only of whitespace are ignored, while accepted names are
							// stored untrimmed.
							if (stDisplayName.Trim().Length > 0)
								blacklist.Add(stDisplayName);
						}
					}
				}
			}

			entries					= list.ToArray();
			defaultResolutionEntries= defaultResoultionList.ToArray();
		}

		/// <summary>
		/// Returns only the entries actually written into the table; entries a handler rejects are
		/// left out.
		/// </summary>
		private LibraryProfileEntry[] MergeEntries(	LibraryProfileEntry[] entries, 
													bool defaultResolutions, 
													LibraryProfileImportOverwriteHandler overwriteHandler	)
		{
			List<LibraryProfileEntry> list = new List<LibraryProfileEntry>();
			if ((entries != null) && (entries.Length > 0))
				foreach (LibraryProfileEntry entry in entries)
				{
					Dictionary<Version, LibraryProfileEntry> versions;

					// A placeholder seen for the first time gets its own per-version table.
					GetEntryTable(defaultResolutions).TryGetValue(entry.PlaceholderName, out versions);
					if (versions == null)
					{
						versions = new Dictionary<Version, LibraryProfileEntry>();
						GetEntryTable(defaultResolutions)[entry.PlaceholderName] = versions;
					}

					LibraryProfileEntry existingEntry;
					versions.TryGetValue(entry.CompilerVersion, out existingEntry);
					// The handler is asked only when an entry exists for the same placeholder and
					// version and its resolution or group differs in an ordinal comparison;
					// identical entries, new keys and a null handler all fall through and
					// overwrite.
					if (	(existingEntry!=null)
						&&	(		(existingEntry.Resolution != entry.Resolution)
							||	(existingEntry.GroupName != entry.GroupName)			)
						&&	(overwriteHandler != null)										)
					{
						// A false answer keeps the stored entry and keeps the new one out of the
						// returned list.
						if (!overwriteHandler(existingEntry, entry))
							continue;

						versions[entry.CompilerVersion] = entry;
						list.Add(entry);
						continue;
					}

					versions[entry.CompilerVersion] = entry;
					list.Add(entry);
				}

			return list.ToArray();
		}

		void Save()
		{
			// Regenerates the whole profile file from both tables and the current blacklist.
			using (Stream stream = File.Create(_stReposProfile))
				Export(stream, GetEntries(false), GetEntries(true), Blacklist);
		}

		public void Import(	Stream stream, 
							LibraryProfileImportOverwriteHandler overwriteHandler,
							out LibraryProfileEntry[] entries, 
							out LibraryProfileEntry[] defaultResolutionEntries, 
							out LibraryProfileBlacklist blacklist)
		{
			if ((GetEntryTable(false) == null) || (GetEntryTable(true) == null) || (_blacklist == null))
				Initialize();

			LibraryProfileEntry[] newEntries;
			LibraryProfileEntry[] newDefaultResolutionEntries;

			// The blacklist handed back is the one parsed from the stream, not the merged
			// repository blacklist.
			LoadProfile(stream, out newEntries, out newDefaultResolutionEntries, out blacklist);

			// Callers receive just the entries that were stored, which Program reports as
			// imported.
			entries						= MergeEntries(newEntries, false, overwriteHandler);
			defaultResolutionEntries	= MergeEntries(newDefaultResolutionEntries, true, overwriteHandler);

			MergeBlacklist(blacklist);

			// Saving runs after both merges and the blacklist merge, so the file is written once
			// with all imported data.
			Save();
		}

		public void Export(	Stream stream, 
							IEnumerable<LibraryProfileEntry> entries, 
							IEnumerable<LibraryProfileEntry> defaultResolutionEntries,
							LibraryProfileBlacklist blacklist)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (entries == null)
				throw new ArgumentNullException("entries");

			if (defaultResolutionEntries == null)
				throw new ArgumentNullException("defaultResolutionEntries");

			// write to XML file
			using (MemoryStream mem = new MemoryStream())
			{
				// The XML is built in a memory buffer and copied to the target stream only after
				// the writer is disposed and flushed, so the stream receives the full document in
				// one write.
				using (XmlTextWriter writer = new XmlTextWriter(mem, Encoding.UTF8))
				{
					writer.Formatting = Formatting.Indented;

					writer.WriteStartDocument();
					writer.WriteStartElement("LibraryProfile");

					foreach (LibraryProfileEntry entry in entries)
					{
						writer.WriteStartElement("Resolution");
						writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
						if ((entry.CompilerVersion != null) && (entry.CompilerVersion != NULL_VERSION))
							writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
						// An empty group name is omitted; on reload GetAttribute yields an empty
						// string for it again.
						if (!string.IsNullOrEmpty(entry.GroupName))
							writer.WriteAttributeString("GroupName", entry.GroupName);
						writer.WriteString(entry.Resolution);
						writer.WriteEndElement();
					}

					foreach (LibraryProfileEntry entry in defaultResolutionEntries)
					{
						writer.WriteStartElement("DefaultResolution");
						writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
						if ((entry.CompilerVersion != null) && (entry.CompilerVersion != NULL_VERSION))
							writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
						if (!string.IsNullOrEmpty(entry.GroupName))
							writer.WriteAttributeString("GroupName", entry.GroupName);
						writer.WriteString(entry.Resolution);
						writer.WriteEndElement();
					}

					// A null blacklist writes no BlacklistEntry elements rather than failing.
					if (blacklist != null)
						foreach (string stDisplayName in blacklist.GetEntries())
						{
							writer.WriteStartElement("BlacklistEntry");
							writer.WriteString(stDisplayName);
							writer.WriteEndElement();
						}

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}
				byte[] data = mem.ToArray();
				stream.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Only adds names, so entries already blacklisted in the repository stay, and
		/// case-insensitive duplicates collapse into one.
		/// </summary>
		private void MergeBlacklist(LibraryProfileBlacklist blacklist)
		{
			if (blacklist != null)
				foreach (string displayName in blacklist.GetEntries())
					_blacklist.Add(displayName);
		}

		public LibraryProfileBlacklist Blacklist
		{
			get
			{
				if (_blacklist == null)
					Initialize();
				return _blacklist;
			}
		}

		/// <summary>
		/// Selects the default-resolution table when true and the plain table otherwise; every
		/// merge and read goes through this switch.
		/// </summary>
		private Dictionary<string, Dictionary<Version, LibraryProfileEntry>> GetEntryTable(bool defaultResolution)
		{
			return defaultResolution ? _defaultResolutionEntries : _entries;
		}

		/// <summary>
		/// Marks an entry that has no compiler version, both in the tables and when writing.
		/// </summary>
		static readonly Version NULL_VERSION = new Version(0, 0, 0, 0);

		private string										_stReposProfile;
		private Dictionary<string, Dictionary<Version, LibraryProfileEntry>> _entries;
		private Dictionary<string, Dictionary<Version, LibraryProfileEntry>> _defaultResolutionEntries;
		private LibraryProfileBlacklist						_blacklist;
	}
}
