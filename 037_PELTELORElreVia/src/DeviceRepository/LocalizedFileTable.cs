/*
 * Collects localized repository file references from XML file tables into a map keyed by
 * "namespace:identifier", whose values map normalized language codes to RepositoryFileHandler
 * objects. AddFileTable walks each Language group, and RepositoryFileHandler reads every File
 * element in it. GetFile then picks the entry for the current UI culture, with an English
 * fallback. The same table instance is handed to every LocalFile, which reads RepositorySource and
 * DeviceIdentification from it when opening, so DeviceIdentification has to be set before files
 * are opened.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Threading;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Hilfsklasse zum einlesen von Tabellen.
	/// </summary>
	internal class LocalizedFileTable
	{
		/// <summary>
		/// Liste von lokalisierten Dateien mit dem Identifier als Schlüssel.
		/// Diese enthält ein 'language/file'-Paar.
		/// </summary>
		private readonly LDictionary<string,LDictionary<string,RepositoryFileHandler>> _htFilesById = new LDictionary<string,LDictionary<string,RepositoryFileHandler>>();

		/// <summary>
		/// Liste von Sprachen die im DeviceRepository verfügbar sind.
		/// </summary>
		private readonly LDictionary<string,string> _htLanguages = new LDictionary<string,string>();

		private IDeviceIdentification _device;

		private readonly IRepositorySource _source;

		private int _nVendorId;

		public LocalizedFileTable(IRepositorySource source)
		{
			_source = source;
		}

		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				return _device;
			}
			set
			{
				_device = value;
			}
		}

		public int VendorID
		{
			get
			{
				return _nVendorId;
			}
			set
			{
				_nVendorId = value;
			}
		}

		public IRepositorySource RepositorySource
		{
			get
			{
				return _source;
			}
		}
		
		public void AddFileTable(XmlReader reader)
		{
			string stNamespace = reader.GetAttribute("namespace");
			// A table without a namespace attribute is ignored and the reader is not moved, so the
			// caller still sits on this element.
			if (stNamespace == null || stNamespace.Equals(""))
				return;

			if (!reader.IsEmptyElement)
			{
				reader.Read();

				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					// This element has more than 1 language available
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Language")
					{
						string stLanguage = reader.GetAttribute("lang");
						reader.Read();

						while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
						{
							// Add a new repository file
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
							{
								try
								{
									// RepositoryFileHandler consumes the whole File element, so
									// the loop continues on the next sibling.
									AddFile(stNamespace, stLanguage, new RepositoryFileHandler(reader, this));
								}
								catch (Exception e)
								{
									// A failed entry is only logged. If the reader is still on the
									// File start tag, the element is skipped so parsing can go on.
									Debug.WriteLine(e);
									if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
										reader.Skip();
								}
							}
							else
							{
								reader.Skip();
							}
						}

						reader.Read();
					}
						// This element has only one language
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read();
		}

		public RepositoryFileHandler GetFile(string stName)
		{
			LDictionary<string,RepositoryFileHandler> language = null;
			_htFilesById.TryGetValue(stName, out language); 
			if(language == null)
				return null;

			CultureInfo myCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			string stLanguage = string.Empty;

			// A neutral culture such as "de" becomes "de-de", matching the doubled form AddFile
			// stores; a specific one such as "de-DE" is only lowercased to "de-de".
			if (myCulture.IsNeutralCulture && myCulture.Name.Contains("-") == false)
			{
                stLanguage = String.Concat(myCulture.Name, "-", myCulture.Name);
			}
			else
				stLanguage = myCulture.Name;

			stLanguage = stLanguage.ToLowerInvariant();

			RepositoryFileHandler file = null;
			language.TryGetValue(stLanguage, out file);
			if(file == null)
			{
				// Look for an English one
				stLanguage = "en-en";
				// "en-en" is the key AddFile builds for lang="en"; the result is null if that
				// entry is missing too.
				language.TryGetValue(stLanguage, out file);
			}
			return file;
		}

		public string GetFileName(string stName, string stLanguage)
		{
			LDictionary<string,RepositoryFileHandler> language = null;
			_htFilesById.TryGetValue(stName, out language); 
			if(language != null)
			{
				// Uses the same doubling as AddFile but, unlike GetFile, does not lowercase the
				// argument.
				if(stLanguage.Contains("-") == false)
					stLanguage = string.Concat(stLanguage, "-", stLanguage);

				RepositoryFileHandler file = null;
				language.TryGetValue(stLanguage, out file);
				// Only LocalFile references carry a name; any other kind gives string.Empty.
				if(file != null && file.GetFile is LocalFile)
					return ((LocalFile)file.GetFile).FileName;
			}
			return string.Empty;
		}

		public PELTELOR.ElreVia.Utilities.LList<string> GetLanguages
		{
			get
			{
				// Builds a new list on each call, leaving out empty entries.
				PELTELOR.ElreVia.Utilities.LList<string> list = new PELTELOR.ElreVia.Utilities.LList<string>();
				foreach (KeyValuePair<string,string> kp in _htLanguages)
				{
					string language = kp.Value;
					if(language != null && language != string.Empty)
						list.Add(language);
				}

				return list;
			}
		}

		private void AddFile(string stNamespace, string stLanguage, RepositoryFileHandler fileHandler)
		{
			// Check if the Identifier already exists 
			// else add a new Dictionary
			string stIdentifier = stNamespace + ":" + fileHandler.Identifier;
			LDictionary<string,RepositoryFileHandler> language = null; 
			_htFilesById.TryGetValue(stIdentifier, out language); 
			if(language == null)
			{
				language = new LDictionary<string,RepositoryFileHandler>();
				_htFilesById[stIdentifier] = language;
			}

			if(stLanguage.Contains("-") == false)
				stLanguage = string.Concat(stLanguage, "-", stLanguage);

			// A later File with the same key and language replaces the earlier handler.
			language[stLanguage] = fileHandler;

			_htLanguages[stLanguage] = stLanguage;
		}
	}
}
