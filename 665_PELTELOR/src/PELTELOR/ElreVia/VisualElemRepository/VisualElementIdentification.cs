/*
 * Describes one visual element from a library signature and keeps it in a form that can be
 * persisted and restored. A signature wrapper supplies the basic data through Initialize, and a
 * type node tree is built or passed in. The signature's attributes and interface expressions go
 * into lower-cased hashtables, and localizable texts go into LocalizedEntity objects. Persistency
 * copies this state into a VisualElementPersistentInfo and back; inputs are stored by name only.
 * After a restore, AssignInputs must resolve those names against the full input list, and
 * UpdateStoredTexts can rebuild the localizations from a persisted text table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Implementation of IVisualElementIdentification and IVisualSignature
    /// </summary>
    /// <version range="3.4" />
    /// //////////////////////////////////////////////////////////////////////////
    public class VisualElementIdentification
        : IVisualElementIdentification9, IHasAssociatedOnlineHelpTopic2
    {
        /// <summary>
        /// Initially assumed size (ot the offline paint buffer), if no size is found in the element's attributes.
        /// (Must not be 0, because if that is recognized by LMCompKl as "not used" transporting
        /// the offline paint data does not work.)
        /// If 0 is configured in the element, the default size is used
        /// (it must not be set to 0, because then an exception is thrown).
        /// </summary>
        internal static readonly UInt32 DEFAULT_OFFLINE_PAINT_BUFFER_SIZE = 10000;
        /// <summary>
        /// Name of the element attribute specifying the minumum paint buffer size for
        /// offline visualizing.
        /// </summary>
        protected static readonly string ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE =
            "MinimumOfflinePaintBufferSize";

        /// <summary>
        /// The repository source and profile stay null until assigned; the Source and
        /// InstallationProfile getters throw InvalidOperationException while they are null.
        /// </summary>
        protected IRepositorySource _src;
        protected IRepositoryProfile _profile;
        /// <summary>
        /// Library path of the sub-element display texts; it is needed, together with
        /// _subElementLocalizationKeys, before UpdateSubElementTypeTexts can rebuild the
        /// sub-element localization.
        /// </summary>
        protected string _subElementLibrary;

        protected string _stTypeName = String.Empty;
        protected string _stName = String.Empty;
        protected string _stCategory;
        protected string _stDescription;
        /// <summary>
        /// Starts as an empty array and is reset to empty when there are no sub-elements, so code
        /// that reads Length does not first have to check for null.
        /// </summary>
        protected string[] _SubElementTypes = new string[0];
        protected Icon[] _smallIcons = new Icon[0];
        protected Icon[] _largeIcons = new Icon[0];
        protected ITypeNodeTree _tntElement;
        protected string _stInstallationLibrary = String.Empty;
        protected IVisualElementInputInformation[] _inputs = new IVisualElementInputInformation[0];
        /// <summary>
        /// Holds input names restored from persistency (or written by GetForPersistencyBase) until
        /// AssignInputs resolves them into _inputs and resets this to an empty array.
        /// </summary>
        protected string[] _stsInputNames;
        protected VisualElementType _elemType;
        protected string _stSubElemMember;
        protected string[] _stsAddLibs = new string[0];
        protected AvailableInputEvent[] _availableEvents;
        /// <summary>
        /// Upper bound, exclusive, for the index accepted by GetLanguageModelGuid.
        /// </summary>
        protected int _nNumberOfLmGuids;
        protected int _iSortFlag;
        protected string _stVisualElemDelegateGuid;
        /// <summary>
        /// Starts at the default and is overwritten only by a parseable, non-zero attribute value,
        /// or by a restored persisted value.
        /// </summary>
        protected uint _iMinOfflinePaintBufferSize = DEFAULT_OFFLINE_PAINT_BUFFER_SIZE;
        protected bool _bVisible = true;
        /// <summary>
        /// Keys are lower-cased attribute names and values are attribute values; lookups lower-case
        /// the requested name as well, so matching ignores case.
        /// </summary>
        protected System.Collections.Hashtable _htAttributes = new System.Collections.Hashtable();
        /// <summary>
        /// Only the keys are used: lower-cased interface expression texts, all stored with null
        /// values, and tested by IsInterfaceImplemented.
        /// </summary>
        protected System.Collections.Hashtable _htInterfaces = new System.Collections.Hashtable();

        internal LocalizedEntity<string> _nameLocalization;
        internal LocalizedEntity<string> _descriptionLocalization;
        internal LocalizedEntity<string> _categoryLocalization;
        /// <summary>
        /// The default value of this entity is _SubElementTypes; each language's array has one
        /// entry per sub-element type, in the same order.
        /// </summary>
        internal LocalizedEntity<string[]> _subElementsLocalization;
        /// <summary>
        /// Parallel to _SubElementTypes: entry i is the text key for sub-element i. It is null when
        /// the wrapper reported no sub-elements.
        /// </summary>
        protected string[] _subElementLocalizationKeys = new string[0];

        /// <summary>
        /// Leaves the default field values; persistency or an Initialize call is expected to fill
        /// the instance before use.
        /// </summary>
        public VisualElementIdentification()
        {
        }

        /// <summary>
        /// Constructor to simplify creating new instances.
        /// </summary>
        /// <param name="signElement">The element's signature.</param>
        /// <param name="stLibName">Name of the library in which the library was implemented.</param>
        /// <param name="stsDepLibs">Names of the libraries needed to run this element.</param>
        public VisualElementIdentification(ISignature signElement, string stLibName, string[] stsDepLibs)
        {
            // The checks run in this order, so a null signature is reported before any
            // library-name problem; an empty library name gives ArgumentException rather than
            // ArgumentNullException.
            if (signElement == null)
            {
                throw new ArgumentNullException("signElement");
            }

            if (stLibName == null)
            {
                throw new ArgumentNullException("stLibName");
            }

            if (stLibName.Length == 0)
            {
                throw new ArgumentException("stLibName");
            }

            if (stsDepLibs == null)
            {
                throw new ArgumentNullException("stsDepLibs");
            }

            // The wrapper pulls the element data out of the signature; when it reports itself
            // invalid, construction stops before any field is set.
            VisualElementSignatureWrapper wrapper = new VisualElementSignatureWrapper(signElement);

            if (!wrapper.Valid)
            {
                throw new ArgumentException("No valid Visual element", "signElement");
            }

            // No tree is passed in, so Initialize generates the type node tree from the signature.
            Initialize(wrapper, signElement, stLibName, stsDepLibs, null);
        }



        /// <summary>
        /// Builds the type node tree from the hierarchical properties when they are given, then
        /// runs the common initialization; when no tree is produced here, Initialize generates one
        /// itself.
        /// </summary>
        internal void InitializeWithHierarchicalProperties(VisualElementHTML5Wrapper wrapper, ISignature signElement, string stLibName,
            string[] stsDepLibs, IHierarchicalProperties hierarchicalProperties)
        {
            ITypeNodeTree tntElement = null;

            // Without hierarchical properties, or when the wrapper is not an ISignatureProvider,
            // tntElement stays null and Initialize falls back to its own tree generation.
            if (hierarchicalProperties != null)
            {
                //if hierarchicalProperties ar null then a NullPointerException is thrown in api-call to Generate for src locator and
                //repository path test (generic repository tests didn't find missing null check)
                ISignatureProvider signatureProvider = wrapper as ISignatureProvider;
                if (signatureProvider != null)
                {
                    var generator = APEnvironment.TypeNodeTreeGenerator;
                    // A base tree is generated first and then extended from the hierarchical
                    // properties. The direct cast requires the environment's generator to
                    // implement ITypeNodeTreeGenerator2 on this path, whereas Initialize tests for
                    // it with "as".
                    var tnt = ((ITypeNodeTreeGenerator2)generator).Generate(signElement, signatureProvider, wrapper);
                    tntElement = generator.GenerateFromHierarchicalProperties(hierarchicalProperties, signElement.Name, tnt, wrapper);
                }
            }
            Initialize(wrapper, signElement, stLibName, stsDepLibs, tntElement);
        }

        /// <summary>
        /// Copies the wrapper data into the fields, obtains a type node tree, and then derives the
        /// buffer size and the attribute and interface tables from the signature.
        /// _stInstallationLibrary is set first because FillAttributeAndInterfaceHashtables builds
        /// its text localizer from it.
        /// </summary>
        internal void Initialize(VisualElementSignatureWrapper wrapper, ISignature signElement, string stLibName,
            string[] stsDepLibs, ITypeNodeTree tntElement)
        {
            _stInstallationLibrary = stLibName;
            _smallIcons = wrapper.SmallIcons;
            _largeIcons = wrapper.LargeIcons;
            _stName = wrapper.ElementName;
            _stTypeName = wrapper.TypeName;
            // Sets _SubElementTypes and the sub-element localization together; when SubTypes is
            // null the result is an empty array and no localization.
            AssignSubElementTypes(wrapper.SubTypes);
            _stCategory = wrapper.Category;
            _inputs = wrapper.AllowedInputs;
            _stDescription = wrapper.Description;
            _elemType = wrapper.Type;
            _stSubElemMember = wrapper.SubTypeMember;

            // A tree supplied by the caller, such as the hierarchical one, wins. Otherwise the
            // richer Generate overload is used only when both the wrapper is an ISignatureProvider
            // and the generator implements ITypeNodeTreeGenerator2; in every other case the
            // signature-only overload runs.
            if (tntElement != null)
            {
                _tntElement = tntElement;
            }
            else
            {
                ITypeNodeTreeGenerator generator = APEnvironment.TypeNodeTreeGenerator;
                if (wrapper is ISignatureProvider)
                {
                    ITypeNodeTreeGenerator2 generator2 = generator as ITypeNodeTreeGenerator2;
                    if (generator2 != null)
                    {
                        ISignatureProvider signatureProvider = wrapper as ISignatureProvider;
                        IElementIdProvider elementIdProvider = wrapper as IElementIdProvider;
                        _tntElement = generator2.Generate(signElement, signatureProvider, elementIdProvider);
                    }
                    else
                    {
                        _tntElement = generator.Generate(signElement);
                    }
                }
                else
                {
                    _tntElement = generator.Generate(signElement);
                }
            }

            // Converts the attributes inside the freshly chosen tree, so it has to run after
            // _tntElement is assigned on every branch above.
            AttributeConversionVisitor visitor = new AttributeConversionVisitor(_tntElement);
            visitor.convert();

            _stsAddLibs = stsDepLibs;
            _availableEvents = wrapper.AvailableInputEvents;
            _nNumberOfLmGuids = wrapper.NumberOfLmGuids;
            _iSortFlag = wrapper.SortFlag;
            _stVisualElemDelegateGuid = wrapper.VisualElemDelegateGuid;
            _bVisible = wrapper.ElementVisible;

            // Both steps read the signature directly. The table fill also relies on
            // _stInstallationLibrary having been set above.
            CheckConfiguredMinPaintBufferSize(signElement);
            FillAttributeAndInterfaceHashtables(signElement, stLibName);

            Debug.Assert(_tntElement != null);
            Debug.Assert(SubElementTypes != null && SmallIcons != null && LargeIcons != null);
            // Either every sub-element type has its own small and large icon, or there are no
            // sub-element types and exactly one icon of each size.
            Debug.Assert(
                (SubElementTypes.Length == SmallIcons.Length && SmallIcons.Length == LargeIcons.Length) ||
                (SubElementTypes.Length == 0 && SmallIcons.Length == 1 && LargeIcons.Length == 1));
        }

        /// <summary>
        /// Reads the minimum offline paint buffer size from the signature. For example, "4096"
        /// gives 4096 and "0" gives the default 10000. A negative, non-numeric or too large value
        /// makes UInt32.Parse throw, which is caught, so the previous value stays.
        /// </summary>
        private void CheckConfiguredMinPaintBufferSize(ISignature signElement)
        {
            if (signElement.HasAttribute(ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE))
            {
                string attVal = signElement.GetAttributeValue(ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE);
                if (!String.IsNullOrEmpty(attVal))
                {
                    try
                    {
                        // Parse assigns only on success, so the field is not touched when the
                        // catch below runs.
                        _iMinOfflinePaintBufferSize = UInt32.Parse(attVal);
                        if (_iMinOfflinePaintBufferSize == 0)
                        {
                            _iMinOfflinePaintBufferSize = DEFAULT_OFFLINE_PAINT_BUFFER_SIZE;
                        }
                    }
                    catch (Exception)
                    {
                        //if attribute is not a UInt32, do not set value
                    }
                }
            }
        }

        /// <summary>
        /// Read all the attributes- and interfaces-markers from signature into our hashtables for
        /// fast access.
        /// Store localization attributes separately in our collection of localizable texts.
        /// </summary>
        /// <param name="signElement">The signature.</param>
        private void FillAttributeAndInterfaceHashtables(ISignature signElement, string stLibName)
        {
            // The localizer is built for the installation library and turns text ids found in
            // attribute values into per-language tables.
            TextLocalizationHelper textLocalizer = new TextLocalizationHelper(_stInstallationLibrary);
            // attributes 
            foreach (string stAttribute in signElement.Attributes)
            {
                // These names are compared with exact case, before lower-casing. A matching
                // attribute still falls through and is stored in _htAttributes as well.
                if (stAttribute == "NameTextId")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _nameLocalization);
                }
                else if (stAttribute == "DescriptionTextId")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _descriptionLocalization);
                }
                else if (stAttribute == "Category")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _categoryLocalization);
                }

                string attrValue = signElement.GetAttributeValue(stAttribute);
                if (stAttribute == "includewebvisualizationextensions")
                {
                    // Only the exact lower-case attribute name gets the library namespace prefix;
                    // other attributes are stored unchanged.
                    attrValue = this.AddNamespaceToWebvisuExtensionInclude(attrValue, stLibName);
                }

                // Attribute keys are stored in lower case (via ToLowerInvariant()),
                // so that lookups are case-insensitive.
                _htAttributes.Add(stAttribute.ToLowerInvariant(), attrValue);
            }

            // interfaces
            ISignature2 sign2 = signElement as ISignature2;
            if (sign2 != null)
            {
                // A signature that is not an ISignature2, or that has no interface expressions,
                // leaves the interface table empty.
                var interfaces = sign2.InterfaceExpressions;
                if (interfaces != null && interfaces.Length > 0)
                {
                    foreach (IExpression interf in interfaces)
                    {
                        // The lower-cased expression text becomes the key. A repeated interface
                        // would make Hashtable.Add throw, as with attributes.
                        _htInterfaces.Add(((IExprement)interf).ToString().ToLowerInvariant(), null);
                    }
                }
            }
        }

        /// <summary>
        /// If a libname to include is contained in library attribute 'webvisualizationextensions',
        /// add namespace to it.
        /// </summary>
        /// <param name="attrValue">Attribute value to check.</param>
        /// <param name="libName">Display name of the library, which works as the namespace name.</param>
        /// <returns>Updated/completed attribute value, or same value if nothing is to do.</returns>
        protected string AddNamespaceToWebvisuExtensionInclude(string attrValue, string libName)
        {
            // Null attribute values pass through as null. When the library display name can be
            // parsed, the namespace built from its title is prefixed with a dot separator, so a
            // value "Ext" becomes that namespace + ".Ext". Otherwise the value is returned
            // unchanged.
            System.Diagnostics.Debug.Assert(libName != null, "libName != null");

            if (attrValue == null)
            {
                return null;
            }

            string title, version, company;
            if (((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(libName, out title, out version, out company))
            {
                return Profiles.LibraryUtils.LibraryNamespaceFromLibTitle(title) + "." + attrValue;
            }
            else
            {
                return attrValue;
            }
        }

        /// <summary>
        /// The attribute's value is used as the text id. The resulting default text and
        /// per-language table replace whatever entity the ref argument held before.
        /// </summary>
        internal void FillLocalizationByAttributes(string stAttribute, TextLocalizationHelper localizer, ISignature sign, ref LocalizedEntity<string> localizedString)
        {
            string defaultText;
            var locTable = localizer.GetAllLanguageTexts(sign.GetAttributeValue(stAttribute), out defaultText);
            localizedString = new LocalizedEntity<string>(locTable, defaultText);
        }

        /// <summary>
        /// Store provided array of element's subtypes in attribute and assign localization list.
        /// </summary>
        /// <param name="subElementInfo">Information about subelement, or NULL if no subelements are present.</param>
        private void AssignSubElementTypes(SubElementTypeInfo subElementInfo)
        {
            // No sub-elements: the types become empty, and the localization and its keys become
            // null. UpdateSubElementTypeTexts later treats the null keys as nothing to rebuild.
            if (subElementInfo == null)
            {
                _SubElementTypes = new string[0];
                _subElementsLocalization = null;
                _subElementLocalizationKeys = null;
                return;
            }

            // The keys and library path are kept so that UpdateSubElementTypeTexts can later look
            // the texts up again from a persisted table.
            _subElementLocalizationKeys = subElementInfo.DisplayTextAttributes;
            _subElementLibrary = subElementInfo.LibraryPath;

            // subelements may activate different language settings for that element.
            _SubElementTypes = new string[subElementInfo.Count];
            for (int i = 0; i < subElementInfo.Count; i++)
            {
                // The key of each pair is the plain type name; it also serves as the fallback text
                // when no localization exists.
                _SubElementTypes[i] = subElementInfo.TypeNames2Localization[i].Key;
            }

            var locTable = UniformifyLocalizableTexts(subElementInfo);
            _subElementsLocalization = new LocalizedEntity<string[]>(locTable, _SubElementTypes);
        }

        /// <summary>
        /// Make all subelements' localized texts available for all languages,
        /// uniformized over all subelements.
        /// </summary>
        /// <param name="subElementInfo">All subelements with info for singlekey.
        /// Must not be NULL!</param>
        /// <returns>Table where keys are all available languages, the entries are
        /// <code>n</code> strings, where <code>n</code> is the number of subelements
        /// in Info as passed in.</returns>
        private Dictionary<string, string[]> UniformifyLocalizableTexts(SubElementTypeInfo subElementInfo)
        {
            // Builds a language-to-array table where each array has Count slots, one per
            // sub-element. When a language first appears at sub-element i, slots 0..i-1 are filled
            // with the earlier sub-elements' default texts. A sub-element without a localization
            // writes its default into every language already known.
            Debug.Assert(subElementInfo != null, "subElementInfo != null");

            Dictionary<string, string[]> locTable = new Dictionary<string, string[]>(LocalizationLanguages.LanguageComparer);
            for (int i = 0; i < subElementInfo.Count; i++)
            {
                var thisSubElementEntry = subElementInfo.TypeNames2Localization[i];
                // A missing localization entity is treated like one with no language entries, so
                // the else branch below handles both.
                Dictionary<string, string> singleLangEntries = thisSubElementEntry.Value != null
                    ? thisSubElementEntry.Value.GetAllLanguageEntries()
                    : null;

                if (singleLangEntries != null)
                {
                    foreach (KeyValuePair<string, string> keyTextPair in singleLangEntries)
                    {
                        string[] existingEntry;
                        // Example with three sub-elements: A has "de" and "en", B has none, and C
                        // has "fr". A creates the de and en arrays. B writes its default into
                        // de[1] and en[1]. C creates fr with fr[0] and fr[1] as the defaults of A
                        // and B, then sets fr[2]. de[2] and en[2] stay null.
                        if (!locTable.TryGetValue(keyTextPair.Key, out existingEntry))
                        {
                            existingEntry = new string[subElementInfo.Count];
                            locTable.Add(keyTextPair.Key, existingEntry);
                            // fill this language's entry up with default language's texts
                            for (int j = 0; j < i; j++)
                            {
                                System.Diagnostics.Debug.Assert(existingEntry[j] == null);
                                var defaultSubElementEntry = subElementInfo.TypeNames2Localization[j];
                                // Default entry may be missing; fall back to the best available text.
                                existingEntry[j] = GetBestPossibleDefaultLocalization(defaultSubElementEntry);
                            }
                        }
                        existingEntry[i] = keyTextPair.Value;
                    }
                }
                else
                {
                    // no other language classes given for this subelement: just fill defaults in
                    // language class
                    foreach (var entry in locTable)
                    {
                        // Only languages added by earlier sub-elements get this default; a
                        // language that first appears at a later sub-element gets it through the
                        // back-fill loop above.
                        entry.Value[i] = GetBestPossibleDefaultLocalization(thisSubElementEntry);
                    }
                }
            }

            return locTable;
        }

        /// <summary>
        /// Returns the default-language text when it exists, otherwise the plain type name held in
        /// the pair's key.
        /// </summary>
        private string GetBestPossibleDefaultLocalization(KeyValuePair<string, LocalizedEntity<string>> subElementEntry)
        {
            if (subElementEntry.Value == null)
            {
                // No localization at all => use atrribute value
                return subElementEntry.Key;
            }
            else if (subElementEntry.Value.GetDefault() != null)
            {
                // Localization of default language available => use it.
                return subElementEntry.Value.GetDefault();
            }
            else
            {
                // No localization for default language => use atrribute value
                return subElementEntry.Key;
            }
        }

        /// <summary>
        /// Through Initialize the value is never 0; after a restore it is whatever the persisted
        /// info held.
        /// </summary>
        internal UInt32 GetMinOfflinePaintBufferSize()
        {
            return _iMinOfflinePaintBufferSize;
        }

        #region Access methods

        /// <version range="3.4" />
        public IVisualElementInputInformation[] AvailableInputs
        {
            get { return _inputs; }
            // Inputs may be replaced here directly; null is rejected so the loops in AssignInputs
            // and GetForPersistencyBase always have an array to walk.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("AvailableInputs");
                }

                _inputs = value;
            }
        }

        /// <version range="3.4" />
        public IRepositorySource Source
        {
            get
            {
                // Unlike the internal _Source and SourceInstalledFrom, this getter refuses to
                // return an unset source.
                if (_src == null)
                {
                    throw new System.InvalidOperationException("Access to Source is not allowed when it is not yet set.");
                }

                return _src;
            }
            set { _src = value; }
        }

        /// <version range="3.4" />
        public string[] SubElementTypes
        {
            get { return _SubElementTypes; }
            // Replacing the types does not touch the icons, the localization keys or the
            // sub-element localization, so the parallel arrays checked in Initialize can drift
            // apart.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("SubElementTypes");
                }

                _SubElementTypes = value;
            }
        }

        /// <version range="3.4" />
        public Icon[] SmallIcons
        {
            get { return _smallIcons; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("SmallIcons");
                }

                _smallIcons = value;
            }
        }

        /// <version range="3.4" />
        public string InstallationLibrary
        {
            get { return _stInstallationLibrary; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("InstallationLibrary");
                }

                _stInstallationLibrary = value;
            }
        }

        /// <version range="3.4" />
        public string Name
        {
            get { return _stName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }
                _stName = value;
            }
        }

        /// <version range="3.4" />
        public Icon[] LargeIcons
        {
            get { return _largeIcons; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("LargeIcons");
                }

                _largeIcons = value;
            }
        }

        /// <version range="3.4" />
        public string TypeName
        {
            get { return _stTypeName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("TypeName");
                }

                _stTypeName = value;
            }
        }

        public string Category
        {
            // An empty or null localized text counts as missing, and the plain category from the
            // wrapper or persisted info is returned instead.
            get
            {
                string localizedCategory;
                if (_categoryLocalization == null ||
                    String.IsNullOrEmpty(localizedCategory = _categoryLocalization.GetLocalization()))
                {
                    return _stCategory;
                }
                else
                {
                    return localizedCategory;
                }
            }
        }

        public string Description
        {
            get
            {
                string localizedDescription;
                // Only null counts as missing here, so an empty localized description is returned
                // as it is.
                if (_descriptionLocalization == null || (localizedDescription = _descriptionLocalization.GetLocalization()) == null)
                {
                    return _stDescription;
                }
                else
                {
                    return localizedDescription;
                }
            }
        }


        public ITypeNodeTree GenericElementTree
        {
            get { return _tntElement; }
        }

        public string SubElementMember
        {
            get { return _stSubElemMember; }
        }

        /// <summary>
        /// Raw access to the source without the null check, so internal code can test whether a
        /// source has been assigned.
        /// </summary>
        internal IRepositorySource _Source
        {
            get { return _src; }
            set { _src = value; }
        }

        /// <version range="3.4" />
        public VisualElementType ElementType
        {
            get { return _elemType; }
        }

        /// <version range="3.4" />
        public IVersion Version
        {
            // Always null: no version is kept for the element.
            get { return null; }
        }

        #endregion

        #region IPersistx

        /// <summary>
        /// Fills the persistent info from the current state. Category and description are written
        /// in their default-language form rather than the current language, and the category falls
        /// back to the plain value when the default is null.
        /// </summary>
        internal void GetForPersistencyBase(VisualElementPersistentInfo ret)
        {
            ret.Category = _categoryLocalization != null ? _categoryLocalization.GetDefault() : _stCategory;
            if (ret.Category == null) ret.Category = _stCategory;
            ret.LibDisplayName = InstallationLibrary;
            ret.SubTypes = SubElementTypes;
            ret.TypeName = TypeName;
            ret.Name = _stName;
            ret.Description = _descriptionLocalization != null ? _descriptionLocalization.GetDefault() : _stDescription;
            ret.TypeNodeTree = _tntElement;
            ret.SubElemMember = _stSubElemMember;
            ret.Type = _elemType;

            // Inputs are persisted by name only; the names are also kept in _stsInputNames, so a
            // later AssignInputs call on this instance filters by them.
            ArrayList arNames = new ArrayList();
            foreach (IVisualElementInputInformation var in _inputs)
            {
                arNames.Add(var.Name);
            }
            _stsInputNames = new string[arNames.Count];
            arNames.CopyTo(_stsInputNames);
            ret.Inputs = _stsInputNames;

            ret.AdditionalLibraries = _stsAddLibs;
            ret.AvailableEvents = _availableEvents;
            ret.NumberOfLmGuids = _nNumberOfLmGuids;
            ret.SortFlag = _iSortFlag;
            ret.VisualElemDelegate = _stVisualElemDelegateGuid;
            ret.Attributes = _htAttributes;
            ret.Interfaces = _htInterfaces;
            ret.Visible = _bVisible;
            ret.MinimalPaintBufferSize = _iMinOfflinePaintBufferSize;

            // Each localization is saved as its full language table, or null when absent.
            // SetForPersistencyBase uses null to leave the matching entity unset.
            ret.NameLocalization = _nameLocalization != null ? _nameLocalization.GetAllLanguageEntries() : null;
            ret.DescLocalization = _descriptionLocalization != null ? _descriptionLocalization.GetAllLanguageEntries() : null;
            ret.CategoryLocalization = _categoryLocalization != null ? _categoryLocalization.GetAllLanguageEntries() : null;
            ret.SubElementLocalization = _subElementsLocalization != null ? _subElementsLocalization.GetAllLanguageEntries() : null;

            ret.SubTypesLibrary = _subElementLibrary;
            ret.SubTypesLocalizationKeys = _subElementLocalizationKeys;
        }

        /// <summary>
        /// Restores every persisted field. Inputs come back only as names in _stsInputNames, so
        /// AssignInputs must run afterwards to rebuild _inputs, which this method leaves as it was.
        /// </summary>
        internal void SetForPersistencyBase(VisualElementPersistentInfo value)
        {
            Debug.Assert(value != null);
            _stCategory = value.Category;
            _stInstallationLibrary = value.LibDisplayName;
            _SubElementTypes = value.SubTypes;
            _stTypeName = value.TypeName;
            _stName = value.Name;
            _tntElement = value.TypeNodeTree;
            _stsInputNames = value.Inputs;
            _stDescription = value.Description;
            _elemType = value.Type;
            _stSubElemMember = value.SubElemMember;
            _stsAddLibs = value.AdditionalLibraries;
            _availableEvents = value.AvailableEvents;
            _nNumberOfLmGuids = value.NumberOfLmGuids;
            _iSortFlag = value.SortFlag;
            _stVisualElemDelegateGuid = value.VisualElemDelegate;
            _htAttributes = value.Attributes;
            _htInterfaces = value.Interfaces;
            _iMinOfflinePaintBufferSize = value.MinimalPaintBufferSize;
            _bVisible = value.Visible;

            // The restored plain texts become the default values of the rebuilt localization
            // entities, matching what GetForPersistencyBase stored as their defaults.
            _nameLocalization = value.NameLocalization != null ? new LocalizedEntity<string>(value.NameLocalization, _stName) : null;
            _descriptionLocalization = value.DescLocalization != null ? new LocalizedEntity<string>(value.DescLocalization, _stDescription) : null;
            _categoryLocalization = value.CategoryLocalization != null ? new LocalizedEntity<string>(value.CategoryLocalization, _stCategory) : null;
            _subElementsLocalization = value.SubElementLocalization != null ? new LocalizedEntity<string[]>(value.SubElementLocalization, _SubElementTypes) : null;

            _subElementLibrary = value.SubTypesLibrary;
            _subElementLocalizationKeys = value.SubTypesLocalizationKeys;
        }

        internal virtual VisualElementPersistentInfo ForPersistency
        {
            get
            {
                // Each read builds a new info object, and the getter also refreshes _stsInputNames
                // as a side effect of GetForPersistencyBase.
                VisualElementPersistentInfo ret = new VisualElementPersistentInfo();
                GetForPersistencyBase(ret);
                return ret;
            }
            set
            {
                SetForPersistencyBase(value);
            }
        }

        #endregion

        #region IVisualElementIdentification

        /// <summary>The symbol the element is identified by: this version keeps its type name for it.</summary>
        public string Symbol
        {
            get { return _stTypeName; }
        }

        /// <summary>The source the element was installed from; null while none is assigned.</summary>
        public IRepositorySource SourceInstalledFrom
        {
            get { return _src; }
        }

        public string LibraryInstalledFrom
        {
            get { return _stInstallationLibrary; }
        }

        /// <summary>This version holds no create function: the element model's creators make the elements from
        /// TypeName, so there is no instance to hand out here.</summary>
        public IVisualElement GetVisuElemInstance()
        {
            return null;
        }

        /// <summary>The element's image in the style, in the nearest size available.</summary>
        public Image GetImage(IVisualizationStyle style)
        {
            // Preferred size 0 is raised to 100 by the size selection, so this always asks for the
            // smaller icon.
            return GetImageWithPreferedImageSize(style, 0);
        }

        /// <summary>This version keeps only the number of language model guids (NumberOfLanguageModelGuids); the
        /// element makes the guids itself, so none is held for an index in range.</summary>
        public string GetLanguageModelGuid(int nIndex)
        {
            // An index outside 0.._nNumberOfLmGuids-1 throws; with a count of 0 every index
            // throws.
            if (nIndex < 0 || nIndex >= _nNumberOfLmGuids)
            {
                throw new ArgumentOutOfRangeException("nIndex");
            }
            return null;
        }

        #endregion

        #region IVisualElementIdentification4

        /// <summary>
        /// Selects from the full input list. With persisted names present, an input is kept when
        /// its name appears exactly (case-sensitive) in _stsInputNames. Otherwise inputs are kept
        /// when they match an existing _inputs name ignoring case. With neither, the result is
        /// empty. Example: names {"Click","Tap"} and all inputs {Click, Drag, Tap} give {Click,
        /// Tap}, in inputsAll order.
        /// </summary>
        internal void AssignInputs(IVisualElementInputInformation[] inputsAll)
        {
            ArrayList list = new ArrayList();
            foreach (IVisualElementInputInformation input in inputsAll)
            {
                if (_stsInputNames != null && _stsInputNames.Length > 0)
                {
                    if (Array.IndexOf(_stsInputNames, input.Name) != -1)
                    {
                        list.Add(input);
                    }
                }
                else if (_inputs != null && _inputs.Length > 0)
                {
                    foreach (IVisualElementInputInformation input_ref in _inputs)
                    {
                        if (String.Compare(input_ref.Name, input.Name, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            list.Add(input);
                        }
                    }
                }
            }

            _inputs = new IVisualElementInputInformation[list.Count];
            list.CopyTo(_inputs);
            // Clearing the names makes the next call take the case-insensitive branch, which
            // matches against the inputs just assigned.
            _stsInputNames = new string[0];
        }

        #endregion

        #region IVisualElementIdentification5

        public string[] AdditionalLibrariesToLoad
        {
            get { return _stsAddLibs; }
        }

        #endregion

        #region IVisualElementIdentification6

        public IAvailableInputEvent[] AvailableInputEvents
        {
            get
            {
                // The stored array is returned as it is, with no copy, and may be null after a
                // restore.
                IAvailableInputEvent[] events = _availableEvents;
                return events;
            }
        }

        public int NumberOfLanguageModelGuids
        {
            get { return _nNumberOfLmGuids; }
        }

        public int GetSortFlag()
        {
            return _iSortFlag;
        }

        public string GetVisualElemDelegateGuid()
        {
            return _stVisualElemDelegateGuid;
        }

        #endregion

        #region IVisualElementIdentification7

        public bool Visible { get { return _bVisible; } }

        #endregion

        #region IVisualElementIdentification8

        public IRepositoryProfile InstallationProfile
        {
            get
            {
                if (_profile == null)
                {
                    throw new System.InvalidOperationException("Access to InstallationProfile is not allowed when it is not yet set.");
                }

                return _profile;
            }
            set
            { _profile = value; }
        }

        public bool HasAttribute(string stAttribute)
        {
            // Lower-casing the query matches the lower-cased keys written by
            // FillAttributeAndInterfaceHashtables.
            return ( _htAttributes.ContainsKey(stAttribute.ToLowerInvariant()));
        }

        public string GetAttributeValue(string stAttribute)
        {
            string attrValueRet = null;
            // Returns null both for a missing attribute and for an attribute that was stored with
            // a null value.
            if (this.HasAttribute(stAttribute))
            {
                attrValueRet = (string)_htAttributes[stAttribute.ToLowerInvariant()];
            }
            return attrValueRet;
        }

        public string LocalizedName
        {
            get
            {
                string localizedName;
                // Same fallback rule as Category: a null or empty localized name yields the plain
                // name.
                if (_nameLocalization == null ||
                    String.IsNullOrEmpty(localizedName = _nameLocalization.GetLocalization()))
                {
                    return _stName;
                }
                else
                {
                    return localizedName;
                }
            }
        }
        #endregion

        #region IVisualElementIdentification9

        public bool IsInterfaceImplemented(string stInterface)
        {
            return _htInterfaces.ContainsKey(stInterface.ToLowerInvariant());
        }

        public string[] LocalizedSubElementTypes
        {
            get
            {
                // Null or empty sub-type arrays are returned directly, without consulting the
                // localization.
                if (_SubElementTypes == null || _SubElementTypes.Length == 0)
                {
                    return _SubElementTypes;
                }

                string[] localizedTypes;
                if (_subElementsLocalization == null ||
                    (localizedTypes = _subElementsLocalization.GetLocalization()) == null)
                {
                    // When no localization exists, or it yields no array for the current language,
                    // the plain type names are returned.
                    return _SubElementTypes;
                }
                else
                {
                    return localizedTypes;
                }
            }
        }

        public string DefaultCategory
        {
            get { return _stCategory; }
        }

        public Dictionary<string, string> CategoryLocalization
        {
            get
            {
                if (_categoryLocalization != null)
                {
                    return _categoryLocalization.GetAllLanguageEntries();
                }
                else
                {
                    // A new empty dictionary is returned on each call, so callers can iterate
                    // without a null check.
                    return new Dictionary<string, string>();
                }
            }
        }

        #endregion

        #region Additional stuff

        /// <summary>
        /// Calls Invalidate on each localization entity that exists; absent ones are skipped.
        /// </summary>
        internal void InvalidateLocalization()
        {
            if (_categoryLocalization != null) _categoryLocalization.Invalidate();
            if (_descriptionLocalization != null) _descriptionLocalization.Invalidate();
            if (_nameLocalization != null) _nameLocalization.Invalidate();
            if (_subElementsLocalization != null) _subElementsLocalization.Invalidate();
        }

        public string GetOnlineHelpKeyword()
        {
            // not supported by that implementation
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Call implementation of new interface IHasAssociatedOnlineHelpTopic2.
            // Display first non-null url found or return null.
            IEnumerable<string> urls = GetOnlineHelpUrls();
            // Takes the first non-null entry of GetOnlineHelpUrls, or null when that returns null
            // or has no entries.
            return urls != null ? urls.FirstOrDefault(url => url != null) : null;
        }

        /// <summary>
        /// Splits the attribute on ';' and drops empty parts, so "a;;b;" gives a and b. A missing
        /// or empty attribute gives null rather than an empty list.
        /// </summary>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            LList<string> urls = null;
            var urlsMultitexts = GetAttributeValue("ExplicitOnlineHelpUrl");
            if (!String.IsNullOrEmpty(urlsMultitexts))
            {
                urls = new LList<string>();
                foreach (string url in urlsMultitexts.Split(';'))
                {
                    if (!String.IsNullOrEmpty(url))
                    {
                        urls.Add(url);
                    }
                }
            }
            return urls;
        }

        #endregion

        /// <summary>
        /// Extracts an element's icon with a specified size depending on the
        /// style (theme). If none is found or the icon does not exist, null
        /// is returned.
        /// </summary>
        /// <param name="style">Current style/theme.</param>
        /// <param name="iPreferedImageSize">Image size.</param>
        public Image GetImageWithPreferedImageSize(IVisualizationStyle style, int iPreferedImageSize)
        {
            Image returnImage = null;

            // Only two sizes are used: any request below 100 becomes 100, and anything else
            // becomes 200. For example, 150 gives 200.
            if (iPreferedImageSize < 100)
            {
                iPreferedImageSize = 100;
            }
            else
            {
                iPreferedImageSize = 200;
            }

            string typeName = _stTypeName;
            List<string> links = null;
            try
            {
                // Any exception during loading leaves returnImage null and links null, which makes
                // the method return null below.
                returnImage = ElementImageCreator.LoadOrCreatePreviewImage(iPreferedImageSize, style, out links);
            }
            catch (Exception)
            {
                //if some exception occurs, return null
            }

            // The position of the type name in links selects which square icon is cut out of the
            // combined image; a type name that is absent, or a missing image, gives null.
            if (links != null && links.Contains(typeName) && returnImage != null)
            {
                int index = links.IndexOf(typeName);
                returnImage = ImageHelper.ReadSquareElementIconsFromImage(returnImage, iPreferedImageSize, index);
            }
            else
            {
                return null;
            }

            return returnImage;
        }

        /// <summary>
        /// Rebuilds the name, description, category and sub-element localizations from a persisted
        /// text table, then lets each available input event update its own texts.
        /// </summary>
        internal void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");

            UpdateTextsByAttribute("NameTextId", persistantTexts, ref _nameLocalization);
            UpdateTextsByAttribute("DescriptionTextId", persistantTexts, ref  _descriptionLocalization);
            UpdateTextsByAttribute("Category", persistantTexts, ref _categoryLocalization);
            UpdateSubElementTypeTexts(persistantTexts);

            foreach (var aie in _availableEvents)
            {
                aie.UpdateStoredTexts(persistantTexts);
            }
        }

        private void UpdateSubElementTypeTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");

            // Nothing is rebuilt when there are no sub-element types, or when the library path or
            // the keys are unknown, as after AssignSubElementTypes received null.
            if (_SubElementTypes.Length == 0)
            {
                return;
            }

            if (_subElementLibrary == null || _subElementLocalizationKeys == null)
            {
                return;
            }

            List<KeyValuePair<string, LocalizedEntity<string>>> singleKeysAndLang = new List<KeyValuePair<string, LocalizedEntity<string>>>();

            PersistantTextListLocalizationHelper tlHelper = new PersistantTextListLocalizationHelper(persistantTexts, _subElementLibrary);
            Debug.Assert(_SubElementTypes.Length == _subElementLocalizationKeys.Length,
                         "_SubElementTypes.Length == _subElementLocalizationKeys.Length");
            for (int i = 0; i < _SubElementTypes.Length; i++)
            {
                Dictionary<string, string> locTable;
                string defaultText;
                LocalizedEntity<string> localizableText = null;

                // A null key or a failed lookup leaves the entity null, so
                // UniformifyLocalizableTexts falls back to the plain type name for that
                // sub-element.
                if (_subElementLocalizationKeys[i] != null &&
                    tlHelper.TryGetAllLanguageTexts(_subElementLocalizationKeys[i], out locTable, out defaultText))
                {
                    localizableText = new LocalizedEntity<string>(locTable, defaultText);
                }

                singleKeysAndLang.Add(new KeyValuePair<string, LocalizedEntity<string>>(_SubElementTypes[i], localizableText));
            }

            // The pairs are wrapped the same way the wrapper's data is during initialization, so
            // the shared uniformizing step produces arrays of the same shape.
            SubElementTypeInfo info = new SubElementTypeInfo(_subElementLibrary, singleKeysAndLang, _subElementLocalizationKeys);

            var locTbl = UniformifyLocalizableTexts(info);
            _subElementsLocalization = new LocalizedEntity<string[]>(locTbl, _SubElementTypes);
        }

        private void UpdateTextsByAttribute(string attr, PersistantTextsTable persistantTexts, ref LocalizedEntity<string> localization)
        {
            // The attribute name is lower-cased because the keys in _htAttributes are stored that
            // way.
            Utilities.UpdateLocalizedTextsByAttribute(attr.ToLowerInvariant(), _htAttributes, _stInstallationLibrary, persistantTexts, ref localization);
        }
    }
}
