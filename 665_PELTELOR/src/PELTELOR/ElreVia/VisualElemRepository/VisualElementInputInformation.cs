/*
 * Describes a visual element input for the repository and converts it to and from a storable form.
 * VisualElementInputInformation is filled either from a signature, which validates it, generates
 * its type node tree, stores its attributes under lowercase keys and loads localized texts from
 * text ids, or from a VisualElementInputPersistentInfo through the ForPersistency setter. The
 * getter of the same property converts back. LocalizedEntity holds per-language texts and a
 * default, and caches the resolved text: specific language first, then neutral language, then the
 * default. Invalidate clears that cache, and the localized getters fall back to the plain fields
 * when no localization exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DBOptionsAccess;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibraryAccess;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.Core.SecurityAccess;
using PELTELOR.ElreVia.Core.TypeAccess;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Exceptions;
using PELTELOR.ElreVia.Core.OptionStorage;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{CF8D77C5-9E80-42A8-A2AF-EC62B229EA22}")]
	internal class VisualElementInputPersistentInfo : GenericObject2
	{
		// Value Element 3.3.0.0
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("LibName")]
		private string _stLibDisplayName;

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Desc")]
		private string _stDescription;

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Name")]
		private string _stName;

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("TypeName")]
		private string _stTypeName;

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Category")]
		private string _stCategory;

		/// <summary>
		/// The tree is stored through an IArchivable view built with "as" casts, so a tree that is
		/// not IArchivable is written as null, and a read value that is not an ITypeNodeTree
		/// becomes null.
		/// </summary>
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("TypeNodeTree")]
		private IArchivable SerializableTypeNodeTree
		{
			get { return _tnt as IArchivable; }
			set { _tnt = value as ITypeNodeTree; }
		}

		// de-/serialization of those classes performed manual
		private ITypeNodeTree _tnt;

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("AddLibs")]
		private string[] _stsAddLibs = new string[0];

		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Methods")]
		private VisualElementInputMethod[] _methods = new VisualElementInputMethod[0];

		[StorageVersion("3.3.2.0")]
		[DefaultSerialization("Attributes")]
		[StorageDefaultValueEmptyCollection]
		private Hashtable _htAttributes = new Hashtable();

		/// <summary>
		/// A null localization table means that no localization exists; the ForPersistency setter
		/// of VisualElementInputInformation then leaves the matching LocalizedEntity null.
		/// </summary>
		[StorageVersion("3.4.3.0")]
		[DefaultSerialization("LocalizedName")]
		[StorageDefaultValue(null)]
		private Hashtable _htNameLocalization;

		[StorageVersion("3.4.3.0")]
		[DefaultSerialization("LocalizedCategory")]
		[StorageDefaultValue(null)]
		private Hashtable _htCategoryLocalization;

		[StorageVersion("3.4.3.0")]
		[DefaultSerialization("LocalizedDesc")]
		[StorageDefaultValue(null)]
		private Hashtable _htDescLocalization;

		[StorageVersion("3.5.4.0")]
		[DefaultSerialization("Interfaces")]
		[StorageDefaultValueEmptyCollection]
		private Hashtable _htInterfaces = new Hashtable();

		public VisualElementInputPersistentInfo()
		{
		}

		public ITypeNodeTree TypeNodeTree
		{
			get { return _tnt; }
			set { _tnt = value; }
		}

		public string LibDisplayName
		{
			get { return _stLibDisplayName; }
			set { _stLibDisplayName = value; }
		}

		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		public string TypeName
		{
			get { return _stTypeName; }
			set { _stTypeName = value; }
		}

		public string Category
		{
			get { return _stCategory; }
			set { _stCategory = value; }
		}

		public string Description
		{
			get { return _stDescription; }
			set { _stDescription = value; }
		}

		public string[] AdditionalLibraries
		{
			get { return _stsAddLibs; }
			set { _stsAddLibs = value; }
		}

		public VisualElementInputMethod[] Methods
		{
			get { return _methods; }
			set { _methods = value; }
		}

		public Hashtable Attributes
		{
			get { return _htAttributes; }
			set { _htAttributes = value; }
		}

		/// <summary>
		/// The localization tables are kept as Hashtables and converted to Dictionaries on each
		/// access; the getter applies LocalizationLanguages.LanguageComparer to the result.
		/// </summary>
		public Dictionary<string, string> NameLocalization
		{
			get { return DictionaryHashtableConverter<string, string>.Singleton[_htNameLocalization, LocalizationLanguages.LanguageComparer]; }
			set { _htNameLocalization = DictionaryHashtableConverter<string, string>.Singleton[value]; }
		}

		public Dictionary<string, string> CategoryLocalization
		{
			get { return DictionaryHashtableConverter<string, string>.Singleton[_htCategoryLocalization, LocalizationLanguages.LanguageComparer]; }
			set { _htCategoryLocalization = DictionaryHashtableConverter<string, string>.Singleton[value]; }
		}

		public Dictionary<string, string> DescriptionLocalization
		{
			get { return DictionaryHashtableConverter<string, string>.Singleton[_htDescLocalization, LocalizationLanguages.LanguageComparer]; }
			set { _htDescLocalization = DictionaryHashtableConverter<string, string>.Singleton[value]; }
		}

		public Hashtable Interfaces
		{
			get { return _htInterfaces; }
			set { _htInterfaces = value; }
		}
	};

	public class VisualElementInputInformation : IVisualElementInputInformation6, INeedsAdditionalLibraries
	{
		public VisualElementInputInformation()
		{
		}

		/// <summary>
		/// A null or empty library name, null additional libraries, or a signature that the wrapper
		/// finds invalid throws before any field is set.
		/// </summary>
		public VisualElementInputInformation(ISignature signInput, string stLibName, string[] stsAddLibs)
		{
			if (signInput == null) {
				throw new ArgumentNullException("signElement");
			}
			if (stLibName == null) {
				throw new ArgumentNullException("stLibName");
			}
			if (stLibName.Length == 0) {
				throw new ArgumentException("stLibName");
			}
			if (stsAddLibs == null) {
				throw new ArgumentNullException("stsAddLibs");
			}
			VisualElementInputSignatureWrapper signatureWrapper = new VisualElementInputSignatureWrapper(signInput);
			if (signatureWrapper.Valid == false) {
				throw new ArgumentException("No valid Input", "signInput");
			}

			_stInstallationLib = stLibName;
			_stName = signatureWrapper.Name;
			_stDesc = signatureWrapper.Description;
			_stType = signatureWrapper.TypeName;
			_stCategory = signatureWrapper.Category;
			_stsAdditionalLibs = stsAddLibs;
			// Generiere Typenbaum
			_tntInput = APEnvironment.TypeNodeTreeGenerator.Generate(signInput);
			_methods = signatureWrapper.Methods;
			// attributes have to be loaded before name related operations
			TextLocalizationHelper localizer = new TextLocalizationHelper(_stInstallationLib);
			foreach (string stAttribute in signInput.Attributes)
			{
				if (stAttribute == "NameTextId")
				{
					FillLocalizationByAttributes(stAttribute, localizer, signInput, ref _nameLocalization);
				}
				else if (stAttribute == "Category")
				{
					FillLocalizationByAttributes(stAttribute, localizer, signInput, ref _categoryLocalization);
				}
				else if (stAttribute == "DescriptionTextId")
				{
					FillLocalizationByAttributes(stAttribute, localizer, signInput, ref _descriptionLocalization);
				}
				_htAttributes.Add(stAttribute.ToLowerInvariant(), signInput.GetAttributeValue(stAttribute));
			}

			// Interfaces are read only from signatures that implement ISignature2. Each expression
			// text is lowercased and used as a key with a null value, so a repeated interface also
			// makes Add throw.
			ISignature2 sign2 = signInput as ISignature2;
			if (sign2 != null)
			{
				IExpression[] interfaceExpressions = sign2.InterfaceExpressions;
				if (interfaceExpressions != null && interfaceExpressions.Length != 0)
				{
					foreach (IExpression expr in interfaceExpressions)
					{
						_htInterfaces.Add(expr.ToString().ToLowerInvariant(), null);
					}
				}
			}
		}

		/// <summary>
		/// The attribute's value is passed to the helper as the text key, and the helper returns
		/// the texts for each language plus a default text.
		/// </summary>
		private void FillLocalizationByAttributes(string stAttribute, TextLocalizationHelper localizer, ISignature sign, ref LocalizedEntity<string> localizedString)
		{
			string defaultText;
			Dictionary<string, string> locTexts = localizer.GetAllLanguageTexts(sign.GetAttributeValue(stAttribute), out defaultText);
			localizedString = new LocalizedEntity<string>(locTexts, defaultText);
		}

		// IRepositoryInformation
		private IRepositorySource _src;
		public IRepositorySource Source
		{
			get { return _src; }
			set { _src = value; }
		}
		///<summary>Description of the visual element</summary>
		public string Description
		{
			// The localization is used first; the plain field is returned when no localization
			// exists or when it resolves to null.
			get
			{
				string localizedString;
				if (_descriptionLocalization != null && (localizedString = _descriptionLocalization.GetLocalization()) != null)
					return localizedString;
				return _stDesc;
			}
		}

		private string _stDesc;

		///<summary>Name of the Library reference required for instantiation</summary>
		public string InstallationLibrary
		{
			get { return _stInstallationLib; }
		}

		private string _stInstallationLib;

		///<summary>Name of the Visual Element</summary>
		public string Name
		{
			get { return _stName; }
		}

		private string _stName;

		public string TypeName
		{
			get { return _stType; }
		}

		private string _stType;

		///<summary>generic type node tree of the root node of this visual element</summary>
		public ITypeNodeTree GenericInputTree
		{
			get { return _tntInput; }
		}

		private ITypeNodeTree _tntInput;

		public string Category
		{
			get
			{
				string localizedString;
				if (_categoryLocalization != null && (localizedString = _categoryLocalization.GetLocalization()) != null)
					return localizedString;
				return _stCategory;
			}
		}

		private string _stCategory;

		/// <summary>
		/// No version is kept for inputs, so this is always null.
		/// </summary>
		public IVersion Version
		{
			get { return null; }
		}

		private LocalizedEntity<string> _nameLocalization;
		private LocalizedEntity<string> _categoryLocalization;
		private LocalizedEntity<string> _descriptionLocalization;
		
		internal VisualElementInputPersistentInfo ForPersistency
		{
			// When a localization exists, its default text fills the plain field instead of the
			// raw value. Arrays, hashtables and the language dictionaries are passed by reference,
			// not copied.
			get
			{
				return new VisualElementInputPersistentInfo
				{
					Category = _categoryLocalization != null ? _categoryLocalization.GetDefault() : _stCategory,
					TypeName = _stType,
					Name = _nameLocalization != null ? _nameLocalization.GetDefault() : _stName,
					LibDisplayName = _stInstallationLib,
					TypeNodeTree = _tntInput,
					Description = _descriptionLocalization != null ? _descriptionLocalization.GetDefault() : _stDesc,
					AdditionalLibraries = _stsAdditionalLibs,
					Methods = _methods,
					Attributes = _htAttributes,
					Interfaces = _htInterfaces,
					NameLocalization = _nameLocalization != null ? _nameLocalization.GetAllLanguageEntries() : null,
					CategoryLocalization = _categoryLocalization != null ? _categoryLocalization.GetAllLanguageEntries() : null,
					DescriptionLocalization = _descriptionLocalization != null ? _descriptionLocalization.GetAllLanguageEntries() : null,
				};
			}
			set
			{
				// The assertion runs only in debug builds; in other builds a null value throws
				// NullReferenceException at value.Name.
				System.Diagnostics.Debug.Assert(value != null);
				_stName = value.Name;
				_stType = value.TypeName;
				_stInstallationLib = value.LibDisplayName;
				_stCategory = value.Category;
				_stDesc = value.Description;
				_tntInput = value.TypeNodeTree;
				_stsAdditionalLibs = value.AdditionalLibraries;
				_methods = value.Methods;
				_htAttributes = value.Attributes;
				_htInterfaces = value.Interfaces;
				// Each localization is rebuilt with the stored plain text as its default, so a
				// default "Lamp" written by the getter becomes the default again after loading.
				_nameLocalization = value.NameLocalization != null ? new LocalizedEntity<string>(value.NameLocalization, _stName) : null;
				_categoryLocalization = value.CategoryLocalization != null ? new LocalizedEntity<string>(value.CategoryLocalization, _stCategory) : null;
				_descriptionLocalization = value.DescriptionLocalization != null ? new LocalizedEntity<string>(value.DescriptionLocalization, _stDesc) : null;
			}
		}

		// End IRepositoryInformation

		// IVisualElementInputInformation
		private string[] _stsAdditionalLibs = new string[0];
		public string[] AdditionalLibrariesToLoad
		{
			get { return _stsAdditionalLibs; }
		}

		// IVisualElementInputInformation
		private VisualElementInputMethod[] _methods = new VisualElementInputMethod[0];
		public IVisualElementInputMethod[] ImplementedMethods
		{
			get
			{
				IVisualElementInputMethod[] methods = _methods;
				return methods;
			}
		}

		
		private IRepositoryProfile _profile;
		public IRepositoryProfile InstallationProfile
		{
			get { return _profile; }
			internal set { _profile = value; }
		}
		private Hashtable _htAttributes = new System.Collections.Hashtable();

		/// <summary>
		/// Lookups are case-insensitive because keys are stored lowercase; a null name throws
		/// NullReferenceException in ToLowerInvariant.
		/// </summary>
		public bool HasAttribute(string stAttribute)
		{
			return _htAttributes.ContainsKey(stAttribute.ToLowerInvariant());
		}

		/// <summary>
		/// The result is null both when the attribute is missing and when its value is not a
		/// string.
		/// </summary>
		public string GetAttributeValue(string stAttribute)
		{
			string stResult = null;
			if (HasAttribute(stAttribute))
			{
				stResult = _htAttributes[stAttribute.ToLowerInvariant()] as string;
			}
			return stResult;
		}

		public string LocalizedName
		{
			get
			{
				string localizedString;
				if (_nameLocalization != null && (localizedString = _nameLocalization.GetLocalization()) != null)
					return localizedString;
				return _stName;
			}
		}

		// End IVisualElementInputInformation

		Hashtable _htInterfaces = new Hashtable();

		/// <summary>
		/// Only the key matters here, because interfaces are stored with null values.
		/// </summary>
		public bool IsInterfaceImplemented(string stInterface)
		{
			return _htInterfaces.ContainsKey(stInterface.ToLowerInvariant());
		}

		/// <summary>
		/// This clears each cached text, so the next read resolves again against the current
		/// LocalizationLanguages values.
		/// </summary>
		internal void InvalidateLocalization()
		{
			if (_categoryLocalization != null)
			{
				_categoryLocalization.Invalidate();
			}
			if (_descriptionLocalization != null)
			{
				_descriptionLocalization.Invalidate();
			}
			if (_nameLocalization != null)
			{
				_nameLocalization.Invalidate();
			}
		}

		/// <summary>
		/// The helper gets lowercase attribute names, matching how _htAttributes keys were stored.
		/// </summary>
		internal void UpdateStoredTexts(PersistantTextsTable persistantTexts)
		{
			System.Diagnostics.Debug.Assert(persistantTexts != null, "persistantTexts != null");
			UpdateTextsByAttribute("NameTextId", persistantTexts, ref _nameLocalization);
			UpdateTextsByAttribute("DescriptionTextId", persistantTexts, ref _descriptionLocalization);
			UpdateTextsByAttribute("Category", persistantTexts, ref _categoryLocalization);
		}

		private void UpdateTextsByAttribute(string attr, PersistantTextsTable persistantTexts, ref LocalizedEntity<string> localization)
		{
			Utilities.UpdateLocalizedTextsByAttribute(attr.ToLowerInvariant(), _htAttributes, _stInstallationLib, persistantTexts, ref localization);
		}
	}

	/// <summary>
	/// Keeps a per-language set of values with a default value, and caches the value chosen for the
	/// current language.
	/// </summary>
	class LocalizedEntity<T>
	{
		private Dictionary<string, T> _dictLanguage2Entry;
		private T _Default;
		private T _Localization;
		internal LocalizedEntity(Dictionary<string, T> dictLanguage2Entry,
			T defaultValue)
		{
			// The dictionary is copied whenever its comparer is not LanguageComparer, so every
			// lookup uses language comparison. A null dictionary is kept as null.
			if (dictLanguage2Entry != null
				&& dictLanguage2Entry.Comparer != LocalizationLanguages.LanguageComparer)
			{
				dictLanguage2Entry = new Dictionary<string, T>(dictLanguage2Entry, LocalizationLanguages.LanguageComparer);
			}
			_dictLanguage2Entry = dictLanguage2Entry;
			_Default = defaultValue;
		}
		internal T GetLocalization()
		{
			// The cache is filled on the first call. If SpecificLanguage is "de" and the
			// dictionary holds "de", that text is used; otherwise the NeutralLanguage entry is
			// used, and without one the default is used. When all of these are null, the cache
			// stays null and the lookup runs again on the next call.
			if (_Localization == null && _dictLanguage2Entry != null)
			{
				if (_dictLanguage2Entry.TryGetValue(LocalizationLanguages.SpecificLanguage, out _Localization))
					return _Localization;
				if (_dictLanguage2Entry.TryGetValue(LocalizationLanguages.NeutralLanguage, out _Localization))
					return _Localization;
				_Localization = _Default;
			}
			return _Localization;
		}
		internal bool IsEmpty
		{
			// A null dictionary and a dictionary with zero entries both count as empty.
			get { return _dictLanguage2Entry == null || _dictLanguage2Entry.Count == 0; }
		}
		/// <summary>
		/// This returns the internal dictionary itself, so callers share it with this instance.
		/// </summary>
		internal Dictionary<string, T> GetAllLanguageEntries() { return _dictLanguage2Entry; }
		internal T GetDefault() { return _Default; }
		internal void Invalidate() { _Localization = default(T); }
		internal void SetDefault(T defaultValue) { _Default = defaultValue; }
	}
}
