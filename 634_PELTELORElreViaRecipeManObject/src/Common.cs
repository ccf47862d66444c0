/*
 * Static helpers for the recipe manager and recipe definition objects: they decide where these
 * objects may be placed in the project tree, make sure the recipe management library is
 * referenced, and report recipe variable messages. The placement checks walk the object tree
 * through the object manager's meta object stubs, climbing parent GUIDs to find the owning device
 * or application, and count recipe manager children of an application. Library insertion first
 * reads the default display name, which can be overridden by an OEM setting, and compares it with
 * the libraries already referenced. A library is loaded only when no library with the same name
 * and vendor is found, as a placeholder library on newer compilers and otherwise as a system
 * library. All state lives in the environment's managers; the class keeps only constants.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public abstract class Common
    {
        public static string RECIPEDEF_FB_EXTENSION = "__recipedef";
        /// <summary>
        /// Protected so the abstract class can only be derived from; every member shown is static
        /// and needs no instance.
        /// </summary>
        protected Common()
        {}

        public const string RecipeManagementPlaceholder = "RecipeManagement";
        public const string RecipeManagementLibName = "Recipe Management";


        /// <summary>
        /// Returns 0 when the relation is valid and -1 otherwise: the parent must implement the
        /// application interface and already hold exactly one recipe manager, which covers the
        /// manager being checked itself, so a second manager under the same application gives a
        /// count of 2 and fails.
        /// </summary>
        public static int CheckRelationShipRecipeMan(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName) || GetRecipeManCount(parentObject) != 1)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same 0 / -1 convention as above; a recipe definition is valid under any parent that
        /// implements the recipe manager interface, with no count limit.
        /// </summary>
        public static int CheckRelationShipRecipeDefinition(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IRecipeManObject).FullName))
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Builds a language scanner over the whole string and treats a positive result from
        /// matching an identifier token as success.
        /// </summary>
        public static bool IsValidIdentifier(string st)
        {
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(st, true, true, true, true);
            Debug.Assert(scan != null);
            IToken token;
            return scan.Match(TokenType.Identifier, true, out token) > 0;
        }
        
        /// <summary>
        /// True if a backtick occurs anywhere in the string, not only at its start or end.
        /// </summary>
        public static bool IsBacktickIdentifier(string identToCheck)
        {
            return identToCheck.Contains("`");
        }
        

        
        /// <summary>
        /// Used before creating or placing a recipe manager. A manager that already exists skips
        /// the feature setting check, but the device check and the type check still apply. The
        /// final test needs an application parent with no recipe manager yet, so it differs from
        /// CheckRelationShipRecipeMan, which expects exactly one.
        /// </summary>
        public static bool AcceptsParentObjectRecipeMan(IObject parentObject, bool bObjectIsAlreadyExisting)
        {
            if (parentObject == null)
                return false;

            if (!bObjectIsAlreadyExisting && !SupportsRecipeManager)
                return false;

            if (!SupportsRecipeManagerByDevice(parentObject.MetaObject))
                return false;

            return (typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType()) && GetRecipeManCount(parentObject) == 0);
        }
        
        /// <summary>
        /// Mirrors AcceptsParentObjectRecipeMan for recipe definitions, but the parent only has to
        /// be a recipe manager; any number of definitions may share it.
        /// </summary>
        public static bool AcceptsParentObjectRecipeDef(IObject parentObject, bool bObjectIsAlreadyExisting)
        {
            if (parentObject == null)
                return false;

            if (!bObjectIsAlreadyExisting && !SupportsRecipeManager)
                return false;

            if (!SupportsRecipeManagerByDevice(parentObject.MetaObject))
                return false;

            return (typeof(IRecipeManObject).IsAssignableFrom(parentObject.GetType()));
        }
        
        /// <summary>
        /// Feature switch for creating recipe managers; it counts as enabled when no feature
        /// settings manager exists, and the setting itself defaults to true when it is not
        /// configured.
        /// </summary>
        private static bool SupportsRecipeManager
        {
            get
            {
                var fsmgr = APEnvironment.FeatureSettingsMgrOrNull;
                return fsmgr == null || fsmgr.GetFeatureSettingValue("create-object", "recipe-manager", true);
            }
        }
        /// <summary>
        /// Searches the ancestors only, so the object itself is never returned even if it is a
        /// device; returns null when no ancestor is a device.
        /// </summary>
        public static IMetaObjectStub GetOwningDevice(int nProjectHandle, Guid guidObject)
        {
            return FindOwningObject(nProjectHandle, guidObject, typeof(IDeviceObject));
        }

        private static IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            IMetaObjectStub moChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObjectChild);
            IMetaObjectStub moFit = null;
            // Loops until the root, whose parent GUID is empty, and stops at the first ancestor
            // whose object type is assignable to the requested type, so the nearest match wins.
            while (moChild.ParentObjectGuid != Guid.Empty)
            {
                moChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moChild.ParentObjectGuid);
                Debug.Assert(moChild != null);
                if (typeToFind.IsAssignableFrom(moChild.ObjectType))
                {
                    moFit = moChild;
                    break;
                }
            }
            return moFit;
        }

        /// <summary>
        /// Checks whether the target settings of the nearest owning device allow recipe management.
        /// An object with no device ancestor counts as supported, so objects outside any device are
        /// not blocked here.
        /// </summary>
        public static bool SupportsRecipeManagerByDevice(IMetaObject mo)
        {
            // If there is a device with a parent, the supported device features are evaluated.
            IMetaObjectStub parentDevice = GetOwningDevice(mo.ProjectHandle, mo.ObjectGuid);
            if (parentDevice != null)
            {
                Targetsettings settings = new Targetsettings(parentDevice);
                return settings.SupportedByPlc;
            }   
            return true;
        }
        
        /// <summary>
        /// Counts the direct children only, by object type read from their stubs, without loading
        /// the objects; nested recipe managers further down are not counted.
        /// </summary>
        public static int GetRecipeManCount(IObject parentObject)
        {
            Debug.Assert(parentObject != null && parentObject.MetaObject != null);

            int nResult = 0;

            foreach (Guid gdSubobject in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub moSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, gdSubobject);

                if (typeof(IRecipeManObject).IsAssignableFrom(moSubObject.ObjectType))
                    ++nResult;
            }

            return nResult;
        }

        /// <summary>
        /// Starts the search at the parent's parent, so the given object itself never counts. A
        /// parent at the root level is rejected with an ArgumentException rather than returning
        /// null.
        /// </summary>
        public static IDeviceObject GetParentDevice(IObject parent)
        {
            // Contract
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (parent.MetaObject == null || parent.MetaObject.ParentObjectGuid == System.Guid.Empty)
                throw new System.ArgumentException("Invalid location of recipe manager", "parent");

            // Params
            Guid gdDeviceObject = GetParentObjectOfType(parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid, typeof(IDeviceObject));
            if (gdDeviceObject == Guid.Empty)
                return null;    // Can happen if there is an application without parent device, as <Local Objects> for example.

            // The device is loaded for reading only; the caller gets the object and must not
            // assume it can be changed.
            return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(parent.MetaObject.ProjectHandle, gdDeviceObject).Object;
        }

        /// <summary>
        /// Unlike GetOwningDevice, the search includes the given object itself, so passing an
        /// application's own GUID returns that same GUID. Returns Guid.Empty when no application is
        /// found up to the root.
        /// </summary>
        public static System.Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
        {
            return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
        }
        
        /// <summary>
        /// Walks upwards from the given object, testing it first, and returns the GUID of the first
        /// object assignable to the type, or Guid.Empty once the root is reached without a match.
        /// </summary>
        private static Guid GetParentObjectOfType(int nProjectHandle, Guid gdObject, System.Type t)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            while (!t.IsAssignableFrom(mo.ObjectType))
            {
                if (mo.ParentObjectGuid == System.Guid.Empty)
                    return Guid.Empty;

                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
            }
            return mo.ObjectGuid;
        }
        
        /// <summary>
        /// Returns the first direct child of the application whose type is a library manager, or
        /// Guid.Empty if there is none; deeper levels are not searched.
        /// </summary>
        public static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
            Debug.Assert(mo != null);

            Guid[] subObjectGuids = mo.SubObjectGuids;
            Debug.Assert(subObjectGuids != null);

            foreach (Guid subGuid in subObjectGuids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
                Debug.Assert(sub != null);
                if (typeof(ILibManObject).IsAssignableFrom(sub.ObjectType))
                    return subGuid;
            }

            return Guid.Empty;
        }
        
        public static ILibManItem FindRecipeManagementLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
            Debug.Assert(mo != null);
            ILibManObject libMan = mo.Object as ILibManObject;
            Debug.Assert(libMan != null);

            // The false argument is passed through as given; each entry is then matched by name
            // alone.
            ILibManItem[] libs = libMan.GetAllLibraries(false);
            Debug.Assert(libs != null);
            foreach (ILibManItem lib in libs)
            {
                // is it a library or a placeholder:
                if (lib.Name.IndexOf(',') > 0)
                {
                    // is it RecipeManagement
                    if (String.Compare(lib.Name.Substring(0, lib.Name.IndexOf(',')), RecipeManagementLibName, System.StringComparison.OrdinalIgnoreCase) == 0)
                        return lib;
                }
                else
                {
                    // The lib ref is a placeholder
                    if (lib.Name.StartsWith("#")
                        && String.Compare(lib.Name.Substring(1), RecipeManagementPlaceholder, System.StringComparison.OrdinalIgnoreCase) == 0)
                        return lib;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Asks the repository's library resolver for the display name behind a fixed library key;
        /// if that call throws for any reason, a hard-coded display name is used instead.
        /// </summary>
        static private string DefaultRecipeManLibrary
        {
            get
            {
                try
                {
                    return RepositoryElementsResolver.ResolverInstances.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.RecipeManObject.RecipeManagement");
                }
                catch
                {
                    return "Recipe Management, 3.3.1.0 (System)";
                }
                
            }
        }

        /// <summary>
        /// An OEM customization value, when present, replaces the default library name. Any
        /// exception during the lookup or the insertion is swallowed and reported as false, so true
        /// means no exception was thrown, not that a library was added.
        /// </summary>
        public static bool TryToInsertRecipeLibrary(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                string library = DefaultRecipeManLibrary;
                var omc = APEnvironment.Engine.OEMCustomization;
                if (omc.HasValue("RecipeManager", "LibraryNameWithVersion"))
                {
                    library = omc.GetStringValue("RecipeManager", "LibraryNameWithVersion");
                }

                TryToInsertLibrary(nProjectHandle, library, objectGuid);
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Does nothing without a primary project. The application is taken to be the direct parent
        /// of the given object, and that application's references are read from the primary
        /// project.
        /// </summary>
        private static void TryToInsertLibrary(int nProjectHandle, string stLib, Guid objectGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            Guid gdApplication = System.Guid.Empty;
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            if (mo != null && mo.ParentObjectGuid != System.Guid.Empty)
                gdApplication = mo.ParentObjectGuid;

            string[] sts = APEnvironment.LibraryLoader.GetReferencedLibraries(primaryProject, gdApplication, null, null);
            
            // Check for an exact match or a correlating library
            bool bExactMatch;
            string stpossibleMatch = FindCorrelatingLibIf(stLib, sts, out bExactMatch);
            
            // An existing reference with the same name, vendor and version means the library is
            // already present.
            if (bExactMatch)
                return; // Nothing to do

            // A match on name and vendor with a different version is left as it is; only when no
            // correlating library exists is the recipe management library added.
            if (stpossibleMatch == null)
            {
                TryToInsertRecipeManagementLibrary(primaryProject, gdApplication);
            }

        }
        
        /// <summary>
        /// Always loads the default display name through the recipe management placeholder; the OEM
        /// name chosen in TryToInsertRecipeLibrary is not passed on to this step.
        /// </summary>
        public static bool TryToInsertRecipeManagementLibrary(int nProjectHandle, System.Guid gdApplication)
        {
            return TryLoadLibrary(nProjectHandle,gdApplication,RecipeManagementPlaceholder, DefaultRecipeManLibrary);
        }
        
        /// <summary>
        /// Checks both strings for null, which throws, and then turns any failure of the actual
        /// loading into a false result.
        /// </summary>
        private static bool TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
        {
            if (stPlaceholder == null)
                throw new ArgumentNullException("stPlaceholder");
            if (stDefaultDisplayName == null)
                throw new ArgumentNullException("stDefaultDisplayName");
            try
            {
                LoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultDisplayNameToLoad)
        {
            if (stDefaultDisplayNameToLoad == null)
                throw new ArgumentNullException("stsLibsToLoad");

            // The candidate list combines the project level references, read with an empty
            // application GUID, and, when an application is given, the application's own
            // references, so a library referenced at either level prevents a second load.
            List<string> stsCurrentLibs = new List<string>();

            // Libraries of the startup-project
            stsCurrentLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));

            // The libraries of the application
            if (gdApplication != Guid.Empty)
                stsCurrentLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));

            // Check for an exact match or a correlating library
            bool bExactMatch;
            string stpossibleMatch = FindCorrelatingLibIf(stDefaultDisplayNameToLoad, stsCurrentLibs.ToArray(), out bExactMatch);

            // Any correlating entry, even one with another version, suppresses loading, as in
            // TryToInsertLibrary.
            if (stpossibleMatch == null)
            {
                // On compilers at version 34 or newer the library is added as a placeholder with
                // the display name as its default, and loaders that implement ILibraryLoader13 are
                // asked to propose a resolution for it; older compilers get a plain system library
                // reference.
                if (CompilerVersions.GE_34_0_0 && stPlaceholderToLoad != null)
                {
                    APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
                    ILibraryLoader13 lib13 = APEnvironment.LibraryLoader as ILibraryLoader13;
                    if (lib13 != null)
                    {
                        lib13.ProposeUnboundPlaceholderResolution(nProjectHandle, gdApplication,stPlaceholderToLoad, stDefaultDisplayNameToLoad);
                    }
                }
                else
                    APEnvironment.LibraryLoader.LoadSystemLibrary(stDefaultDisplayNameToLoad, nProjectHandle, gdApplication);
            }
        }
        
        /// <summary>
        /// Parses the wanted display name into name, version and vendor, and returns the first
        /// current library whose name and vendor both match exactly, case sensitive. The out flag
        /// is true only when the versions match as well. Returns null when the wanted name cannot
        /// be parsed or nothing correlates; unparsable current entries are skipped.
        /// </summary>
        private static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
        {
            // Contract and Initialisation
            Debug.Assert(stLibtoLoad != null);
            Debug.Assert(stsCurrentLibs != null);
            bExactMatch = false;

            // Parse the lib-to-load
            string stprofile;
            string stversion;
            string stvendor;
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stprofile, out stversion, out stvendor))
            {
                return null;
            }

            // Check for a match
            foreach (string st in stsCurrentLibs)
            {
                string tmpName;
                string tmpVersion;
                string tmpVentor;

                if (APEnvironment.LibraryLoader.ParseDisplayName(st, out tmpName, out tmpVersion, out tmpVentor))
                {
                    if (tmpVentor == stvendor && tmpName == stprofile)
                    {
                        bExactMatch = (tmpVersion == stversion);
                        return st;
                    }
                }
            }
            return null;
        }
        
        #region Messaging for the RecipeDefinition
        /// <summary>
        /// Reads the recipe definition, builds a source position that points at the given
        /// variable's name, wraps it in a RecipeMessage with the severity and text, and stores it
        /// under the recipe message category so it appears with the other recipe messages.
        /// </summary>
        internal static void AddRecipeVariableMessage(Severity sev, int projectHandle, System.Guid recipeDefinition, IRecipeVariable var, string msgText)
        {
            Debug.Assert(var != null, "var != null");
            Debug.Assert(msgText != null, "msgText != null");

            IRecipeDefinitionObject rdo = (IRecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, recipeDefinition).Object;
            Debug.Assert(rdo != null, "rdo != null");

            ISourcePositionInfo posInfo = rdo.SourcePositionHelper.CreateNewPositionInfo();
            Debug.Assert(posInfo != null, "posInfo != null");

            posInfo.Variable = var;
            posInfo.VariableDetails = VariablePositionInfo.VariableName;

            IMessage msg = new RecipeMessage(sev, msgText, recipeDefinition, projectHandle, rdo.SourcePositionHelper.GetSourcePosition(posInfo));

            APEnvironment.MessageStorage.AddMessage(APEnvironment.RecipeMessageCategory, msg);
        }
        #endregion
        #region Data Sources Awareness
        /// <summary>
        /// Holds whether the compiler version awareness for data sources is included by the runtime. If not,
        /// data source access window elements and related UI functions should be hidden.
        /// </summary>
        public static bool CompilerVersionIncludesDataSourcesAwareness
        {
            get { return CompilerVersions.GE_32_0_3; }
        }
        #endregion

        /// <summary>
        /// Replaces nLength characters at nOffset with the replacement. For example "abcdef" with
        /// offset 2, length 3 and "XY" first becomes "abf", then "abXYf". An empty replacement just
        /// deletes; length 0 just inserts.
        /// </summary>
        internal static string GetReplacement(string stText, short nOffset, int nLength, string stReplacement)
        {
            Debug.Assert(nOffset >= 0 && nLength >= 0 && nOffset + nLength <= stText.Length);

            stText = stText.Remove(nOffset, nLength);
            stText = stText.Insert(nOffset, stReplacement);

            return stText;
        }

    }
}
