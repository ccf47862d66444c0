/*
 * Stores and reads visualization settings in the environment's option storage, under one fixed
 * subkey of the user, project and project-user roots. Profiles, extension lists, repository
 * sources and HTML5 control references become base64 strings through the nested wrapper, which
 * runs a binary archive writer or reader over a memory stream. The active profile and the
 * extensions are written to the project key, and then the whole project option root is saved into
 * the workspace object's OptionData. Those two setters therefore need a workspace meta object that
 * holds a workspace object. Most readers return null or an empty result when a value is missing or
 * fails to load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// Helper class for access to the visualization option container.
    /// </summary>
    internal class OptionsHelper
    {
        /// <summary>
        /// Value names under the subkey. The extensions name is used only as a prefix, giving
        /// entries such as ActiveVisuExtensionsLength, ActiveVisuExtensions_0 and
        /// ActiveVisuExtensions_1.
        /// </summary>
        private const string ACTIVE_PROFILE_KEY = "ActiveVisuProfile";
        private const string ACTIVE_EXTENSIONS_KEY = "ActiveVisuExtensions";
        private const string LIBRARIES_TO_ADD_KEY = "LibrariesToAdd";
        private const string DONTASKFORPROFILEASSIGNMENT = "DontAskForProfileAssignInExistingProject";
        private const string HTML5_CONTROL_PATH = "Html5ControlPath";
        private const string REPOSITORY_SOURCES_KEY = "RepositorySources";
        private const string HTML5_CONTROL_REFERENCES_KEY = "Html5ControlReferences";
        /// <summary>
        /// Subkey that all three key getters below create under their roots, so every value handled
        /// here lives under this one name in each root.
        /// </summary>
        internal const string SUB_KEY = "{40450F57-0AA3-4216-96F3-5444ECB29763}";

        #region properties

        /// <summary>
        /// Deserializes afresh on every read from the project key; null when no string is stored or
        /// loading fails.
        /// </summary>
        public static IVisualizationProfile ActiveProfile
        {
            get { return LoadProfileFromOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY); }
        }

        /// <summary>
        /// The stored base64 string as it is, with no deserialization; null when absent.
        /// </summary>
        public static string ActiveProfileRawValue
        {
            get { return LoadProfileRawValueFromOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY); }
        }

        /// <summary>
        /// Null when no Length entry exists or when reading or loading any part throws.
        /// </summary>
        public static IVisualizationProfile[] ActiveExtensions
        {
            get { return LoadExtensionsFromOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY); }
        }

        /// <summary>
        /// All stored part strings joined in index order.
        /// </summary>
        public static string ActiveExtensionsRawValue
        {
            get { return LoadExtensionsRawValueFromOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY); }
        }

        #endregion

        #region methods for active profile

        /// <summary>
        /// no given moWorkspace throws an exception.
        /// </summary>
        public static void SetActiveProfile(IVisualizationProfile profile, IMetaObject moWorkspace)
        {
            // Both checks run before anything is written, so a bad workspace argument leaves the
            // options untouched.
            if (moWorkspace == null)
                throw new System.ArgumentNullException("moWorkspace");

            if (!(moWorkspace.Object is WorkspaceObject.IWorkspaceObject))
                throw new System.ArgumentException("moWorkspace");
            
            WorkspaceObject.IWorkspaceObject wsObj = (WorkspaceObject.IWorkspaceObject)moWorkspace.Object;
            
            // A null profile casts to a null IArchivable, and the wrapper constructor then throws
            // ArgumentNullException.
            SaveProfileToOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY, profile);
            
            // Saves the entire project option root, not just this subkey, and stores the bytes on
            // the workspace object. The profile must be written first, or this snapshot would not
            // contain it.
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
            wsObj.OptionData = stream.ToArray();
        }

        /// <summary>
        /// Looks up the primary project's workspace meta object for reading and asks the object
        /// manager whether it is held for modification.
        /// </summary>
        public static bool IsGetOptionsObjectToModify()
        {
            //get instance of work space meta object
            IMetaObject moWorkspace = APEnvironment.ObjectMgr.GetObjectToRead(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, Guids.WorkspaceObject);
            return APEnvironment.ObjectMgr.IsObjectToModify(moWorkspace);
        }

        /// <summary>
        /// no given moWorkspace throws an exception.
        /// </summary>
        public static void SetActiveExtensions(IVisualizationProfile[] extensions, IMetaObject moWorkspace)
        {
            if (moWorkspace == null)
                throw new System.ArgumentNullException("moWorkspace");

            if (!(moWorkspace.Object is WorkspaceObject.IWorkspaceObject))
                throw new System.ArgumentException("moWorkspace");
            
            WorkspaceObject.IWorkspaceObject wsObj = (WorkspaceObject.IWorkspaceObject)moWorkspace.Object;

            // Each extension is stored under its array index, so the order read back matches the
            // order given here.
            SaveExtensionsToOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY, extensions);
            
            // Same snapshot step as SetActiveProfile, taken after the extension entries are
            // written.
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
            wsObj.OptionData = stream.ToArray();
        }

        #endregion

        #region methods for “do not ask again on existing projects“

        public static bool DontAskForProfileAssignInExistingProject
        {
            get
            {
                // Project-user root, so the flag is kept per user within a project.
                IOptionKey key = GetProjectUserOptionKey();
                if (key == null)
                    return false;

                // A value stored with another type counts as not set and gives false rather than a
                // cast error.
                if (!key.HasValue(DONTASKFORPROFILEASSIGNMENT, typeof(bool)))
                    return false;

                return (bool)key[DONTASKFORPROFILEASSIGNMENT];
            }
            // The setter writes straight through the key without the getter's null check.
            set { GetProjectUserOptionKey()[DONTASKFORPROFILEASSIGNMENT] = value; }
        }

        #endregion

        /// <summary>
        /// Null when the key is null or holds no string under the given name; shared by profiles,
        /// repository sources and control references.
        /// </summary>
        private static string LoadProfileRawValueFromOptions(IOptionKey key, string stValue)
        {
            //Check if the key exists and there is a value for our profile
            if (key != null && key.HasValue(stValue, typeof(string)))
                return (string)key[stValue];
            return null;
        }

        private static IVisualizationProfile LoadProfileFromOptions(IOptionKey key, string stValue)
        {
            string serializedString = LoadProfileRawValueFromOptions(key, stValue);
            if (serializedString != null)
            {
                try
                {
                    // The "as" cast gives null when the loaded object is not a profile. Exceptions
                    // from decoding or loading also end in null, through the empty catch.
                    return new ArchiveAsStringWrapper(serializedString).LoadedObject as IVisualizationProfile;
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Each instance is built for one direction. LoadedObject needs the string constructor and
        /// SerializeString needs the object constructor; the other combination throws
        /// InvalidOperationException.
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

            public IArchivable LoadedObject
            {
                get
                {
                    if (_stSerializeString == null)
                        throw new InvalidOperationException("no string for loading assigned");
                    // FromBase64String throws FormatException on text that is not base64. Every
                    // caller in this class wraps this property in a catch.
                    byte[] arPersist = Convert.FromBase64String(_stSerializeString);
                    IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
                    ChunkedMemoryStream ms = new ChunkedMemoryStream(arPersist);
                    ar.Initialize(ms);
                    return ar.Load();
                }
            }

            public string SerializeString
            {
                get
                {
                    if (_objToSave == null)
                        throw new InvalidOperationException("ob object for saving assigned");
                    IArchiveWriter ar = APEnvironment.CreateBinaryArchiveWriter();
                    ChunkedMemoryStream ms = new ChunkedMemoryStream();
                    // The writer is given UTF8 encoding, while the reader is initialized with the
                    // stream alone.
                    ar.Initialize(ms, Encoding.UTF8);
                    ar.Save(_objToSave);
                    // Base64 lets the binary archive be stored as a plain string option value.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        #region methods to save and restore visualization

        /// <summary>
        /// Joins the parts with no separator. For example, Length 2 with parts "AB" and "CD" gives
        /// "ABCD". An exception while reading any part yields null rather than a partial string.
        /// </summary>
        private static string LoadExtensionsRawValueFromOptions(IOptionKey key, string stValue)
        {
            if (key != null && key.HasValue(stValue + "Length", typeof(int)))
            {
                try
                {
                    StringBuilder sbAll = new StringBuilder();
                    int iCount = (int)key[stValue + "Length"];
                    for (int i = 0; i < iCount; ++i)
                    {
                        string stSerializedExtension = (string)key[stValue + "_" + i.ToString()];
                        sbAll.Append(stSerializedExtension);
                    }
                    return sbAll.ToString();
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// A stored Length of 0 yields an empty array, not null. A part that loads as something
        /// other than a profile is added as a null element.
        /// </summary>
        private static IVisualizationProfile[] LoadExtensionsFromOptions(IOptionKey key, string stValue)
        {
            if (key != null && key.HasValue(stValue + "Length", typeof(int)))
            {
                try
                {
                    List<IVisualizationProfile> lstExtensions = new List<IVisualizationProfile>();
                    int iCount = (int)key[stValue + "Length"];
                    for (int i = 0; i < iCount; ++i)
                    {
                        string stSerializedExtension = (string)key[stValue + "_" + i.ToString()];
                        lstExtensions.Add(new ArchiveAsStringWrapper(stSerializedExtension).LoadedObject as IVisualizationProfile);
                    }
                    return lstExtensions.ToArray();
                }
                catch{}
            }
            return null;
        }

        private static void SaveProfileToOptions(IOptionKey key, string stValue, IVisualizationProfile profile)
        {
            Debug.Assert(key != null);
            Debug.Assert(stValue != null);
            key[stValue] = new ArchiveAsStringWrapper((IArchivable)profile).SerializeString;
        }

        private static void SaveExtensionsToOptions(IOptionKey key, string stValue, IVisualizationProfile[] extensions)
        {
            Debug.Assert(key != null);
            Debug.Assert(stValue != null);

            // Length is overwritten, but entries beyond the new count remain. Saving one extension
            // after three leaves _1 and _2 behind, which readers ignore because they stop at
            // Length.
            key[stValue + "Length"] = extensions.Length;
            
            for (int i = 0; i < extensions.Length; ++i)
            {
                IVisualizationProfile p = extensions[i];
                // A null element in the array reaches the wrapper as null, and its constructor
                // throws ArgumentNullException.
                key[stValue + "_" + i.ToString()] = new ArchiveAsStringWrapper((IArchivable)p).SerializeString;
            }
        }
        #endregion

        #region repository sources

        /// <summary>
        /// The user's repository sources, as StoreRepositorySources kept them; null when none are stored or the stored
        /// value cannot be read.
        /// </summary>
        public static RepositorySourceCollection LoadRepositorySources()
        {
            // Read from the user root through the same string helper used for profiles, then
            // loaded like a profile.
            string serializedString = LoadProfileRawValueFromOptions(GetUserOptionKey(), REPOSITORY_SOURCES_KEY);
            if (serializedString != null)
            {
                try
                {
                    return new ArchiveAsStringWrapper(serializedString).LoadedObject as RepositorySourceCollection;
                }
                catch
                {
                }
            }
            return null;
        }

        public static void StoreRepositorySources(RepositorySourceCollection sources)
        {
            Debug.Assert(sources != null);
            // Written to the user root, unlike profiles, and without any workspace OptionData
            // snapshot.
            GetUserOptionKey()[REPOSITORY_SOURCES_KEY] = new ArchiveAsStringWrapper(sources).SerializeString;
        }

        /// <summary>
        /// The HTML5 controls the primary project references, kept in its options as an archived string; an empty
        /// list where none are stored or the stored value cannot be read.
        /// </summary>
        public static IHtml5ControlReferences Html5ControlReferences
        {
            get
            {
                string serializedString = LoadProfileRawValueFromOptions(GetProjectOptionKey(), HTML5_CONTROL_REFERENCES_KEY);
                if (serializedString != null)
                {
                    try
                    {
                        // A loaded object of another type gives null here and falls through to the
                        // new empty collection.
                        IHtml5ControlReferences references = new ArchiveAsStringWrapper(serializedString).LoadedObject as IHtml5ControlReferences;
                        if (references != null)
                            return references;
                    }
                    catch
                    {
                    }
                }
                // Missing, unreadable or wrongly typed data all end here, so the getter never
                // returns null.
                return new Html5ControlReferences();
            }
            set
            {
                // Only the project key changes. Unlike SetActiveProfile, nothing is copied into
                // the workspace object's OptionData.
                GetProjectOptionKey()[HTML5_CONTROL_REFERENCES_KEY] = new ArchiveAsStringWrapper((IArchivable)value).SerializeString;
            }
        }

        #endregion

        public static string Html5ControlFolder
        {
            get
            {
                IOptionKey key = GetUserOptionKey();
                // Unlike the project-user getter, this does not check the key for null before use.
                if (key.HasValue(HTML5_CONTROL_PATH, typeof(string)))
                    return (string) key[HTML5_CONTROL_PATH];
                // Empty string, not null, when no folder has been stored.
                return string.Empty;
            }
            set { GetUserOptionKey()[HTML5_CONTROL_PATH] = value; }
        }

        private static IOptionKey GetUserOptionKey()
        {
            // No key is cached: each call fetches the root again and asks it for the subkey.
            IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
            IOptionKey result = root.CreateSubKey(SUB_KEY);
            return result;
        }

        internal static IOptionKey GetProjectOptionKey()
        {
            IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project);
            IOptionKey result = root.CreateSubKey(SUB_KEY);
            return result;
        }

        private static IOptionKey GetProjectUserOptionKey()
        {
            IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser);
            IOptionKey result = root.CreateSubKey(SUB_KEY);
            return result;
        }
    }
}
