/*
 * Shared helpers for the visualization code: mapping visualization names to generated type names,
 * walking object parents up to the owning application, and keeping symbol libraries in the
 * project's root library manager in step with the options' selection. The symbol-library path
 * starts at MergeSymbolLibrarysInLibraryManager. When reading, it takes the stored selection from
 * VisualOptionsWatcher and sets each info's Selected flag. When storing, it loads or unloads
 * libraries to match each flag and then writes the selection back. Both directions key the stored
 * selection by the "Title (Company)" text. LibraryCollector supplies the candidate symbol
 * libraries, and three command-line switches are read lazily and cached in static nullable fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    internal abstract class Common
    {
        /// <summary>
        /// Suffix appended by GetVisuTypename and removed by GetVisuName, e.g. "Main" becomes
        /// "Main__vis".
        /// </summary>
        public const string VISU_FB_EXTENSION = "__vis";
        /// <summary>
        /// Suffix appended by GetVisuLoginTypename, e.g. "Main" becomes "Main__loginvis";
        /// GetVisuName does not remove it.
        /// </summary>
        public const string VISU_LOGIN_FB_EXTENSION = "__loginvis";

        public static string DIALOG_DUT_EXTENSION = "_VISU_STRUCT";

        public static string GVL_DATASERVERINTERN = "__GVL_DataServer";
        public static string GVL_DATASOURCESINTERN = "__GVL_Datasources";

        public static string ImageWithDefaultValue = "ImageWithDefaultValue";

        /// <summary>
        /// Caches for the switch properties below: null means the command line has not been asked
        /// yet. After the first read the value stays fixed for the rest of the process.
        /// </summary>
        private static bool? s_generateVisuMeasurementCode;
        private static bool? s_generateVisuElementMeasurementCode;
        private static bool? s_disableStaticElementZOrderOptimization;

        /// <summary>
        /// Holds text values that can appear in a library's project information; LibraryCollector
        /// looks for VisuSymbolLibrary among those values to pick symbol libraries.
        /// </summary>
        public abstract class VisuLibProperties
        {
            public const string ProvidesElements = "VisuElements";
            public const string ProvidesVisuStructures = "VisuStructural";
            public const string VisuSymbolLibrary = "VisuSymbolLibrary";
        }

        public const string DIALOG_KEYPAD_DEFAULT = "VisuDialogs.Keypad2";
        public const string DIALOG_NUMPAD_DEFAULT = "VisuDialogs.NumPad2";
        public const string DIALOG_INPUTLIMITS_DEFAULT = "VisuDialogs.TextinputWithLimits";
        //Login/Change Dialog (new version with user name and role)
        public const string DIALOG_VUM_LOGIN_NEW = "VisuUserManagement.VUM_Login2";
        public const string DIALOG_VUM_CHANGE_PASSWORD_NEW = "VisuUserManagement.VUM_ChangePassword2";
        public const string DIALOG_VUM_CHANGE_CONFIG_NEW = "VisuUserManagement.VUM_UserManagementWide2";

        /// <summary>
        /// Builds the generated type name of a visualization; null is rejected here rather than
        /// silently concatenated.
        /// </summary>
        public static string GetVisuTypename(string stVisuName)
        {
            if (stVisuName == null)
            {
                throw new ArgumentNullException(nameof(stVisuName));
            }
            return stVisuName + VISU_FB_EXTENSION;
        }

        public static string GetVisuLoginTypename(string stVisuName)
        {
            if (stVisuName == null)
            {
                throw new ArgumentNullException(nameof(stVisuName));
            }
            return stVisuName + VISU_LOGIN_FB_EXTENSION;
        }

        /// <summary>
        /// Reverses GetVisuTypename. Input without the suffix comes back unchanged, so "Main__vis"
        /// gives "Main" and "Main" stays "Main".
        /// </summary>
        public static string GetVisuName(string stTypeName)
        {
            if (stTypeName == null)
            {
                throw new ArgumentNullException(nameof(stTypeName));
            }
            if (stTypeName.EndsWith(VISU_FB_EXTENSION))
            {
                stTypeName = stTypeName.Replace(VISU_FB_EXTENSION, "");
            }
            return stTypeName;
        }

        /// <summary>
        /// Unlike the methods above there is no null check; string concatenation treats null as
        /// empty, so null yields "__inp__vis".
        /// </summary>
        public static string GetVisuInputFbName(string stVisuName)
        {
            return stVisuName + "__inp__vis";
        }


        /// <summary>
        /// Climbs parent links from the given stub until it reaches an application object and
        /// returns that object's guid. A stub that is itself an application returns its own guid.
        /// Guid.Empty means no application was found above it.
        /// </summary>
        public static Guid GetApplicationGuid(IMetaObjectStub mosAppChild)
        {
            if (mosAppChild == null)
            {
                throw new ArgumentNullException(nameof(mosAppChild));
            }
            IMetaObjectStub curObj = mosAppChild;
            // The loop stops either on an application stub or when curObj becomes null, which also
            // happens if the lookup for a parent returns null.
            while ((curObj != null)
                && (false == typeof(IApplicationObject).IsAssignableFrom(curObj.ObjectType)))
            {
                // A root object has an empty parent guid, so reaching it ends the walk without a
                // match.
                if (curObj.ParentObjectGuid != Guid.Empty)
                {
#pragma warning disable CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                    curObj = APEnvironment.ObjectMgr.GetMetaObjectStub(curObj.ProjectHandle, curObj.ParentObjectGuid);
#pragma warning restore CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                }
                else
                {
                    curObj = null;
                }
            }
            if (curObj == null)
            {
                return Guid.Empty;
            }
            return curObj.ObjectGuid;
        }

        /// <summary>
        /// True only when every open project reports its load as finished; with no projects open it
        /// is true. It stops at the first project that is still loading.
        /// </summary>
        public static bool ProjectLoadFinished
        {
            get
            {
                // One counter is passed by reference to every project's check; its value is not
                // read afterwards.
                int iFinishedModules = 0;
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
#pragma warning disable CS0618 // IObjectManager.IsLoadProjectFinished is obsolete: no replacements planned
                    if (false == APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, ref iFinishedModules))
#pragma warning restore CS0618 // IObjectManager.IsLoadProjectFinished is obsolete: no replacements planned
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Synchronizes the symbol-library selection for the primary project only. With bStore
        /// true, each info's Selected flag is applied to the library manager and saved to the
        /// options. With bStore false, each flag is recomputed from the saved options and the
        /// library manager. A missing primary project, a null sequence or an empty one leaves
        /// everything untouched.
        /// </summary>
        public static void MergeSymbolLibrarysInLibraryManager(IEnumerable<ISymbolLibraryInfo> visuSymbolLibraryInfos, bool bStore)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
            {
                return;
            }

            if (visuSymbolLibraryInfos == null)
            {
                return;
            }

            // The sequence is materialized here just to test for emptiness and is enumerated again
            // below.
            if (visuSymbolLibraryInfos.ToLList().Count == 0)
            {
                return;
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (bStore == true)
            {
                MergeSymbolLibraryStoreConfiguration(visuSymbolLibraryInfos, projectHandle);
            }
            else
            {
                // Saved selection, keyed by the "Title (Company)" text that LibToSymbolInfo
                // builds, with a bool per key; null or a missing key counts as not selected.
                Hashtable config = VisualOptionsWatcher.Singleton.GetSymbolLibraryConfiguration();

                string stDisplayName = string.Empty;
                foreach (ISymbolLibraryInfo symbolLibraryInfo in visuSymbolLibraryInfos)
                {
                    bool bSelectedInOptions = false;
                    string stActLib = LibToSymbolInfo(symbolLibraryInfo.SymbolLibrary);
                    if ((config != null) && config.ContainsKey(stActLib))
                    {
                        // The cast assumes each stored value is a boxed bool, as written by the
                        // options side.
                        bSelectedInOptions = (bool)config[stActLib];
                    }
                    IPlaceholderLibManItem plmi;
                    // A library counts as selected only if it is both present in the root library
                    // manager and marked in the options. For example, a library ticked in options
                    // but absent from the manager ends up with Selected false.
                    symbolLibraryInfo.Selected = FindLibraryInLibMan(symbolLibraryInfo.SymbolLibrary, projectHandle, out stDisplayName, out plmi) && bSelectedInOptions;
                }
            }
        }

        /// <summary>
        /// Builds the key used in the options table, e.g. Title "Pumps" and Company "Demo" give
        /// "Pumps (Demo)".
        /// </summary>
        private static string LibToSymbolInfo(IManagedLibrary lib)
        {
            return string.Format("{0} ({1})", lib.Title, lib.Company);
        }

        /// <summary>
        /// Applies each info's Selected flag to the root library manager, then replaces the stored
        /// selection with one line per info. Unselected libraries that are present get unloaded.
        /// Selected libraries that are absent get loaded, as a placeholder if possible.
        /// </summary>
        private static void MergeSymbolLibraryStoreConfiguration(IEnumerable<ISymbolLibraryInfo> /*!nna*/ visuSymbolLibraryInfos, int iProjectHandle)
        {
            string stConfiguration = string.Empty;

            string stDisplayName = string.Empty;
            IPlaceholderLibManItem plmi = null;
            foreach (ISymbolLibraryInfo symbolLibraryInfo in visuSymbolLibraryInfos)
            {
                stDisplayName = string.Empty;
                // Each line has the form "Title (Company);True" or ";False", since bool formats as
                // True/False. Two libraries give e.g. "A (X);True\nB (Y);False\n".
                stConfiguration += string.Format("{0} ({1});{2}\n", symbolLibraryInfo.SymbolLibrary.Title, symbolLibraryInfo.SymbolLibrary.Company, symbolLibraryInfo.Selected);
                // For a selected library the first condition fails without a lookup, so
                // FindLibraryInLibMan runs only once per info in either branch.
                if (!symbolLibraryInfo.Selected && FindLibraryInLibMan(symbolLibraryInfo.SymbolLibrary, iProjectHandle, out stDisplayName, out plmi))
                {
                    MergeSymbolLibraryUnloadLibrary(iProjectHandle, plmi, stDisplayName);
                }
                else if (symbolLibraryInfo.Selected && !FindLibraryInLibMan(symbolLibraryInfo.SymbolLibrary, iProjectHandle, out stDisplayName, out plmi))
                {
                    // An empty display name means the library has no placeholder or the
                    // placeholder load returned nothing, so the library is loaded directly by its
                    // display name instead.
                    if (string.IsNullOrEmpty(MergeSymbolLibraryStoreConfigurationLoadLibraryAsPlaceholder(iProjectHandle, symbolLibraryInfo)))
                    {
                        APEnvironment.LibraryLoader.LoadLibrary(symbolLibraryInfo.SymbolLibrary.DisplayName, iProjectHandle, Guid.Empty, false);
                    }
                }
            }
            // The whole stored configuration is overwritten, so infos not in this sequence drop
            // out of the saved selection.
            VisualOptionsWatcher.Singleton.SymbolLibraryConfiguration = stConfiguration;
        }

        /// <summary>
        /// Lazily yields every library manager object that has a parent, i.e. the ones placed under
        /// another object, as opposed to the root manager found by
        /// FindLibraryInLibManFindPoolLibMan. Each match is fetched for reading only when the
        /// caller advances the enumeration.
        /// </summary>
        private static IEnumerable<ILibManObject> FindApplicationLibMan(int iProjectHandle)
        {
#pragma warning disable CS0618 // IObjectManager.GetAllObjects is obsolete: IObjectManager3.GetAllObjects2(...) should be used
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
            {
#pragma warning restore CS0618 // IObjectManager.GetAllObjects is obsolete: IObjectManager3.GetAllObjects2(...) should be used
#pragma warning disable CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
#pragma warning restore CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                // A non-empty parent guid separates nested managers from the root one, which has
                // Guid.Empty as parent.
                if (stub.ParentObjectGuid != Guid.Empty && typeof(ILibManObject6).IsAssignableFrom(stub.ObjectType))
                {
                    yield return (ILibManObject6)APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid).Object;
                }
            }
        }

        /// <summary>
        /// Same upward walk as the public overload but by guid: it starts at objectGuid itself and
        /// follows ParentObjectGuid until an application type is found. Reaching an empty parent
        /// returns Guid.Empty.
        /// </summary>
        private static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            Guid applicationGuid = Guid.Empty;
            Guid guid2 = objectGuid;
            while (guid2 != Guid.Empty)
            {
#pragma warning disable CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid2);
#pragma warning restore CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                // Debug.Assert only fires in debug builds; in release a null stub is not caught
                // here.
                Debug.Assert(stub != null);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    applicationGuid = guid2;
                    break;
                }
                guid2 = stub.ParentObjectGuid;
            }
            return applicationGuid;
        }

        /// <summary>
        /// Reads the "Placeholder" entry from the library's project information. A null ProjectInfo
        /// or a value that is not a string yields false and a null placeholder.
        /// </summary>
        private static bool SymbolLibraryGetPlaceholder(PELTELOR.ElreVia.LibManObject.IManagedLibrary lib, out string stPlaceholder)
        {
            object value = lib.ProjectInfo?.GetValue("Placeholder");
            stPlaceholder = value as string;
            return stPlaceholder != null;
        }

        /// <summary>
        /// Loads a library through its placeholder name and returns the resulting display name. It
        /// returns an empty string when the library defines no placeholder, which the caller treats
        /// as the signal to load it directly.
        /// </summary>
        private static string MergeSymbolLibraryStoreConfigurationLoadLibraryAsPlaceholder(int iProjectHandle, ISymbolLibraryInfo symbolLibraryInfo)
        {
            string stDisplayName = string.Empty;
            //Load PlaceHolder
            if (SymbolLibraryGetPlaceholder(symbolLibraryInfo.SymbolLibrary, out string stPlaceholder))
            {
                stDisplayName = ((ILibraryLoader6)APEnvironment.LibraryLoader).LoadPlaceholderLibrary(stPlaceholder, symbolLibraryInfo.SymbolLibrary.DisplayName, iProjectHandle, Guid.Empty, Guid.Empty, false);
                // Proposing resolutions is optional: only a loader that also implements
                // ILibraryLoader15 gets asked, and the placeholder is loaded either way.
                if (APEnvironment.LibraryLoader is ILibraryLoader15 libloader15)
                {
                    // Every nested library manager gets the proposal for the application it sits
                    // under, so each application can bind the new placeholder.
                    foreach (ILibManObject lmo in Common.FindApplicationLibMan(iProjectHandle))
                    {
                        // Managers with no application above them produce Guid.Empty and are
                        // skipped.
                        Guid applicationGuid = Common.GetApplicationGuid(iProjectHandle, lmo.MetaObject.ObjectGuid);
                        if (applicationGuid != Guid.Empty)
                        {
                            libloader15.ProposeUnboundPlaceholderResolution(iProjectHandle, applicationGuid, stPlaceholder, stDisplayName);
                        }
                    }
                }
            }
            return stDisplayName;
        }

        /// <summary>
        /// A non-null plmi means FindLibraryInLibMan matched a placeholder entry, so it is removed
        /// by placeholder name; otherwise the plain entry is removed by display name.
        /// </summary>
        private static void MergeSymbolLibraryUnloadLibrary(int iProjectHandle, IPlaceholderLibManItem plmi, string stDisplayName)
        {
            if (plmi != null)
            {
                ((ILibraryLoader6)APEnvironment.LibraryLoader).UnloadSystemPlaceholderLibrary(plmi.PlaceholderName, iProjectHandle, Guid.Empty, Guid.Empty);
            }
            else
            {
                APEnvironment.LibraryLoader.UnloadSystemLibrary(stDisplayName, iProjectHandle, Guid.Empty);
            }
        }

        /// <summary>
        /// For a newly added library manager, proposes placeholder resolutions within its
        /// application for every symbol library that is selected in the options and defines a
        /// placeholder. It does nothing if there are no symbol libraries or stored selection, if
        /// the loader lacks ILibraryLoader15, or if the manager has no application above it.
        /// </summary>
        internal static void SymbolLibs_ProposeUnboundPlaceholdersForNewLibMan(ILibManObject lmo)
        {
            IManagedLibrary[] symbolLibs = LibraryCollector.CollectVisualSymbolLibraries();
            Hashtable config = VisualOptionsWatcher.Singleton.GetSymbolLibraryConfiguration();
            // An empty selection table exits early because no library could be selected anyway.
            if ((symbolLibs == null) || (symbolLibs.Length == 0) || (config == null) || config.Count == 0)
            {
                return;
            }
            ILibraryLoader15 libLoader = APEnvironment.LibraryLoader as ILibraryLoader15;
            if (libLoader == null)
            {
                return;
            }

            int projectHandle = lmo.MetaObject.ProjectHandle;
            Guid applicationGuid = GetApplicationGuid(projectHandle, lmo.MetaObject.ObjectGuid);
            if (applicationGuid == Guid.Empty)
            {
                return;
            }
            foreach (IManagedLibrary symbolLib in symbolLibs)
            {
                string stActLib = LibToSymbolInfo(symbolLib);
                bool bSelectedInOptions = false;
                if (config.ContainsKey(stActLib))
                {
                    bSelectedInOptions = (bool)config[stActLib];
                }
                // Libraries that are selected but have no placeholder are skipped, since the
                // proposal needs a placeholder name.
                if (bSelectedInOptions == true && SymbolLibraryGetPlaceholder(symbolLib, out string stPlaceholder))
                {
                    libLoader.ProposeUnboundPlaceholderResolution(projectHandle, applicationGuid, stPlaceholder, symbolLib.DisplayName);
                }
            }
        }

        /// <summary>
        /// Searches only the root library manager for an entry matching lib.Title. On a match it
        /// returns the entry's name, plus the placeholder item when the match was a placeholder
        /// entry. It returns false with empty outputs when there is no root manager or no match,
        /// and stops at the first match.
        /// </summary>
        public static bool FindLibraryInLibMan(IManagedLibrary lib, int iProjectHandle, out string stDisplayName, out IPlaceholderLibManItem plmi)
        {
            stDisplayName = string.Empty;
            plmi = null;

            // find library manager
            ILibManObject libMan = FindLibraryInLibManFindPoolLibMan(iProjectHandle);
            if (libMan == null)
            {
                return false; //project has no libman
            }

            // get current libs in libman / application 
            ILibManItem[] managedLibraries = libMan.GetAllLibraries(false);
            Debug.Assert(managedLibraries != null);

            foreach (ILibManItem libManItem in managedLibraries)
            {
                // Entries whose name has a comma after position 0 are compared by the text before
                // the first comma, ignoring case. For example, "Pumps, more" matches Title
                // "pumps". An entry containing a comma is never tried as a placeholder, even if it
                // starts with "#".
                if (libManItem.Name.IndexOf(',') > 0)
                {
                    if (string.Compare(libManItem.Name.Substring(0, libManItem.Name.IndexOf(',')), lib.Title, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        stDisplayName = libManItem.Name;
                        return true;
                    }
                }
                else if (libManItem.Name.StartsWith("#"))
                {
                    // Names starting with "#" match only if the entry really is a placeholder item
                    // whose PlaceholderName equals the title with an ordinal, case-sensitive
                    // comparison.
                    IPlaceholderLibManItem placeholderItem = libManItem as IPlaceholderLibManItem;
                    if ((placeholderItem != null) && string.Equals(placeholderItem.PlaceholderName, lib.Title))
                    {
                        stDisplayName = libManItem.Name;
                        plmi = placeholderItem;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the library manager that sits at the project root, i.e. has an empty parent
        /// guid, or null if there is none. The loop does not break, so if several root managers
        /// exist the last one enumerated is returned.
        /// </summary>
        internal static ILibManObject FindLibraryInLibManFindPoolLibMan(int iProjectHandle)
        {
            ILibManObject libMan = null;
#pragma warning disable CS0618 // IObjectManager.GetAllObjects is obsolete: IObjectManager3.GetAllObjects2(...) should be used
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
#pragma warning restore CS0618 // IObjectManager.GetAllObjects is obsolete: IObjectManager3.GetAllObjects2(...) should be used
            {
#pragma warning disable CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
#pragma warning restore CS0618 // IObjectManager.GetMetaObjectStub is obsolete: IObjectManager3.GetMetaObjectStub2(...) should be used
                if (stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject6).IsAssignableFrom(stub.ObjectType))
                {
                    libMan = (ILibManObject6)APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid).Object;
                }
            }

            return libMan;
        }

        /// <summary>
        /// Each of the three properties asks the command line once on first access and returns the
        /// cached answer afterwards.
        /// </summary>
        public static bool GenerateVisuMeasurementCode
        {
            get
            {
                if (!s_generateVisuMeasurementCode.HasValue)
                {
                    s_generateVisuMeasurementCode = HasCommandlineSwitch("visugeneratevisumeasurementcode");
                }
                return (bool)s_generateVisuMeasurementCode;
            }
        }
        public static bool GenerateVisuElementMeasurementCode
        {
            get
            {
                if (!s_generateVisuElementMeasurementCode.HasValue)
                {
                    s_generateVisuElementMeasurementCode = HasCommandlineSwitch("visugenerateelementmeasurementcode");
                }
                return (bool)s_generateVisuElementMeasurementCode;
            }
        }
        public static bool DisableStaticElementZOrderOptimization
        {
            get
            {
                if (!s_disableStaticElementZOrderOptimization.HasValue)
                {
                    s_disableStaticElementZOrderOptimization = HasCommandlineSwitch("disablestaticelementzorderoptimization");
                }
                return ((bool)s_disableStaticElementZOrderOptimization);
            }
        }

        /// <summary>
        /// Thin wrapper so the three switch properties share one lookup path; the switch name is
        /// passed without any prefix.
        /// </summary>
        private static bool HasCommandlineSwitch(string st)
        {
            Debug.Assert(st != null, "st != null");
            return APEnvironment.Engine.CommandLineManager.HasSwitch(st);
        }

        /// <summary>
        /// Routes a visualization message into the shared message storage under the visualization
        /// category; the cast relies on VisualMessage being usable as the core message type.
        /// </summary>
        internal static void AddVisualMessage(VisualMessage msg)
        {
            Debug.Assert(msg != null, "msg != null");
#pragma warning disable CS0618 // AddMessage is obsolete: All functionality moved to "IProjectEventTarget" and "IMessageSender" - use the corresponding methods instead
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, (ElreVia.Core.Messages.IMessage)msg);
#pragma warning restore CS0618 // AddMessage is obsolete: All functionality moved to "IProjectEventTarget" and "IMessageSender" - use the corresponding methods instead
        }

        /// <summary>
        /// A node counts as a hierarchical category only if its attributes support
        /// ITypeNodeAttributes3 and carry the category attribute for the given language model
        /// version. A null node, or attributes of another kind, give false.
        /// </summary>
        internal static bool IsHierarchicalCategoryNode(IStructuredTypeNode /*!nna*/ tn, uint currentLanguageModelVersion)
        {
            if ((tn?.Attributes is ITypeNodeAttributes3 attributes3)
                && attributes3.HasAttribute(CommonAttributes.IsHierarchicalCategoryNode, currentLanguageModelVersion, out _))
            {
                // category; may or may not be a group
                // means the type cannot exist on its own, but be multi-instantiated in variables only;
                // group depens on whether the variable is also part of the type
                return true;
            }

            return false;
        }
        /// <summary>
        /// Reports whether the node asks for a variable to be generated, returning that variable's
        /// name from the "VariableNameToGenerate" attribute value. A null node, unsupported
        /// attributes or no match give false and an empty name.
        /// </summary>
        internal static bool IsHierarchicalPropertyNode(ITypeNode tn, uint currentLanguageModelVersion, out string stGeneratedVariableName)
        {
            if (tn?.Attributes is ITypeNodeAttributes3 attributes3)
            {
                // True if the versioned check succeeds, or if that check reported through its out
                // flag that the attribute is present and a plain lookup by the same name also
                // finds it.
                if (attributes3.HasAttribute(CommonAttributes.VariableNameToGenerate, currentLanguageModelVersion, out bool bHasAttribute)
                    || (bHasAttribute && attributes3.HasAttribute("VariableNameToGenerate")))
                {
                    stGeneratedVariableName = attributes3.GetAttributeValue("VariableNameToGenerate");
                    return true;
                }
            }

            stGeneratedVariableName = string.Empty;
            return false;
        }

        #region LibraryCollector class

        /// <summary>
        /// Selects the symbol libraries available to the visualization from the installed
        /// libraries, keeping only the newest version of each title and company pair.
        /// </summary>
        internal abstract class LibraryCollector
        {
            public static IManagedLibrary[] CollectVisualSymbolLibraries()
            {
                return CollectVisualSymbolLibraries(APEnvironment.ManagedLibraryMgr.GetAllLibraries(true));
            }

            /// <summary>
            /// Filters the given libraries down to newest versions, then keeps those whose project
            /// information holds the VisuSymbolLibrary marker. The result is a fresh array in
            /// sorted order, and may be empty.
            /// </summary>
            public static IManagedLibrary[] CollectVisualSymbolLibraries(IManagedLibrary[] libsToLoad)
            {
                // Ignores older library versions
                IManagedLibrary[] libsLatest = GetRecentLibVersions(libsToLoad);

                ArrayList lSymbolLibs = new ArrayList();
                foreach (IManagedLibrary lib in libsLatest)
                {
                    // ContainsValue checks the marker among the stored values, not among the keys.
                    if (lib.ProjectInfo.ContainsValue(VisuLibProperties.VisuSymbolLibrary))
                    {
                        lSymbolLibs.Add(lib);
                    }
                }

                IManagedLibrary[] symbolLibraries = new IManagedLibrary[lSymbolLibs.Count];
                lSymbolLibs.CopyTo(symbolLibraries);
                return symbolLibraries;
            }

            /// <summary>
            /// It is not allowed to use the same library in different versions twice or more in one application.
            /// Only the newest version must be used. This method removes all but the newest version of a library.
            /// The result is not affected by the order of the libraries in the array libs.
            /// </summary>
            private static IManagedLibrary[] GetRecentLibVersions(IManagedLibrary[] libs)
            {
                List<IManagedLibrary> RecentLibVersions = new List<IManagedLibrary>();
                RecentLibVersions.AddRange(libs);
                // sort lists all the libraries with the name and the most recent version first
                RecentLibVersions.Sort(CompareLibsByNameAndVersion);
                // After sorting, the versions of one library sit together, newest first. For
                // example, A 1.0, B 1.0 and A 2.0 sort to A 2.0, A 1.0, B 1.0, and the loop
                // removes A 1.0.
                for (int i = 0; i < RecentLibVersions.Count - 1; i++)
                {
                    // The inner loop keeps removing the following entry while it repeats the same
                    // company and title, so i stays on the newest one until a different library
                    // follows.
                    while (i < RecentLibVersions.Count - 1
                        && RecentLibVersions[i].Company == RecentLibVersions[i + 1].Company
                        && RecentLibVersions[i].Title == RecentLibVersions[i + 1].Title)
                    {
                        // the library with the older version can not be used twice or more in one application.
                        RecentLibVersions.RemoveAt(i + 1);
                    }
                }

                return RecentLibVersions.ToArray();
            }

            /// <summary>
            /// Sort order for GetRecentLibVersions: by title, then company, both ignoring case,
            /// then by version descending. For example, with equal names, lib1 at 1.0 and lib2 at
            /// 2.0 return 1, so lib2 sorts first.
            /// </summary>
            private static int CompareLibsByNameAndVersion(IManagedLibrary lib1, IManagedLibrary lib2)
            {
                int iCompare = String.Compare(lib1.Title, lib2.Title, StringComparison.OrdinalIgnoreCase);
                if (iCompare != 0)
                {
                    return iCompare;
                }

                iCompare = String.Compare(lib1.Company, lib2.Company, StringComparison.OrdinalIgnoreCase);
                if (iCompare != 0)
                {
                    return iCompare;
                }

                // last: compare version; null objects are always smaller
                if (lib1.Version < lib2.Version)
                {
                    return 1; // recent library version shall be first
                }
                else if (lib1.Version > lib2.Version)
                {
                    return -1;
                }

                // assume an equal library, this should not occur
                return 0;
            }
        }

        #endregion //LibraryCollector class
    }
}
