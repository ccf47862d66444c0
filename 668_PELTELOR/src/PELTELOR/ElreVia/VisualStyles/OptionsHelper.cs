/*
 * Stores visualization-style settings in the option storage. Repository sources are a machine-wide
 * value under SUB_KEY of the current-machine root. They are written as a binary archive,
 * Base64-encoded by the nested wrapper, and read back the same way. Per-user settings live under
 * SUB_KEY or VISU_SUB_KEY of the current-user root, and expert mode, localized names and company
 * filter go one level deeper under a per-GUID subkey. Each getter first checks HasValue with the
 * expected type and falls back to a fixed default when the value is absent or stored as another
 * type.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Text;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Utilities concerning <see cref="IOptions"/>
    /// </summary>
    public static class OptionsHelper
    {
        
        #region machine/user specific option key
        
        /// <summary>
        /// name of key where the repository sources are stored
        /// </summary>
        private const string REPOSITORY_SOURCES = "RepositorySources";

        /// <summary>
        /// name of key where the expert mode flag is stored
        /// </summary>
        private const string EXPERT_MODE = "ExpertMode";

        /// <summary>
        /// name of key where the flag for displaying localized names is stored
        /// </summary>
        private const string LOCALIZED_NAMES = "LocalizedNames";

        /// <summary>
        /// subkey of style specific options
        /// </summary>
        internal const string SUB_KEY = "{5A544FB7-B807-448a-AF2B-E87654D367AB}";

        /// <summary>
        /// Value name for the company filter string, which is stored in the per-GUID subkey
        /// returned by GetOptionKey rather than directly under a root key.
        /// </summary>
        private static readonly string COMPANY_FILTER = "CompanyFilter"; //not localized - internal name

        #endregion

        #region user specific option key - visualization

        /// <summary>
        /// subkey of style specific options
        /// </summary>
        private const string VISU_SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        /// <summary>
        /// These three value names sit directly under the current-user SUB_KEY, and
        /// IsPOULibStyleKey recognizes exactly these three.
        /// </summary>
        private const string POULIBSTYLE_USAGE = "PouLibStyleUsage";

        private const string POULIBSTYLE_USAGE_EXPLICITSTYLE = "PouLibStyleUsage_ExplicitStyle";

        private const string POULIBSTYLE_USAGE_AUTOFALLBACKSTYLE = "PouLibStyleUsage_AutoFallbackStyle";

        /// <summary>
        /// Kept under the user SUB_KEY key, not under VISU_SUB_KEY like the style-selection values
        /// below.
        /// </summary>
        private const string DISPLAY_ALL_STYLE_VERSIONS = "DisplayAllStyleVersions";

        /// <summary>
        /// name of key where the last used style is stored
        /// </summary>
        private const string LAST_USED_VISUALIZATIONSTYLE = "LastUsedStyle";

        /// <summary>
        /// style selection mode for newly created application objects of the last style
        /// </summary>
        private const string NEW_STYLESELECTION_MODE = "NewStyleSelectionMode";

        /// <summary>
        /// style selection: explicit style for newly created application objects
        /// </summary>
        private const string NEW_STYLESELECTION_EXPLICIT_STYLE = "NewStyleSelectionExplicitStyle";

        #endregion

        /// <summary>
        /// Returns null when the value is missing or is not a string; otherwise the stored Base64
        /// text is decoded and deserialized, and the cast throws if the archive holds some other
        /// type.
        /// </summary>
        internal static RepositorySourceCollection LoadRepositorySources()
        {
            if (MachineRootKey.HasValue(REPOSITORY_SOURCES, typeof(string)))
            {
                string stXml = (string) MachineRootKey[REPOSITORY_SOURCES];
                ArchiveAsStringWrapper wrapper = new ArchiveAsStringWrapper(stXml);
                return (RepositorySourceCollection)wrapper.LoadedObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Replaces any previous value; the wrapper constructor throws ArgumentNullException for
        /// null sources, so nothing is written in that case.
        /// </summary>
        internal static void StoreRepositorySources(RepositorySourceCollection sources)
        {
            ArchiveAsStringWrapper wrapper =
                new ArchiveAsStringWrapper(sources);
            MachineRootKey[REPOSITORY_SOURCES] = wrapper.SerializeString;
        }

        #region localized display of visu styles

        /// <summary>
        /// Defaults to false: an absent value or one stored with a non-bool type reads as expert
        /// mode off.
        /// </summary>
        internal static bool GetExpertMode(Guid persistencyKey)
        {
            IOptionKey key = GetOptionKey(persistencyKey);
            return key.HasValue(EXPERT_MODE, typeof(bool)) && (bool)key[EXPERT_MODE];
        }

        /// <summary>
        /// Defaults to true, unlike expert mode: with no bool stored the first operand is true and
        /// the cast is never evaluated; with a stored false the result is false.
        /// </summary>
        internal static bool GetDisplayLocalizedNames(Guid persistencyKey)
        {
            IOptionKey key = GetOptionKey(persistencyKey);
            return !key.HasValue(LOCALIZED_NAMES, typeof(bool)) || (bool)key[LOCALIZED_NAMES];
        }

        /// <summary>
        /// Returns null when no string value exists for this persistency key.
        /// </summary>
        internal static string GetCompanyFilter(Guid persistencyKey)
        {
            IOptionKey key = GetOptionKey(persistencyKey);
            if (key.HasValue(COMPANY_FILTER, typeof(string)))
            {
                return (string)(key[COMPANY_FILTER]);
            }
            else
            {
                return null;
            }
        }
        internal static void SetCompanyFilter(Guid persistencyKey, string stCompanyFilter)
        {
            IOptionKey key = GetOptionKey(persistencyKey);
            key[COMPANY_FILTER] = stCompanyFilter;
        }
        /// <summary>
        /// Each instance works in one direction only: built from an object it can only produce
        /// SerializeString, built from a string it can only produce LoadedObject; the other
        /// property throws InvalidOperationException.
        /// </summary>
        private class ArchiveAsStringWrapper
        {
            private IArchivable _objToSave;

            private string _stSerializeString;
            
            public ArchiveAsStringWrapper(IArchivable objToSave)
            {
                if (objToSave == null)
                    throw new ArgumentNullException("objToSave");
                _objToSave = objToSave;
            }
            public ArchiveAsStringWrapper(string stSerialized)
            {
                if (stSerialized == null)
                    throw new ArgumentNullException("stSerialized");
                _stSerializeString = stSerialized;
            }

            /// <summary>
            /// Every access decodes and deserializes again, so each call returns a newly loaded
            /// object; malformed Base64 makes Convert.FromBase64String throw FormatException.
            /// </summary>
            public IArchivable LoadedObject
            {
                get
                {
                    if (_stSerializeString == null)
                        throw new InvalidOperationException("no string for loading assigned");
                    byte[] aByte = Convert.FromBase64String(_stSerializeString);
                    IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                    ChunkedMemoryStream memStream = new ChunkedMemoryStream(aByte);
                    reader.Initialize(memStream);
                    return reader.Load();
                }
            }

            /// <summary>
            /// Every access writes the whole object again with UTF-8 into a fresh in-memory stream
            /// and Base64-encodes the resulting bytes, so the text can be kept as a plain string
            /// option value.
            /// </summary>
            public string SerializeString
            {
                get
                {
                    if (_objToSave == null)
                        throw new InvalidOperationException("ob object for saving assigned");
                    IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                    ChunkedMemoryStream memStream = new ChunkedMemoryStream();
                    writer.Initialize(memStream, Encoding.UTF8);
                    writer.Save(_objToSave);
                    byte[] aByte = memStream.ToArray();
                    return Convert.ToBase64String(aByte);
                }
            }
        }

        internal static void SetExpertMode(Guid persistencyKey, bool bExpertMode)
        {
            IOptionKey key = GetOptionKey(persistencyKey);
            key[EXPERT_MODE] = bExpertMode;
        }

        internal static void SetDisplayLocalizedNames(Guid persistenceKey, bool bLocalizedNames)
        {
            IOptionKey key = GetOptionKey(persistenceKey);
            key[LOCALIZED_NAMES] = bLocalizedNames;
        }

        #endregion
        #region user specific options (styles to use for objects of PLC library)

        /// <summary>
        /// Persisted as an int; the getter casts the stored int back without a range check, so any
        /// integer round-trips as an enum value, and Automatic is returned when nothing is stored.
        /// </summary>
        internal static POULibStyleUsage POULibStyleUsage
        {
            get
            {
                IOptionKey key = UserRootKey;
                if (key.HasValue(POULIBSTYLE_USAGE, typeof(int)))
                {
                    return (POULibStyleUsage) (int) key[POULIBSTYLE_USAGE];
                }
                else
                {
                    return POULibStyleUsage.Automatic;
                }
            }
            set
            {
                IOptionKey key = UserRootKey;
                key[POULIBSTYLE_USAGE] = (int) value;
            }
        }

        /// <summary>
        /// Null means no explicit style has been stored for PLC library objects.
        /// </summary>
        internal static string POULibStyleUsageExplicit 
        {
            get 
            {
                IOptionKey key = UserRootKey;
                if (key.HasValue(POULIBSTYLE_USAGE_EXPLICITSTYLE, typeof(string)))
                {
                    return (string) key[POULIBSTYLE_USAGE_EXPLICITSTYLE];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                IOptionKey key = UserRootKey;
                key[POULIBSTYLE_USAGE_EXPLICITSTYLE] = value;
            }
        }

        /// <summary>
        /// Null when no fallback style name is stored under the user SUB_KEY key.
        /// </summary>
        internal static string POULibStyleUsageAutoFallback
        {
            get
            {
                IOptionKey key = UserRootKey;
                if (key.HasValue(POULIBSTYLE_USAGE_AUTOFALLBACKSTYLE, typeof(string)))
                {
                    return (string)key[POULIBSTYLE_USAGE_AUTOFALLBACKSTYLE];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                IOptionKey key = UserRootKey;
                key[POULIBSTYLE_USAGE_AUTOFALLBACKSTYLE] = value;
            }
        }

        /// <summary>
        /// the last visualization style potentially already used in any project
        /// </summary>
        public static string LastUsedVisualizationStyle
        {
            // Only a getter exists here; the value is read from the VISU_SUB_KEY subkey and is
            // null when absent.
            get
            {
                IOptionKey key = UserRootKeyVisu;
                if (key.HasValue(LAST_USED_VISUALIZATIONSTYLE, typeof(string)))
                {
                    return (string) key[LAST_USED_VISUALIZATIONSTYLE];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Stored as an int under VISU_SUB_KEY; falls back to UseLastStyle when no int value is
        /// present.
        /// </summary>
        internal static NewStyleSelectionMode NewStyleSelectionMode
        {
            get
            {
                IOptionKey key = UserRootKeyVisu;
                if (key.HasValue(NEW_STYLESELECTION_MODE, typeof(int)))
                {
                    return (NewStyleSelectionMode) (int) key[NEW_STYLESELECTION_MODE];
                }
                else
                {
                    return NewStyleSelectionMode.UseLastStyle;
                }
            }
            set
            {
                IOptionKey key = UserRootKeyVisu;
                key[NEW_STYLESELECTION_MODE] = (int) value;
            }
        }

        /// <summary>
        /// Public, unlike most members here; null when no explicit style for new objects has been
        /// stored.
        /// </summary>
        public static string NewStyleSelectionExplicitStyle
        {
            get
            {
                IOptionKey key = UserRootKeyVisu;
                if (key.HasValue(NEW_STYLESELECTION_EXPLICIT_STYLE, typeof(string)))
                {
                    return (string) key[NEW_STYLESELECTION_EXPLICIT_STYLE];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                IOptionKey key = UserRootKeyVisu;
                key[NEW_STYLESELECTION_EXPLICIT_STYLE] = value;
            }
        }

        /// <summary>
        /// Same pattern as expert mode: false unless a bool true is actually stored.
        /// </summary>
        internal static bool DisplayAllStyleVersions
        {
            get
            {
                IOptionKey key = UserRootKey;
                return key.HasValue(DISPLAY_ALL_STYLE_VERSIONS, typeof (bool))
                       && (bool) key[DISPLAY_ALL_STYLE_VERSIONS];
            }
            set
            {
                IOptionKey key = UserRootKey;
                key[DISPLAY_ALL_STYLE_VERSIONS] = value;
            }
        }

        /// <summary>
        /// Null-safe test that uses case-sensitive string equality on the key name against the
        /// three PLC-library value names only.
        /// </summary>
        internal static bool IsPOULibStyleKey(IOptionKey key)
        {
            if (key == null)
            {
                return false;
            }
            return key.Name == POULIBSTYLE_USAGE || key.Name == POULIBSTYLE_USAGE_EXPLICITSTYLE 
                || key.Name == POULIBSTYLE_USAGE_AUTOFALLBACKSTYLE;
        }

        #endregion

        /// <summary>
        /// Resolved anew on each access rather than cached, so every read or write goes through the
        /// option storage.
        /// </summary>
        private static IOptionKey MachineRootKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY);
            }
        }

        private static IOptionKey UserRootKey
        {
            get
            {
                IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
                return key;
            }
        }

        /// <summary>
        /// Separate subkey of the current-user root holding the last-used and new-object style
        /// selection values.
        /// </summary>
        private static IOptionKey UserRootKeyVisu
        {
            get
            {
                IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(VISU_SUB_KEY);
                return key;
            }
        }

        /// <summary>
        /// return the option key
        /// </summary>
        /// <param name="persistencyKey">Persistency key</param>
        /// <returns>Option key</returns>
        private static IOptionKey GetOptionKey(Guid persistencyKey) 
        {
            // UserRootKey already points at SUB_KEY, so the resulting path is user root, SUB_KEY,
            // SUB_KEY again, then the GUID; format "B" renders the GUID in braces, matching the
            // style of the SUB_KEY names.
            return UserRootKey.CreateSubKey(SUB_KEY).CreateSubKey(persistencyKey.ToString("B"));
        }

    }
}
