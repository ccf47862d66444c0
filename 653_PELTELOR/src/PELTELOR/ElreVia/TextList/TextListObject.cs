/*
 * Holds a text list as rows (an ID, a default text and one text per language) plus the ordered
 * list of language names, and keeps each row's language-text count equal to the language count.
 * Rows are filled by the editing methods, by Import from separator-delimited text, and by
 * deserialization or cloning, which rebalance them afterwards. Dump writes the rows back out as
 * XML or as separator-delimited text, escaping IEC '$' sequences. Find and replace address a cell
 * through a packed position whose column 0 is the ID, column 1 the default text and column 2
 * onward the languages. GetLanguageModel turns the list into generated IEC code: a hidden function
 * block whose init and exit methods register or unregister a lower-cased text file, and a dummy
 * GVL whose CRC changes whenever the data does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CodeAnalysis.CodeAnalyser;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The persisted text-list object type; the type GUID attribute is also read back by the static
	/// TypeGuid property through reflection.
	/// </summary>
	[ PELTELOR.ElreVia.Core.Components.TypeGuid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}") ]
	[StorageVersion("3.3.0.0")]
	public class TextListObject : GenericObject2, ITextListObject6, IFindReplace3, ILanguageModelProvider2, IProjectConverterListener, ILibManVisibility, IHasAssociatedOnlineHelpTopic
	{
		#region Constructors
		/// <summary>
		/// The parameterless constructor starts with one blank row, so a new list opens with a row
		/// ready for editing.
		/// </summary>
		public TextListObject()
		{			
			this.Initialize(true);
		}

		/// <summary>
		/// Passing false gives an object with no rows at all; Import and deserialization then
		/// supply the content.
		/// </summary>
		public TextListObject(bool bAddEmptyRow)
		{					
			this.Initialize(bAddEmptyRow);
		}

		/// <summary>
		/// Replaces both lists with new empty ones, so any earlier rows or languages are dropped
		/// before the optional blank row is added.
		/// </summary>
		internal void Initialize(bool bAddEmptyRow)
		{
			this._languages = new ArrayList();
			this._textList = new ArrayList();
			if (bAddEmptyRow)
			{
				this._textList.Add(new TextListRow());
			}

			// Each instance gets its own GUIDs for the generated FB_Init, FB_Reinit and FB_Exit
			// methods; CreateTextListFunctionBlock uses them as the method ids.
			_guidInit = Guid.NewGuid();
			_guidReInit = Guid.NewGuid();
			_guidExitX = Guid.NewGuid();
		}
		#endregion

		#region implement IObject
		/// <summary>
		/// The base clone is cast back to this type; the result is null if the base returns some
		/// other type.
		/// </summary>
		public override object Clone()
		{
			return base.Clone() as TextListObject;
		}
		/// <summary>
		/// Sinve some sections of a method depend on its GUID, we have to change the IDs after the method has been renamed.
		/// </summary>
		internal void UpdateGuids()
		{
			// New GUIDs make the next language model emit the three methods under ids that differ
			// from the old ones.
			_guidInit = Guid.NewGuid();
			_guidReInit = Guid.NewGuid();
			_guidExitX = Guid.NewGuid();
		}

		#region unmask and mask IEC strings
		/// <summary>
		/// Reverses MaskIecString: '$' starts an escape, '$L' and '$N' both give '\n', '$R' gives
		/// '\r', '$P' gives '\f' and '$T' gives '\t', and the escape letters are matched in either
		/// case. For example, "a$Nb" becomes "a", newline, "b", and "x$$y" becomes "x$y".
		/// </summary>
		private static string UnmaskIECString(string stSource, bool bWithSeparator, char cSeparator)
		{
			StringBuilder sbAppend = new StringBuilder();
					
			int i = 0;
			while (i < stSource.Length)
			{
				if (stSource[i] == '$')
				{			
					// A '$' at the very end has no following character, so i stays on the '$'
					// itself; the '$' case then appends it unchanged, and "ab$" unmasks to "ab$".
					if (i+1 < stSource.Length)
						i++;
				
					switch (stSource[i])
					{
						case '$':
							i++;
							sbAppend.Append('$');
							continue;
						case 'L':
						case 'l':
							i++;
							sbAppend.Append('\n');
							continue;
						case 'N':
						case 'n':
							i++;
							sbAppend.Append('\n');
							continue;
						case 'R':
						case 'r':
							i++;
							sbAppend.Append('\r');
							continue;
						case 'P':
						case 'p':
							i++;
							sbAppend.Append('\f');
							continue;
						case 'T':
						case 't':
							i++;
							sbAppend.Append('\t');
							continue;
						case '\'':
							i++;
							sbAppend.Append('\'');
							continue;
						case '\"':
							i++;
							sbAppend.Append('\"');
							continue;
						// A "$" followed by the separator yields the separator itself, so
						// with a ',' separator "$," unmasks to ','. Any other unknown escape keeps
						// the "$" and reprocesses the following character as plain text.
						default:
							if (bWithSeparator && stSource[i] == cSeparator)
							{
								i++;
								sbAppend.Append(cSeparator);
							}
							else
							{
								sbAppend.Append('$');								
							}
							continue;
					}
				}
				else
				{
					sbAppend.Append(stSource[i]);
				}
				i++;															
			}
			return sbAppend.ToString();		
		}

		/// <summary>
		/// Escapes text for IEC strings and the delimited export: tab, form feed, newline, carriage
		/// return, quotes and '$' become two-character '$' sequences. For example, "a$b" becomes
		/// "a$$b".
		/// </summary>
		private static string MaskIecString(string stSource, bool bWithSeparator, char cSeparator)
		{	
			StringBuilder sbAppend = new StringBuilder();
			
			foreach (char chSource in stSource)
			{
				switch (chSource)
				{
					case '\t':
						sbAppend.Append("$T");					
						continue;
					case '\f':
						sbAppend.Append("$P");
						continue;
					case '\n':
						sbAppend.Append("$N");					
						continue;
					case '\r':
						sbAppend.Append("$R");						
						continue;
					case '\'':
						sbAppend.Append("$\'");						
						continue;
					case '\"':
						sbAppend.Append("$\"");						
						continue;
					case '$':
						sbAppend.Append("$$");						
						continue;
				}
				// With a ',' separator, "x,y" is written as "x$,y", so a later split on ',' can
				// tell this comma from a real cell boundary through IsMaskedSeparator.
				if ((bWithSeparator) && (chSource == cSeparator))
				{
					sbAppend.Append('$');
					sbAppend.Append(cSeparator);
				}
				else
				{
					if (chSource < 0x20 && chSource >= 0)
					{
						sbAppend.AppendFormat("{0:X2}", chSource);						
					}
					else
					{
						sbAppend.Append(chSource);
					}
				}
			}
			return sbAppend.ToString();			
		}

		#endregion
		#endregion

		#region implement ITextListObject

		/// <summary>
		/// Hold the text list rows
		/// </summary>
		[ DefaultSerializationAttribute("TextList") ]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected ArrayList _textList;
		/// <summary>
		/// Hold the local language list
		/// </summary>
		[ DefaultSerializationAttribute("Languages") ]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected ArrayList _languages;

		/// <summary>
		/// Set through the MetaObject property; Dump(XmlWriter), the language-model methods and
		/// IsVisible read it without a null check.
		/// </summary>
		protected IMetaObject _metaObject;

		protected const string DEFAULT_VISU_DIR = "visu";

		/// <summary>
		/// Column numbering shared by ContainsText, the position helpers and the warning messages:
		/// 0 is the ID, 1 the default text, and language k is column k + 2.
		/// </summary>
		internal const int COLUMNINDEX_ID					= 0;
		internal const int COLUMNINDEX_DEFAULT				= 1;
		
		
		/// <summary>
		/// Persisted as a string through the UniqueIdGeneratorString property and handed out by the
		/// UniqueIdGenerator property.
		/// </summary>
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		
		private const string ST_NAMESPACE = "_stNamespace";
		protected const string DYNTEXT_REGISTER_FUNCTION = "DynamicTextRegisterFile";
		protected const string DYNTEXT_UNREGISTER_FUNCTION = "DynamicTextUnRegisterFile";
		protected const string TEXTLISTFILE_VAR = "m_TextListFile";

		/// <summary>
		/// Each call of the full Dump overload overwrites this with its separator, so the
		/// parameterless Dump(TextWriter) reuses whatever separator was used last, or ';' if none.
		/// </summary>
		protected char _cSeparator = ';';
		
		/// <summary>
		/// Copies of the meta object's project handle and GUID, taken in the MetaObject setter;
		/// RaiseTextListRowChanged reads these copies instead of the meta object.
		/// </summary>
		private int _iProjectHandle;
		private System.Guid _gdObject;

		/// <summary>
		/// When set, the global text export writes the dotted qualified path of the object as the
		/// prefix instead of its plain name.
		/// </summary>
		private bool _bQualifiedPath;

		/// <summary>
		/// The three method GUIDs are persisted; AfterDeserialize fills in any that load as
		/// Guid.Empty.
		/// </summary>
		[DefaultSerialization("GuidInit")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected Guid _guidInit = Guid.Empty;
		[DefaultSerialization("GuidReInit")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected Guid _guidReInit = Guid.Empty;
		[DefaultSerialization("GuidExitX")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected Guid _guidExitX = Guid.Empty;

		private static readonly string XML_TEXT_LIST		= "text-list";
		private static readonly string XML_TEXT				= "text";
		private static readonly string XML_PREFIX			= "prefix";
		private static readonly string XML_ID				= "id";		
		private static readonly string XML_DEFAULT			= "default";
		
		/// <summary>
		/// Setting a non-null meta object also refreshes the cached project handle and object GUID;
		/// setting null leaves the old cached values in place.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}

			set
			{
				_metaObject = value;

				if (_metaObject != null)
				{
					_iProjectHandle = _metaObject.ProjectHandle;
					_gdObject = _metaObject.ObjectGuid;
				}
			}
		}
		/// <summary>
		/// Writes a "text-list" root with one "text" element per row. Each element has a "prefix"
		/// attribute holding the object name, an "id" attribute, a "default" child, and one child
		/// per language named after that language, with the texts in masked CDATA.
		/// </summary>
		public void Dump(XmlWriter writer)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.CreateElement(XML_TEXT_LIST);
			doc.AppendChild(root);

			for (int i=0; i < _textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)_textList[i];
				
				XmlNode textNode = doc.CreateElement(XML_TEXT);
				root.AppendChild(textNode);

				//Encode the xml-attributes and add them to the text node
				XmlAttribute nodeAttribute = doc.CreateAttribute(XML_PREFIX);
				// Every row carries the same prefix, so each exported entry can be traced back to
				// this list.
				nodeAttribute.Value = _metaObject.Name;
				textNode.Attributes.Append(nodeAttribute);

				nodeAttribute = doc.CreateAttribute(XML_ID);
				nodeAttribute.Value = row.ID;
				textNode.Attributes.Append(nodeAttribute);

				XmlNode defaultNode = doc.CreateElement(XML_DEFAULT);
				textNode.AppendChild(defaultNode);

				XmlNode cdata = doc.CreateCDataSection(MaskIecString(row.Default, false, '\0'));
				defaultNode.AppendChild(cdata);

				ArrayList languageText = row.LanguageTexts;
				// Language elements stop at the shorter of the row's text count and the language
				// count, so an unbalanced row never reads past either list.
				for (int k = 0; k < row.Count && k < _languages.Count; k++)
				{					
					XmlNode lang = doc.CreateElement((string)_languages[k]);
					textNode.AppendChild(lang);
					
					cdata = doc.CreateCDataSection(MaskIecString((string)languageText[k], false, '\0'));
					lang.AppendChild(cdata);
				}
			}

			doc.WriteContentTo(writer);
		}

		/// <summary>
		/// Dump the Text List contents to a textwriter using the supplied language list.
		/// </summary>
		/// <param name="textwriter">The text writer where the text list contents should be dumped to.</param>
		/// <param name="languagesToDump">The languages to be dumped; Language names (content) will not be validated (or changed) nor will doubles be eliminated.</param>
		/// <param name="bGlobalExport">true if all contents should be dumped;false if only the default column and the language columns should be dumped.</param>
		/// <param name="bGlobalExportOnlyDiff">true if only the changed contents should be dumped; applies only when bGlobalExport is set**; otherwise ignored.</param>
		/// <param name="cSeparator">The separator to be used when dumping .</param>
		public void Dump(TextWriter textwriter, IEnumerable<string> languagesToDump, bool bGlobalExport, bool bGlobalExportOnlyDiff, char cSeparator, bool checkLanguagesToDump)
		{			
			// With bGlobalExport the header is left out, each ID is prefixed with the object name
			// or path, and empty rows are skipped; otherwise a header "Id;Default;<languages>" is
			// written first. Each language cell is looked up by name, so a requested language the
			// list lacks gets an empty cell.
			string stPrefix;

			Dictionary<string, int> dictLang2LangIndex = null;
						
			// The separator is stored in the field, so MaskIecString below escapes the same
			// character that separates the cells.
			_cSeparator = cSeparator;
			
			//export header row only if no global export			
			if (!bGlobalExport)
			{
				// Empty language names are skipped both here and in the row loop, so header and
				// rows keep the same number of columns.
				textwriter.Write("Id" + cSeparator + "Default");
				//export the language names
				foreach (string lang in languagesToDump)
				{
					if (lang.Equals(string.Empty))
						continue;
					
					textwriter.Write(cSeparator);
					textwriter.Write(lang);
				}
				textwriter.Write("\r\n");	
			}

			// Only posts warnings; the dump still goes on whatever checkLanguageNames finds.
			if (checkLanguagesToDump)
				checkLanguageNames(languagesToDump);
			
			// build language name index
			dictLang2LangIndex = BuildLanguages2IndexTable(languagesToDump);


			// dump IDs and texts
			foreach (TextListRow row in _textList)
			{
				// Rows whose Changed flag is false are dropped only in a global export that asks
				// for differences.
				if (bGlobalExport && bGlobalExportOnlyDiff)
				{
					if (!row.Changed)
						continue;
				}

				if (bGlobalExport && row.IsEmpty)
				{
					continue;
				}
								
				string stID = row.ID;

				//Add the prefix during global export.
				if (_bQualifiedPath)
				{
					// Computed for every row although it depends only on the object, so one export
					// gives all rows the same prefix.
					stPrefix = Utilities.GetDottedQualifiedPath(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				}
				else
				{
					if (_metaObject != null)
						stPrefix = _metaObject.Name;
					else
						stPrefix = "";
				}

				// For a global text list object the ID column is emptied, so its rows are keyed by
				// the prefix column alone.
				if (bGlobalExport && (this is IGlobalTextListObject))
				{
					stID = string.Empty;
				}
				// A global export line begins "prefix;id;default"; for example, an object named
				// Alarms with row 3 gives "Alarms;3;Hello" when ';' is the separator.
				if (bGlobalExport)
				{
					stID = stPrefix + _cSeparator.ToString() + stID;
				}
				textwriter.Write(stID + _cSeparator + 
					MaskIecString(row.Default, true, _cSeparator));

				foreach (string lang in languagesToDump)
				{
					if (lang.Equals(string.Empty))
						continue;
					
					textwriter.Write(_cSeparator);
					int nLangIndex;
					// this can not happen
					bool bLangFound = dictLang2LangIndex.TryGetValue(lang, out nLangIndex);
					// Every non-empty name in languagesToDump was added to the table by
					// BuildLanguages2IndexTable with the same case-insensitive comparer, so this
					// lookup finds it.
					System.Diagnostics.Debug.Assert(bLangFound);
					string stText = string.Empty;
					// An index of -1 marks a language this list does not have, and an empty cell
					// keeps the column count intact.
					if (nLangIndex >= 0)
						stText = MaskIecString((string)row.LanguageTexts[nLangIndex], true, _cSeparator);
					textwriter.Write(stText);
				}
				textwriter.Write("\r\n");				
			}
		}
			
		/// <summary>
		/// For each requested name, scans the object's languages case-insensitively and records the
		/// first matching column. An empty name or a later matching column gets a warning whose
		/// position is the language index plus 2, the text-list column number.
		/// </summary>
		internal void checkLanguageNames(IEnumerable<string> languagesToCheck)
		{
			Dictionary<string, int> dictLangHash = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

			foreach (string stLang in languagesToCheck)
			{
				if (dictLangHash.ContainsKey(stLang))
					continue;

				// This inner loop runs over every stored language, so several stored names that
				// differ only in case can each produce a warning.
				for (int i = 0; i < _languages.Count; i++)
				{
					if (!((string)_languages[i]).Equals(stLang, StringComparison.OrdinalIgnoreCase))
						continue;

					// A second stored language matching the same name, found at another index, is
					// reported as a skipped duplicate.
					if (dictLangHash.ContainsKey(stLang))
					{
						int nDuplLangHash;
						dictLangHash.TryGetValue(stLang, out nDuplLangHash);
						if (i != nDuplLangHash)
						{
							if ((string.Empty).Equals(stLang)) 
								APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingEmptyLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, i + 2, Severity.Warning));
							else
								APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingDuplicateLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, i + 2, Severity.Warning));
						}
					}
					else
					{
						// The first match fixes the index used for this name; an empty name still
						// gets a warning that it will be skipped.
						dictLangHash.Add(stLang, i);
						if ((string.Empty).Equals(stLang))
							APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingEmptyLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, i + 2, Severity.Warning));
					}
				}
			}
		}

		/// <summary>
		/// Build the translation table that maps the index in the language array to the index in the list of the file/object language names. 
		/// If a language has no file language equivalent the translation table will contain -1 
		/// Any language names in the language to dump list that are neither in the text list object's 
		/// language array nor the text list object's language array will be ignored.		
		/// </summary>
		/// <param name="languages2Dump">The languages to be dumped.</param>
		private Dictionary<string, int> BuildLanguages2IndexTable(IEnumerable<string> languages2Dump)
		{
			// Keys are compared case-insensitively, so requesting "EN" finds a stored "en", and
			// only the first stored column matching a name is used.
			System.Diagnostics.Debug.Assert(languages2Dump != null);
			Dictionary<string, int> dictLang2LangIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			
			foreach (string langToDump in languages2Dump)
			{
				if (langToDump.Equals(string.Empty))	//we don't need to worry here since	we can not dump empty language names
					continue;
				if (dictLang2LangIndex.ContainsKey(langToDump)) //lets skip doubles here
					continue;
				
				bool bfound = false;
				for (int i = 0; i < _languages.Count; i++)
				{
					if (((string)_languages[i]).Equals(langToDump, StringComparison.OrdinalIgnoreCase))
					{
						bfound = true;
						dictLang2LangIndex.Add(langToDump, i);
						break;
					}
				}
				if (!bfound)// the language is not supported. No language column for that language            
					dictLang2LangIndex.Add(langToDump, -1);//insert -1 to indicate that language should not be dumped								
			}
			return dictLang2LangIndex;
		}

		/// <summary>
		/// Dump in the given text writer while observing the supplied language list
		/// </summary>
		/// <param name="textwriter"></param>
		public void Dump(TextWriter textwriter)
		{	
			// Uses all of the object's own languages once each, in stored order, with the current
			// separator, and writes the header.
			List<string> languagesToDump = new List<string>();

			foreach (string name in _languages)
			{
				if (!languagesToDump.Contains(name))
					languagesToDump.Add(name);
			}			

			Dump(textwriter, languagesToDump, false, false, _cSeparator, true);
		}

		/// <summary>
		/// Same as Dump(TextWriter) except that the given separator is used and becomes the stored
		/// separator for later dumps.
		/// </summary>
		public void Dump(TextWriter textwriter, char cSeparator)
		{
			List<string> languagesToDump = new List<string>();

			foreach (string name in _languages)
			{
				if (!languagesToDump.Contains(name))
					languagesToDump.Add(name);
			}

			Dump(textwriter, languagesToDump, false, false, cSeparator, true);
		}

		/// <summary>
		/// Check if the proposal could be parsed into a number; then check if the number is
		/// already in use. 
		/// If not, add the number.
		/// If the proposal could not be converted, or was already in use, create an unique id:
		/// </summary>
		/// <param name="stIdProposal">The proposal for the new id</param>
		/// <returns>A unique id</returns>
		public string GetUniqueIDString(string stIdProposal)
		{
			// Only global text lists accept a proposed ID, and only when no row already has it in
			// the ID column; in every other case the generated unique ID from GetUniqueIDString()
			// is returned.
			if (((this is IGlobalTextListObject)) && (!string.IsNullOrEmpty(stIdProposal)))
			{
				int nPos = 0;				
				if (ContainsText(stIdProposal, 0, out nPos) == false)
				{
					return stIdProposal;
				}				
			}
			return GetUniqueIDString();
		}

        /// <summary>
        /// Keeps the renamed language at its old index, so the rows' language texts, which are
        /// stored by position, stay matched to it.
        /// </summary>
        public void RenameLanguage(string stOldLanguage, string stNewLanguage)
        {
            if ((null != _languages) && (_languages.Contains(stOldLanguage)))
            {
                int nPos = _languages.IndexOf(stOldLanguage);
                _languages.Remove(stOldLanguage);
                _languages.Insert(nPos, stNewLanguage);
            }
        }

		/// <summary>
		/// String.Split drops the separator, so a token ending in an odd number of '$' had that
		/// separator escaped. For example, "a$" (one '$') means the separator was text, while "a$$"
		/// (two) is a literal '$' followed by a real separator.
		/// </summary>
		private bool IsMaskedSeparator(string[] tokens, ref int nIndex)
		{
			// Count $ at the end of token
			#region Code not visible
			string stCurToken = tokens[nIndex];
			
			int nCurTokenLen = stCurToken.Length;
			int nCount = 0;

			// Counts only the '$' characters at the end of the token; a '$' elsewhere does not
			// affect the result.
			while ((nCurTokenLen > 0) && (stCurToken[nCurTokenLen-1] == '$'))
			{
				nCount++;
				nCurTokenLen--;				
			}
			
			// Maskiert wenn ungerade
			if (nCount%2 == 1)
				return true;
			
			return false;
			#endregion
		}
		
		/// <summary>
		/// Joins split pieces back together while the current piece ends in an escaped separator,
		/// putting the separator back between them, then advances nIndex past all pieces used and
		/// unmasks the result. For example, ["Hello$", "World"] with ';' joins to "Hello$;World"
		/// and unmasks to "Hello;World".
		/// </summary>
		public string GetNextToken(string[] tokens, ref int nIndex, bool bWithSeparator, char cSeparator)
		{
			#region Code not visible
			string stToken = tokens[nIndex];
			
			if (bWithSeparator && (stToken.Length > 0))
			{
				// A last piece that ends in an escaped separator has nothing to join, so the loop
				// stops and the piece is kept as it is.
				while (tokens.Length > nIndex && this.IsMaskedSeparator(tokens, ref nIndex))
				{
					if (tokens.Length > nIndex+1)
					{
						nIndex++;
						stToken += cSeparator.ToString() + tokens[nIndex];
					}
					else 
						break;	// End of token
				}
			}
			// nIndex moves past the last piece taken, so the caller's next call starts on the
			// following cell.
			nIndex++;
			
			return TextListObject.UnmaskIECString(stToken, bWithSeparator, cSeparator);
			#endregion
		}
		
		/// <summary>
		/// Only CSV and Other content is parsed, and only when it begins with an "Id" or "ID"
		/// header; any other text leaves the list unchanged. Rows and languages are cleared before
		/// parsing, so the import replaces all earlier content.
		/// </summary>
		public virtual void Import(string stText, TextListFileType fileType)
		{
			if ((fileType == TextListFileType.CSV) || (fileType == TextListFileType.Other))
			{
				if ((stText.StartsWith("Id")) || (stText.StartsWith("ID"))) //Id and ID are both supported for backwards compatibility
				{
					this._textList.Clear();
					this._languages.Clear();

					string[] lines = stText.Split(new char[]{'\r', '\n'});
					char[] cDelimiter = new char[1];
					// The separator is taken from the character right after "Id", so
					// "Id;Default;en" uses ';' and "Id,Default,en" uses ','.
					cDelimiter[0] = stText[2];

					for (int i=0; i<lines.Length; i++)
					{					
						// Splitting on '\r' and '\n' separately leaves an empty string between the
						// two characters of each CRLF; such lines split into one empty cell and
						// are skipped below.
						string[] row = lines[i].Split(cDelimiter);

						// Header cells after "Id" and "Default" become the languages in column
						// order.
						if (i==0)
						{
							if (row.Length > 2)
							{
								for (int j = 2; j < row.Length; j++)
								{
									this._languages.Add(row[j]);
								}
							}
						}
						else
						{						
							// A data line needs an ID and at least one more cell, so blank lines
							// and lines without an ID are ignored.
							if ((row.Length > 1) && (row[0].Length > 0))
							{
								ITextListRow textRow = new TextListRow();
								textRow.ID = row[0];
								
								for (int j = 1; j < row.Length; j++)
								{
									// Spreadsheet unmasking is applied to each cell before the '$'
									// handling in GetNextToken.
									row[j] = ExcelUtilities.UnMaskIfNecessary(row[j]);
								}

								// Cell 0 is the ID; tokens from cell 1 on are the default text and
								// then the language texts, with escaped separators already joined.
								int nIndex = 1;
								textRow.Default = GetNextToken(row, ref nIndex, true, cDelimiter[0]);

								ArrayList list = new ArrayList();

								while (nIndex < row.Length)
								{								
									list.Add(GetNextToken(row, ref nIndex, true, cDelimiter[0]));
								}
								// ensure all languages are in
								while (list.Count < this._languages.Count)
								{
									// Short lines are padded with empty texts up to the language
									// count; longer lines keep their extra texts.
									list.Add("");
								}

								textRow.LanguageTexts = list;
								this._textList.Add(textRow);							
							}
						}
					}
					
					// A non-global list gets its editing blank row back after import.
					if (!(this is GlobalTextListObject))
						this.AddEmptyRow();										
				}
			}
		}
		#endregion

		#region implement ILibManVisibility
		/// <summary>
		/// The same fixed namespace GUID is returned for every text list.
		/// </summary>
		public static Guid NamespaceGuid 
		{ 
			get
			{
				return GUID_TEXTLISTNAMESPACE;
			}
		}
		private static readonly Guid GUID_TEXTLISTNAMESPACE = new Guid("{5DE92EEC-F47D-434a-887D-9CDCCEF14326}");
		#endregion

		#region implement ITextListObject2
		public Guid Namespace
		{
			get
			{
				return NamespaceGuid;
			}
		}		
		#endregion
		

		/// <summary>
		/// Read through reflection from the TypeGuid attribute on the class.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				return ((Core.Components.TypeGuidAttribute)typeof(TextListObject).GetCustomAttributes(typeof(Core.Components.TypeGuidAttribute), 
					false)[0]).Guid;
			}
		}

		/// <summary>
		/// The message returned by Replace2 is dropped, so an invalid position is not reported
		/// through this method.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			this.Replace2(nPosition, nLength, stReplacement);
		}
		#region implement ITextListObject interface

		public int Count
		{
			get { return this._textList.Count; }
		}

		public bool QualifiedPath
		{
			get { return _bQualifiedPath; }
			set { _bQualifiedPath = value; }
		}

		/// <summary>
		/// Only the upper bound is checked here; a negative index is rejected by the ArrayList
		/// indexer, which also throws ArgumentOutOfRangeException.
		/// </summary>
		public ITextListRow GetTextListRowAt(int nRow)
		{
			if (nRow < this._textList.Count)
			{
				return (ITextListRow)this._textList[nRow];
			}
			else 
				throw new ArgumentOutOfRangeException("nRow");
		}

		/// <summary>
		/// Finds the first row with exactly this ID and returns its text for the language matched
		/// case-insensitively; an unknown language falls back to the default text, and an unknown
		/// ID gives an empty string.
		/// </summary>
		public string GetTextFromID(string stID, string stLanguage)
		{
			int nPos = 0;
			if (this.ContainsText(stID, TextListObject.COLUMNINDEX_ID, out nPos))
			{
				ITextListRow row = (ITextListRow)this._textList[nPos];

				// The language index is used directly as the row's text index, which relies on
				// rows being balanced against the language list.
				for (int i=0; i<this._languages.Count; i++)
				{
					if (string.Compare((string)this._languages[i], stLanguage, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return (string)row.LanguageTexts[i];
					}
				}
				return row.Default;
			}
			else
				return String.Empty;
		}

		/// <summary>
		/// Like GetTextFromID, but the row is found by an exact match of its default text.
		/// </summary>
		public string GetTextFromDefault(string stDefault, string stLanguage)
		{
			int nPos = 0;
			if (this.ContainsText(stDefault, TextListObject.COLUMNINDEX_DEFAULT, out nPos))
			{
				ITextListRow row = (ITextListRow)this._textList[nPos];

				for (int i=0; i<this._languages.Count; i++)
				{
					if (string.Compare((string)this._languages[i], stLanguage, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return (string)row.LanguageTexts[i];
					}
				}
				return row.Default;
			}
			else
				return String.Empty;
		}

		

		/// <summary>
		/// A row counts as empty when both its ID and its default text are empty, even if it has
		/// language texts.
		/// </summary>
		private bool HasEmptyRow()
		{
			for (int i = 0; i < _textList.Count; i++)
			{
				TextListRow currentRow = _textList[i] as TextListRow;
				if (string.IsNullOrEmpty(currentRow.ID) && string.IsNullOrEmpty(currentRow.Default))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Global lists never get a blank row, and other lists get at most one, so calling this
		/// repeatedly is harmless.
		/// </summary>
		public void AddEmptyRow()
		{
			if ((this is GlobalTextListObject) || HasEmptyRow())
				return;

			TextListRow row = new TextListRow();
			for (int i = 0; i < this._languages.Count; i++)
				row.LanguageTexts.Add(string.Empty);

			this._textList.Add(row);
			StoreTextListObjectReference(row);
		}

		/// <summary>
		/// The row is removed without any check that a blank row still exists.
		/// </summary>
		public void RemoveRow(int nRow)
		{
			if (nRow < this._textList.Count)
			{
				this._textList.RemoveAt(nRow);
			}
			else 
				throw new ArgumentOutOfRangeException("nRow");
		}

		/// <summary>
		/// Only the rows are removed; the languages stay and no blank row is added back.
		/// </summary>
		public void Clear()
		{			
			this._textList.Clear();
		}

		/// <summary>
		/// nRow may equal Count, which appends; the row is padded or trimmed to the language count
		/// before it goes in.
		/// </summary>
		public void InsertRow(ITextListRow row, int nRow)
		{
			if (nRow <= this._textList.Count)
			{
				this.BalanceTextListRow(row);
				this._textList.Insert(nRow, row);
				StoreTextListObjectReference(row);
			}
			else 
				throw new ArgumentOutOfRangeException("nRow");
		}

		public void AddRow(ITextListRow row)
		{
			this.BalanceTextListRow(row);
			this._textList.Add(row);
			StoreTextListObjectReference(row);
		}

		/// <summary>
		/// Trims language texts from the end or pads them with empty strings until the count
		/// matches. For example, with 3 languages a row with 5 texts loses its last 2, and a row
		/// with 1 text gains 2.
		/// </summary>
		public void BalanceTextListRow(ITextListRow row)
		{
			if (row.Count == this._languages.Count)
				return;
			if (row.Count > this._languages.Count)
			{
				while (row.Count > this._languages.Count)
				{
					row.LanguageTexts.RemoveAt(row.Count-1);
				}
			}
			else if (row.Count < this._languages.Count)
			{
				while (row.Count < this._languages.Count)
				{
					row.LanguageTexts.Add("");
				}
			}
			// Rows that already match return early and do not reach this line; InsertRow and
			// AddRow set the owner themselves after balancing.
			StoreTextListObjectReference(row);
		}

		/// <summary>
		/// Non-global lists search upward from 0, so with IDs "0", "1" and "2" present the result
		/// is "3".
		/// </summary>
		public virtual string GetUniqueIDString()
		{					
			int nDummy = 0;
			int nId = 0;
			if (this is IGlobalTextListObject)
			{
				int nMax = this._textList.Count;
				if (nMax < 100)
					nMax = 100;
				// A global list starts at a random number below ten times the larger of its row
				// count and 100; for example, 40 rows give a start in 0 to 999, and the loop below
				// then steps past taken IDs.
				nId = new Random().Next(0, nMax*10);
			}
			while (this.ContainsText(nId.ToString(), TextListObject.COLUMNINDEX_ID, out nDummy))
			{
				nId++;
			}
			return nId.ToString();
		}

		/// <summary>
		/// Searches from row 0, comparing exactly.
		/// </summary>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos)
		{
			return this.ContainsText(stText, nColumnIndex, out nPos, 0);
		}

		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex)
		{
			return this.ContainsText(stText, nColumnIndex, out nPos, nStartIndex, false);
		}

		/// <summary>
		/// Returns the first matching row at or after nStartIndex in the given column; ID and
		/// language columns always compare exactly, and the default column can ignore spacing
		/// differences.
		/// </summary>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex, bool bIgnoreSpaces)
		{
			bool bRetVal = false;
			// nPos stays -1 when nothing matches.
			nPos = -1;
			int i;
			for (i = nStartIndex; i < this._textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)this._textList[i];

				if (nColumnIndex == TextListObject.COLUMNINDEX_ID)
				{
					if (row.ID.Equals(stText))
					{
						bRetVal = true;
						break;
					}
				}
				else if (nColumnIndex == TextListObject.COLUMNINDEX_DEFAULT)
				{	
					// Both sides are trimmed and runs of spaces collapse to one, so "  a   b "
					// matches "a b"; tabs and other whitespace inside the text are not collapsed.
					if (bIgnoreSpaces)
					{
						string stTrimmedText = row.Default.Trim();
						string stTrimmedSource = stText.Trim();

						// Repeating the replacement until no double space is left is needed
						// because one pass turns four spaces into two.
						while (stTrimmedText.Contains("  "))
							stTrimmedText = stTrimmedText.Replace("  ", " ");
						while (stTrimmedSource.Contains("  "))
							stTrimmedSource = stTrimmedSource.Replace("  ", " ");
						
						if (stTrimmedText.Equals(stTrimmedSource))
						{
							bRetVal = true;
							break;
						}
					}
					else
					{
						if (row.Default.Equals(stText))
						{
							bRetVal = true;
							break;
						}
					}
				}
				else
				{
					// Column k + 2 reads language text k; a row with too few texts is passed over
					// instead of being indexed.
					if ((row.Count > nColumnIndex-2) && (((string)row.LanguageTexts[nColumnIndex-2]).Equals(stText)))
					{
						bRetVal = true;
						break;
					}
				}			
			}	

			if (bRetVal)
				nPos = i;
			return bRetVal;
		}

		/// <summary>
		/// Rejects a name already present (case-sensitive), and the reserved names "Default" and
		/// "Id" or their localized forms (case-insensitive), so a language column cannot look like
		/// the ID or default column in an export header.
		/// </summary>
		public void AddLanguage(string stLanguage)
		{
			if (!this._languages.Contains(stLanguage) && 
				!"Default".Equals(stLanguage, StringComparison.OrdinalIgnoreCase) && 
				!"Id".Equals(stLanguage, StringComparison.OrdinalIgnoreCase) &&
				string.Compare(stLanguage, Strings.ID, StringComparison.OrdinalIgnoreCase) != 0 &&
				string.Compare(stLanguage, Strings.Default, StringComparison.OrdinalIgnoreCase) != 0)
			{
				int nPos = this._languages.Count;
				this._languages.Add(stLanguage);
				this.UpdateTextList(nPos);
			}
		}

		/// <summary>
		/// The language goes in at nColumn when that is not past the end, and every row then gets
		/// an empty text at the same position.
		/// </summary>
		public void InsertLanguage(string stLanguage, int nColumn)
		{
			if (!this._languages.Contains(stLanguage))
			{
				if (this._languages.Count >= nColumn)
				{
					this._languages.Insert(nColumn, stLanguage);

				}
				this.UpdateTextList(nColumn);
			}
		}

		/// <summary>
		/// Every row loses the text at the removed language's index, so the remaining texts stay
		/// under their languages.
		/// </summary>
		public void RemoveLanguage(string stLanguage)
		{
			if (this._languages.Contains(stLanguage))
			{
				int nPos = this._languages.IndexOf(stLanguage);
				this._languages.RemoveAt(nPos);
				this.UpdateTextList(nPos);
			}
		}

		/// <summary>
		/// The setter replaces the list without rebalancing the rows; AfterDeserialize and
		/// AfterClone rebalance them.
		/// </summary>
		public ArrayList Languages
		{
			get { return this._languages; }
			set { this._languages = value; }
		}

		/// <summary>
		/// Called right after one language was added or removed at nPos. A row one text short gets
		/// an empty text appended or inserted at nPos, a row one text long loses the text at nPos,
		/// and any other size difference throws.
		/// </summary>
		private void UpdateTextList(int nPos)
		{
			for (int i = 0; i < this._textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)this._textList[i];
				ArrayList list = row.LanguageTexts;
				// The loop stops at the first row whose count already matches the language count,
				// and rows after it are not visited.
				if (row.Count == this._languages.Count)
					return;
				if ((list.Count <= this._languages.Count - 1) && (nPos >= list.Count))
				{
					list.Add("");
				}
				else if((list.Count <= this._languages.Count - 1) && (nPos < list.Count))
				{
					list.Insert(nPos, "");
				}
				else if (list.Count == this._languages.Count+1)
				{
					list.RemoveAt(nPos);
				}
				else
				{
					throw new InvalidOperationException("The language list is unbalanced!");
				}
			}
		}

		#region Visual Structure
		/// <summary>
		/// Return the designated size of the diagram (including borders)
		/// </summary>
		public System.Drawing.Size Size
		{
			get
			{
				// A fixed size is returned whatever the list contains.
				return new System.Drawing.Size(1280,1024);
			}
		}
		#endregion

		#endregion

		
		#region Implement IObject members

		#region overloads AfterDeserialize and AfterClone
		/// <summary>
		/// After loading, the list gets its blank row and every row is padded or trimmed to the
		/// language count and pointed back to this list.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			
			// The blank row is added before balancing, so it is balanced along with the loaded
			// rows.
			AddEmptyRow();
			// Check if textrow has all languages
			for (int i = 0; i < this._textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)this._textList[i];
				if (row.LanguageTexts.Count != this._languages.Count)
				{
					if (row.LanguageTexts.Count < this._languages.Count)
					{
						while (row.LanguageTexts.Count < this._languages.Count)
							row.LanguageTexts.Add(string.Empty);
					}
					else 
					{
						while (row.LanguageTexts.Count > this._languages.Count)
							row.LanguageTexts.RemoveAt(row.LanguageTexts.Count - 1);
					}
				}
				StoreTextListObjectReference(row);
			}

			// Stored data without these GUIDs loads them as Guid.Empty; new ones are generated so
			// the generated methods always have distinct ids.
			if (this._guidInit == Guid.Empty)
				this._guidInit = Guid.NewGuid();
			if (this._guidReInit == Guid.Empty)
				this._guidReInit = Guid.NewGuid();
			if (this._guidExitX == Guid.Empty)
				this._guidExitX = Guid.NewGuid();
		}

		/// <summary>
		/// Balances the copied rows and points them at the copy; unlike AfterDeserialize it adds no
		/// blank row and keeps the three method GUIDs as cloned.
		/// </summary>
		public override void AfterClone()
		{			
			for (int i = 0; i < this._textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)_textList[i];
				if (row.LanguageTexts.Count != this._languages.Count)
				{
					if (row.LanguageTexts.Count < this._languages.Count)
					{
						while (row.LanguageTexts.Count < this._languages.Count)
							row.LanguageTexts.Add(string.Empty);
					}
					else 
					{
						while (row.LanguageTexts.Count > this._languages.Count)
							row.LanguageTexts.RemoveAt(row.LanguageTexts.Count - 1);
					}
				}
				StoreTextListObjectReference(row);
			}
		}
		#endregion

		/// <summary>
		/// Turns the placeholder "##NEW#LINE##" in IDs, default texts and language texts into CRLF
		/// line breaks.
		/// </summary>
		public void NotifyConverted(IProjectConverter converter, int nProjectHandle)
		{
			for (int i = 0; i < this._textList.Count; i++)
			{
				ITextListRow row = (ITextListRow)this._textList[i];
                row.ID = row.ID.Replace("##NEW#LINE##", "\r\n");
				row.Default = row.Default.Replace("##NEW#LINE##", "\r\n");
				for (int j = 0; j < row.LanguageTexts.Count; j++)
				{
					row.LanguageTexts[j] = ((string)row.LanguageTexts[j]).Replace("##NEW#LINE##", "\r\n");
				}
			}
		}
		#endregion
		
		#region  Language model
		private void CreateMethod(XmlWriter writer, Guid gdMethod, Guid gdPou,
			string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("method");
			writer.WriteAttributeString("id", XmlConvert.ToString(gdMethod));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
			writer.WriteAttributeString("name", stName);
			string stPrepend = string.Empty;
			// The attribute is written only when the compiler is at least the version behind
			// GE_V35_7.
			if (CompilerVersions.GE_V35_7)
				stPrepend = "{attribute 'no-analysis'}\r\n";
			writer.WriteElementString("interface", 
				stPrepend + this.MessageGuidPragma + stInterface);
			writer.WriteElementString("body",
				this.MessageGuidPragma + stBody);
			writer.WriteEndElement();
		}
		
		
		/// <summary>
		/// Always writes the hidden function block. With registerTextlists it adds the FB_Init,
		/// FB_Reinit and FB_Exit methods (and StrToLower on older compilers); without it, the
		/// language models stored under those same method GUIDs are removed.
		/// </summary>
		internal void CreateTextListFunctionBlock(XmlWriter writer, bool registerTextlists)		
		{
            // The name-based GUID depends only on the object GUID and a fixed name, so every call
            // gets the same id for StrToLower, which lets the removal branch find what an earlier
            // call created.
            Guid gdChildObject = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID,
                _metaObject.ObjectGuid, "StrToLower", GuidHelper.UUIDVersion.NameBased_SHA1);	//string, must not be localized

			// The function block uses the object GUID as its id, and the methods below refer to it
			// as their pou-id.
			CreateFunctionBlock(writer, _metaObject.ObjectGuid, _metaObject.Name, ObjectInterface, ObjectBody);

			// The removal branch works because the method GUIDs are persisted fields, not values
			// created anew on each call.
			if (registerTextlists)
			{
				CreateMethod(writer, _guidInit, _metaObject.ObjectGuid, "FB_Init", InitInterface, InitBody);
				CreateMethod(writer, _guidReInit, _metaObject.ObjectGuid, "FB_Reinit", ReInitInterface, ReInitBody);
				CreateMethod(writer, _guidExitX, _metaObject.ObjectGuid, "FB_Exit", ExitInterface, ExitBody);
				if (CompilerVersions.LT_V35_21)
					CreateMethod(writer, gdChildObject, _metaObject.ObjectGuid, "StrToLower", StrToLowerInterface, StrToLowerBody);
			}
			else
			{
                // Remove link table entries, so that the code will be not used or compiled. 
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidInit);
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidReInit);
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidExitX);
				if (CompilerVersions.LT_V35_21)
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, gdChildObject);
			}
		}

		/// <summary>
		/// Create the internal function block that encapsulates the compile svenske
		/// </summary>
		private void CreateFunctionBlock(XmlWriter writer, Guid gdfb, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", XmlConvert.ToString(gdfb));
			// The pou is named "__<name>__FB"; for example, an object named Alarms gives
			// "__Alarms__FB".
			writer.WriteAttributeString("name", string.Format("__{0}__FB", stName));
			string stPrepend = string.Empty;
			if (CompilerVersions.GE_V35_7)
				stPrepend = "{attribute 'no-analysis'}\r\n";
			writer.WriteElementString("interface", 
				stPrepend + this.MessageGuidPragma + stInterface);
			writer.WriteElementString("body",
				this.MessageGuidPragma + stBody);
			writer.WriteEndElement();
		}
		#region MessageGuid handling
		/// <summary>
		/// Returns the pragma for messageguid compiler extension.
		/// </summary>
		protected string MessageGuidPragma
		{
			get
			{
				Guid gdGuid = Guid.Empty;
				if (_metaObject != null)
					gdGuid = _metaObject.ObjectGuid;
				return GetMessageGuidPragma(gdGuid);
			}
		}
		/// <summary>
		/// Returns the pragma for messageguid compiler extension.
		/// </summary>
		private static string GetMessageGuidPragma(Guid gdObject)
		{
			return string.Format("{{messageguid '{0}'}}\n", gdObject.ToString());
		}
		#endregion

		#region Language model for text list
		/// <summary>
		/// Creates the body of the compiled code
		/// </summary>
		/// <returns></returns>
		private string CreateBody(bool bRegister)
		{
			// Builds the IEC body shared by the init, reinit and exit methods: it assembles the
			// text file path in m_TextListFile, then passes it to the register function (bRegister
			// true) or the unregister function.
			StringWriter sw = new StringWriter();
		
			string stProjectDir = "", stFileName = "";
			this.DetermineTextListPaths(out stProjectDir, out stFileName);
			
			// The whole body sits inside this compile-time condition, so none of it is compiled
			// when CheckAllPoolObjects is defined.
			sw.WriteLine("{IF NOT defined(CheckAllPoolObjects)}");
			sw.WriteLine("{implicit on}");

			// The path is built as directory, '/', an optional namespace with a trailing '.', then
			// the file name; for an object Alarms with no namespace this ends in "/alarms.txt".
			sw.WriteLine("{0} := '{1}';", TEXTLISTFILE_VAR, stProjectDir);
			sw.WriteLine("{0} := CONCAT({1}, '/');", TEXTLISTFILE_VAR, TEXTLISTFILE_VAR);

			// The namespace is added only when the generated _stNamespace variable is non-empty;
			// older compilers first lower-case it in place through the generated StrToLower
			// method.
			sw.WriteLine("IF LEN({0}) > 0 THEN", ST_NAMESPACE);
			if (CompilerVersions.LT_V35_21)
				sw.WriteLine("StrToLower(ADR(_stNamespace));");
			sw.WriteLine("{0} := CONCAT({1}, {2});", TEXTLISTFILE_VAR, TEXTLISTFILE_VAR, ST_NAMESPACE);
			sw.WriteLine("{0} := CONCAT({1}, '.');", TEXTLISTFILE_VAR, TEXTLISTFILE_VAR);
			sw.WriteLine("END_IF");
			
			// The file name is placed inside a quoted IEC literal, which is why
			// DetermineTextListPaths may escape it.
			sw.WriteLine("{0} := CONCAT({1}, '{2}');", TEXTLISTFILE_VAR, TEXTLISTFILE_VAR, stFileName);

			sw.WriteLine("{implicit off}");

			string stFrontWarn = string.Empty;
			string stEndWarn = string.Empty;
			stFrontWarn = "{ieccodeconversion_omit_conversion_on}";
			stEndWarn = "{ieccodeconversion_omit_conversion_off}";

			// Exit bodies unregister and init and reinit bodies register, depending only on
			// bRegister.
			string stFunction = DYNTEXT_UNREGISTER_FUNCTION;
			if (bRegister)
				stFunction = DYNTEXT_REGISTER_FUNCTION;
			sw.WriteLine("{0}{1}({2});{3}", stFrontWarn, stFunction, TEXTLISTFILE_VAR, stEndWarn);

			sw.WriteLine("{END_IF}");
		
			return sw.ToString();			
		}

		/// <summary>
		/// The file name is the object name lower-cased with the invariant culture plus ".txt", for
		/// example "Alarms" gives "alarms.txt"; under the V33_1_40 compiler flag both parts are
		/// escaped for use in a literal.
		/// </summary>
		private void DetermineTextListPaths(out string stTextListPath, out string stTextListFile)
		{						
			stTextListFile = String.Format("{0}.txt", this._metaObject.Name.ToLowerInvariant());			
			stTextListPath = @"$visu$";						
			if (CompilerVersions.V33_1_40_ACTIVE)
			{
				stTextListFile = MaskIecEscapeCharacters(stTextListFile);
				stTextListPath = MaskIecEscapeCharacters(stTextListPath);
			}
		}
		/// <summary>
		/// Doubles '$' before escaping quotes; the reverse order would double the '$' just added,
		/// so "a'b" would become "a$$'b" instead of "a$'b".
		/// </summary>
		private string MaskIecEscapeCharacters(string st)
		{
			if (string.IsNullOrEmpty(st))
				return st;
			return st.Replace("$", "$$").Replace("'", "$'");;
		}
		/// <summary>
		/// Generates an IEC loop that walks a zero-terminated byte string and adds 32 to bytes 65
		/// to 90 and to bytes 196, 214 and 220, so 'A' (65) becomes 'a' (97).
		/// </summary>
		private string GenerateStrToLowerA()
		{
			System.Text.StringBuilder sbCode = new System.Text.StringBuilder();		
			sbCode.AppendLine("pTmp := pString;\n");
			sbCode.AppendLine(@"
WHILE pTmp[i] <> 0 DO
	
	(* handle alphabetic letters and Umlauts *)
	IF (pTmp[i] < 91 AND pTmp[i] > 64)  OR 
		pTmp[i] = 196 OR pTmp[i] = 214 OR pTmp[i]  = 220	THEN
		
		{ieccodeconversion_omit_unsigned_warning_on}
		pTmp[i]  := pTmp[i]  + 32;
		{ieccodeconversion_omit_unsigned_warning_off}
		
	END_IF
	i := i + 1;
END_WHILE");
			return sbCode.ToString();
		}

		/// <summary>
		/// Declares the hidden function block with a STRING(255) path variable and a STRING
		/// namespace variable, marked with the namespace attributes that CreateBody relies on for
		/// _stNamespace.
		/// </summary>
		private string ObjectInterface
		{
			get
			{
                string sTemp1 = @"{attribute 'init_namespace'}
{attribute 'init_namespace_lowercase'}
{attribute 'no_precompile_checks' := ''}";
				string sHeader = sTemp1 + "\r\n" +
					ST_NAMESPACE + ": STRING;\r\n";					

				StringWriter sw = new StringWriter();
				// The block is declared under the object's plain name with the 'hide' attribute.
				sw.WriteLine(@"{attribute 'hide'}

FUNCTION_BLOCK {0}
VAR
	{1}: STRING(255);
{2}END_VAR
", _metaObject.Name, TEXTLISTFILE_VAR, sHeader);
				return sw.ToString();
			}
		}

		private string ObjectBody
		{
			get
			{
				if (CompilerVersions.GE_V35_5)
					return "{analysis -2}";
				return ";";
			}
		}

		/// <summary>
		/// FB_Init takes bInitRetains and bInCopyCode inputs and returns BOOL; its body registers
		/// the text file.
		/// </summary>
		private string InitInterface
		{
			get
			{
				return DisablePrecompileChecks + 
					"METHOD " + "FB_Init" + ": BOOL\r\n"+				
					"VAR_INPUT\r\n"+
					"\tbInitRetains,bInCopyCode: BOOL;\r\n" +
					"END_VAR";
			}
		}
		/// <summary>
		/// Declares the pointer and index used by the StrToLower loop.
		/// </summary>
		private string GenerateTempVariablesDeclarations()
		{
			System.Text.StringBuilder sbCode = new System.Text.StringBuilder();
			sbCode.AppendLine("VAR");
			sbCode.AppendLine("pTmp : POINTER TO BYTE;");
			sbCode.AppendLine("i : INT;");
			sbCode.AppendLine("END_VAR");
			return sbCode.ToString();
		}

		/// <summary>
		/// Empty for compilers older than GE_V35_5, so the method interfaces start directly with
		/// METHOD.
		/// </summary>
		private string DisablePrecompileChecks
		{
			get
			{
                string sTemp = string.Empty;
                if (CompilerVersions.GE_V35_5)
                    sTemp = string.Format("{{attribute '{0}'}}\n", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
				return sTemp;
			}
		}

		/// <summary>
		/// Init and reinit both register the file, so their bodies are identical.
		/// </summary>
		private string InitBody
		{
			get { return this.CreateBody(true); }
		}
		
		/// <summary>
		/// FB_Reinit has no inputs.
		/// </summary>
		private string ReInitInterface
		{
			get
			{
                return DisablePrecompileChecks +
                    "METHOD " + "FB_Reinit" + ": BOOL\r\n";
			}
		}

		private string ReInitBody
		{
			get { return this.CreateBody(true); }
		}

		/// <summary>
		/// FB_Exit takes bInCopyCode; its body unregisters the file.
		/// </summary>
		private string ExitInterface
		{
			get
			{
				return DisablePrecompileChecks +
					"METHOD " + "FB_Exit" + 
					" : BOOL\r\nVAR_INPUT\r\n\tbInCopyCode: BOOL;\r\nEND_VAR\r\n";
			}
		}

		/// <summary>
		/// The only body that calls the unregister function.
		/// </summary>
		private string ExitBody
		{
			get
			{
				return this.CreateBody(false);
			}
		}
		/// <summary>
		/// StrToLower takes a byte pointer to the string and declares the loop's temporary
		/// variables.
		/// </summary>
		private string StrToLowerInterface
		{
			get
			{
				System.Text.StringBuilder sbCode = new System.Text.StringBuilder();
				string sTemp = DisablePrecompileChecks + "METHOD " + "StrToLower" + ": BOOL\r\n";
                sbCode.AppendLine(sTemp);
				sbCode.AppendLine("VAR_INPUT\r\npString : POINTER TO BYTE;\r\nEND_VAR");
				sbCode.Append(GenerateTempVariablesDeclarations());
				return sbCode.ToString();
			}
		}
		/// <summary>
		/// Used only for compilers older than LT_V35_21, matching the call written in CreateBody.
		/// </summary>
		private string StrToLowerBody
		{
			get
			{
				return GenerateStrToLowerA();
			}
		}
		/// <summary>
		/// Writes a "language-model" element holding the dummy GVL and, when the list is downloaded
		/// for visualization, the hidden function block. Registration methods are added only for
		/// application download; visualization-only download removes them again.
		/// </summary>
		public virtual string GetLanguageModel()
		{
			StringWriter sw = new StringWriter();
			XmlWriter writer = new XmlTextWriter(sw); 

			Guid gdApplication = Guid.Empty;
			Guid gdPlcLogic = Guid.Empty;
			ObjectUtilities.GetDeviceAndAppGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid, out gdApplication, out gdPlcLogic);
			
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);

			writer.WriteStartElement("language-model");
			// Application and device ids are written only when ObjectUtilities found them, and a
			// library project also adds its id.
			if (gdApplication != Guid.Empty)
				writer.WriteAttributeString("application-id", gdApplication.ToString());
			if (gdPlcLogic != Guid.Empty)
				writer.WriteAttributeString("plclogic-id", gdPlcLogic.ToString());
			writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
			System.Diagnostics.Debug.Assert(project != null);
			// project is dereferenced here, so the project handle must name a loaded project.
			if (project.Library)
				writer.WriteAttributeString("library-id", project.Id);


			// determine if this textlist should be downloaded, how and where
			bool bDownloadForApp = false;
			bool bDownloadForVisu = false;
			
			// DownloadForApplication implies visualization download too; with no property at all,
			// visualization download is assumed and application download is not.
			ITextListObjectProperty4 iTextListOptionsObjProp = _metaObject.GetProperty(GUID_TEXTLISTPROPERTY) as ITextListObjectProperty4;
			if (iTextListOptionsObjProp != null)
			{
				// Application download wins over the separate visualization flag.
				if (iTextListOptionsObjProp.DownloadForApplication)
				{
					bDownloadForApp = true;
					bDownloadForVisu = true;
				}
				else if (iTextListOptionsObjProp.DownloadForVisu)
				{
					bDownloadForVisu = true;
				}
			}
			else
			{
				// compatibility: for old versions without properties the textlist should be downloaded for visu anyway:
				bDownloadForVisu = true;
			}

			//always add a dummy gvl
			WriteDummyGVL(writer, bDownloadForApp);

			// Without visualization download no function block is written, and any earlier one is
			// not removed here.
			if (bDownloadForVisu)
			{
				this.CreateTextListFunctionBlock(writer, bDownloadForApp);
			}

			writer.WriteEndElement();
			writer.Close();
			return sw.ToString();
		}

		/// <summary>
		/// Writes a global-variable interface whose text contains a CRC of the list data, so any
		/// data change changes the generated code. For example, a CRC of 12345 gives
		/// "crcDummy_12345 : LINT := 12345;".
		/// </summary>
		public void WriteDummyGVL(XmlWriter xmlWriter, bool bAddTextListFb)
		{
			// Calculate Checksum for Dummy GVL
			// Merge all data to an string and calculate the checksum of it. 
			// Change to data will update the checksum.
			CRC32 crc32 = new CRC32();
			byte[] dataStrings = System.Text.Encoding.UTF8.GetBytes(CollectTextlistDataForDummyGVL());
			crc32.Update(dataStrings, dataStrings.Length);

			// With application download the GVL also declares an instance "<name>Inst" of the
			// hidden function block.
			string instanceOfTextList = string.Empty;
			if (bAddTextListFb)
				instanceOfTextList = string.Format("{0}Inst : {0};\n", MetaObject.Name);

			string gvlDummyContent = string.Format("VAR_GLOBAL\ncrcDummy_{0} : LINT := {0};\n{1}END_VAR", crc32.Finish(), instanceOfTextList);
			// The GVL is named "__<name>__GVL", alongside the "__<name>__FB" block.
			string gvlDummyName = string.Format("__{0}__GVL", MetaObject.Name);
            // The GUID is derived from the object GUID and the name "GVL", the same way as in
            // DeleteDummyGVL, so the two GUIDs match.
            Guid gvlDummyGuid = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID,
                _metaObject.ObjectGuid, "GVL", GuidHelper.UUIDVersion.NameBased_SHA1);	//string, must not be localized

			// The GUID from the object GUID and "GVL" is the one DeleteDummyGVL recomputes.
			xmlWriter.WriteStartElement("global-interface");
			xmlWriter.WriteAttributeString("id", gvlDummyGuid.ToString());
			xmlWriter.WriteAttributeString("name", gvlDummyName);
			xmlWriter.WriteStartElement("interface");
			xmlWriter.WriteString(String.Format("{{attribute '{0}'}}", "prevent-fastonlinechange"));
			xmlWriter.WriteString(String.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY));
			int iSignatureFlag = 0x40000000;
			xmlWriter.WriteString(String.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, iSignatureFlag.ToString()));
			xmlWriter.WriteString("{implicit on}");
			xmlWriter.WriteString(gvlDummyContent);
			xmlWriter.WriteString("{implicit off}");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Joins IDs, default texts and more into one string for the CRC; the data gathered depends
		/// on the compiler version.
		/// </summary>
		private string CollectTextlistDataForDummyGVL()
		{
			StringBuilder sb = new StringBuilder();

			// Newer compilers append every language text and then the language names, so renaming
			// a language also changes the checksum.
			if (CompilerVersions.GE_V35_13)
			{
				// collect the complete textlist
				for (int i = 0; i < Count; i++)
				{
					ITextListRow row = GetTextListRowAt(i);
					sb.Append(row.ID);
					sb.Append(row.Default);
					for (int n = 0; n < row.LanguageTexts.Count; n++)
					{
						sb.Append(row.LanguageTexts[n]);
					}
				}

				// collect the languages
				for (int n = 0; n < _languages.Count; n++)
				{
					sb.Append(_languages[n]);
				}
			}
			else
			{
				// collect the complete textlist
				for (int i = 0; i < Count; i++)
				{
					// The older form appends the language-text list object itself in place of its
					// entries, and leaves out the language names.
					ITextListRow row = GetTextListRowAt(i);
					sb.Append(row.ID);
					sb.Append(row.Default);
					sb.Append(row.LanguageTexts);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Recomputes the same name-based GUID as WriteDummyGVL to remove that GVL's language
		/// model.
		/// </summary>
		internal void DeleteDummyGVL()
		{
            Guid gvlDummyGuid = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID,
                _metaObject.ObjectGuid, "GVL", GuidHelper.UUIDVersion.NameBased_SHA1);	//string, must not be localized
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(MetaObject.ProjectHandle, gvlDummyGuid);
		}
		#endregion

		#endregion
		#region IEmbeddedObject members
		/// <summary>
		/// Return embedded objects of the textlist
		/// </summary>
		public virtual IEmbeddedObject[] EmbeddedObjects
		{
			// A text list has no embedded objects, so a new empty array is returned each time.
			get { return new IEmbeddedObject[0]; }
		}
		#endregion


		#region PELTELOR.ElreVia.Core.Objects.ISearchableContent Member

		public bool CanRename
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Renaming needs no extra work here; UpdateGuids handles the method ids separately.
		/// </summary>
		public void HandleRenamed()
		{
		}

		/// <summary>
		/// Returns "&lt;column&gt;:&lt;row&gt;", for example "Default:3" for column 1 of row 3, or
		/// the language name for column 2 and higher; rows out of range give an empty string.
		/// </summary>
		public string GetPositionText(long nPosition)
		{			
			long lPos;
			short iMarker;
			PositionHelper.SplitPosition(nPosition, out lPos, out iMarker);
			TextPosition textPos = new TextPosition(lPos);			

			if (textPos.Row < 0 || textPos.Row >= _textList.Count) 
				return string.Empty;
						
			// Column 0, and any negative column, is reported as "Id".
			string stPos = "Id";
			if (textPos.Column == 1)
				stPos = "Default";
			if (textPos.Column > 1)
				stPos = (string)_languages[textPos.Column-2];
			
			return string.Format("{0}:{1}", stPos, textPos.Row);
		}
		/// <summary>
		/// Returns the whole text of the cell that the position addresses; nPosition and Length are
		/// passed by ref but left as they are.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int Length, bool bWord)
		{	
			long lPos;
			short iMarker;
			PositionHelper.SplitPosition(nPosition, out lPos, out iMarker);
			TextPosition textPos = new TextPosition(lPos);
			if (textPos.Row < 0 || textPos.Row >= _textList.Count) 
				return string.Empty;
			TextListRow row = (TextListRow)_textList[textPos.Row];
			// Column 0 and 1 pass this check whatever the language count, since Column - 2 is
			// negative for them.
			if (textPos.Column < 0 || textPos.Column-2 >= row.LanguageTexts.Count)
				return string.Empty;

			string st = row.ID;
			if (textPos.Column == 1)
				st = row.Default;
			if (textPos.Column > 1)
				st = (string)row.LanguageTexts[textPos.Column-2];
			return st;
		}
		#endregion

		#region PELTELOR.ElreVia.Core.Objects.IRelationship Member

		/// <summary>
		/// Relationship checks are handed to the shared Relationships helper.
		/// </summary>
		public bool AcceptsChildObject(Type childObjectType)
		{
            return Relationships.AcceptsChildObject(childObjectType);
		}

		public virtual bool AcceptsParentObject(IObject parentObject)
		{
            return Relationships.AcceptsParentObject(parentObject);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Relationships.CheckRelationships(parentObject, childObjects);
		}

		#endregion

		/// <summary>
		/// "GlobalTextList" is reserved and rejected before the general name check.
		/// </summary>
		public bool CheckName(string stName)
		{
			if (stName == "GlobalTextList")
				return false;
			return Utilities.CheckTextListObjectName(stName);
		}

		#region PELTELOR.ElreVia.Core.Objects.IUniqueIdGeneratorProvider Member
		/// <summary>
		/// Persisted as the generator's string form and not copied on duplication, so a duplicate
		/// keeps its own newly constructed generator.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		private string UniqueIdGeneratorString
		{
			get
			{
				return _idGen.StoreToString();
			}
			set
			{
				_idGen.RestoreFromString(value);
			}
		}

		/// <summary>
		/// The same generator instance is returned that UniqueIdGeneratorString saves and restores.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return _idGen;
			}
		}
		#endregion

		#region ILanguageModelProvider2
		/// <summary>
		/// The language model of a text list is always generated with context.
		/// </summary>
		public bool NeedsContextForLanguageModelProvision
		{
			get { return true; }
		}
		#endregion

		/// <summary>
		/// Splits the position into row and column plus a character marker, then removes nLength
		/// characters at the marker in that cell and inserts the replacement. For example, "Hello"
		/// with marker 1, length 4 and "i" becomes "Hi"; a bad row gives an error message, and
		/// success returns null.
		/// </summary>
		public IMessage Replace2(long nPosition, int nLength, string stReplacement)
		{			
			long lPos;
			short iMarker;
			PositionHelper.SplitPosition(nPosition, out lPos, out iMarker);
			TextPosition textpos = new TextPosition(lPos);
			if (textpos.Row < 0 || textpos.Row >= _textList.Count) 
				return new TextListMessage(Strings.InvalidReplacePosition, MetaObject.ProjectHandle, MetaObject.ObjectGuid, nPosition, Severity.Error);
			
			TextListRow dataRow = (TextListRow)_textList[textpos.Row];
			string text;
			// Column 0 is the ID, 1 the default text, and 2 onward index the language texts from
			// zero.
			switch (textpos.Column)
			{
				case 0: text = dataRow.ID; break;
				case 1: text = dataRow.Default; break;
				default: text = (string)dataRow.LanguageTexts[textpos.Column-2]; break;
			}

			// Remove throws if the marker and length go past the end of the cell's text.
			text = text.Remove(iMarker, nLength);
			text = text.Insert(iMarker, stReplacement);

			switch (textpos.Column)
			{
				case 0: dataRow.ID = text; break;
				case 1: dataRow.Default = text; break;
				default: dataRow.LanguageTexts[textpos.Column-2] = text; break;
			}
			return null;
		}

		/// <summary>
		/// Passing -1 asks for blocks from every row.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return GetSearchableTextBlocks(-1, 0);
		}

		/// <summary>
		/// Collects one block for each non-empty cell, limited to the row of the given position
		/// when one is given, and tags each block's position id with the text-list marker so
		/// Replace2 and the other position methods can split it back into row and column.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			ArrayList tmpResult = new ArrayList();
			long lPos;
			short iMarker;
			TextPosition inPos = null;
			// The position's character offset is ignored here; only its row selects what is
			// returned.
			if (nPosition != -1)
			{
				PositionHelper.SplitPosition(nPosition, out lPos, out iMarker);
				inPos = new TextPosition(lPos);
			}
			TextPosition pos;
			for(int i=0; i < _textList.Count; i++)
			{
				if (inPos != null && inPos.Row != i) continue;
				TextListRow dataRow = (TextListRow)_textList[i];
				// Rows whose text count differs from the language count are left out of searching
				// altogether.
				if (dataRow.Count != _languages.Count) continue;
				pos = new TextPosition();
				pos.Text = dataRow.ID;
				pos.Row = i;
				pos.Column = 0;
				// Empty cells produce no block, so search results never point at an empty text.
				if (pos.Text.Length > 0)
					tmpResult.Add(pos);
				pos = new TextPosition();
				pos.Text = dataRow.Default;
				pos.Row = i;
				pos.Column = 1;
				if (pos.Text.Length > 0)
					tmpResult.Add(pos);
				ArrayList La = dataRow.LanguageTexts;
				for (int n=0; n < La.Count; n++)
				{
					pos = new TextPosition();
					pos.Text = (string)La[n];
					pos.Row = i;
					pos.Column = n+2;
					if (pos.Text.Length > 0)
						tmpResult.Add(pos);
				}
			}
			SearchableTextBlock[] result = new SearchableTextBlock[tmpResult.Count];
			for (int n=0; n < tmpResult.Count; n++)
			{
				TextPosition blockPos = (TextPosition)tmpResult[n];
				long lPosMarker = blockPos.PositionId;
				// The marker is set on a copy of the id; each block gets that one id and offset 0.
				Utilities.SetTextListMarker(ref lPosMarker);
				result[n].Text = blockPos.Text;
				result[n].PositionIds = new long[]{lPosMarker};
				result[n].PositionOffsets = new int[1];
			}
			return result;
		}

		/// <summary>
		/// Sends the change event with the project handle and object GUID cached when MetaObject
		/// was last set, or zero and Guid.Empty if it never was.
		/// </summary>
		internal void RaiseTextListRowChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
		{

			TextListRowChangedEventArgs args = new TextListRowChangedEventArgs(_iProjectHandle, _gdObject, null, iColumnIndex, stColumnTitle, stOldValue, stNewValue);
			APEnvironment.TextListObjectChangeNotifier.RaiseTextListRowChanged(this, args);
		}

		/// <summary>
		/// Only rows implementing ITextListRow2 can store their owner; others are left unchanged.
		/// </summary>
		private void StoreTextListObjectReference(ITextListRow row)
		{
			ITextListRow2 row2 = row as ITextListRow2;
			if (row2 != null)
				row2.OwningTextList = this;
		}

		#region ILibManVisibility
		/// <summary>
		/// The list is hidden from the library manager only when its property marks it Internal;
		/// without that property it stays visible.
		/// </summary>
		public bool IsVisible(ISignature signature)
		{		
			ITextListObjectProperty3 iTextListOptionsObjProp3 = _metaObject.GetProperty(GUID_TEXTLISTPROPERTY) as ITextListObjectProperty3;
			if (iTextListOptionsObjProp3 != null)
			{
				if (iTextListOptionsObjProp3.Internal)
					return false;
			}
			return true;
		}
		#endregion

		private static readonly Guid GUID_TEXTLISTPROPERTY = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");

		/// <summary>
		/// Reuses the first row whose default text equals stText exactly; otherwise adds a row
		/// under stTextID, and if that ID is taken, appends "_1", "_2" and so on until a free one
		/// is found. The row is marked used either way, and bAdded is true only for a new row.
		/// </summary>
		public string AddText(string stText, string stTextID, out bool bAdded)
		{
			bAdded = false;
            string stTextListEntryID = string.Empty;
            int nPosition = -1;
            TextListRow textListRow = null;
			// A match found here returns the existing ID, so adding the same text twice yields one
			// row.
			if (this.ContainsText(stText, TextListObject.COLUMNINDEX_DEFAULT, out nPosition))
			{
				textListRow = (TextListRow)this.GetTextListRowAt(nPosition);
				stTextListEntryID = textListRow.ID;
			}
			else
			{				
				stTextListEntryID = stTextID;					

				//Check if id already exists within the text list.
				int n = 0;
				// For example, if "Msg" and "Msg_1" exist, the new row gets "Msg_2".
				while (this.ContainsText(stTextListEntryID, TextListObject.COLUMNINDEX_ID, out nPosition))
				{
					n++;
					stTextListEntryID = string.Format("{0}_{1}", stTextID, n.ToString());
				}

				textListRow = new TextListRow();
				textListRow.ID = stTextListEntryID;
				textListRow.Default = stText;
				ArrayList languages = textListRow.LanguageTexts;
				for (int n2 = 0; n2 < _languages.Count; n2++)
				{
					languages.Add(string.Empty);
				}

				// Insert text-entry sorted ascending
                bool bInserted = false;
				// The new row goes before the first row whose default text sorts after it
				// (ignoring case), or at the end; rows before it are not re-sorted.
				for (int i = 0; i < this._textList.Count; i++)
				{
					TextListRow textListRow2 = (TextListRow)this._textList[i];
					if (String.Compare(stText, textListRow2.Default, StringComparison.OrdinalIgnoreCase) < 0)
					{
						this._textList.Insert(i, textListRow);
						bInserted = true;
						break;
					}
				}
				if (!bInserted)
					this._textList.Add(textListRow);
				bAdded = true;
			}
			// Set for both reused and new rows.
			textListRow.Used = true;
			return stTextListEntryID;			
		}
        #region _TL2.0 #25: Use Online Help Topic from Project Properties
        /// <summary>
        /// No keyword is returned, so help is found through the URL below.
        /// </summary>
        public virtual string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// A fixed help topic path is returned for every text list.
        /// </summary>
        public virtual string GetOnlineHelpUrl()
        {
            return "elrevia.chm::/_fenvavel_obj_text_list.htm";
        }
        #endregion
	}
}
