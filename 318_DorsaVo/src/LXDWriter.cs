namespace DorsaVo {
	using System.Collections.Generic;
	using System.Xml;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// Writer for Lanrovel XML documents.
	/// </summary>
	public class LXDWriter {
		/// <summary>
		/// Returns the default xml writer settings for LXD
		/// </summary>
		public static XmlWriterSettings GetDefaultXmlWriterSettings()
		{
			// UTF-8 with tab indentation and CRLF line ends is the layout every file written
			// through the path overloads gets.
			XmlWriterSettings settings = new XmlWriterSettings
			{ Encoding = System.Text.Encoding.UTF8, Indent = true, IndentChars = "\t", NewLineChars = "\r\n" };
			return settings;
		}

		/// <summary>
		/// Writes the lxd to an xml writer.
		/// </summary>
		public void Write(LXD lxd, XmlWriter xmlWriter) {
			lxd.Write(xmlWriter, lxd.Culture);
		}

		/// <summary>
		/// Writes the element to an xml writer.
		/// </summary>
		public void Write(LXDElement lxdElement, XmlWriter xmlWriter) {
			// An element with no enclosing LXD is written with LXD.CiEnUs instead of a document
			// culture.
			lxdElement.Write(xmlWriter, lxdElement.EnclosingLXD != null ? lxdElement.EnclosingLXD.Culture : LXD.CiEnUs);
		}

		/// <summary>
		/// Writes the LXD to an xml writer using a certain culture for all localizations.
		/// </summary>
		public void Write(LXD lxd, XmlWriter xmlWriter, CultureInfo culture) {
			lxd.Write(xmlWriter, culture);
		}

		/// <summary>
		/// Writes the LXD element to an xml writer.
		/// </summary>
		public void Write(LXDElement lxdElement, XmlWriter xmlWriter, CultureInfo culture) {
			lxdElement.Write(xmlWriter, culture);
		}

		/// <summary>
		/// Writes the lxd to a path.
		/// </summary>
		public void Write(LXD lxd, string path) {
			Write(lxd, path, lxd.Culture);
		}

		/// <summary>
		/// Writes the LXD to a path using a certain culture for all localizations.
		/// </summary>
		public void Write(LXD lxd, string path, CultureInfo culture) {
			XmlWriterSettings settings = GetDefaultXmlWriterSettings();
			// Kept outside the try so the finally block can close the writer when Create or Write
			// throws.
			XmlWriter xmlWriter = null;
			try {
				xmlWriter = XmlWriter.Create(path, settings);
				Write(lxd, xmlWriter, culture);
			}
			finally {
				if (xmlWriter != null) {
					// Closing flushes buffered output to the file; without it the written document
					// could be left incomplete.
					xmlWriter.Close();
				}
			}
		}

		/// <summary>
		/// Writes the LXD main document and string tables for all alternative cultures found in the LXD.
		/// </summary>
		/// <param name="mainDocumentPath">Path of LXD main document, including file name.</param>
		/// <param name="writeStringTablesIntoSubDirectories">Indicates whether to write the string tables into sub directories having the same name as the culture name.</param>
		/// <returns>Dictionary of string table paths, keyed by culture.</returns>
		public Dictionary<CultureInfo, string> WriteWithAllLocalizations(LXD lxd, string mainDocumentPath, bool writeStringTablesIntoSubDirectories) {
			return WriteWithAllLocalizations(lxd, mainDocumentPath, writeStringTablesIntoSubDirectories, false);
		}

		/// <summary>
		/// Writes the LXD main document and string tables for all alternative cultures found in the LXD.
		/// </summary>
		/// <param name="mainDocumentPath">Path of LXD main document, including file name.</param>
		/// <param name="writeStringTablesIntoSubDirectories">Indicates whether to write the string tables into sub directories having the same name as the culture name.</param>
		/// <param name="optimizeStringTables">Removes or minimizes the StringTable entries.</param>
		/// <returns>Dictionary of string table paths, keyed by culture.</returns>
		public Dictionary<CultureInfo, string> WriteWithAllLocalizations(LXD lxd, string mainDocumentPath, bool writeStringTablesIntoSubDirectories, bool optimizeStringTables) {
			return WriteWithAllLocalizations(lxd, mainDocumentPath, writeStringTablesIntoSubDirectories, optimizeStringTables, null);
		}

		/// <summary>
		/// Writes the LXD main document and string tables for all alternative cultures found in the LXD.
		/// </summary>
		/// <param name="mainDocumentPath">Path of LXD main document, including file name.</param>
		/// <param name="writeStringTablesIntoSubDirectories">Indicates whether to write the string tables into sub directories having the same name as the culture name.</param>
		/// <param name="optimizeStringTables">Removes or minimizes the StringTable entries.</param>
		/// <param name="stringTableTypeFragment">File name fragment for StringTable document type</param>
		/// <returns>Dictionary of string table paths, keyed by culture.</returns>
		public Dictionary<CultureInfo, string> WriteWithAllLocalizations(LXD lxd, string mainDocumentPath, bool writeStringTablesIntoSubDirectories, bool optimizeStringTables, string stringTableTypeFragment) {
			// The main document is written first and always, even when no string table follows.
			Write(lxd, mainDocumentPath);
			
			Dictionary<CultureInfo, string> stringTablePaths = new Dictionary<CultureInfo,string>();
			foreach (CultureInfo culture in lxd.AvailableLocalizations) {
				// Skip writing the StringTable for the main culture because contents are already present in the main document
                if (culture.Equals(lxd.Culture)) continue;

				LXD stringTable = LXDServiceProvider.ExportStringTable(lxd, culture, optimizeStringTables);
                // A culture whose export yields no table or no entries is skipped, so it gets no
                // file and no dictionary entry.
                if (stringTable?.StringTable?.StringTableEntries == null || stringTable.StringTable.StringTableEntries.Count == 0)
                    continue;

				string path = Path.GetDirectoryName(mainDocumentPath);
				// A path with no directory part, such as a bare file name, writes the string tables
				// relative to the current directory.
				if (string.IsNullOrEmpty(path)) {
					path = ".";
				}
				if (!string.IsNullOrEmpty(path)) {
					if (writeStringTablesIntoSubDirectories) {
						// With sub directories, the main document at "out/motor.lxd" puts the
						// de-DE table under "out/de-DE/".
						path = Path.Combine(path, culture.ToString());
					}
					if (!Directory.Exists(path)) {
						Directory.CreateDirectory(path);
					}
					// The file name is the main name plus culture, optional type fragment and
					// standard extension, e.g. "motor.de-DE.<fragment>.<extension>".
					string filename = Path.GetFileNameWithoutExtension(mainDocumentPath) + "." + culture;
                    if (!string.IsNullOrEmpty(stringTableTypeFragment))
                    {
                        filename += "." + stringTableTypeFragment;
                    }
                    filename += "." + LXD.StandardFileExtension;

					string stringTablePath = Path.Combine(path, filename);
					Write(stringTable, stringTablePath);
					// Add would throw on a repeated culture, so this relies on
					// AvailableLocalizations listing each culture only once.
					stringTablePaths.Add(culture, stringTablePath);
				}
			}
			return stringTablePaths;
		}
	}
}
