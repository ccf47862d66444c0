/*
 * Represents the root of a document tree that is read from and written to XML under the element
 * name "DorsaVo", with Lang and SchemaVersion attributes. Read walks the root's attributes and
 * child elements, creating a typed child for each known name and handing other names to
 * CreateChild; Write emits the XML declaration, the attributes, any text and CDATA, then the
 * children in list order. Beside the tree it keeps per-culture string tables keyed by CultureInfo
 * and RID, filled through UpdateDictionaries or AddLocalizedStringToDictionary and queried by
 * exact culture first, then by same language. The child elements present decide what the
 * Is...Document properties and DocumentType report. ReadPreview switches on preview mode before
 * Read, so parsing can stop early once PreviewCompleted is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace DorsaVo
{
	public class LXD : LXDElement
	{
		public const string LXD_DORSAVO = "DorsaVo";
		public const string LXD_LANG = "Lang";
		public const string LXD_SCHEMAVERSION = "SchemaVersion";
		public const string LXD_RID = "RID";

		/// <summary>
		/// Created with useUserOverride false, so user-customized regional settings on the machine
		/// do not change formatting; GetCultureInfo hands out these same instances for their names.
		/// </summary>
		public static CultureInfo CiEnUs = new CultureInfo("en-US", false);
		public static CultureInfo CiDeDe = new CultureInfo("de-DE", false);
		public static CultureInfo CiFrFr = new CultureInfo("fr-FR", false);

		public static string StandardFileExtension = "lxd";

		public static string True = "true";
		public static string False = "false";

		/// <summary>
		/// Accepts exactly these eight child types and refuses any other.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDDescriptionInfo) ||
				typeOfChild == typeof(LXDDevice) ||
				typeOfChild == typeof(LXDDeviceModule) ||
				typeOfChild == typeof(LXDStringTable) ||
				typeOfChild == typeof(LXDFunctionBlockLibrary) ||
				typeOfChild == typeof(LXDApplication) ||
				typeOfChild == typeof(LXDMotor) ||
				typeOfChild == typeof(LXDEncoder))
				return true;
			return false;
		}

		/// <summary>
		/// Set to true only by ReadPreview and copied by CloneTo; Read checks it together with
		/// PreviewCompleted after each node.
		/// </summary>
		bool _isPreviewOnly = false;

		internal bool PreviewCompleted = false;
		/// <summary>
		/// Both start null; CloneTo gives the clone its own FileInfo for the same path.
		/// </summary>
		FileInfo _FileInfo = null;
		string _FileName = null;

		/// <summary>
		/// Attribute numbers are parsed and formatted with en-US, so "1.5" reads the same on every
		/// machine.
		/// </summary>
		public static readonly CultureInfo NUMERICFORMATPROVIDER = CiEnUs;


		public LXD()
			: base(null)
		{
			this._elementName = LXD_DORSAVO;
		}


		/// <summary>
		/// Upserts one string: it finds the table whose culture Equals the argument, creates an
		/// empty table when there is none, then adds or overwrites the RID. Example: two calls with
		/// de-DE and "R1", first "A" and then "B", leave de-DE["R1"] = "B".
		/// </summary>
		public void AddLocalizedStringToDictionary(CultureInfo cultureInfo, string rid, string value)
		{
			Dictionary<string, string> dic = null;
			foreach (CultureInfo ci in dictionaries.Keys)
				if (ci.Equals(cultureInfo))
				{
					dic = dictionaries[ci];
					break;
				}
			if (dic == null)
			{
				dic = new Dictionary<string, string>();
				dictionaries.Add(cultureInfo, dic);
			}
			if (dic.ContainsKey(rid))
				dic[rid] = value;
			else
				dic.Add(rid, value);
		}


		public void ClearDictionaries()
		{
			dictionaries.Clear();
		}

		public override LXDElement CloneTo(LXDElement parentOfClone)
		{
			// The base clone must come back as an LXD; otherwise cloning fails with an
			// ApplicationException.
			LXD result = base.CloneTo(parentOfClone) as LXD;
			if (result == null)
				throw new ApplicationException("Error while creating clone for type LXD");
			result._isPreviewOnly = _isPreviewOnly;
			result.PreviewCompleted = PreviewCompleted;
			result._FileInfo = _FileInfo != null ? new FileInfo(_FileInfo.FullName) : null;
			result._FileName = this._FileName;

			// Entries are copied one by one into the clone's own tables through
			// UpdateDictionaries, so later changes to the clone's strings do not reach this
			// document.
			foreach (KeyValuePair<CultureInfo, Dictionary<string, string>> keyValuePair in dictionaries)
				result.UpdateDictionaries(keyValuePair.Key, keyValuePair.Value);
			return result;
		}

		/// <summary>
		/// Resolves a RID in two stages. An exact culture key wins, and if that table lacks the RID
		/// the fallback is returned without trying other cultures. Otherwise the first table in
		/// enumeration order with the same two-letter language is used. Example: with only a de-DE
		/// table, a request for de-AT returns de-DE's text if the RID is there, else fallBackValue.
		/// </summary>
		internal string GetLocalizedString(string rid, CultureInfo cultureInfo, string fallBackValue)
		{

			if (dictionaries.ContainsKey(cultureInfo))
			{
				/* Exact match found! */
				if (!dictionaries[cultureInfo].ContainsKey(rid))
					return fallBackValue;
				else
					return dictionaries[cultureInfo][rid];
			}
			/* simple partial match */
			foreach (CultureInfo ci in dictionaries.Keys)
			{
				if (ci.TwoLetterISOLanguageName.Equals(cultureInfo.TwoLetterISOLanguageName))
				{
					if (!dictionaries[ci].ContainsKey(rid))
						return fallBackValue;
					else
						return dictionaries[ci][rid];
				}
			}
			return fallBackValue;

		}


		/// <summary>
		/// Same lookup as GetLocalizedString, but it returns null where that method returns the
		/// fallback, so callers can tell that a string is missing.
		/// </summary>
		public string GetLocalizedStringFromDictionary(string rid, CultureInfo cultureInfo)
		{
			if (dictionaries.ContainsKey(cultureInfo))
			{
				/* Exact match found! */
				if (!dictionaries[cultureInfo].ContainsKey(rid))
					return null;
				else
					return dictionaries[cultureInfo][rid];
			}
			/* simple partial match */
			foreach (CultureInfo ci in dictionaries.Keys)
			{
				if (ci.TwoLetterISOLanguageName.Equals(cultureInfo.TwoLetterISOLanguageName))
				{
					if (!dictionaries[ci].ContainsKey(rid))
						return null;
					else
						return dictionaries[ci][rid];
				}
			}
			return null;
		}



		/// <summary>
		/// Asks the first document body found, in this fixed order, for its preview RIDs; a
		/// document with none of these children, an encoder-only one included, yields an empty
		/// collection.
		/// </summary>
		internal StringCollection GetPreviewRIDs()
		{
			if (IsDeviceDocument) return Device.GetPreviewRIDs();
			if (IsDeviceModuleDocument) return DeviceModule.GetPreviewRIDs();
			if (IsFunctionBlockLibraryDocument) return FunctionBlockLibrary.GetPreviewRIDs();
			if (IsApplicationDocument) return Application.GetPreviewRIDs();
			if (IsStringTable) return StringTable.GetPreviewRIDs();
			if (IsMotorDocument) return Motor.GetPreviewRIDs();
			return new StringCollection();
		}


		bool _ignoreDescriptiveDataInCompare = false;


		/// <summary>
		/// Set by the two-argument IdenticalWith and kept afterwards, so it also applies to later
		/// comparisons made without that argument.
		/// </summary>
		internal bool IgnoreDescriptiveDataInCompare
		{
			get { return _ignoreDescriptiveDataInCompare; }
		}

		/// <summary>
		/// Returns a copy in which each inner table is a new dictionary, so edits to the result do
		/// not reach the stored strings; the CultureInfo keys are the same objects.
		/// </summary>
		protected IDictionary<CultureInfo, IDictionary<string, string>> GetDictionaries()
		{
			Dictionary<CultureInfo, IDictionary<string, string>> dict = new Dictionary<CultureInfo, IDictionary<string, string>>();
			foreach (CultureInfo ci in dictionaries.Keys)
			{
				Dictionary<string, string> dictInner = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> kvp in dictionaries[ci])
					dictInner.Add(kvp.Key, kvp.Value);
				dict.Add(ci, dictInner);
			}

			return dict;
		}

		/// <summary>
		/// Matches the three built-in names case-insensitively and returns the shared instances, so
		/// "de-de" yields CiDeDe; any other name, such as "it-IT", builds a new CultureInfo on each
		/// call.
		/// </summary>
		public static CultureInfo GetCultureInfo(string cultureInfoValue)
		{
			if (cultureInfoValue.ToUpperInvariant().Equals("EN-US"))
				return CiEnUs;
			if (cultureInfoValue.ToUpperInvariant().Equals("DE-DE"))
				return CiDeDe;
			if (cultureInfoValue.ToUpperInvariant().Equals("FR-FR"))
				return CiFrFr;
			return new CultureInfo(cultureInfoValue);
		}

		/// <summary>
		/// Prefers a DescriptionInformation child of the root; otherwise it looks for a
		/// DescriptionInfo child of Device and then of DeviceModule, and when both bodies exist the
		/// DeviceModule result is used even if it is null.
		/// </summary>
		public LXDDescriptionInfo DescriptionInformation
		{
			get
			{
				LXDDescriptionInfo desNewStructure = GetFirstChildWith("DescriptionInformation") as LXDDescriptionInfo;
				if (desNewStructure != null)
					return desNewStructure;

				if (IsDeviceDocument)
					desNewStructure = Device.GetFirstChildWith("DescriptionInfo") as LXDDescriptionInfo;
				if (IsDeviceModuleDocument)
					desNewStructure = DeviceModule.GetFirstChildWith("DescriptionInfo") as LXDDescriptionInfo;

				return desNewStructure;
			}
		}

		/// <summary>
		/// Per-culture string tables, mapping culture to (RID to text); filled by the
		/// UpdateDictionaries overloads and AddLocalizedStringToDictionary, emptied by
		/// ClearDictionaries.
		/// </summary>
		readonly Dictionary<CultureInfo, Dictionary<string, string>> dictionaries = new Dictionary<CultureInfo, Dictionary<string, string>>();

		/// <summary>
		/// Puts the document's own Culture first when it has no table, then adds every culture that
		/// has one. Example: Lang "en-US" with a de-DE table gives [en-US, de-DE]; with tables for
		/// en-US and de-DE only the table keys are listed.
		/// </summary>
		public ICollection<CultureInfo> AvailableLocalizations
		{
			get
			{
				List<CultureInfo> cc = new List<CultureInfo>();

				if (!dictionaries.ContainsKey(Culture))
					cc.Add(Culture);

				cc.AddRange(dictionaries.Keys);

				return cc;

			}
		}

		public LXDApplication Application
		{
			get { return GetFirstChildWith("Application") as LXDApplication; }
		}

		/// <summary>
		/// Derived from the Lang attribute on each read; the setter stores the culture name, e.g.
		/// "fr-FR".
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				return GetCultureInfo(Lang);
			}
			set
			{
				Lang = value.Name;
			}
		}

		public LXDDevice Device
		{
			get { return GetFirstChildWith("Device") as LXDDevice; }
		}

		public LXDDeviceModule DeviceModule
		{
			get { return GetFirstChildWith("DeviceModule") as LXDDeviceModule; }
		}

		public LXDEncoder Encoder
		{
			get { return GetFirstChildWith("Encoder") as LXDEncoder; }
		}

		public FileInfo FileInfo
		{
			get
			{
				return _FileInfo;
			}
			set
			{
				_FileInfo = value;
			}
		}

		public string FileName
		{
			get
			{
				return _FileName;
			}
			set
			{
				_FileName = value;
			}
		}

		public LXDFunctionBlockLibrary FunctionBlockLibrary
		{
			get { return GetFirstChildWith("FunctionBlockLibrary") as LXDFunctionBlockLibrary; }
		}

		/// <summary>
		/// Each Is...Document property only tests for a child with that element name, so a document
		/// can report several kinds at once.
		/// </summary>
		public bool IsApplicationDocument
		{
			get { return HasChild("Application"); }
		}

		public bool IsDeviceDocument
		{
			get { return HasChild("Device"); }
		}

		public bool IsDeviceModuleDocument
		{
			get { return HasChild("DeviceModule"); }
		}

		public bool IsEncoderDocument
		{
			get { return HasChild("Encoder"); }
		}

		public bool IsFunctionBlockLibraryDocument
		{
			get { return HasChild("FunctionBlockLibrary"); }
		}

		public bool IsMotorDocument
		{
			get { return HasChild("Motor"); }
		}

		public bool IsPreviewOnly
		{
			get { return _isPreviewOnly; }
		}

		public bool IsStringTable
		{
			get { return HasChild("StringTable"); }
		}

		/// <summary>
		/// As in the other attribute properties, a null lookup means the attribute is absent, so it
		/// is added; otherwise the stored value is replaced.
		/// </summary>
		public string Lang
		{
			get { return _attributes[LXD_LANG]; }
			set
			{

				if (_attributes[LXD_LANG] == null)
					_attributes.Add(LXD_LANG, value);
				else
					_attributes[LXD_LANG] = value;
			}
		}

		public LXDMotor Motor
		{
			get { return GetFirstChildWith("Motor") as LXDMotor; }
		}

		public string SchemaVersion
		{
			get { return _attributes[LXD_SCHEMAVERSION]; }
			set
			{
				if (_attributes[LXD_SCHEMAVERSION] == null)
					_attributes.Add(LXD_SCHEMAVERSION, value);
				else
					_attributes[LXD_SCHEMAVERSION] = value;
			}
		}

		public LXDStringTable StringTable
		{
			get { return GetFirstChildWith("StringTable") as LXDStringTable; }
		}

		/// <summary>
		/// Checks kinds in this order and returns the first one present; a document holding only a
		/// string table reports Unknown because StringTable is not checked.
		/// </summary>
		public LXDDocumentType DocumentType
		{
			get
			{
				if (IsApplicationDocument)
					return LXDDocumentType.Application;
				if (IsDeviceDocument)
					return LXDDocumentType.Device;
				if (IsDeviceModuleDocument)
					return LXDDocumentType.DeviceModule;
				if (IsEncoderDocument)
					return LXDDocumentType.Encoder;
				if (IsFunctionBlockLibraryDocument)
					return LXDDocumentType.FunctionBlockLibrary;
				if (IsMotorDocument)
					return LXDDocumentType.Motor;
				return LXDDocumentType.Unknown;
			}
		}

		/// <summary>
		/// Stores the flag where the base comparison can read it through
		/// IgnoreDescriptiveDataInCompare, then delegates.
		/// </summary>
		public bool IdenticalWith(LXDElement otherLxdElement, bool ignoreDescriptiveDataInCompare)
		{
			this._ignoreDescriptiveDataInCompare = ignoreDescriptiveDataInCompare;
			return IdenticalWith(otherLxdElement);
		}

		/// <summary>
		/// Merges a string-table document into the table for that document's Lang: RIDs already
		/// present are overwritten, new ones are added, and RIDs the document lacks are kept.
		/// </summary>
		public void UpdateDictionaries(LXD lxdStringTableDocument)
		{
			CultureInfo ci = GetCultureInfo(lxdStringTableDocument.Lang);

			if (!dictionaries.ContainsKey(ci))
				dictionaries.Add(ci, new Dictionary<string, string>());

			Dictionary<string, string> dictionary = dictionaries[ci];

			foreach (LXDLocalizedElement localizedElement in lxdStringTableDocument.StringTable.StringTableEntries)
			{
				if (dictionary.ContainsKey(localizedElement.RID))
					dictionary[localizedElement.RID] = localizedElement.CDATA;
				else
					dictionary.Add(localizedElement.RID, localizedElement.CDATA);
			}
		}

		/// <summary>
		/// Same merge from a plain dictionary; its entries are copied, and the dictionary object
		/// itself is not stored.
		/// </summary>
		public void UpdateDictionaries(CultureInfo culture, IDictionary<string, string> dictionary)
		{
			if (!dictionaries.ContainsKey(culture))
				dictionaries.Add(culture, new Dictionary<string, string>());

			Dictionary<string, string> dictionary2 = dictionaries[culture];

			foreach (KeyValuePair<string, string> kvp in dictionary)
			{
				if (dictionary2.ContainsKey(kvp.Key))
					dictionary2[kvp.Key] = kvp.Value;
				else
					dictionary2.Add(kvp.Key, kvp.Value);
			}
		}

		public void UpdateDictionaries(CultureInfo culture, string rid, string entry)
		{
			if (!dictionaries.ContainsKey(culture))
				dictionaries.Add(culture, new Dictionary<string, string>());

			Dictionary<string, string> dictionary2 = dictionaries[culture];
			if (dictionary2.ContainsKey(rid))
				dictionary2[rid] = entry;
			else
				dictionary2.Add(rid, entry);
		}


		internal override void Read(XmlReader xmlReader)
		{
			// The root name is set to DorsaVo whatever tag the reader is on.
			_elementName = LXD_DORSAVO;

			// Captured before visiting attributes, because once the reader moves onto an attribute
			// IsEmptyElement no longer describes the element.
			bool isEmptyElement = xmlReader.IsEmptyElement;

			// The xmlns:xsi declaration has the local name "xsi" and is skipped. Other attributes,
			// xsi:noNamespaceSchemaLocation included, are stored under their local name, and Write
			// restores that one's prefix.
			if (xmlReader.HasAttributes)
				while (xmlReader.MoveToNextAttribute())
					if (!xmlReader.LocalName.Equals("xsi"))
						_attributes.Add(xmlReader.LocalName, xmlReader.Value);

			if (isEmptyElement)
				return;

			bool finish = false;
			// Each child element is created and reads itself from the shared reader; the first
			// EndElement this loop sees ends the root.
			while (!finish && xmlReader.Read())
			{
				XmlNodeType xmlnt = xmlReader.NodeType;
				switch (xmlnt)
				{
					case XmlNodeType.Element:
						LXDElement elementChild;
						switch (xmlReader.Name)
						{
							case "DescriptionInformation":
								elementChild = new LXDDescriptionInfo(this, "DescriptionInformation");
								break;
							case "StringTable":
								elementChild = new LXDStringTable(this);
								break;
							case "Device":
								elementChild = new LXDDevice(this);
								break;
							case "DeviceModule":
								elementChild = new LXDDeviceModule(this);
								break;
							case "FunctionBlockLibrary":
								elementChild = new LXDFunctionBlockLibrary(this);
								break;
							case "Application":
								elementChild = new LXDApplication(this);
								break;
							case "Motor":
								elementChild = new LXDMotor(this);
								break;
							case "Encoder":
								elementChild = new LXDEncoder(this);
								break;
							default:
								// Unknown names go to CreateChild by local name, while the cases
								// above match the qualified name.
								elementChild = CreateChild(xmlReader.LocalName);
								break;
						}
						elementChild.Read(xmlReader);
						break;
					case XmlNodeType.EndElement:
						finish = true;
						break;
				}
				// In a preview read, the loop stops after the current node once PreviewCompleted
				// has been set.
				if (_isPreviewOnly && PreviewCompleted)
					finish = true;
			}
		}

		/// <summary>
		/// Turns on preview mode and clears the completion flag before a normal Read; the mode
		/// stays on afterwards, as IsPreviewOnly shows.
		/// </summary>
		internal void ReadPreview(XmlReader xmlReader)
		{
			_isPreviewOnly = true;
			PreviewCompleted = false;
			Read(xmlReader);
		}

		internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
		{
			// The root writes the XML declaration itself, so the writer has to be at the start of
			// a document.
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(this._elementName);
			// Lang is written from the culture argument rather than the stored value, so the same
			// tree can be saved for another language; noNamespaceSchemaLocation gets the xsi
			// prefix and the XML Schema instance namespace.
			foreach (string nameOfAttribute in _attributes.Keys)
			{
				if (nameOfAttribute.Equals("noNamespaceSchemaLocation"))
					xmlWriter.WriteAttributeString("xsi", nameOfAttribute, "http://www.w3.org/2001/XMLSchema-instance", _attributes[nameOfAttribute]);
				else if (nameOfAttribute.Equals(LXD_LANG))
					xmlWriter.WriteAttributeString(nameOfAttribute, culture.ToString());
				else
					xmlWriter.WriteAttributeString(nameOfAttribute, _attributes[nameOfAttribute]);
			}
			if (_text != null)
				xmlWriter.WriteString(_text);
			if (_cdata != null)
				xmlWriter.WriteCData(_cdata);

			foreach (LXDElement childElement in _childList)
				childElement.Write(xmlWriter, culture);

			xmlWriter.WriteEndElement();
		}
	}
}
