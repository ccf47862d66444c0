using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using IPackageManagerExtensionItemFactory = _3S.ElreVia.PackageManagement.IPackageManagerExtensionItemFactory;
using IPackageManagerExtensionHelper = _3S.ElreVia.PackageManagement.IPackageManagerExtensionHelper;
using IPackage4 = _3S.ElreVia.PackageManagement.IPackage4;
using InstallationState = _3S.ElreVia.PackageManagement.InstallationState;
using PELTELOR.ElreVia.VisualElemRepository.Localization;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>This class provides services for text localization.</summary>
	/// <remarks>
	/// This class is used by visualization to retrieve localized texts from the TextLists in the project.
	/// Text ids may be given in the qualified format (TextListName.TextId) or unqualified.
	/// Unqualified ids are looked up in the first TextList that contains an entry with that id.
	/// </remarks>
	/// <seealso cref="PELTELOR.ElreVia.VisualElemRepository.LocalizationHelperBase"/>
	[TypeGuid("{38ED1B50-984D-45e9-AFD2-BAFE6D421D21}")]
	public class TextLocalizationHelper : LocalizationHelperBase, IVisualizationTextsLocalization2, IVisualizationTextsLocalization, IProvidesAllLanguageTexts
	{
		/// <summary>
		/// -2 means Initialize was never called, and the lookup methods throw
		/// InvalidOperationException. Any other negative value counts as "no project": lookups
		/// return null with LocalizationResult.NoProject and do not throw.
		/// </summary>
		private int _nProjectHandle = -2;

		/// <summary>
		/// Shared by every QualifiedTextSearcher this helper creates, so each textlist name is
		/// resolved to a GUID once per helper. Guid.Empty is cached for names that were not found,
		/// so a textlist added later under that name is not seen by this instance.
		/// </summary>
		private Dictionary<String, Guid> _dictTextListsName2ObjectGuid = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Standard constructor. <see cref="Initialize(string)"/> or <see cref="Initialize(int)"/> has to be called before usage.</summary>
		public TextLocalizationHelper() { }

		/// <summary>Constructor, use given library id.</summary>
		/// <param name="stLibraryId">ID of the library that shall be searched for text. Use GetCurrentLibraryId() to retrieve this Id.</param>
		public TextLocalizationHelper(string stLibraryId)
		{
			Initialize(stLibraryId);
		}

		/// <summary>Initializes the TextLocalizationHelper. Needs to be called when the default constructor is used.</summary>
		/// <param name="stLibraryId">ID of the library that shall be searched for text. Use GetCurrentLibraryId() to retrieve this Id.</param>
		public void Initialize(string stLibraryId)
		{
			if (stLibraryId == null) throw new ArgumentNullException("stLibraryId");
			_nProjectHandle = Utilities.GetProjectById(stLibraryId);
		}

		/// <summary>Obtains the localized value of a display text.</summary>
		/// <param name="combinedTextId">The text Id consisting of TextlistName+Separator+TextId as provided with ConstructFullTextId. Separator is the dot.</param>
		/// <param name="stLanguageIdentifier">Language identifier of the language to use.</param>
		/// <param name="result">Return value from enum LocalizationResult indicating the results of the lookup process.</param>
		/// <returns>On success the localized value or on failure returns the default value or null.</returns>
		/// <remarks>
		/// Unqualified ids (without textlist name) may not yield appropriate results if multiple TextLists have an entry with same ID.
		/// </remarks>
		public string GetLocalizedText(string combinedTextId, string stLanguageIdentifier, out LocalizationResult result)
		{
			ITextListObject textList;
			return GetLocalizedText(combinedTextId, stLanguageIdentifier, out textList, out result);
		}

		/// <summary>Obtains the localized value of a display text.</summary>
		/// <param name="combinedTextId">The text Id consisting of TextlistName+Separator+TextId as provided with ConstructFullTextId. Separator is the dot.</param>
		/// <param name="stLanguageIdentifier">Language identifier of the language to use.</param>
		/// <param name="textList">The textlist the text was found in. May be null if nothing was found or the text has no default value.</param>
		/// <param name="result">Return value from enum LocalizationResult indicating the results of the lookup process.</param>
		/// <returns>On success the localized value or on failure returns the default value or null.</returns>
		/// <remarks>
		/// Unqualified ids (without textlist name) may not yield appropriate results if multiple TextLists have an entry with same ID.
		/// </remarks>
		public string GetLocalizedText(string combinedTextId, string stLanguageIdentifier, out ITextListObject textList, out LocalizationResult result)
		{
			if (_nProjectHandle == -2) throw new InvalidOperationException("TextLocalizationHelper was not initialized");
			if (combinedTextId == null) throw new ArgumentNullException("combinedTextId");
			if (stLanguageIdentifier == null) throw new ArgumentNullException("stLanguageIdentifier");

			if (_nProjectHandle < 0)
			{
				textList = null;
				result = LocalizationResult.NoProject;
				return null;
			}

			string stTextListName, stTextName;
			// A false return is reported as UnqualifiedTextListId. When the split succeeds with a
			// null textlist name, GetSearcher falls back to searching all textlists.
			if (!SplitTextListId(combinedTextId, out stTextListName, out stTextName))
			{
				textList = null;
				result = LocalizationResult.UnqualifiedTextListId;
				return null;
			}

			var searcher = GetSearcher(stTextListName);
			Debug.Assert(searcher != null, "searcher != null");
			// The out textList is whatever the searcher found. It is null if no textlist matched,
			// and non-null even when the text or language was missing.
			return searcher.GetLocalizedText(stTextName, stLanguageIdentifier, out textList, out result);
		}

		/// <summary>
		/// Tries to get localized text for all languages of the textlist of this <see cref="TextLocalizationHelper"/> instance.
		/// </summary>
		/// <param name="combinedTextId">The text Id consisting of TextlistName+Separator+TextId as provided with ConstructFullTextId. Separator is the dot.</param>
		/// <param name="stDefaultLanguageText">Returns the default text, specified in the textlist, even if it is null or empty.</param>
		/// <returns>Returns the dictionary with all languages of the localization, or <c>null</c> if no localization exists.</returns>
		public Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText)
		{
			// This method does not check for the uninitialized state (-2). Because -2 is negative,
			// it takes the same early null return as "no project".
			stDefaultLanguageText = null;
			if (_nProjectHandle < 0)
				return null;


			string stTextListName, stTextName;
			if (!SplitTextListId(combinedTextId, out stTextListName, out stTextName))
				return null;

			var textSearcher = GetSearcher(stTextListName);
			Debug.Assert(textSearcher != null, "textSearcher != null");
			return textSearcher.GetAllLanguageTexts(stTextName, out stDefaultLanguageText);
		}

		/// <summary> Returns suitable TextListTextSearcher for the given textlist name.
		/// </summary>
		private TextListTextSearcher GetSearcher(string stTextListName)
		{
			// A null name means the id carried no textlist part, so every textlist is searched and
			// the first match is used.
			if (stTextListName == null) //search all textlist objects
				return new UnqualifiedTextSearcher(_nProjectHandle);

			return new QualifiedTextSearcher(_nProjectHandle, stTextListName, _dictTextListsName2ObjectGuid);
		}

		/// <summary>Initializes object</summary>
		/// <param name="iProjectHandle">Project handle of project to use</param>
		public void Initialize(int iProjectHandle)
		{
			_nProjectHandle = iProjectHandle;
		}

		/// <summary>Obtains the localized value of a display text.</summary>
		/// <param name="stDisplayTextId">The id of the display text to map.</param>
		/// <param name="stLanguageIdentifier">Language identifier of the language to use.</param>
		/// <param name="result">Return value from enum LocalizationResult indicating the results of the lookup process.</param>
		/// <param name="textList">the textlist to look up the text in</param>
		/// <returns>On success the localized value or on failure returns the default value or null.</returns>
		/// <remarks>
		/// In case of any problem during lookup the problem is signalled by a corresponding member of LocalizationResult.
		/// </remarks>
		public string GetLocalizedText(string stDisplayTextId, string stLanguageIdentifier, ITextListObject textList, out LocalizationResult result)
		{
			// This overload skips the null check on stDisplayTextId, so a null id reaches the
			// searcher and only the Debug.Assert there catches it.
			if (_nProjectHandle == -2)
				throw new InvalidOperationException("TextLocalizationHelper was not initialized");
			if (stLanguageIdentifier == null) throw new ArgumentNullException("stLanguageIdentifier");

			if (_nProjectHandle < 0)
			{
				// This only clears the local parameter, which is passed by value; the caller's
				// reference is unchanged.
				textList = null;
				result = LocalizationResult.NoProject;
				return null;
			}

			// The textlist is passed in by the caller, so the unqualified searcher serves only as
			// the shared lookup logic; its own textlist search is not used on this path.
			var searcher = GetSearcher(null);
			Debug.Assert(searcher != null, "searcher != null");
			return searcher.GetLocalizedText(stDisplayTextId, stLanguageIdentifier, textList, out result);
		}
		#region internal classes

		/// <summary>
		/// TextListTextSearcher base class describing the basic proceedings to retrieve text values from a textlist
		/// via the implemented GetLocalizedText method
		/// </summary>
		abstract class TextListTextSearcher
		{
			protected int _nProjectHandle;

			protected abstract ITextListObject GetTextListObject(string stText);

			/// <summary>
			/// constructor
			/// </summary>
			/// <param name="nProjectHandle">the project handle</param>
			protected TextListTextSearcher(int nProjectHandle)
			{
				Debug.Assert(nProjectHandle >= 0, "nProjectHandle >= 0");
				_nProjectHandle = nProjectHandle;
			}

		    /// <summary>
		    /// Look up the text with the specified ID in the specified language.
		    /// </summary>
		    /// <param name="stTextId">unqualified ID of the text</param>
		    /// <param name="stLanguageIdentifier">requested language</param>
		    /// <param name="textList">the textlist the text has been found in</param>
		    /// <param name="result">result of the localization (success or an error)</param>
		    /// <returns>the found text requested as a string</returns>
		    public virtual string GetLocalizedText(string stTextId, string stLanguageIdentifier,
			    out ITextListObject textList, out LocalizationResult result)
			{
				Debug.Assert(stTextId != null, "stTextId != null");

				textList = GetTextListObject(stTextId);
				if (textList == null)
				{
					result = LocalizationResult.TextListNotFound;
					return null;
				}
				return GetLocalizedText(stTextId, stLanguageIdentifier, textList, out result);
			}

			/// <summary>
			/// Look up the text with the specified ID in the specified language.
			/// </summary>
			/// <param name="stTextId">unqualified ID of the text</param>
			/// <param name="stLanguageIdentifier">requested language</param>
			/// <param name="textList">the textlist, used to retrieve the lines and the text from</param>
			/// <param name="result">result of the localization (success or an error)</param>
			/// <returns>the found text requested as a string</returns>
			public string GetLocalizedText(string stTextId, string stLanguageIdentifier, ITextListObject textList, out LocalizationResult result)
			{
				Debug.Assert(stTextId != null, "stTextId != null");

				if (textList == null)
				{
					result = LocalizationResult.TextListNotFound;
					return null;
				}

				int iIndex;
				// ContainsText is called with start index 0, so the first row with a matching id
				// is used and later duplicates are ignored.
				if (!textList.ContainsText(stTextId, 0, out iIndex))
				{
					result = LocalizationResult.TextListTextNotFound;
					return null;
				}

				ITextListRow row = textList.GetTextListRowAt(iIndex);
				Debug.Assert(row != null);

				// find the index of the requested language
				int iLanguageIndex = -1;
				for (int i = 0; i < textList.Languages.Count; i++)
				{
					// Languages are compared ignoring case, so "de-DE" and "de-de" select the same
					// column.
					if (textList.Languages[i].ToString().Equals(stLanguageIdentifier, StringComparison.OrdinalIgnoreCase))
					{
						iLanguageIndex = i;
						break;
					}
				}

				// A missing language column or an empty translation both fall back to row.Default,
				// which may itself be null or empty. The result then is
				// TextListLanguageTextNotFound, not Success.
				if ((iLanguageIndex == -1) || (String.IsNullOrEmpty((String)row.LanguageTexts[iLanguageIndex])))
				{
					result = LocalizationResult.TextListLanguageTextNotFound;
					return row.Default;
				}

				result = LocalizationResult.Success;
				return (String)row.LanguageTexts[iLanguageIndex];
			}

			/// <summary>
			/// Tries to get localized text for all languages of the given textlist.
			/// </summary>
			/// <param name="stTextId">The id of the text.</param>
			/// <param name="stDefaultLanguageText">Returns the default text, specified in the textlist, even if it is null or empty.</param>
			/// <returns>Returns the dictionary with all languages of the localization, or <c>null</c> if the textlist does not contain the given id.</returns>
			public virtual Dictionary<string, string> GetAllLanguageTexts(string stTextId, out string stDefaultLanguageText)
			{
				stDefaultLanguageText = null;
				var textList = GetTextListObject(stTextId);
				if (textList == null)
					return null;

				int iIndex;
				if (textList.ContainsText(stTextId, 0, out iIndex))
				{
					ITextListRow row = textList.GetTextListRowAt(iIndex);
					// row is dereferenced here, before the Debug.Assert below checks it for null.
					stDefaultLanguageText = row.Default;
					Debug.Assert(row != null);
					var localizations = new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
					// find the indices of the requested languages
					for (int i = 0; i < textList.Languages.Count; i++)
					{
						// This assumes LanguageTexts has at least as many entries as Languages;
						// empty translations are left out of the dictionary.
						string stLanguageText = (string)row.LanguageTexts[i];
						if (!String.IsNullOrEmpty(stLanguageText))
						{
							// Keys are compared ignoring case, so two language names that differ
							// only in case merge and the later column wins.
							localizations[(string)(textList.Languages[i])] = stLanguageText;
						}
					}
					return localizations;
				}
				return null;
			}
		};

		/// <summary>
		/// TextListTextSearcher that's looking up texts in the textlist with a given name. Fully qualifed formats
		/// are given by textlistname.textname (dot seperated combination).
		/// </summary>
		class QualifiedTextSearcher : TextListTextSearcher
		{
			private string _stTextList;
			private Dictionary<String, Guid> _dictTextListName2ObjectGuid;

			public QualifiedTextSearcher(int nProjectHandle, string stTextList, Dictionary<String, Guid> dictTextListName2ObjectGuid)
				: base(nProjectHandle)
			{
				Debug.Assert(stTextList != null, "stTextList != null");
				Debug.Assert(dictTextListName2ObjectGuid != null, "dictTextListName2ObjectGuid != null");
				_stTextList = stTextList;
				_dictTextListName2ObjectGuid = dictTextListName2ObjectGuid;
			}

			protected override ITextListObject GetTextListObject(string stText)
			{
				Guid gdLook;
				// The lookup is case-insensitive because the shared dictionary uses
				// OrdinalIgnoreCase, which matches the case-insensitive name comparison in
				// FindTextListByName.
				if (!_dictTextListName2ObjectGuid.TryGetValue(_stTextList, out gdLook))
				{
					gdLook = FindTextListByName(_stTextList);
					// A miss is cached as Guid.Empty as well, so later lookups of the same unknown
					// name skip the scan over all project objects.
					_dictTextListName2ObjectGuid.Add(_stTextList, gdLook);
				}
				// Guid.Empty marks "no textlist with this name", from a fresh search or from the
				// cache.
				if (gdLook == Guid.Empty) return null;
				IObject textList = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdLook).Object;
				return (ITextListObject)textList;
			}

			private Guid FindTextListByName(string stObjName)
			{
				// This scans every object in the project and returns the first textlist whose name
				// matches ignoring case, so among same-named textlists the enumeration order
				// decides.
				foreach (Guid one in APEnvironment.ObjectMgr.GetAllObjects(_nProjectHandle))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, one);
					if (typeof(ITextListObject).IsAssignableFrom(stub.ObjectType) && stub.Name.Equals(stObjName, StringComparison.OrdinalIgnoreCase))
						return one;
				}
				return Guid.Empty;
			}
		};

		/// <summary>
		/// UnqualifiedTextSearcher that's searching for the first matching id returning the complete textlist matching 
		/// but does not have to be the textlist requested specifically
		/// </summary>
		class UnqualifiedTextSearcher : TextListTextSearcher
		{
			public UnqualifiedTextSearcher(int nProjectHandle)
				: base(nProjectHandle)
			{
			}

			protected override ITextListObject GetTextListObject(string stText)
			{
				// The first textlist that contains the id wins. With the same id in several
				// textlists the result depends on the enumeration order, which is why qualified
				// ids are preferred.
				foreach (IObject io in APEnvironment.CreateObjectMgrUtilities().GetAllObjects(_nProjectHandle, typeof(ITextListObject), Guid.Empty))
				{
					ITextListObject tlo = io as ITextListObject;
					Debug.Assert(tlo != null, "tlo != null");
					int iIndex;
					if (tlo.ContainsText(stText, 0, out iIndex))
						return tlo;
				}
				return null;
			}
		};
		#endregion

	}
	#region internal classes
	internal class PersistantTextListLocalizationHelper : PersistantTextListObjectsBasedLocalizationHelper, IProvidesAllLanguageTexts
	{
		internal PersistantTextListLocalizationHelper(PersistantTextsTable persistantTexts, string libraryId)
		{
			Debug.Assert(persistantTexts != null, "persistantTexts != null");
			Debug.Assert(libraryId != null, "libraryId != null");
			// If the library id is not registered, _textLists stays null and every lookup through
			// this helper fails without throwing.
			persistantTexts.TryGetValue(libraryId, out _textLists);
		}

		internal bool TryGetAllLanguageTexts(string combinedTextId, out Dictionary<string, string> dictTexts,
			out string stDefaultLanguageText)
		{
			dictTexts = null;
			stDefaultLanguageText = null;
			if (_textLists == null)
				return false;

			string stTextListName, stTextName;
			if (!SplitTextListId(combinedTextId, out stTextListName, out stTextName))
				return false;

			var tl = GetTextList(stTextListName, stTextName);
			if (tl == null)
				return false;

			PersistantTextListEntry entry;
			if (!tl.TryGetValue(stTextName, out entry))
				return false;

			// The default text is set even when all translations are empty, so the caller can tell
			// "found, untranslated" (an empty dictionary) from "not found" (null).
			stDefaultLanguageText = entry.DefaultText;
			dictTexts = new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
			foreach (string stLanguage in entry.GetLanguages())
			{
				string stLanguageText = entry.GetLanguageText(stLanguage);
				if (!String.IsNullOrEmpty(stLanguageText))
				{
					dictTexts[stLanguage] = stLanguageText;
				}
			}
			return true;
		}

		/// <summary>
		/// Gets all localized languages texts of a text identified by a combinedTextId consisting of textlist name plus separator plus text.
		/// </summary>
		/// <param name="combinedTextId">The id of the text to localize, consisting of textlist name plus separator plus the actual text.</param>
		/// <param name="stDefaultLanguageText">Returns the default text, specified in the textlist, even if it is null or empty.</param>
		/// <returns>Returns a dictionary with the language as key and the localized text as value, or <c>null</c> if the text was not found.</returns>
		public Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText)
		{
			Dictionary<String, string> dict;
			// The bool result is dropped; on failure dict stays null, so null signals "not found".
			this.TryGetAllLanguageTexts(combinedTextId, out dict, out stDefaultLanguageText);
			return dict;
		}
	}

	/// <summary>
	/// Helper class for language name creation according to the effective culture.
	/// </summary>
	internal static class LocalizationLanguages
	{
		private static string s_stSpecificLanguage;
		private static string s_stNeutralLanguage;

		private static bool s_attached;

		internal static StringComparer LanguageComparer
		{
			get { return StringComparer.OrdinalIgnoreCase; }
		}

		internal static string SpecificLanguage
		{
			get
			{
				Initialize();
				return s_stSpecificLanguage;
			}
		}

		internal static string NeutralLanguage
		{
			get
			{
				Initialize();
				return s_stNeutralLanguage;
			}
		}

		private static void Initialize()
		{
			// The event handler is attached only once, on first access. The flag is not
			// synchronized, so concurrent first calls could attach it twice.
			if (s_attached)
				return;
			AssignLanguageNames();
			// Subscribing to a singleton keeps the language names current for the life of the
			// process; nothing detaches this handler.
			ComponentManager.Singleton.EffectiveCultureChanged += new EventHandler(EffectiveCultureChanged);
			s_attached = true;
		}

		private static void AssignLanguageNames()
		{
			// Example: an effective culture of de-DE gives SpecificLanguage "de-DE" and
			// NeutralLanguage "de".
			s_stSpecificLanguage = ComponentManager.Singleton.EffectiveCulture.Name;
			s_stNeutralLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
		}

		private static void EffectiveCultureChanged(object sender, EventArgs e)
		{
			AssignLanguageNames();
		}
	}
	#endregion

	#region PersistantTextsTable

	/// <summary>Table managing persistant TextLists</summary>
	/// <remarks>see <see cref="AddReference">AddReference</see> and <see cref="FillTable">FillTable</see>
	/// </remarks>
	[TypeGuid("{3745422F-11E7-439b-B975-8A95C0739E7C}")]
	[StorageVersion("3.4.3.0")]
	public class PersistantTextsTable : GenericObject2
	{
		#region internal helper classes
		private class ReferenceEntry
		{
			private int _nProjectHandle;
			private Guid _gdObject;
			private string _stLibId;
			public ReferenceEntry(string stLibId, int nProjectHandle, Guid gdObject)
			{
				_stLibId = stLibId;
				_nProjectHandle = nProjectHandle;
				_gdObject = gdObject;
			}
			public int ProjectHandle
			{
				get { return _nProjectHandle; }
			}
			public Guid ObjectGuid
			{
				get { return _gdObject; }
			}
			public string LibraryId
			{
				get { return _stLibId; }
			}
			#region Overrides and Casts
			public override bool Equals(object obj)
			{
				ReferenceEntry o = obj as ReferenceEntry;
				if (o == null)
					return false;
				// Equality uses only the project handle and the object GUID, not the library id.
				// Registering the same textlist again under another library id keeps the first
				// library id, because the indexer on an existing key does not replace it.
				return o._gdObject == _gdObject && o._nProjectHandle == _nProjectHandle;
			}
			public override int GetHashCode()
			{
				return _gdObject.GetHashCode() ^ _nProjectHandle.GetHashCode();
			}
			#endregion
		}
		#endregion
		// eine pro LibraryID
		[DefaultSerialization("Libraries")]
		[StorageVersion("3.4.3.0")]
		private Hashtable _htLibId2Textlist = new CaseInsensitiveHashtable();

		/// <summary>
		/// Only the keys matter; the values are always null, which makes this a set of references.
		/// It is not serialized and is filled only by AddReference.
		/// </summary>
		private Dictionary<ReferenceEntry, object> _dictReferences;

		/// <summary>Marks a TextList object to be included in the table and the persisted library.</summary>
		/// <param name="stLibraryId">ID of the library the TextList belongs to.
		/// </param>
		/// <param name="nProjectHandleTextList">handle of the project the TextList belongs to
		/// </param>
		/// <param name="gdTextList">GUID of the TextList object
		/// </param>
		/// <remarks>
		/// If different TextList objects are registered under the same library ID, the content of all TextList objects is combined in the persisted library.
		/// </remarks>
		public void AddReference(string stLibraryId, int nProjectHandleTextList, Guid gdTextList)
		{
			if (_dictReferences == null)
				_dictReferences = new Dictionary<ReferenceEntry, object>();
            // The indexer makes re-registering the same textlist a no-op instead of an exception.
            _dictReferences[new ReferenceEntry(stLibraryId, nProjectHandleTextList, gdTextList)] = null;
		}

		/// <summary>For the ProjectArchive: Collects TextLists registered with <see cref="AddReference">AddReference</see> up to data object.</summary>
		public void FillTable()
		{
			// add referenzierte TextLists
			if (_dictReferences != null)
			{
				foreach (ReferenceEntry entry in _dictReferences.Keys)
				{
					// The cast below throws InvalidCastException if the registered GUID is not a
					// textlist.
					IObject o = APEnvironment.ObjectMgr.GetObjectToRead(entry.ProjectHandle, entry.ObjectGuid).Object;
					ITextListObject textList = (ITextListObject)o;

					PersistantTextListObjects textlistobjects;
					// TryGetValue throws on a null or empty library id, so AddReference must not
					// be given one.
					if (!TryGetValue(entry.LibraryId, out textlistobjects))
					{
						textlistobjects = new PersistantTextListObjects();
						_htLibId2Textlist[entry.LibraryId] = textlistobjects;
					}
					// Textlists are merged per library by name; if a name is already present, the
					// later textlist's content is ignored, not combined.
					textlistobjects.AddTextList(textList);
				}
			}
		}

		/// <summary>Returns the persisted TextLists registered under the given library ID.</summary>
		/// <param name="stLibId">requested library id of the collection of the textlists requested
		/// </param>
		/// <param name="textlists">returns persistant textlists object
		/// </param>
		public bool TryGetValue(string stLibId, out PersistantTextListObjects textlists)
		{
			if (stLibId == null)
				throw new ArgumentNullException("stLibId");
			if (stLibId == string.Empty)
				throw new ArgumentException("stLibId");
			// The table ignores case, so library ids differing only in case share one entry.
			textlists = (PersistantTextListObjects)_htLibId2Textlist[stLibId];
			return textlists != null;
		}

		/// <summary>returning IDs (keys) in the LibraryTable</summary>
		internal ICollection GetLibraryIDs()
		{
			return _htLibId2Textlist.Keys;
		}

		/// <summary>Adds a text</summary>
		/// <param name="stLibraryID">target LibraryId e.g. VisuElements.library</param>
		/// <param name="stTextlistName">target TextlistName e.g. VisuElementTexts</param>
		/// <param name="stTextID">the target TextID e.g."PumpInfoText"</param>
		/// <param name="stLanguage">the target Language e.g. "de-DE"or"Default"</param>
		/// <param name="stText">the target Text e.g. "Fahren"</param>

		internal void SetText(string stLibraryID, string stTextlistName, string stTextID, string stLanguage, string stText)
		{
			// Unknown libraries, textlists or ids are ignored; SetText never creates entries.
			if (_htLibId2Textlist.ContainsKey(stLibraryID))
			{
				PersistantTextListObjects element = _htLibId2Textlist[stLibraryID] as PersistantTextListObjects;
				if (element != null)
					element.SetText(stTextlistName, stTextID, stLanguage, stText);
			}
		}
	}
	#endregion

	#region PersistantTextListObjects

	/// <summary>Table containing <see cref="PersistantTextListObject">PersistantTextListObject</see> objects.
	/// </summary>
	[TypeGuid("{2BCDB501-7A42-4967-A6BE-31D93CA6BC51}")]
	[StorageVersion("3.4.3.0")]
	public class PersistantTextListObjects : GenericObject2
	{
		#region members
		[DefaultSerialization("TextLists")]
		[StorageVersion("3.4.3.0")]
		private Hashtable _htName2TextList = new CaseInsensitiveHashtable();
		#endregion

		/// <summary>requests a textlist
		/// </summary>
		/// <param name="stTextListName">name of the requested textlist</param>
		/// <param name="textlist">got textlist, may be null if not found</param>
		public bool TryGetValue(string stTextListName, out PersistantTextListObject textlist)
		{
			if (stTextListName == null)
				throw new ArgumentNullException("stTextListName");
			if (stTextListName == string.Empty)
				throw new ArgumentException("stTextListName");
			textlist = (PersistantTextListObject)_htName2TextList[stTextListName];
			return textlist != null;
		}

		/// <summary>All contained textlists</summary>
		public IEnumerable<PersistantTextListObject> AllTextLists
		{
			get
			{
				List<PersistantTextListObject> list = new List<PersistantTextListObject>();
				foreach (PersistantTextListObject tlo in _htName2TextList.Values)
				{
					list.Add(tlo);
				}
				return list;
			}
		}

		/// <summary>adds a database textlist to be collected. All entries will be copied
		/// </summary>
		/// <param name="textList">the object is meant to be initialized with this</param>
		public void AddTextList(ITextListObject textList)
		{
			if (textList == null)
				throw new ArgumentNullException("textList");
			PersistantTextListObject textListObject;
			if (!TryGetValue(textList.MetaObject.Name, out textListObject))
			{
				textListObject = new PersistantTextListObject(textList);
				// The name was checked just above, so Add cannot hit a duplicate key here. The
				// overload below uses Add without that check and throws if the name already
				// exists.
				_htName2TextList.Add(textList.MetaObject.Name, textListObject);
			}
		}

		/// <summary>Adds a serialized textlist to the object's pool.</summary>
		/// <param name="stTextListName">textlist name</param>
		/// <param name="textList">textlist to be added</param>
		public void AddTextList(string stTextListName, PersistantTextListObject textList)
		{
			if (textList == null)
				throw new ArgumentNullException("textList");
			_htName2TextList.Add(stTextListName, textList);
		}

		internal ICollection<FullyQualifiedTextlistRow> GetAllTexts(string stLanguage)
		{
			List<FullyQualifiedTextlistRow> texts = new List<FullyQualifiedTextlistRow>();
			foreach (Object o in _htName2TextList.Keys)
			{
				string stKey = o as string;
				if (stKey != null)
				{
					PersistantTextListObject textListObject = _htName2TextList[stKey] as PersistantTextListObject;
					if (textListObject != null)
						texts.AddRange(textListObject.GetAllTexts(stLanguage, stKey));
				}
			}

			// The result is sorted by TextlistRowComparer, so Hashtable enumeration order does not
			// leak to callers.
			texts.Sort(new TextlistRowComparer());
			return texts;
		}

		internal ICollection<string> GetLanguages()
		{
			Dictionary<string, Object> dict = new Dictionary<string, object>();
			foreach (Object o in _htName2TextList.Values)
			{
				ICollection<string> languages = ((PersistantTextListObject)o).GetLanguages();
				if (languages != null)
				{
					foreach (string language in languages)
					{
						if (!dict.ContainsKey(language))
							dict.Add(language, null);
					}
				}
			}

			// Language names are deduplicated case-sensitively here, although each entry stores
			// them ignoring case, so "de-DE" and "de-de" from different lists can both appear. The
			// list also includes "<Default>".
			return dict.Keys;
		}

		/// <summary>Editor function, allows setting text in PersistantTextListObjects (Table,xml library)</summary>
		/// <param name="stTextlistName">Textlist object name</param>
		/// <param name="stTextID">Textlist textID</param>
		/// <param name="stLanguage">textlist language</param>
		/// <param name="stText">wanted new text </param>

		internal void SetText(string stTextlistName, string stTextID, string stLanguage, string stText)
		{
			if (_htName2TextList.ContainsKey(stTextlistName))
			{
				PersistantTextListObject element = _htName2TextList[stTextlistName] as PersistantTextListObject;
				if (element != null)
					element.SetText(stTextID, stLanguage, stText);
			}
		}
	}
	#endregion

	#region PersistantTextListObject
	/// <summary><see cref="GenericObject2">GenericObject serializeable</see> class containing a textlist.</summary>
	[TypeGuid("{71434D8A-DE76-44ed-AB09-C38352484266}")]
	[StorageVersion("3.4.3.0")]
	public class PersistantTextListObject : GenericObject2
	{
		#region members
		[DefaultSerialization("Name")]
		[StorageVersion("3.4.3.0")]
		private string _stName;
		[DefaultSerialization("Entries")]
		[StorageVersion("3.4.3.0")]
		private Hashtable _htId2Entry = new CaseInsensitiveHashtable();
		#endregion
		/// <summary>don't use this!, but needed for serialisation of the instance</summary>
		public PersistantTextListObject() { }
		/// <summary>Allows creation with a defined name (not from a textlist)</summary>
		/// <param name="stName">name of the textlist</param>
		internal PersistantTextListObject(string stName)
		{
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentNullException("stName");
			_stName = stName;
		}
		/// <summary>the constructor that uses the database textlist
		/// </summary>
		/// <param name="textList">the textlist to take the data from</param>
		public PersistantTextListObject(ITextListObject textList)
		{
			if (textList == null)
				throw new ArgumentNullException("textList");
			_stName = textList.MetaObject.Name;
			for (int i = 0; i < textList.Count; i++)
			{
				ITextListRow row = textList.GetTextListRowAt(i);
				// A later row with the same id, compared ignoring case, overwrites an earlier one,
				// which is the opposite of the first-match rule in ContainsText lookups.
				_htId2Entry[row.ID] = new PersistantTextListEntry(row, textList.Languages);
			}
		}

		/// <summary>
		/// tries to get an entry
		/// </summary>
		/// <param name="stId">the id, the entry has been requested for
		/// </param>
		/// <param name="entry">the textlist entry, will be returned, may be null if the entry was not found
		/// </param>
		public bool TryGetValue(string stId, out PersistantTextListEntry entry)
		{
			if (stId == null)
				throw new ArgumentNullException("stId");
			if (stId == string.Empty)
				throw new ArgumentException("stId");
			entry = (PersistantTextListEntry)_htId2Entry[stId];
			return entry != null;
		}

		internal ICollection<FullyQualifiedTextlistRow> GetAllTexts(string stLanguage, string stTextlistName)
		{
			List<FullyQualifiedTextlistRow> texts = new List<FullyQualifiedTextlistRow>();
			foreach (object o in _htId2Entry.Keys)
			{
				string stKey = o as string;
				if (stKey != null)
				{
					PersistantTextListEntry entry = _htId2Entry[stKey] as PersistantTextListEntry;
					if (entry != null)
					{
						string stValue = null;
						// A null or empty language yields rows with only the default text, because
						// GetLanguageText would throw on an empty string.
						if (!String.IsNullOrEmpty(stLanguage))
							stValue = entry.GetLanguageText(stLanguage);
						FullyQualifiedTextlistRow row = new FullyQualifiedTextlistRow(stKey, entry.DefaultText, stValue);
						row.TextlistName = stTextlistName;
						texts.Add(row);
					}
				}
			}
			return texts;
		}

		internal ICollection<string> GetLanguages()
		{
			Dictionary<string, Object> dict = new Dictionary<string, object>();
			foreach (Object o in _htId2Entry.Values)
			{
				foreach (string stLanguage in ((PersistantTextListEntry)o).GetLanguages())
				{
					if (!dict.ContainsKey(stLanguage))
						dict.Add(stLanguage, null);
				}
			}

			return dict.Keys;
		}

		/// <summary>Editor function, allows setting text in PersistantTextListObjects (Table, xml library).</summary>
		/// <param name="stTextID">Textlist textID</param>
		/// <param name="stLanguage">textlist language</param>
		/// <param name="stText">wanted new text </param>
		internal void SetText(string stTextID, string stLanguage, string stText)
		{
			if (_htId2Entry.ContainsKey(stTextID))
			{
				PersistantTextListEntry element = _htId2Entry[stTextID] as PersistantTextListEntry;
				if (element != null)
					element.SetText(stLanguage, stText);
			}
		}

		internal ICollection<String> Keys
		{
			get
			{
				HashSet<string> set = new HashSet<string>();
				foreach (Object o in _htId2Entry.Keys)
				{
					string stKey = o as string;
					if (stKey != null)
						set.Add(stKey);
				}

				return set;
			}
		}

		internal void Combine(PersistantTextListObject textlist)
		{
			foreach (string stKey in textlist.Keys)
			{
				// Existing ids are kept and only missing ones are added, so on a conflict this
				// object wins. Entries are shared by reference, not copied.
				if (!String.IsNullOrEmpty(stKey) && !_htId2Entry.ContainsKey(stKey))
				{
					PersistantTextListEntry oValue;
					if (textlist.TryGetValue(stKey, out oValue))
						_htId2Entry[stKey] = oValue;
				}
			}
		}
	}

	#endregion

	#region PersistantTextListEntry
	/// <summary>A GenericObject containing a full line of a textlist.
	/// </summary>
	[TypeGuid("{CDEEC69A-4922-427c-8588-064F2AD8AC29}")]
	[StorageVersion("3.4.3.0")]
	public class PersistantTextListEntry : GenericObject2
	{
		#region members
		[DefaultSerialization("Id")]
		[StorageVersion("3.4.3.0")]
		private string _stId;
		[DefaultSerialization("Default")]
		[StorageVersion("3.4.3.0")]
		private string _stDefault;
		[DefaultSerialization("LanguageTexts")]
		[StorageVersion("3.4.3.0")]
		private Hashtable _htLang2Text = new CaseInsensitiveHashtable();
		#endregion
		/// <summary>standard constructor (don't use this!, but needed for serialisation of the instance)</summary>
		public PersistantTextListEntry() { }
		/// <summary>main constructor
		/// </summary>
		/// <param name="row">data, this object is meant to be initialized with</param>
		/// <param name="languages">languages in the textlist</param>
		public PersistantTextListEntry(ITextListRow row, ArrayList languages)
		{
			if (row == null)
				throw new ArgumentNullException("row");
			if (languages == null)
				throw new ArgumentNullException("languages");
			// Only row.Count and row.LanguageTexts.Count are compared here; languages.Count is
			// not, so a languages list longer than LanguageTexts makes the loop below index past
			// the end of LanguageTexts.
			if (row.Count != row.LanguageTexts.Count)
				throw new ArgumentNullException("inconsistent sizes", "row, languages");

			_stDefault = row.Default;
			_stId = row.ID;
			for (int i = 0; i < languages.Count; i++)
			{
				_htLang2Text[(string)(languages[i])] = (string)(row.LanguageTexts[i]);
			}
			// "<Default>" becomes one more language key, so GetLanguages and GetAllLanguageTexts
			// report it with the real languages. A textlist language named "<Default>" would be
			// overwritten by the default text.
			_htLang2Text["<Default>"] = row.Default;			// put also the default into the table
		}
		/// <summary>the textlist's default text</summary>
		public string DefaultText
		{
			get { return _stDefault; }
		}
		/// <summary>the textlist  entries id</summary>
		public string Id
		{
			get { return _stId; }
		}
		/// <summary>gets the according language text
		/// </summary>
		/// <param name="stLanguage">the language the text is wanted to</param>
		public string GetLanguageText(string stLanguage)
		{
			if (stLanguage == null)
				throw new ArgumentNullException("stLanguage");
			if (stLanguage == string.Empty)
				throw new ArgumentException("stLanguage");
			return _htLang2Text[stLanguage] as string;
		}
		
		internal IEnumerable<string> GetLanguages()
		{
			ICollection keys = _htLang2Text.Keys;
			foreach (object o in keys)
			{
				yield return (string)o;
			}
		}

		internal void SetText(string stLanguage, string stText)
		{
			// remove target language if there
			if (_htLang2Text.ContainsKey(stLanguage))
				_htLang2Text.Remove(stLanguage);

			_htLang2Text.Add(stLanguage, stText);
		}
	}
	#endregion

	/// <summary>
	/// Implementation of an extended visualization package manager extension item factory API.
	/// </summary>
	[TypeGuid("{46FED52A-E4B1-4132-AD3E-880FB3D59C38}")]
	public class VisualizationExtensionItemFactory : IPackageManagerExtensionItemFactory
	{
		/// <summary>This method is called when retrieving elements the package.xml document.</summary>
		/// <param name="element">element containing the data.</param>
		/// <param name="package">Package instance, that contains the retrieved element.</param>
		/// <param name="helper">Helper object for adding the element content to the package.</param>
		/// <returns>The retrieved item object or null if failure.</returns>
		public IItem Create(XmlElement element, IPackage4 package, IPackageManagerExtensionHelper helper)
		{
			bool isHtml5Control = false;
			foreach (XmlNode node in element.ChildNodes)
			{
				// The check is case-sensitive: only the exact child element name "Html5Control"
				// with the text "True" selects the HTML5 control item.
				if (node.Name.Equals("Html5Control") && node.InnerText.Equals("True"))
				{
					isHtml5Control = true;
					break;
				}
			}

			switch (element.Name)
			{
				case "VisualizationExtension":
                    if (isHtml5Control)
                    {
                        // The HTML5 variant takes the same fields plus "Html5Control".
                        return new VisualizationHtml5ControlItem(element, package, helper, new string[] { "Company", "Version", "Repository", "Name", "Path", "Annotation", "Html5Control" });
                    }
                    else
					{
						return new VisualizationExtensionItem(element, package, helper, new string[] { "Company", "Version", "Repository", "Name", "Path", "Annotation" });
					}
				case "VisualizationProfile":
					return new VisualizationProfileItem(element, package, helper, new string[] { "Repository", "Name", "Path", "Annotation" });
			}
			// Returning null signals that this factory does not handle the element.
			return null;
		}

		/// <summary>This function allows the customization of the log output for this item in the output window (message category 'package manager install'). Different success or warning log texts can be retrieved according to the different installation states.</summary>
		/// <param name="state">To decide which text part.</param>
		/// <param name="item">Processed item instance.</param>
		/// <returns>Returns the wanted log text, "string.Empty" for not creating a text or null if the item is not a visualization item.</returns>
		public string GetLogText(InstallationState state, IItem item)
		{
            // Visualization extensions
            var ve = item as VisualizationExtensionItem;
			// An HTML5 control item that also derives from VisualizationExtensionItem would be
			// caught by this first check; all three paths produce the same text anyway.
			if (ve != null)
				return GetRepositoryInstallationText(state, ve.Repository, ve);

            // Visualization profiles
            var vp = item as VisualizationProfileItem;
			if (vp != null)
				return GetRepositoryInstallationText(state, vp.Repository, vp);

            // Visualization Html5 controls
            var hc = item as VisualizationHtml5ControlItem;
            if (hc != null)
                return GetRepositoryInstallationText(state, hc.Repository, hc); 

			// null means "not a visualization item", so other factories can supply the log text.
			return null;
		}
		
		/// <summary>Helper method for retrieving installation texts for package items that are installed in the visualization repository.</summary>
		/// <param name="state">Installation state</param>
		/// <param name="stRepositoryName">Name of the visualization repository</param>
		/// <param name="item">Package item</param>
		/// <returns>Returns the wanted message or "string.Empty" for not creating the message text.</returns>
		private string GetRepositoryInstallationText(InstallationState state, string stRepositoryName, IItem item)
		{
			switch (state)
			{
				case InstallationState.Success:
					return String.Format(Strings.UserLogSuccessfullyInstalledInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
				case InstallationState.WarningAlreadyExistingItemNotInstalled:
					return String.Format(Strings.UserLogAlreadyExistingInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
				case InstallationState.WarningExistingItemOverwrite:
					return String.Format(Strings.UserLogSuccessfullyOverwrittenInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
			}
			// Any other state returns an empty string, which suppresses the log message.
			return string.Empty;
		}
	}
}
