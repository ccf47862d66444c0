/*
 * Holds the repository-side data for visual elements: input events with optional localized
 * category and description texts, a map from category keys to localized category names, a map from
 * type names to namespace prefixes, and a container that bundles elements and inputs with these
 * maps and a persistent texts table. AvailableInputEvent keeps its localizations as runtime
 * objects, flattens them into hashtable-plus-default fields in BeforeSerialize, and rebuilds them
 * in AfterDeserialize. Both map classes are filled from "key: value" comment lines and can merge
 * with other instances. The category map and the input events refresh their texts from a
 * PersistantTextsTable through a library path and localization key. RepositoryContent pushes its
 * source and owning profile into every element and input whenever the arrays or the profile
 * change, and content file paths need both to be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region AvailableInputEvent

    //Subclass from "GenericObject2", because we need our own serialization without blob-fields.
    [TypeGuid("{941237E4-543F-4FB2-817F-EEABAB571B58}")]
    [StorageVersion("3.3.0.0")]
    public class AvailableInputEvent : GenericObject2, IAvailableInputEvent3, IAvailableInputEvent2
    {
        #region Fields

        //NOTE for serialization: The Localizations are not serialized directly, but using another format
        //(individual string instead of objects) for reasons of backward compatibility!
        //If you want to add another Localization-Sturcuture, increse the storage version like this:
        //[StorageVersion("3.3.0.0, 3.3.1.0")]

        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Lang2Category")]
        [StorageVersion("3.4.3.0")]
        private Hashtable _htLanguage2Categories = null;
        /// <summary>
        /// Default text that goes with _htLanguage2Categories; BeforeSerialize fills both, and
        /// AfterDeserialize reads them back together.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("DefaultLangCategory")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        private string _stDefaultCategory = null;

        /// <summary>
        /// Runtime category localization with no storage attributes; it is rebuilt from the two
        /// serialized category fields after deserialization, or replaced by UpdateStoredTexts.
        /// While it is null, LocalizedCategory falls back to its fixed path.
        /// </summary>
        private LocalizedEntity<string> _optCategoryLocalization = null;

        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Lang2Description")]
        [StorageVersion("3.5.1.0")]
        private Hashtable _htLanguage2Description = null;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("DefaultDescription")]
        [StorageVersion("3.5.1.0")]
        [StorageDefaultValue(null)]
        private string _defaultDescription = null;

        /// <summary>
        /// Key that UpdateStoredTexts looks up in the persistent texts to replace the category
        /// localization; when it is null, the category is never refreshed.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("CategoryLocalizationKey")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        private string _optCategoryLocalizationKey = null;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("DescriptionLocalizationKey")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        private string _optDescriptionLocalizationKey = null;
        /// <summary>
        /// Library path that scopes the text lookup in UpdateStoredTexts; when it is null, that
        /// method returns without changing anything.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("LibraryPath")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        private string _libraryPath = null;

        /// <summary>
        /// Runtime description localization; when it is null, LocalizedDescription returns null and
        /// has no fallback text.
        /// </summary>
        private LocalizedEntity<string> _optDescriptionLocalization = null;

        /// <summary>
        /// Event name and method name have no StorageDefaultValue and start as empty strings, so a
        /// default-constructed instance reports empty names rather than null.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("EventName")]
        [StorageVersion("3.3.0.0")]
        private string _stEventName = string.Empty;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("MethodName")]
        [StorageVersion("3.3.0.0")]
        private string _stMethodName = string.Empty;

        #endregion Fields

        #region Con- / Destruction

        /// <summary>
        /// Leaves every field at its initializer: empty names and null localizations, keys and
        /// library path.
        /// </summary>
        public AvailableInputEvent()
        {
        }

        /// <summary>
        /// Event and method names are required. Both localizations and both keys may be null. The
        /// localization objects are stored by reference, so later changes to them show through this
        /// instance.
        /// </summary>
        internal AvailableInputEvent(string stEvent, string stMethod, LocalizedEntity<string> optCategories,
            LocalizedEntity<string> optDescriptions, string optCategoryLocKey, string optDescLocKey, string libraryPath)
        {
            if (stEvent == null)
            {
                throw new ArgumentNullException("stEvent");
            }
            if (stMethod == null)
            {
                throw new ArgumentNullException("stMethod");
            }

            // Checked only in debug builds. In a release build a null path is accepted, and
            // UpdateStoredTexts then skips the refresh.
            Debug.Assert(libraryPath != null, "libraryPath != null");

            _stEventName = stEvent;
            _stMethodName = stMethod;
            _optCategoryLocalization = optCategories;
            _optDescriptionLocalization = optDescriptions;
            _optCategoryLocalizationKey = optCategoryLocKey;
            _optDescriptionLocalizationKey = optDescLocKey;
            _libraryPath = libraryPath;
        }

        #endregion Con- / Destruction

        #region IAvailableInputEvent Member

        public string EventName
        {
            get { return _stEventName; }
        }

        public string MethodName
        {
            get { return _stMethodName; }
        }

        /// <summary>
        /// Returns the current-language category text, or the fixed pipe-separated path when no
        /// category localization exists or it yields null.
        /// </summary>
        public string LocalizedCategory
        {
            get
            {
                // Use the default category if no category was given.
                string stCategory = _optCategoryLocalization != null ?
                                            _optCategoryLocalization.GetLocalization() : null;
                // The fallback is a single string whose levels are separated by '|', so a caller
                // that splits on the pipe gets three levels.
                return stCategory != null ? stCategory : "Input|Simple|Standard";
            }
        }

        public string LocalizedDescription
        {
            get
            {
                // Unlike the category, there is no fallback here, so callers must handle null.
                return _optDescriptionLocalization != null ?
                       _optDescriptionLocalization.GetLocalization() : null;
            }
        }
        #endregion IAvailableInputEvent Member

        #region Serialization

        /// <summary>
        /// Runs the base preparation first, then copies both runtime localizations into their
        /// serialized fields. When a localization is null, its serialized fields are left untouched
        /// rather than cleared, so values loaded earlier are written again.
        /// </summary>
        public override void BeforeSerialize()
        {
            base.BeforeSerialize();
            PrepareLocalizationSerialization(_optCategoryLocalization,
                                             ref _htLanguage2Categories,
                                             ref _stDefaultCategory);
            PrepareLocalizationSerialization(_optDescriptionLocalization,
                                             ref _htLanguage2Description,
                                             ref _defaultDescription);
        }

        /// <summary>
        /// The ref parameters let one helper fill either the category pair or the description pair.
        /// Nothing is written when the localization is null.
        /// </summary>
        private void PrepareLocalizationSerialization(LocalizedEntity<string> localization,
                                                      ref Hashtable serializeHashtable,
                                                      ref string serializeDefault)
        {
            if (localization != null)
            {
                // The converter singleton's indexer turns the per-language dictionary into a
                // Hashtable that the storage attributes on the field can persist.
                serializeHashtable = DictionaryHashtableConverter<string, string>.
                                    Singleton[localization.GetAllLanguageEntries()];
                // The default text is stored separately because the Hashtable holds only the
                // per-language entries.
                serializeDefault = localization.GetDefault();
            }
        }

        /// <summary>
        /// Inverse of PrepareLocalizationSerialization. A null hashtable yields a null localization
        /// even if a default string was stored, so a default alone is never restored.
        /// </summary>
        private LocalizedEntity<string> DeserializeLocalization(Hashtable serializeHashtable,
                                                                string serializeDefault)
        {
            // The rebuilt dictionary uses LocalizationLanguages.LanguageComparer, so language keys
            // are matched by that comparer rather than by plain string equality.
            return serializeHashtable != null ?
                    new LocalizedEntity<string>(DictionaryHashtableConverter<string, string>.
                                                Singleton[serializeHashtable,
                                                          LocalizationLanguages.LanguageComparer],
                                                serializeDefault)
                    : null;
        }

        /// <summary>
        /// The base is restored first, then both runtime localizations are rebuilt from the fields
        /// just read; before this call the runtime localizations remain null.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            _optCategoryLocalization = DeserializeLocalization(_htLanguage2Categories,
                                                               _stDefaultCategory);
            _optDescriptionLocalization = DeserializeLocalization(_htLanguage2Description,
                                                                  _defaultDescription);
        }

        /// <summary>
        /// Replaces the description and category localizations with texts freshly read from the
        /// table, looked up by this event's library path and stored keys. Each localization is
        /// replaced independently, and only when its key is set and the lookup succeeds; otherwise
        /// the previous object stays.
        /// </summary>
        internal void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");

            //Retrieve new loaded localizations, if applicable.
            if (_libraryPath == null)
            {
                //This can happen for converted libraries: There this entry doesn;t really
                //exist, and they use previously built-in category entries.Then the
                //localization does not need to be updated, because it's content can't change.
                return;
            }

            // One helper serves both lookups because both keys belong to the same library path.
            PersistantTextListLocalizationHelper textListHelper =
                new PersistantTextListLocalizationHelper(persistantTexts, _libraryPath);

            Dictionary<string, string> dictLocalizedTexts;
            string defaultLocalizedText;

            // If the key is null, the short-circuit skips the lookup altogether; if the lookup
            // fails, the existing description is kept.
            if (_optDescriptionLocalizationKey != null &&
                textListHelper.TryGetAllLanguageTexts(_optDescriptionLocalizationKey,
                                                       out dictLocalizedTexts,
                                                       out defaultLocalizedText))
            {
                _optDescriptionLocalization = new LocalizedEntity<string>(dictLocalizedTexts,
                                                                            defaultLocalizedText);
            }
            // The out variables are reused from the description lookup; they are overwritten only
            // by a successful TryGetAllLanguageTexts call and read only inside its branch.
            if (_optCategoryLocalizationKey != null &&
                textListHelper.TryGetAllLanguageTexts(_optCategoryLocalizationKey,
                                                       out dictLocalizedTexts,
                                                       out defaultLocalizedText))
            {
                _optCategoryLocalization = new LocalizedEntity<string>(dictLocalizedTexts,
                    defaultLocalizedText);
            }
        }
        #endregion Serialization
    }
    #endregion AvailableInputEvent

    #region PredefinedPropertiesCategoriesMap

    /// <summary>
    /// Maps category keys such as "DefaultCategory" to localized category names, with a fixed
    /// fallback for each well-known key. Three dictionaries share the same keys: the localization
    /// itself, plus the library path and localization key that UpdateStoredTexts needs to reload
    /// it.
    /// </summary>
    public class PredefinedPropertiesCategoriesMap : IPredefinedPropertyCategories
    {
        #region Fields

        /// <summary>
        /// Main table that GetValue, the two export properties and MergeWith read.
        /// </summary>
        private Dictionary<string, LocalizedEntity<string>> _dictKey2CategoryLocalization =
            new Dictionary<string, LocalizedEntity<string>>();

        /// <summary>
        /// Filled only by LoadFromComments or the CategoriesLibraryPaths setter; the
        /// localization-taking constructor leaves it empty.
        /// </summary>
        private Dictionary<string, string> _dictKey2LibraryPath =
            new Dictionary<string, string>();
        /// <summary>
        /// Same key space as the library path table; a key must appear in both for
        /// UpdateStoredTexts to reload its localization.
        /// </summary>
        private Dictionary<string, string> _dictKey2LocalizationKey =
            new Dictionary<string, string>();

        #endregion Fields

        #region Con- / Destruction

        public PredefinedPropertiesCategoriesMap()
        {
        }

        /// <summary>
        /// Builds localizations from per-key language dictionaries and per-key defaults. A null
        /// localization dictionary leaves the map empty, and a null defaults dictionary counts as
        /// having no defaults.
        /// </summary>
        public PredefinedPropertiesCategoriesMap(Dictionary<string, Dictionary<string, string>> dictLocalizations,
                                                 Dictionary<string, string> dictDefaults)
        {
            if (dictLocalizations == null)
            {
                return;
            }
            if (dictDefaults == null)
            {
                dictDefaults = new Dictionary<string, string>();
            }

            foreach (KeyValuePair<string, Dictionary<string, string>> kvp in dictLocalizations)
            {
                string stDefault;

                // Example: when dictLocalizations has "ColumnsCategory" but dictDefaults does not,
                // that entry gets string.Empty as its default text.
                if (!dictDefaults.TryGetValue(kvp.Key, out stDefault))
                {
                    stDefault = string.Empty;
                }
                _dictKey2CategoryLocalization[kvp.Key] =
                    new LocalizedEntity<string>(kvp.Value, stDefault);
            }
        }

        #endregion Con- / Destruction

        #region Interface Member

        /// <summary>
        /// Builds a new outer dictionary on every call from GetAllLanguageEntries of each
        /// localization. Paired with CategoryDefaultLocalizations, it gives the same two inputs
        /// that the second constructor takes.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> CategoryLocalizations
        {
            get
            {
                Dictionary<string, Dictionary<string, string>> returnValue =
                    new Dictionary<string, Dictionary<string, string>>();
                foreach (KeyValuePair<string, LocalizedEntity<string>> kvp in _dictKey2CategoryLocalization)
                {
                    returnValue.Add(kvp.Key, kvp.Value.GetAllLanguageEntries());
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Default texts for every key, in the same key set as CategoryLocalizations.
        /// </summary>
        internal Dictionary<string, string> CategoryDefaultLocalizations
        {
            get
            {
                Dictionary<string, string> returnValue = new Dictionary<string, string>();
                foreach (KeyValuePair<string, LocalizedEntity<string>> kvp in _dictKey2CategoryLocalization)
                {
                    returnValue.Add(kvp.Key, kvp.Value.GetDefault());
                }
                return returnValue;
            }
        }

        /// <summary>
        /// The getter returns the live dictionary, so callers can change it in place; the setter
        /// replaces the reference and rejects null.
        /// </summary>
        internal Dictionary<string, string> CategoriesLocalizationKeys
        {
            get
            {
                return _dictKey2LocalizationKey;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("CategoriesLibraryPaths");
                }
                _dictKey2LocalizationKey = value;
            }
        }

        /// <summary>
        /// Live dictionary of library paths per key; replacing it also changes which keys
        /// UpdateStoredTexts can reload.
        /// </summary>
        internal Dictionary<string, string> CategoriesLibraryPaths
        {
            get
            {
                return _dictKey2LibraryPath;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("CategoriesLibraryPaths");
                }
                _dictKey2LibraryPath = value;
            }
        }

        /// <summary>
        /// This property and the three that follow look up a fixed key and fall back to a fixed
        /// text through GetValue. Both ColumnsCategory and ConfiguredInputActionsCategory fall back
        /// to "Columns".
        /// </summary>
        public string DefaultCategory
        {
            get
            {
                return GetValue("DefaultCategory", "Standard");
            }
        }

        public string HotkeyRootCategory
        {
            get
            {
                return GetValue("HotkeyRootCategory", "Input");
            }
        }

        public string ColumnsCategory
        {
            get
            {
                return GetValue("ColumnsCategory", "Columns");
            }
        }

        public string ConfiguredInputActionsCategory
        {
            get
            {
                return GetValue("ConfiguredInputActionsCategory", "Columns");
            }
        }

        /// <summary>
        /// Copies only the localization entries; library paths and localization keys are not
        /// merged. Entries from map overwrite keys that already exist here, and the LocalizedEntity
        /// objects are shared, not copied. A null map is ignored.
        /// </summary>
        public void MergeWith(PredefinedPropertiesCategoriesMap map)
        {
            if (map == null)
            {
                return;
            }

            foreach (KeyValuePair<string, LocalizedEntity<string>> kvp in map._dictKey2CategoryLocalization)
            {
                _dictKey2CategoryLocalization[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Returns stDefault when the key is missing, when its entry is null, or when the
        /// localization yields null. Example: with no "HotkeyRootCategory" entry,
        /// HotkeyRootCategory returns "Input".
        /// </summary>
        private string GetValue(string stKey, string stDefault)
        {
            LocalizedEntity<string> optCategoryLocalization;
            if (!_dictKey2CategoryLocalization.TryGetValue(stKey,
                                                       out optCategoryLocalization))
            {
                return stDefault;
            }
            string loc;
            return optCategoryLocalization != null &&
                   (loc = optCategoryLocalization.GetLocalization()) != null ?
                   loc : stDefault;
        }

        #endregion Interface Member

        #region Loads from comments in the "PredifinedPropertyCategories.vie" file

        /// <summary>
        /// Rebuilds the localizations from per-signature comment blocks whose lines read "baseKey:
        /// localizationKey". Only the localization table is cleared, so path and key entries for
        /// keys that disappear stay in the other two tables. UpdateStoredTexts walks only
        /// localization keys, so those leftover entries have no effect there. A later line with the
        /// same base key overwrites an earlier one, including one from another signature.
        /// </summary>
        internal void LoadFromComments(List<KeyValuePair<ISignature, string>> lstCommentsAndSignsCategories)
        {
            _dictKey2CategoryLocalization.Clear();

            foreach (KeyValuePair<ISignature, string> kvpSignAndComment in lstCommentsAndSignsCategories)
            {
                Debug.Assert(kvpSignAndComment.Key != null);

                // The helper is bound to the current signature's library path, so each block
                // resolves its localization keys against its own library.
                TextLocalizationHelper textLocHelper =
                    new TextLocalizationHelper(kvpSignAndComment.Key.LibraryPath);

                // Splitting on both '\r' and '\n' turns a "\r\n" pair into an empty string between
                // them, which the empty check below skips.
                string[] comments = kvpSignAndComment.Value.Split(new char[] { '\r', '\n' });
                foreach (string comment in comments)
                {
                    if (string.IsNullOrEmpty(comment))
                    {
                        continue;
                    }

                    // Lines that do not split into exactly two parts are skipped silently.
                    // Example: "A:B:C" yields three parts, and a line without a colon yields one.
                    string[] stEntryAndTranslation = comment.Split(new char[] { ':' });

                    if (stEntryAndTranslation.Length == 2)
                    {
                        string stBaseLocKey = stEntryAndTranslation[0].Trim();
                        string stLocKey = stEntryAndTranslation[1].Trim();

                        _dictKey2CategoryLocalization[stBaseLocKey] =
                            Utilities.GetLocalizableCategories(textLocHelper, stLocKey);

                        // Recording the path and key here is what later allows UpdateStoredTexts
                        // to reload this entry.
                        _dictKey2LibraryPath[stBaseLocKey] = kvpSignAndComment.Key.LibraryPath;
                        _dictKey2LocalizationKey[stBaseLocKey] = stLocKey;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a replacement table and swaps it in at the end, so the table being iterated is
        /// never changed during the loop. A key is reloaded only when both its library path and its
        /// localization key are known; otherwise its old localization is carried over unchanged.
        /// </summary>
        internal void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");

            //Resolve new loaded localizations.
            Dictionary<string, LocalizedEntity<string>> updatedPredPropLocs =
                new Dictionary<string, LocalizedEntity<string>>();

            foreach (KeyValuePair<string, LocalizedEntity<string>> kvp in _dictKey2CategoryLocalization)
            {
                string libraryPath;
                string localizationKey;

                if (_dictKey2LibraryPath.TryGetValue(kvp.Key, out libraryPath) &&
                    _dictKey2LocalizationKey.TryGetValue(kvp.Key, out localizationKey))
                {
                    // A separate helper per entry is needed because different keys can come from
                    // different libraries.
                    PersistantTextListLocalizationHelper textListHelper =
                        new PersistantTextListLocalizationHelper(persistantTexts, libraryPath);
                    updatedPredPropLocs[kvp.Key] = Utilities.GetLocalizableCategories(textListHelper,
                                                                                       localizationKey);
                }
                else
                {
                    //Keep the old entry.
                    updatedPredPropLocs[kvp.Key] = kvp.Value;
                }
            }

            //Now replace the entries with the new ones.
            _dictKey2CategoryLocalization = updatedPredPropLocs;
        }
        #endregion Loads from comments in the "PredifinedPropertyCategories.vie" file file
    }
    #endregion PredifinedPropertyCategories

    #region CodegenerationTypesMap

    /// <summary>
    /// Maps type names to namespace prefixes for code generation; a type that is not in the map
    /// gets an empty prefix.
    /// </summary>
    public class CodegenerationTypesMap : ICodegenerationTypesMap
    {
        #region Fields

        /// <summary>
        /// Case-insensitive when created by the parameterless constructor; the other constructor
        /// keeps whatever comparer the supplied dictionary has.
        /// </summary>
        private Dictionary<string, string> _dictTypes;

        #endregion Fields

        #region Con- / Destruction

        public CodegenerationTypesMap()
        {
            _dictTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the given dictionary directly rather than a copy, so later changes on either side
        /// are shared, and its own comparer decides key matching.
        /// </summary>
        public CodegenerationTypesMap(Dictionary<string, string> dict)
        {
            if (dict == null)
            {
                throw new ArgumentNullException("dict");
            }
            _dictTypes = dict;
        }

        #endregion Con- / Destruction

        #region ICodegenerationTypesMap Member

        /// <summary>
        /// Returns the mapped prefix, or string.Empty for an unknown type; a null type name throws.
        /// </summary>
        public string GetNamespacePrefix(string stType)
        {
            if (stType == null)
            {
                throw new ArgumentNullException("stType");
            }

            string returnValue;
            if (_dictTypes.TryGetValue(stType, out returnValue))
            {
                return returnValue;
            }
            return string.Empty;
        }

        #endregion ICodegenerationTypesMap Member

        #region Internal Members

        /// <summary>
        /// Adds only types that are not yet present, so existing prefixes win. Example: if this map
        /// has INT mapped to "a" and other has INT mapped to "b" and REAL mapped to "c", then INT
        /// stays "a" and REAL is added with "c".
        /// </summary>
        public void MergeWith(CodegenerationTypesMap other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            foreach (KeyValuePair<string, string> kvp in other._dictTypes)
            {
                if (!_dictTypes.ContainsKey(kvp.Key))
                {
                    _dictTypes.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Exposes the live dictionary, not a copy.
        /// </summary>
        internal Dictionary<string, string> InternalMap
        {
            get
            {
                return _dictTypes;
            }
        }

        #endregion Internal Members

        #region Loads from comments in the "PredifinedPropertyTypeMapping.vie" file

        /// <summary>
        /// Rebuilds the map from comment blocks whose lines read "Type: Prefix", keyed by signature
        /// name for error reporting. Unlike the category loader, a malformed line throws instead of
        /// being skipped. Mapping the same type twice is allowed only when the prefixes match
        /// ignoring case, and the later line's spelling is kept.
        /// </summary>
        internal void LoadFromComments(ICollection<KeyValuePair<string, string>> lstTypeCommentsBySignName)
        {
            _dictTypes.Clear();

            foreach (KeyValuePair<string, string> typeAndComment in lstTypeCommentsBySignName)
            {
                string currentSign = typeAndComment.Value;
                string name = typeAndComment.Key;

                // As in the category loader, "\r\n" produces empty strings, which are skipped.
                string[] comments = currentSign.Split(new char[] { '\r', '\n' });
                foreach (string comment in comments)
                {
                    if (String.IsNullOrEmpty(comment))
                    {
                        continue;
                    }

                    string[] entryAndTranslation = comment.Split(new char[] { ':' });

                    // Example: "INT: x" is accepted, while both "INT" and "A:B:C" throw
                    // InvalidTypeTableEntryException with the signature name and its whole
                    // comment.
                    if (entryAndTranslation.Length != 2)
                    {
                        throw new InvalidTypeTableEntryException(name, currentSign);
                    }

                    string stType = entryAndTranslation[0].Trim();
                    string stNamespacePrefix = entryAndTranslation[1].Trim();

                    string dummy;
                    // Example with the case-insensitive comparer: "BOOL: x" followed by "bool: X"
                    // finds the first entry, and since the prefixes are equal ignoring case, the
                    // entry is overwritten with "X". "bool: y" instead would throw
                    // DuplicateTypeTableEntryException.
                    if (_dictTypes.TryGetValue(stType, out dummy) &&
                        !stNamespacePrefix.Equals(dummy, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new DuplicateTypeTableEntryException(name, stType);
                    }

                    _dictTypes[stType] = stNamespacePrefix;
                }
            }
        }
        #endregion Loads from comments in the "PredifinedPropertyTypeMapping.vie" file
    }
    #endregion CodegenerationTypesMap

    #region RepositoryContent

    /// <summary>
    /// Container for one repository's visual elements and inputs together with their type map,
    /// category map and persistent texts. It keeps every element and input pointed at the same
    /// source and owning profile.
    /// </summary>
    public class RepositoryContent : IRepositoryContent2
    {
        #region Fields

        //Array of main objects. When changing constructor, check the Elements property!
        private IVisualElementIdentification[] _elements;
        //Reference information:
        private IVisualElementInputInformation[] _inputs;

        //Reference to parents:
        private IRepositorySource _srcParent = null;
        /// <summary>
        /// Stays null until OwningProfile is set, except in Duplicate, which copies it.
        /// GetContentFileName needs it.
        /// </summary>
        private IRepositoryProfile _prfParent = null;

        //Some more values:
        private bool _bConvertedCodeDrawingMode = false;
        /// <summary>
        /// The three helpers start as empty instances, so the maps and the texts table are non-null
        /// even for content built by the public constructor.
        /// </summary>
        private CodegenerationTypesMap _typesMap = new CodegenerationTypesMap();
        private PredefinedPropertiesCategoriesMap _categoriesMap = new PredefinedPropertiesCategoriesMap();
        private PersistantTextsTable _textsTable = new PersistantTextsTable();

        #endregion Fields

        #region Con- / Destruction

        /// <summary>
        /// Source, elements and inputs are all required. Every element and input must be the
        /// concrete VisualElementIdentification or VisualElementInputInformation type, otherwise an
        /// ArgumentException is thrown. At this point they receive the source and a null profile.
        /// </summary>
        public RepositoryContent(IRepositorySource srcParent,
                                 IVisualElementIdentification[] elems,
                                 IVisualElementInputInformation[] inputs)
        {
            if (srcParent == null)
            {
                throw new ArgumentNullException("srcParent");
            }
            if (elems == null)
            {
                throw new ArgumentNullException("elems");
            }
            if (inputs == null)
            {
                throw new ArgumentNullException("inputs");
            }
            _srcParent = srcParent;
            _elements = elems;
            _inputs = inputs;
            AssignSourceAndProfile();
        }

        /// <summary>
        /// Content with empty element and input arrays and only a source set; its profile remains
        /// null until OwningProfile is assigned.
        /// </summary>
        public static RepositoryContent GetEmpty(IRepositorySource srcParent)
        {
            if (srcParent == null)
            {
                throw new ArgumentNullException("srcParent");
            }

            return new RepositoryContent() { _srcParent = srcParent };
        }

        /// <summary>
        /// The empty arrays let the loops in AssignSourceAndProfile and InvalidateLocalization run
        /// without null checks for instances built through GetEmpty.
        /// </summary>
        private RepositoryContent()
        {
            _elements = new IVisualElementIdentification[0];
            _inputs = new IVisualElementInputInformation[0];
        }

        //very specialized copy constructor, that does NOT copy the array, but just reference them!
        public RepositoryContent Duplicate()
        {
            // The element and input arrays are shared with the original, so changes to their items
            // show in both. The type map and the category localizations are copied entry by entry
            // into new maps. The copy gets the fresh empty texts table from the field initializer,
            // and the category map's library paths and localization keys are not carried over.
            RepositoryContent theNewRepositoryConent =
                new RepositoryContent()
                {
                    _elements = _elements,
                    _inputs = _inputs,
                    _srcParent = _srcParent,
                    _prfParent = _prfParent,

                    _typesMap = new CodegenerationTypesMap(),
                };

            // Since the new map starts empty, MergeWith adds every entry of the original map.
            theNewRepositoryConent._typesMap.MergeWith(_typesMap);

            theNewRepositoryConent._categoriesMap = new PredefinedPropertiesCategoriesMap();
            theNewRepositoryConent._categoriesMap.MergeWith(_categoriesMap);

            theNewRepositoryConent._bConvertedCodeDrawingMode = _bConvertedCodeDrawingMode;
            return theNewRepositoryConent;
        }

        #endregion Con- / Destruction

        #region IRepositoryContent Member

        /// <summary>
        /// This content type carries no compile information, dynamic arrays, boot project path or
        /// application name; these getters return null, and ApplicationGuid returns Guid.Empty.
        /// </summary>
        public ICompileInfo CompileInfo
        {
            get { return null; }
        }

        public IDynamicArrayInformation DynamicArrays
        {
            get { return null; }
        }

        /// <summary>
        /// The setter stores the new array first and then assigns the current source and profile to
        /// each item. A null array is accepted and only skips that assignment. An item of the wrong
        /// type throws, but the array stays stored and earlier items are already updated.
        /// </summary>
        public IVisualElementIdentification[] Elements
        {
            get { return _elements; }
            set
            {
                _elements = value;
                AssignSourceAndProfileInElements();
            }
        }

        public string BootprojectPath
        {
            get { return null; }
        }

        public string ApplicationName
        {
            get { return null; }
        }

        public Guid ApplicationGuid
        {
            get { return Guid.Empty; }
        }

        #endregion IRepositoryContent Member

        #region IRepositoryContent2 Member

        /// <summary>
        /// Unlike Elements, a null array is rejected here before anything is stored.
        /// </summary>
        public IVisualElementInputInformation[] Inputs
        {
            get { return _inputs; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Inputs");
                }
                _inputs = value;
                AssignSourceAndProfileInInputs();
            }
        }

        /// <summary>
        /// Setting null installs a new empty map, so the getter never returns null.
        /// </summary>
        public CodegenerationTypesMap TypesMap
        {
            get
            {
                return _typesMap;
            }
            set
            {
                if (value == null)
                {
                    _typesMap = new CodegenerationTypesMap();
                    return;
                }
                _typesMap = value;
            }
        }

        /// <summary>
        /// Setting null installs a new empty map, as with TypesMap.
        /// </summary>
        public PredefinedPropertiesCategoriesMap CategoriesMap
        {
            get
            {
                return _categoriesMap;
            }
            set
            {
                if (value == null)
                {
                    _categoriesMap = new PredefinedPropertiesCategoriesMap();
                    return;
                }

                _categoriesMap = value;
            }
        }

        /// <summary>
        /// Selects the value reported by DrawingMode.
        /// </summary>
        internal bool ConvertedCodeDrawingMode
        {
            get
            {
                return _bConvertedCodeDrawingMode;
            }
            set
            {
                _bConvertedCodeDrawingMode = value;
            }
        }

        /// <summary>
        /// Write-only. It stores the profile and then assigns it, along with the source, to every
        /// element and input. This is the usual way the profile needed by GetContentFileName gets
        /// set.
        /// </summary>
        internal RepositoryProfile OwningProfile
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("OwningProfile");
                }

                this._prfParent = value;
                this.AssignSourceAndProfile();
            }
        }

        /// <summary>
        /// Table that the input events and the category map read when they refresh their stored
        /// texts; null is rejected.
        /// </summary>
        internal PersistantTextsTable PersistantTexts
        {
            get
            {
                return _textsTable;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("PersistantTexts");
                }
                _textsTable = value;
            }
        }

        /// <summary>
        /// Elements are handled before inputs, so an invalid input throws only after every element
        /// has already been updated.
        /// </summary>
        private void AssignSourceAndProfile()
        {
            AssignSourceAndProfileInElements();
            AssignSourceAndProfileInInputs();
        }

        private void AssignSourceAndProfileInElements()
        {
            if (_elements == null)
            {
                return;
            }

            // Assign source and profile to all elements
            foreach (IVisualElementIdentification element in _elements)
            {
                // The concrete type is required because Source and InstallationProfile are set
                // through that class rather than through the interface.
                if (element == null || !(element is VisualElementIdentification))
                {
                    throw new ArgumentException("elems");
                }
                ((VisualElementIdentification)element).Source = _srcParent;
                ((VisualElementIdentification)element).InstallationProfile = _prfParent;
            }
        }

        private void AssignSourceAndProfileInInputs()
        {
            if (_inputs == null)
            {
                return;
            }

            // Assign source and profile to all element inputs
            foreach (
                IVisualElementInputInformation input in _inputs)
            {
                // Same rule as for elements, using the concrete input class.
                if (input == null || !(input is VisualElementInputInformation))
                {
                    throw new ArgumentException("inputs");
                }
                ((VisualElementInputInformation)input).Source = _srcParent;
                ((VisualElementInputInformation)input).InstallationProfile = _prfParent;
            }
        }
        #endregion IRepositoryContent2 Member

        #region Drawing mode Member

        /// <summary>
        /// Converted-code mode when the flag is set, SVG otherwise.
        /// </summary>
        public RepositoryDrawingMode DrawingMode
        {
            get
            {
                return _bConvertedCodeDrawingMode ?
                    RepositoryDrawingMode.ConvertedCode : RepositoryDrawingMode.Svg;
            }
        }
        #endregion Drawing mode Member

        #region ??? access

        /// <summary>
        /// Returns the profile-relative path of the assembly only if that file exists, otherwise
        /// null.
        /// </summary>
        public string ContentAssembly
        {
            get
            {
                string stFile = GetContentFileName("VisualElements.dll");
                return AuthFile.Exists(stFile)
                    ? stFile
                    : null;
            }
        }

        /// <summary>
        /// Unlike ContentAssembly, the path is returned without checking that the file exists.
        /// </summary>
        public string ContentJarFile
        {
            get
            {
                return GetContentFileName("VisualElements.jar");
            }
        }

        /// <summary>
        /// Requires both the source and the profile. The asserts run only in debug builds; in a
        /// release build a null profile fails with a NullReferenceException when Profile is read.
        /// </summary>
        private string GetContentFileName(string stFile)
        {
            Debug.Assert(stFile != null);
            Debug.Assert(this._srcParent != null);
            Debug.Assert(this._prfParent != null);

            return FileSystemRepositorySourceProfileWrapper.ProfileRelativePath(
                        _srcParent, _prfParent.Profile, stFile);
        }

        #endregion

        /// <summary>
        /// Asks every element and input to drop its cached localization. Items of other types are
        /// skipped silently here, while AssignSourceAndProfile throws on them.
        /// </summary>
        internal void InvalidateLocalization()
        {
            // Ask all elements to reset their Lazy localization objects
            foreach (IVisualElementIdentification element in _elements)
            {
                VisualElementIdentification representationElement = element as VisualElementIdentification;
                if (representationElement != null)
                {
                    representationElement.InvalidateLocalization();
                }
            }

            foreach (IVisualElementInputInformation elementInput in _inputs)
            {
                VisualElementInputInformation inputInformation = elementInput as VisualElementInputInformation;
                if (inputInformation != null)
                {
                    inputInformation.InvalidateLocalization();
                }
            }
        }
    }
    #endregion RepositoryContent
}
