using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository {
	#region object persistent info 
	/// <summary>
	/// This holds the persistent state of the whole repository. Each field's StorageVersion is the
	/// format version that first wrote it. Fields added later carry a default, an empty collection
	/// or a given value, that is used when an older file lacks them.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{392BB0FA-6FAD-41C6-AC9E-6D6552CFCEC9}")]
	internal class RepositoryPersistentInfo : GenericObject2 {

		/// <summary>
		/// The registered elements.
		/// </summary>
		[DefaultSerialization("ElementIndex")]
		[StorageVersion("3.3.0.0")]
		private RegisteredElementsIndex _regElemIndex = new RegisteredElementsIndex();

		/// <summary>
		/// Visual element type name map.
		/// </summary>
		[DefaultSerialization("TypesMap")]
		[StorageVersion("3.3.0.0")]
		private CaseInsensitiveHashtable _chtTypesMap = new CaseInsensitiveHashtable();

		/// <summary>
		/// Visual element category type localization map.
		/// </summary>
		[DefaultSerialization("CategoriesMap")]
		[StorageVersion("3.4.3.0"), StorageDefaultValueEmptyCollection]
		private Hashtable _htCategoriesMap = new Hashtable();

		/// <summary>
		/// Visual element category type default values.
		/// Default values are written in english by the customer. This mapping e.g. shortName-En -> default value.
		/// Declared independent of language in the project definition.
		/// </summary>
		[DefaultSerialization("CategoriesDefaults")]
		[StorageVersion("3.4.3.0"), StorageDefaultValueEmptyCollection]
		private Hashtable _htCategoriesDefaults = new Hashtable();

		[DefaultSerialization("CategoriesLibPaths")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValueEmptyCollection]
		private Hashtable _htCategoriesLibPaths = new Hashtable();

		[DefaultSerialization("CategoriesLocalizationKeys")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValueEmptyCollection]
		private Hashtable _htCategoryLocalizationKeys = new Hashtable();


		[DefaultSerialization("ConvertedDrawing")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(false)]
		private bool _convertedCodeDrawingMode = false;

		public bool ConvertedCodeDrawingMode {
			get {
				return this._convertedCodeDrawingMode;
			}
			set {
				this._convertedCodeDrawingMode = value;
			}
		}

		public RegisteredElementsIndex ElementsIndex {
			get { return _regElemIndex; }
			set {
				// A null index is refused, so ElementsIndex is never null after construction or
				// assignment.
				if (value == null)
					throw new ArgumentNullException("ElementsIndex");
				_regElemIndex = value;
			}
		}

		public Dictionary<string, string> TypesMap {
			get {
				// Each read builds a new dictionary that ignores case, so changes to the returned
				// map are never written back. The map must be assigned again to store them. Two
				// stored keys that differ only in case would throw on Add.
				Dictionary<string, string> res = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (DictionaryEntry de in this._chtTypesMap) {
					res.Add((string)de.Key, (string)de.Value);
				}
				return res;
			}
			set {
				if (value == null)
					throw new ArgumentNullException("TypesMap");
				// The old table is replaced, not merged, so any type name missing from the new
				// value is dropped. Two keys that differ only in case throw while the new table is
				// filled.
				this._chtTypesMap = new CaseInsensitiveHashtable();
				foreach (KeyValuePair<string, string> kvp in value) {
					this._chtTypesMap.Add(kvp.Key, kvp.Value);
				}
			}
		}

		public Dictionary<string, Dictionary<string, string>> CategoriesMap {
			get {
				// The outer dictionary uses the default comparer, so category keys are matched by
				// case. Each inner language map is read with the language comparer. The result is
				// a copy each time.
				Dictionary<string, Dictionary<string, string>> res = new Dictionary<string, Dictionary<string, string>>();
				foreach (DictionaryEntry de in this._htCategoriesMap) {
					res[(string)de.Key] = DictionaryHashtableConverter<string, string>.Singleton
						[(Hashtable)de.Value, LocalizationLanguages.LanguageComparer];
				}
				return res;
			}
			set {
				if (value == null)
					throw new ArgumentException("CategoriesMap");
				// Each category's language map is stored as a plain Hashtable, and categories that
				// are not in the new value are dropped.
				this._htCategoriesMap = new Hashtable();
				foreach (KeyValuePair<string, Dictionary<string, string>> kvp in value) {
					this._htCategoriesMap[kvp.Key] = DictionaryHashtableConverter<string, string>.Singleton
						[kvp.Value];
				}
			}
		}

		/// <summary>
		/// Converted on every get and set. Edits made to the returned dictionary are lost unless it
		/// is assigned back.
		/// </summary>
		internal Dictionary<string, string> CategoriesLocalizationKeys {
			get {
				return DictionaryHashtableConverter<string, string>.Singleton[this._htCategoryLocalizationKeys];
			}
			set {
				this._htCategoryLocalizationKeys = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}

		/// <summary>
		/// Converted on every get and set, like CategoriesLocalizationKeys.
		/// </summary>
		internal Dictionary<string, string> CategoriesLibraryPaths {
			get {
				return DictionaryHashtableConverter<string, string>.Singleton[this._htCategoriesLibPaths];
			}
			set {
				this._htCategoriesLibPaths = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}

		public Dictionary<string, string> CategoryDefaultValues {
			get {
				// Keys are languages, so lookups in the returned copy use the language comparer,
				// as in the other localization maps.
				return DictionaryHashtableConverter<string, string>.Singleton
					[this._htCategoriesDefaults, LocalizationLanguages.LanguageComparer];
			}
			set {
				this._htCategoriesDefaults = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}
	}

	/// <summary>
	/// Stores HTML5 specific properties of an element
	/// </summary>
	[StorageVersion("3.5.13.0")]
	[TypeGuid("{480694AA-94F0-440C-8563-1E1326B4A37B}")]
	internal class Html5ControlVisualElementPersistentInfo : VisualElementPersistentInfo {
		[DefaultSerialization("Company")]
		[StorageVersion("3.5.13.0")]
		private string _stCompany;

		[DefaultSerialization("Version")]
		[StorageVersion("3.5.13.0")]
		private string _stVersion;

		[DefaultSerialization("AdditionalFiles")]
		[StorageVersion("3.5.13.0")]
		private string[] _stsAdditionalFiles;

		[DefaultSerialization("ElementRootPath")]
		[StorageVersion("3.5.13.0")]
		private string _stElementRootPath;

		[DefaultSerialization("DisplayName")]
		[StorageDefaultValue(null)]
		[StorageVersion("4.8.0.0")]
		private string _stDisplayName;		

		public string Company {
			get {
				return this._stCompany;
			}
			set {
				this._stCompany = value;
			}
		}

		public string Version {
			get {
				return this._stVersion;
			}
			set {
				this._stVersion = value;
			}
		}

		/// <summary>
		/// The array is stored and returned as is, so a caller that changes it changes this object
		/// too.
		/// </summary>
		public string[] AdditionalFiles {
			get {
				return this._stsAdditionalFiles;
			}
			set {
				this._stsAdditionalFiles = value;
			}
		}

		public string ElementRootPath {
			get {
				return this._stElementRootPath;
			}
			set {
				this._stElementRootPath = value;
			}
		}

		public string DisplayName {
			get {
				return this._stDisplayName;
			}
			set {
				this._stDisplayName = value;
			}
		}
	}

	/// <summary>
	/// Stores specific properties of an element
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{6B86A9CF-4281-461C-97BF-F6DDBF058F3C}")]
	internal class VisualElementPersistentInfo : GenericObject2 {
		/// <summary>
		/// The localized name of the containing library (undefined in most cases).
		/// </summary>
		[DefaultSerialization("LibName")]
		[StorageVersion("3.3.0.0")]
		protected string _stLibDisplayName;

		/// <summary>
		/// Contains subtypes names.
		/// </summary>
		[DefaultSerialization("SubTypes")]
		[StorageVersion("3.3.0.0")]
		protected string[] _stsSubTypes;

		/// <summary>
		/// Visual element name holder.
		/// </summary>
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		protected string _stName;

		/// <summary>
		/// Visual element type name.
		/// </summary>
		[DefaultSerialization("TypeName")]
		[StorageVersion("3.3.0.0")]
		protected string _stTypeName;

		/// <summary>
		/// Visual element category name holder.
		/// Language independent category name as in _htCategoryLocalization in ENGLISH (!) (might differ to locally loaded visu element repositories).
		/// </summary>
		[DefaultSerialization("Category")]
		[StorageVersion("3.3.0.0")]
		protected string _stCategory;

		/// <summary>
		/// Input names (variables in separated method).
		/// </summary>
		[DefaultSerialization("Inputs")]
		[StorageVersion("3.3.0.0")]
		protected string[] _stsInputs;

		/// <summary>
		/// Visual element description holder.
		/// </summary>
		[DefaultSerialization("Description")]
		[StorageVersion("3.3.0.0")]
		protected string _stDescription;

		/// <summary>
		/// Property used in an composed element. Name of the property holder.
		/// </summary>
		[DefaultSerialization("SubElemMember")]
		[StorageVersion("3.3.0.0")]
		protected string _stSubElemMember;

		/// <summary>
		/// Visual element type.
		/// </summary>
		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		protected VisualElementType _elemType;

		/// <summary>
		/// Additional library names.
		/// </summary>
		[DefaultSerialization("AddLibs")]
		[StorageVersion("3.3.0.0")]
		protected string[] _stsAddLibs = new string[] { };

		/// <summary>
		/// Stored event names and value types.
		/// </summary>
		[DefaultSerialization("Events")]
		[StorageVersion("3.3.0.0")]
		protected AvailableInputEvent[] _availableEvents;

		/// <summary>
		/// Litteral member variable _nLmGuids.
		/// </summary>
		[DefaultSerialization("LmGuids")]
		[StorageVersion("3.3.0.0")]
		protected int _nLmGuids;

		/// <summary>
		/// The type tree.
		/// </summary>
		protected PELTELOR.ElreVia.VisualElem.ITypeNodeTree _tnt;

		/// <summary>
		/// The type tree to store.
		/// </summary>
		[DefaultSerialization("TypeNodeTree")]
		[StorageVersion("3.3.0.0")]
		protected IArchivable SerializableTypeNodeTree {
			get { return _tnt as IArchivable; }
			set { _tnt = value as ITypeNodeTree; }
		}

		/// <summary>
		/// The user defined attributes.
		/// </summary>
		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.2.0"), StorageDefaultValueEmptyCollection]
		protected Hashtable _htAttributes = new Hashtable();

		/// <summary>
		/// The paint buffer size to be preallocated (in KiloBytes).
		/// May be undefined.
		/// </summary>
		[DefaultSerialization("MinPaintBufferSize")]
		[StorageVersion("3.3.0.0")]
		protected uint _uiMinimalPaintBufferSize = VisualElementIdentification.DEFAULT_OFFLINE_PAINT_BUFFER_SIZE;

		/// <summary>
		/// Sorting flags.
		/// </summary>
		[DefaultSerialization("SortFlag")]
		[StorageVersion("3.3.0.0")]
		protected int _iSortFlag;

		/// <summary>
		/// Gets a value indicating whether the element type should be visible in the object organizer
		/// </summary>
		[DefaultSerialization("Visible")]
		[StorageVersion("3.3.0.0")]
		protected bool _bVisible = true;

		/// <summary>
		/// Optional visual element delegate name.
		/// </summary>
		[DefaultSerialization("VisualElemDelegate")]
		[StorageVersion("3.3.0.0")]
		protected string _stVisualElemDelegate;

		#region interface
		/// <summary>
		/// Interface object containing all implemented interface names per visual element type.
		/// Unordered dictionary (string names) with variable names.
		/// Key is element type (lower case), value hashtable with key interface name (upper case).
		/// </summary>
		[DefaultSerialization("Interfaces")]
		[StorageVersion("3.5.4.0"), StorageDefaultValueEmptyCollection]
		protected Hashtable _htInterfaces = new Hashtable();
		#endregion

		#region localized strings in Visual Element Repository
		/// <summary>
		/// Element name language mapping (optional).
		/// </summary>
		[DefaultSerialization("LocalizedName")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		protected Hashtable _htNameLocalization;

		/// <summary>
		/// Element description language mapping (optional).
		/// </summary>
		[DefaultSerialization("LocalizedDesc")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		protected Hashtable _htDescLocalization;

		/// <summary>
		/// Language mapping for visual element categories. A category is be independent of a specific element,
		/// might contain many visual elements.
		/// Key is language ("En", ...), value is the localized category name.
		/// </summary>
		[DefaultSerialization("LocalizedCategory")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		protected Hashtable _htCategoryLocalization;

		/// <summary>
		/// Subelement name language mapping.
		/// </summary>
		[DefaultSerialization("LocalizedSubTypes")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		protected Hashtable _htSubelementTypesLocalization;

		#endregion

		/// <summary>
		/// Added in 3.5.6.0. Older files load this as null, so callers must handle a missing path.
		/// </summary>
		[DefaultSerialization("SubTypesLib")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(null)]
		protected string _subTypesLibraryPath;

		[DefaultSerialization("SubTypesLocalizationKeys")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(null)]
		protected string[] _subTypesLocalizationKeys;

		public PELTELOR.ElreVia.VisualElem.ITypeNodeTree TypeNodeTree {
			get {
				return this._tnt;
			}
			set {
				this._tnt = value;
			}
		}

		/// <summary>
		/// The localized name of the containing library (undefined in most cases).
		/// </summary>
		public string LibDisplayName {
			get { return this._stLibDisplayName; }
			set { this._stLibDisplayName = value; }
		}

		/// <summary>
		/// Visual element name.
		/// </summary>
		public string Name {
			get { return this._stName; }
			set { this._stName = value; }
		}

		/// <summary>
		/// Visual element type name.
		/// </summary>
		public string TypeName {
			get { return this._stTypeName; }
			set { this._stTypeName = value; }
		}

		/// <summary>
		/// Category name.
		/// </summary>
		public string Category {
			get { return this._stCategory; }
			set { this._stCategory = value; }
		}

		/// <summary>
		/// Element subtypes names.
		/// </summary>
		public string[] SubTypes {
			get { return this._stsSubTypes; }
			set { this._stsSubTypes = value; }
		}

		/// <summary>
		/// Element input names.
		/// </summary>
		public string[] Inputs {
			get { return this._stsInputs; }
			set { this._stsInputs = value; }
		}

		/// <summary>
		/// Element description.
		/// </summary>
		public string Description {
			get { return this._stDescription; }
			set { this._stDescription = value; }
		}

		/// <summary>
		/// Sub element member.
		/// </summary>
		public string SubElemMember {
			get { return this._stSubElemMember; }
			set { this._stSubElemMember = value; }
		}

		/// <summary>
		/// Visual element type.
		/// </summary>
		public VisualElementType Type {
			get { return this._elemType; }
			set { this._elemType = value; }
		}

		/// <summary>
		/// Additional library names.
		/// </summary>
		public string[] AdditionalLibraries {
			get { return this._stsAddLibs; }
			set { this._stsAddLibs = value; }
		}

		/// <summary>
		/// Stored event names and value types.
		/// </summary>
		public AvailableInputEvent[] AvailableEvents {
			get { return this._availableEvents; }
			set { this._availableEvents = value; }
		}

		/// <summary>
		/// Litteral member variable _nLmGuids.
		/// </summary>
		public int NumberOfLmGuids {
			get { return this._nLmGuids; }
			set { this._nLmGuids = value; }
		}

		/// <summary>
		/// Sorting flags.
		/// </summary>
		public int SortFlag {
			get { return this._iSortFlag; }
			set { this._iSortFlag = value; }
		}

		/// <summary>
		/// Optional proxy name in repository.
		/// </summary>
		public string VisualElemDelegate {
			get { return this._stVisualElemDelegate; }
			set { this._stVisualElemDelegate = value; }
		}

		/// <summary>
		/// Gets and sets the user defined attributes.
		/// </summary>
		public Hashtable Attributes {
			// This returns the live table, not a copy, so changes through this property are
			// persisted.
			get { return this._htAttributes; }
			set { this._htAttributes = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the element type should be visible in the object organizer
		/// </summary>
		public bool Visible {
			get { return this._bVisible; }
			set { this._bVisible = value; }
		}

		/// <summary>
		/// The paint buffer size to be preallocated (in KiloBytes).
		/// May be undefined.
		/// </summary>
		public uint MinimalPaintBufferSize {
			get { return this._uiMinimalPaintBufferSize; }
			set { this._uiMinimalPaintBufferSize = value; }
		}

		#region Localization
		public Dictionary<string, string> NameLocalization {
			get {
				// When nothing was stored, this field stays null because StorageDefaultValue is
				// null. What comes back in that case depends on DictionaryHashtableConverter.
				return DictionaryHashtableConverter<string, string>.Singleton[this._htNameLocalization, LocalizationLanguages.LanguageComparer];
			}
			set {
				this._htNameLocalization = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}

		public Dictionary<string, string> DescLocalization {
			get {
				return DictionaryHashtableConverter<string, string>.Singleton[this._htDescLocalization, LocalizationLanguages.LanguageComparer];
			}
			set {
				this._htDescLocalization = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}

		public Dictionary<string, string> CategoryLocalization {
			get {
				return DictionaryHashtableConverter<string, string>.Singleton
					[this._htCategoryLocalization, LocalizationLanguages.LanguageComparer];
			}
			set {
				this._htCategoryLocalization = DictionaryHashtableConverter<string, string>.Singleton[value];
			}
		}

		public Dictionary<string, string[]> SubElementLocalization {
			get {
				// Each language maps to an array of subtype names, normally one name per entry in
				// SubTypes.
				return DictionaryHashtableConverter<string, string[]>.Singleton[this._htSubelementTypesLocalization, LocalizationLanguages.LanguageComparer];
			}
			set {
				this._htSubelementTypesLocalization = DictionaryHashtableConverter<string, string[]>.Singleton[value];
			}
		}
		#endregion

		/// <summary>
		/// This returns the live table, not a copy.
		/// </summary>
		public Hashtable Interfaces {
			get { return this._htInterfaces; }
			set { this._htInterfaces = value; }
		}

		public string SubTypesLibrary {
			get {
				return this._subTypesLibraryPath;
			}
			set {
				this._subTypesLibraryPath = value;
			}
		}

		public string[] SubTypesLocalizationKeys {
			get {
				return this._subTypesLocalizationKeys;
			}
			set {
				this._subTypesLocalizationKeys = value;
			}
		}
	}

	/// <summary>
	/// Wraps the input information of all elements so that it can be stored as one object.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{7C3E2D02-D7BD-4F38-820F-7200C3ABE0A6}")]
	internal class AllInputsPersistentInfo : GenericObject2 {
		private VisualElementInputInformation[] _inputs;

		#region construction
		public AllInputsPersistentInfo() { }

		/// <summary>
		/// A null array is refused. An empty array is allowed and stores zero inputs.
		/// </summary>
		public AllInputsPersistentInfo(VisualElementInputInformation[] inputsToSave) {
			if (inputsToSave == null)
				throw new ArgumentNullException("inputsToSave");
			// The caller's array is kept by reference, not copied.
			this._inputs = inputsToSave;
		}
		#endregion construction

		/// <summary>
		/// Gets the loaded input informations.
		/// Might be empty.
		/// </summary>
		public VisualElementInputInformation[] AllInputs {
			get { return this._inputs; }
		}

		#region serialization 
		/// <summary>
		/// Gets and sets the input informations.
		/// </summary>
		[DefaultSerialization("Inputs")]
		[StorageVersion("3.3.0.0")]
		private VisualElementInputPersistentInfo[] InputsToStore {
			// The runtime VisualElementInputInformation objects are converted to their persistent
			// form on save. The array keeps the same order and length as the inputs, so a load
			// restores them one to one.
			get {
				ArrayList arr = new ArrayList(this._inputs.Length);
				foreach (VisualElementInputInformation vi in this._inputs) {
					arr.Add(vi.ForPersistency);
				}
				VisualElementInputPersistentInfo[] resArr = new VisualElementInputPersistentInfo[arr.Count];
				arr.CopyTo(resArr);
				return resArr;
			}
			// On load, each stored entry is wrapped in a new VisualElementInputInformation through
			// its ForPersistency setter. This replaces the whole inputs array rather than merging
			// into it.
			set {
				ArrayList arr = new ArrayList(value.Length);
				foreach (VisualElementInputPersistentInfo info in value) {
					VisualElementInputInformation vi = new VisualElementInputInformation();
					vi.ForPersistency = info;
					arr.Add(vi);
				}
				this._inputs = new VisualElementInputInformation[arr.Count];
				arr.CopyTo(this._inputs);
			}
		}
		#endregion serialization 
	}

	/// <summary>
	/// Holds one parameter of an input method. The name and type must be non-empty when the
	/// constructor with arguments is used.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{CF227E78-A4E0-450c-BB9D-F794335E30F3}")]
	internal class VisualElementInputVariable : GenericObject2, IVisualElementInputVariable {
		/// <summary>
		/// Input variable name.
		/// </summary>
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		private string _stName;

		/// <summary>
		/// Input variable type.
		/// </summary>
		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		private string _stType;

		/// <summary>
		/// Operator of the input variable.
		/// </summary>
		[DefaultSerialization("Operator")]
		[StorageVersion("3.3.0.0")]
		private Operator _op;

		/// <summary>
		/// The attributes.
		/// </summary>
		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.0.0")]
		private CaseInsensitiveHashtable _htAttributes = new CaseInsensitiveHashtable();

		/// <summary>
		/// Used when loading. The fields are filled by serialization, not by the checks in the
		/// other constructor.
		/// </summary>
		public VisualElementInputVariable() { }

		public VisualElementInputVariable(string stName, string stType, Operator op, Hashtable htAttrs) {
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (stName.Length == 0)
				throw new ArgumentException("stName");
			if (stType == null)
				throw new ArgumentNullException("stType");
			if (stType.Length == 0)
				throw new ArgumentException("stType");
			if (htAttrs == null)
				throw new ArgumentNullException("htAttrs");
			this._stName = stName;
			this._stType = stType;
			this._op = op;
			// Attributes are copied rather than kept by reference, so later changes to the
			// caller's table do not reach this variable. A null value is rejected, because
			// GetAttributeValue returns null to mean the attribute is absent. A key that differs
			// only in case from an earlier one throws on Add, since the table ignores case.
			foreach (DictionaryEntry de in htAttrs) {
				if (de.Value == null)
					throw new ArgumentException("htAttrs");
				this._htAttributes.Add(de.Key, de.Value);
			}
		}

		#region IVisualElementInputVariable Members

		/// <summary>
		/// Well known attribute is the vba type.
		/// </summary>
		public bool HasAttribute(string stAttrKey) {
			// Attribute keys are matched without regard to case.
			return this._htAttributes.ContainsKey(stAttrKey);
		}

		/// <summary>
		/// Null if it not exists, otherwise the attribute value as 'string'.
		/// </summary>
		public string GetAttributeValue(string stAttrKey) {
			// The cast assumes that every stored value is a string. It returns null when the key
			// is absent.
			return (string)this._htAttributes[stAttrKey];
		}

		public string Name { get { return this._stName; } }

		public string Type { get { return this._stType; } }

		public Operator VariableType { get { return this._op; } }

		#endregion
	}

	/// <summary>
	/// Holds one input method of an element, together with its parameters.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{E462ADB8-4797-4700-9FF2-7FF86F65E8B7}")]
	internal class VisualElementInputMethod : GenericObject2, IVisualElementInputMethod {
		/// <summary>
		/// Input name.
		/// </summary>
		[DefaultSerialization("MethodName")]
		[StorageVersion("3.3.0.0")]
		private string _stMethodName;

		/// <summary>
		/// Corresponding event to call on input.
		/// </summary>
		[DefaultSerialization("ToCallIn")]
		[StorageVersion("3.3.0.0")]
		private string _stToCallInEvent;

		/// <summary>
		/// Method parameters.
		/// </summary>
		[DefaultSerialization("Variables")]
		[StorageVersion("3.3.0.0")]
		private VisualElementInputVariable[] _variables;

		/// <summary>
		/// This is true only when an EventSink2 attribute was given to the constructor, or when it
		/// is loaded as true.
		/// </summary>
		[DefaultSerialization("EventMth")]
		[StorageVersion("3.3.0.0")]
		private bool _EventMethod = false;

		/// <summary>
		/// The attributes.
		/// </summary>
		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.0.0")]
		private CaseInsensitiveHashtable _htAttributes = new CaseInsensitiveHashtable();

		/// <summary>
		/// Used when loading; the fields are filled by serialization.
		/// </summary>
		public VisualElementInputMethod() { }

		public VisualElementInputMethod(string stName, VisualElementInputVariable[] vars, Hashtable htAttrs) {
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (stName.Length == 0)
				throw new ArgumentException("stName");
			if (vars == null)
				throw new ArgumentNullException("vars");
			if (htAttrs == null)
				throw new ArgumentNullException("htAttrs");
			this._stMethodName = stName;
			// The variables array is kept by reference, and an empty array means a method that has
			// no parameters.
			this._variables = vars;
			foreach (DictionaryEntry de in htAttrs) {
				if (de.Value == null)
					throw new ArgumentException("htAttrs");
				this._htAttributes[de.Key] = de.Value;
				// The EventSink2 attribute, matched without regard to case, also sets both the
				// event to call and the event method flag. If
				// several keys match, the last one enumerated wins, and Hashtable enumeration
				// order is not defined.
				if (String.Compare((string)de.Key, "EventSink2", StringComparison.OrdinalIgnoreCase) == 0) {
					this._stToCallInEvent = (string)de.Value;
					this._EventMethod = true;
				}
			}
		}

		#region IVisualElementInputMethod Members

		public bool HasAttribute(string stAttrKey) {
			return this._htAttributes.ContainsKey(stAttrKey);
		}

		public string GetAttributeValue(string stAttrKey) {
			return (string)this._htAttributes[stAttrKey];
		}

		public string MethodName { get { return this._stMethodName; } }

		public string ToCallInEvent { get { return this._stToCallInEvent; } }

		/// <summary>
		/// This returns the stored array itself, typed as the interface; it is not a copy.
		/// </summary>
		public IVisualElementInputVariable[] Variables {
			get {
				IVisualElementInputVariable[] var = this._variables;
				return var;
			}
		}

		public bool EventMethod { get { return this._EventMethod; } }

		#endregion
	}
	#endregion object persistent info
}
