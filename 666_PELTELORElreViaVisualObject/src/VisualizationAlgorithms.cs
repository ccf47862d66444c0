/*
 * Resolves dotted object paths to visualizations, and to other objects, within the open project
 * and its referenced library projects, and builds the full names and lists of visualizations.
 * VisualizationAlgorithmHelper sends its older interface members to the legacy helper made by
 * VisualizationAlgorithmFactory. Its newer members call ObjectUtils.FindObject, which splits the
 * path on dots. The leading parts are resolved as library namespaces to a library project handle,
 * and the last part is looked up by name in that project. NamespaceSearchOptimizer turns on a
 * cached namespace search for as long as an instance lives, so it must be disposed to end the
 * caching.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject;
using System.Drawing.Design;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Implements the search interfaces in two ways. Members of the first two interface levels
    /// forward to the legacy helper. The third-level members resolve paths through
    /// ObjectUtils.FindObject, building a new LibraryInfoCache on every call, so no library data is
    /// kept between calls.
    /// </summary>
    [TypeGuid("{A27D413D-C3A5-4A98-8CD6-CAD2D059DA44}")]
    public class VisualizationAlgorithmHelper: IVisualObjectSearchAlgorithms4
    {
        #region fields

        /// <summary>
        /// Legacy search helper, created once per instance. It serves FindVisualization(string,
        /// ...), both GetVisualizationPath overloads and GetLibraryDisplayName.
        /// </summary>
        private IVisualObjectSearchAlgorithms _oldAlgos = VisualizationAlgorithmFactory.CreateBefore33Algorithm();
        #endregion 

        #region IVisualObjectSearchAlgorithms Members

        /// <summary>
        /// Handles only a path, with no searching project or application; the legacy helper's rules
        /// decide how the parts are read.
        /// </summary>
        public bool FindVisualization(string stPath, out int iProjectHandle, out Guid gdObject)
        {
            return _oldAlgos.FindVisualization(stPath, out iProjectHandle, out gdObject);
        }
        #endregion

        #region IVisualObjectSearchAlgorithms2 Members

        public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization)
        {
         return _oldAlgos.GetVisualizationPath(iProjectHandle, gdVisualization);    
        }

        /// <summary>
        /// The application arguments are forwarded to the legacy helper's overload exactly as
        /// written here.
        /// </summary>
        public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp)
        {
            return _oldAlgos.GetVisualizationPath(iProjectHandle, gdVisualization, iProjectHandle, gdApp);   
        }

        public string GetLibraryDisplayName(int iProjectHandle)
        {
            return _oldAlgos.GetLibraryDisplayName(iProjectHandle);
        }
        #endregion

        #region IVisualObjectSearchAlgorithms3 Members

        /// <summary>
        /// Searches relative to a given application. It passes returnAllProjectLibMans = false, so
        /// a single-part name is first looked for among the application's direct children. The
        /// fallback search then takes only top-level objects of the project.
        /// </summary>
        public virtual bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject)
		{
            return ObjectUtils.FindObject<IVisualObject>(stPath, iSearchingProjectHandle, gdSearchingApplication, new LibraryInfoCache(), false,out iProjectHandle, out gdObject);
		}

		/// <summary>
		/// Has no application context, so it passes Guid.Empty and returnAllProjectLibMans = true.
		/// A single-part name then matches objects at any depth of the searching project, and
		/// library namespaces are looked up in every library manager of the project.
		/// </summary>
		public virtual bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject)
		{
            return ObjectUtils.FindObject<IVisualObject>(stPath,  iSearchingProjectHandle, Guid.Empty, new LibraryInfoCache(), true, out iProjectHandle, out gdObject);
		}


        /// <summary>
        /// Checks that the handle and guid name a visualization before it builds the name. An
        /// application is checked only when both its handle is non-negative and its guid is
        /// non-empty; otherwise the name is built with whatever gdApp was passed.
        /// </summary>
        public string GetVisualizationPathWithContext(int iProjectHandle, Guid gdVisualization,
            int iProjectHandleApp, Guid gdApp)
        {
            // Should never return null as we just checked whether such a object exists
            var mos = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(iProjectHandle,
                gdVisualization);
            // Throws when the object exists but is not a visualization, so callers cannot get a
            // visualization name for some other kind of object.
            if(!typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
            {
                throw new ArgumentException("Object identification does not point to a visualization");
            }
            // A negative handle or an empty guid means there is no application context, so the
            // application check is skipped.
            if(iProjectHandleApp >= 0 && gdApp != Guid.Empty)
            {
                IMetaObjectStub mosApp = ((IObjectManager) APEnvironment.ObjectMgr).GetMetaObjectStub(
                    iProjectHandleApp, gdApp);
                if(!typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
                {
                    throw new ArgumentException("Object identification does not point to an application");
                }
            }

            // Goes through the virtual overload so that a derived search helper can change how the
            // name is built. The visualization check flag is fixed to true here.
            return GetVisuFullName(mos, gdApp);
        }

        /// <summary>
        /// Default name builder for visualizations; it always asks VisuNameUtils to check that the
        /// object is a visualization.
        /// </summary>
        protected virtual string GetVisuFullName(IMetaObjectStub mos, Guid gdSearchingApp)
        {
            return VisuNameUtils.GetFullVisuname(mos, gdSearchingApp, true);
        }

        /// <summary>
        /// Variant that lets the caller turn off the visualization check, for objects of any type.
        /// </summary>
        protected virtual string GetVisuFullName(IMetaObjectStub mos, Guid gdSearchingApp, bool bCheckForVisu)
        {
            return VisuNameUtils.GetFullVisuname(mos, gdSearchingApp, bCheckForVisu);
        }

        /// <summary>
        /// Works like GetVisualizationPathWithContext but accepts any object type. It still checks
        /// the optional application context, then builds the name with the visualization check
        /// turned off.
        /// </summary>
        public string GetObjectPathWithContext(int iProjectHandle, Guid gdObject, int iProjectHandleApp, Guid gdApp)
        {
            // Should never return null as we just checked whether such a object exists
            var mos = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(iProjectHandle,
                gdObject);
            if (iProjectHandleApp >= 0 && gdApp != Guid.Empty)
            {
                IMetaObjectStub mosApp = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(
                    iProjectHandleApp, gdApp);
                if (!typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
                {
                    throw new ArgumentException("Object identification does not point to an application");
                }
            }
  
            // Passing false is what allows non-visualization objects here.
            return GetVisuFullName(mos, gdApp, false);
        }
        #endregion

        /// <summary>
        /// Resolves a dotted path to any IObject instead of only visualizations. It returns the
        /// object's meta stub, or null when nothing matches.
        /// </summary>
        public IMetaObjectStub FindObject(string stPath, int nProjectHandle, Guid gdSearchingApplication)
        {
            int iProjectHandle;
            Guid gdObject;

            LibraryInfoCache libraryInfoCache = new LibraryInfoCache();
            // returnAllProjectLibMans = false: with a valid application guid, a single-part name
            // is first matched among that application's children.
            if (ObjectUtils.FindObject<IObject>(stPath, nProjectHandle, gdSearchingApplication,
                libraryInfoCache, false, out iProjectHandle, out gdObject))
            {
                return (APEnvironment.ObjectMgr as Core.Objects.IObjectManager).GetMetaObjectStub(iProjectHandle,
                    gdObject);
            }

            // null is the only sign of failure; no exception is thrown for a path that cannot be
            // resolved.
            return null;
        }
    }


    /// <summary>
    /// Factory class for visualization search algorithms.
    /// </summary>
    public static class VisualizationAlgorithmFactory
    {
        /// <summary>
        /// Creates the default implementation of the <see cref="IVisualObjectSearchAlgorithms"/>
        /// interface.
        /// </summary>
        /// <param name="bIgnoreLibraries">
        /// <c>true</c> to search only in the primary project for visualizations,
        /// otherwise <c>false</c>.
        /// </param>
        /// <returns>An instance of the default implementation of the <see cref="IVisualObjectSearchAlgorithms"/> interface.</returns>
        public static IVisualObjectSearchAlgorithms CreateAlgorithm(bool bIgnoreLibraries)
        {
            // When GE_V33 is not set, the legacy helper is returned and bIgnoreLibraries has no
            // effect.
            if (CompilerVersions.GE_V33)
            {
                return new CachingVisualizationAlgorithmHelper(bIgnoreLibraries);
            }
            else
            {
                return new Before33VisualizationAlgorithmHelper();
            }
        }

        /// <summary>
        /// Creates the default implementation of the <see cref="IVisualObjectSearchAlgorithms"/>
        /// interface.
        /// The created algorithm class ignores the <c>Objects.BuildPropertyObject.LinkAlways</c> flag
        /// and always returns cached visualizations. This behaviour should only be relevant for VIS object
        /// type conformity tests.
        /// </summary>
        /// <returns>An instance of the default implementation of the <see cref="IVisualObjectSearchAlgorithms"/> interface.</returns>
        public static IVisualObjectSearchAlgorithms CreateAlgorithm()
        {
            // The parameterless caching helper is used when GE_V33 is set; otherwise it falls back
            // to the legacy helper, as the other overload does.
            if (CompilerVersions.GE_V33)
            {
                return new CachingVisualizationAlgorithmHelper();
            }
            else
            {
                return new Before33VisualizationAlgorithmHelper();
            }
        }

        /// <summary>
        /// Creates the search algorithm implementation used by the compiler versions before 3.3 and also 
        /// for new projects with 3.3.
        /// </summary>
        /// <returns>An instance of the <see cref="IVisualObjectSearchAlgorithms"/> interface.</returns>
        public static IVisualObjectSearchAlgorithms CreateBefore33Algorithm()
        {
            // Always returns the legacy helper, whatever the compiler flags are;
            // VisualizationAlgorithmHelper uses it as its fallback.
            return new Before33VisualizationAlgorithmHelper();
        }
    }


    #region ObjectUtils

    /// <summary>
    /// Class that contains helper methods for the visualization search algorithms.
    /// </summary>
    internal abstract class ObjectUtils
    {
        /// <summary>
        /// Finds a visualization by the given library display name and object guid.
        /// </summary>
        /// <param name="stLibDisplayName">the library display name</param>
        /// <param name="gdObj">the objects gui</param>
        /// <returns>The found meta object stub or null if the visualization could not be found.</returns>
        public static IMetaObjectStub FindVisualObject(string stLibDisplayName, Guid gdObj)
        {
            // A null or empty display name stands for the primary project. Any other name must
            // match a project Id, ignoring case.
            if (stLibDisplayName == null || stLibDisplayName.Length == 0)
            {
                return GetObjectIfAvailable(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObj);
            }
            else
            {
                // If no project's Id matches the display name, the method returns null without
                // searching any project.
                IProject project = FindProjectByLibraryDisplayName(stLibDisplayName);
                if (project != null)
                {
                    return GetObjectIfAvailable(project.Handle, gdObj);
                }
            }
            return null;
        }

        /// <summary>
        /// Algorithm before 3.3 of the visualization helper.
        /// </summary>
        /// <param name="stPath">The full object path.</param>
        /// <param name="iSearchingProjectHandle">Handle of the project start point for search.</param>
        /// <param name="iProjectHandle"></param>
        /// <param name="gdObject"></param>
        /// <returns></returns>
        public static bool FindVisualObjectBefore33(string stPath, int iSearchingProjectHandle,
            out int iProjectHandle, out Guid gdObject)
        {
            // Resets both out values first, so a failed search returns handle 0 and an empty guid.
            // FindObjectInProject returns -1 instead.
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            iProjectHandle = 0;
            gdObject = Guid.Empty;

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObjectStub mosObj = null;
            // The number of dot-separated parts picks the search shape. "Visu" is a bare name,
            // "Device.Visu" or "Lib.Visu" has two parts, and "Device.App.Visu" has three; any
            // other count finds nothing.
            string[] stPart = stPath.Split('.');

            IMetaObjectStub mosDevice = null;

            switch (stPart.Length)
            {
                case 1:
                    // First pass: a top-level visualization of the searching project whose name
                    // equals the whole path.
                    foreach (Guid gdCurrent in APEnvironment.ObjectMgr.GetAllObjects(iSearchingProjectHandle, stPath))
                    {
                        IMetaObjectStub mosCurrent =
                            APEnvironment.ObjectMgr.GetMetaObjectStub(iSearchingProjectHandle, gdCurrent);
                        if (typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType) &&
                            mosCurrent.ParentObjectGuid == Guid.Empty)
                        {
                            mosObj = mosCurrent;
                            break;
                        }
                    }
                    // Second pass over the primary project. It takes visualizations nested under a
                    // parent and compares names with case-sensitive Equals. A match here replaces
                    // any result of the first pass.
                    foreach (Guid gdCurrent in APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle))
                    {
                        IMetaObjectStub mosCurrent =
                            APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, gdCurrent);
                        if (typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType) &&
                            mosCurrent.ParentObjectGuid != Guid.Empty && mosCurrent.Name.Equals(stPath))
                        {
                            mosObj = mosCurrent;
                            break;
                        }
                    }
                    break;

                case 2:
                    // Two parts are first read as device and visualization. The device is looked
                    // up in the primary project, and its direct children are matched ignoring
                    // case.
                    mosDevice = Utilities.FindDeviceObject(stPart[0], primaryProjectHandle);
                    if (mosDevice != null)
                    {
                        foreach (System.Guid subGuid in mosDevice.SubObjectGuids)
                        {
                            IMetaObjectStub mosCurrent =
                                APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, subGuid);
                            if (typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType))
                            {
                                if (string.Compare(mosCurrent.Name, stPart[1], StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    mosObj = mosCurrent;
                                    break;
                                }
                            }
                        }
                    }
                    // When no device child matched, the first part is read as a library namespace.
                    // The search then covers every non-primary project.
                    if(mosObj == null)
                    {
                        // so where is the visualisation object?
                        // see id 0002345 ..the libs namespace might be low case
                        // so you would see different visu within the same lib...
                        // will search whole libs only - means no pools..
                        foreach (PELTELOR.ElreVia.Core.IProject iproj in APEnvironment.Engine.Projects.Projects)
                        {
                            if (!iproj.Primary)
                            {
                                NamespacesSearcher_Obsolete futureNamespace;
                                // The GE_V32_0_4 flag chooses which constructor argument the
                                // namespace searcher gets.
                                if (CompilerVersions.GE_V32_0_4)
                                {
                                    // only project relevant namespaces
                                    futureNamespace = new NamespacesSearcher_Obsolete(true);
                                }
                                else
                                {
                                    // NO projects closure..
                                    futureNamespace = new NamespacesSearcher_Obsolete(false);
                                }
                                // A project matches when its namespace, read with an empty
                                // application guid, equals the first part, ignoring case.
                                if (string.Compare(futureNamespace.GetNamespaceFromProject(iproj.Handle, System.Guid.Empty), stPart[0], StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // expecting to have only 1 object due to > validation <
                                    Guid[] objekteInLib = APEnvironment.ObjectMgr.GetAllObjects(iproj.Handle, stPart[1]);
                                    // The first visualization among the objects named after the
                                    // second part is taken. The outer break below stops the
                                    // project loop at the first namespace match, even if that
                                    // project holds no such visualization.
                                    foreach (System.Guid fObjGlobal in objekteInLib)
                                    {
                                        IMetaObjectStub mos_fObjGlobal = APEnvironment.ObjectMgr.GetMetaObjectStub(iproj.Handle, fObjGlobal);
                                        if (typeof(IVisualObject).IsAssignableFrom(mos_fObjGlobal.ObjectType))
                                        {
                                            mosObj = mos_fObjGlobal;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;


                case 3:
                    // Three parts are read as device, application and visualization. Each level is
                    // matched ignoring case, and all of them are in the primary project.
                    mosDevice = Utilities.FindDeviceObject(stPart[0], primaryProjectHandle);

                    if (mosDevice != null)
                    {
                        // Only the named application's direct children are checked for the
                        // visualization name.
                        IMetaObjectStub mosApp = Utilities.FindApplicationObject(mosDevice, stPart[1]);

                        if (mosApp != null)
                        {
                            foreach (System.Guid subGuid in mosApp.SubObjectGuids)
                            {
                                IMetaObjectStub mosCurrent =
                                    APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, subGuid);
                                if (string.Compare(mosCurrent.Name, stPart[2], StringComparison.OrdinalIgnoreCase) == 0
                                    && typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType))
                                {
                                    mosObj = mosCurrent;
                                    break;
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            // The handle comes from the found stub, not from the searching project, so a match
            // inside a library reports that library's project handle.
            if (mosObj != null)
            {
                iProjectHandle = mosObj.ProjectHandle;
                gdObject = mosObj.ObjectGuid;
                return true;
            }


            return false;
        }

        /// <summary>
        /// Algorithm of the visualization helper.
        /// </summary>
        /// <param name="stPath">The full object path.</param>
        /// <param name="iSearchingProjectHandle">Handle of the project start point for search.</param>
        /// <param name="gdSearchingApplication"></param>
        /// <param name="libsCache"> </param>
        /// <param name="returnAllProjectLibMans">True to return all library managers, otherwise false.</param>
        /// <param name="iProjectHandle"></param>
        /// <param name="gdObject"></param>
        /// <returns></returns>
        internal static bool FindObject<T>(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication,
            LibraryInfoCache libsCache, bool returnAllProjectLibMans, out int iProjectHandle, out Guid gdObject)
        {
            // Unlike the legacy search, this variant works for any type T. Its failure values
            // differ by path: a namespace that cannot be resolved leaves handle 0, while a failed
            // name lookup sets -1.
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            iProjectHandle = 0;
            gdObject = Guid.Empty;
            // Example: "LibA.LibB.Visu" splits into three parts. ["LibA","LibB"] becomes the
            // namespace chain and "Visu" the object name.
            string[] stPart = stPath.Split('.');

            switch (stPart.Length)
            {
                    // Empty string case
                case 0:
                    return false;
                    // Object is only by its name identifies -> search in the primary project
                case 1:
                    // When the search starts in a non-primary project where the application guid
                    // does not exist, the application context is dropped. The lookup then uses
                    // only the project-wide search.
                    if (APEnvironment.Engine.Projects.PrimaryProject != null
                        && APEnvironment.Engine.Projects.PrimaryProject.Handle != iSearchingProjectHandle
                        && !APEnvironment.ObjectMgr.ExistsObject(iSearchingProjectHandle, gdSearchingApplication))
                    {
                        gdSearchingApplication = Guid.Empty;
                    }

                    // The name is looked up directly in the searching project, with the
                    // application used as a parent to search first.
                    return FindObjectInProject<T>(iSearchingProjectHandle, gdSearchingApplication,
                        returnAllProjectLibMans, stPart[0], out iProjectHandle, out gdObject);
                default:
                    // Copies every part except the last as the namespace chain, in order from
                    // outermost to innermost library.
                    string[] hierarchicalNamespace = new string[stPart.Length - 1];
                    Array.Copy(stPart, hierarchicalNamespace, stPart.Length - 1);
                    // -1 is the sign that no library project was found for the chain.
                    int startProjectHandle = SearchLibraryProjectHandleByNamespace(iSearchingProjectHandle,
                        gdSearchingApplication, libsCache, returnAllProjectLibMans, hierarchicalNamespace);
                    if (startProjectHandle == -1)
                        return false;

                    // Inside the library project there is no application context and
                    // returnAllProjectLibMans is false, so only the library's top-level objects
                    // are matched.
                    return FindObjectInProject<T>(startProjectHandle, Guid.Empty, false, stPart[stPart.Length - 1],
                        out iProjectHandle, out gdObject);
            }
        }

        private static int SearchLibraryProjectHandleByNamespace(int startProjectHandle, Guid searchingApp, 
            LibraryInfoCache libInfoCache, bool returnAllProjectLibMans, string[] hierarchicalNamespace)
        {
            Debug.Assert(hierarchicalNamespace != null, "hierarchicalNamespace != null");

            // The cache-based path runs only when GE_V35_1 is set and a cache is given; otherwise
            // the legacy search runs.
            if (CompilerVersions.GE_V35_1 && libInfoCache != null)
            {
                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
                int primProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                int iProjHandle = startProjectHandle;
                // If the application does not exist in the start project, the libraries are
                // gathered from the primary project instead.
                if (!APEnvironment.ObjectMgr.ExistsObject(iProjHandle, searchingApp))
                    iProjHandle = primProjectHandle;

                // The cache yields one library info entry for each application context. The first
                // entry that fully resolves the chain to a project handle wins.
                foreach (ApplicationLibrariesInfo appLibInfo in libInfoCache[iProjHandle, searchingApp, returnAllProjectLibMans])
                {
                    ILibManObject6 sourceByLinkFileProjectLibMan;
                    // Also returns a library manager from a link-file project when one applies.
                    // The node lookups below use it in place of the root library manager.
                    IEnumerable<ISearchLibManNode> referencedLibs = appLibInfo.ReferencedLibsByProjectHandle(startProjectHandle, out sourceByLinkFileProjectLibMan);
                    
                    if (referencedLibs != null)
                    {
                        ISearchLibManNode result = null;
                        // Goes down the namespace chain one level at a time. For "LibA.LibB" it
                        // finds the LibA node among the referenced libraries, then searches LibA's
                        // child nodes for LibB.
                        for (int i = 0; i < hierarchicalNamespace.Length; i++)
                        {
                            // One failed level ends this entry's search, and the next cache entry
                            // is tried.
                            result = FindLibManNodeByNamespace(referencedLibs, sourceByLinkFileProjectLibMan 
                                ?? appLibInfo.RootLibManObject, hierarchicalNamespace[i]);

                            if (result == null)
                                break;

                            // The child nodes are converted only between levels; the last matched
                            // node is kept as the result.
                            if (i < hierarchicalNamespace.Length - 1)
                                referencedLibs = appLibInfo.LibManNodes2SearchNodes(result.ChildNodes);   
                        }
                        if (result != null)
                        {
                            // Maps the matched library to a project through the cache's project
                            // ids. A negative result makes the loop go on to the next entry.
                            int iProjLib = appLibInfo.ProjectHandleFromManagedLib(result.ManagedLibrary, libInfoCache.ProjectIds);
                            if (iProjLib >= 0)
                            {
                                return iProjLib;
                            }
                        }
                    }
                }
                // Reached when no cache entry resolved the whole chain.
                return -1;
            }
            else
            {
                return SearchLibraryProjectHandleByNamespace_Before351(startProjectHandle, searchingApp, returnAllProjectLibMans, hierarchicalNamespace);
            }
        }

        private static ISearchLibManNode FindLibManNodeByNamespace(IEnumerable<ISearchLibManNode> nodes, 
            ILibManObject lmo, string nameSpace)
        {
            Debug.Assert(nodes != null, "nodes != null");
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(nameSpace != null, "nameSpace != null");

            // Returns the first node whose library manager item has the namespace, ignoring case;
            // the order of the nodes decides ties.
            foreach (var systemLibraryNode in nodes)
            {
                ILibManItem item = lmo.Find(systemLibraryNode.Id);
                Debug.Assert(item != null, "item != null");
                if (item.Namespace.Equals(nameSpace, StringComparison.OrdinalIgnoreCase))
                {
                    return systemLibraryNode;
                }
            }

            return null;
        }

        public static string GetLibraryDisplayName(int iProjLib)
        {
            // The display name is found by matching the project's Id against the display names of
            // managed libraries; an empty string means no match.
            IManagedLibrary lib = FindLibraryByHandle(iProjLib);
            if (lib != null)
            {
                return lib.DisplayName;
            }
            else return "";
        }

        private static bool FindObjectInProject<T>(int iSearchingProjectHandle, Guid gdOptParentObject, 
            bool returnAllProjectLibMans, string stName, out int iProjectHandle, out Guid gdObject)
        {
            // Step one applies only with an application and no all-library-managers mode: the
            // parent's direct children are checked, matching type T and name ignoring case.
            if (!returnAllProjectLibMans && gdOptParentObject != Guid.Empty)
            {
                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(iSearchingProjectHandle, gdOptParentObject);
                foreach (Guid gdSub in mosParent.SubObjectGuids)
                {
                    IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(iSearchingProjectHandle, gdSub);
                    if (typeof(T).IsAssignableFrom(mosSub.ObjectType) && mosSub.Name.Equals(stName, StringComparison.OrdinalIgnoreCase))
                    {
                        iProjectHandle = mosSub.ProjectHandle;
                        gdObject = mosSub.ObjectGuid;
                        return true;
                    }
                }
            }
            // Search in all projects for visu with given lib dipslay name
            Guid[] aobjGuids = APEnvironment.ObjectMgr.GetAllObjects(iSearchingProjectHandle);
            // Fallback: every object in the project. It is limited to top-level objects unless
            // returnAllProjectLibMans is set, in which case the first match at any depth wins.
            foreach (Guid gdCurrent in aobjGuids)
            {
                IMetaObjectStub mosCurrentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iSearchingProjectHandle, gdCurrent);
                if (returnAllProjectLibMans || mosCurrentStub.ParentObjectGuid == Guid.Empty)
                {
                    if (typeof(T).IsAssignableFrom(mosCurrentStub.ObjectType)
                        && mosCurrentStub.Name.Equals(stName, StringComparison.OrdinalIgnoreCase))
                    {
                        iProjectHandle = mosCurrentStub.ProjectHandle;
                        gdObject = mosCurrentStub.ObjectGuid;
                        return true;
                    }
                }
            }

            // Failure is reported as handle -1 and an empty guid.
            iProjectHandle = -1;
            gdObject = Guid.Empty;
            return false;
        }

        [Obsolete("This method is for compatibility reasons only. Has been replaced by SearchLibraryProjectHandleByNamespace")]
        private static int SearchLibraryProjectHandleByNamespace_Before351(int startProjectHandle, Guid searchingApp, 
            bool returnAllProjectLibMans, string[] hierarchicalNamespace)
        {
            Debug.Assert(hierarchicalNamespace != null, "hierarchicalNamespace != null");
            // Outside the primary project the application context is dropped before the chain is
            // walked.
            if (APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.Engine.Projects.PrimaryProject.Handle != startProjectHandle)
            {
                // if e.g. a local symbol configuration in an external project is to be searched
                searchingApp = Guid.Empty;
            }
            // Each resolved level's project handle becomes the project searched for the next
            // namespace. For ["A","B"], B is searched in the project found for A.
            int iProjLib = startProjectHandle;
            for (int i = 0; i < hierarchicalNamespace.Length; i++)
            {
                // only relevant for first case.
                Guid gdSearchingApplication = searchingApp;
                // Only the first level uses the caller's application and mode. Deeper levels
                // search the library project's top-level library managers.
                if (i > 0)
                {
                    // we are no more looking for the lib in the application
                    gdSearchingApplication = Guid.Empty;
                    // once we are in a imported lib look there.
                    returnAllProjectLibMans = false;
                }
                // One unresolved level makes the whole chain fail with -1.
                if (!FindLibrary(hierarchicalNamespace[i], iProjLib, gdSearchingApplication, returnAllProjectLibMans, out iProjLib))
                {
                    return -1;
                }
            }
            return iProjLib;
        }

        [Obsolete("This method is for compatibility reasons only. Has been replaced by SearchLibraryProjectHandleByNamespace")]
        private static bool FindLibrary(string stLibNamespace, int iProjectToSearchIn, Guid gdOptApplication,
            bool returnAllProjectLibMans, out int iProjectHandle)
        {
            // Schritt 1: Wenn man sich gerade in einem Abbild-Objekt befindet und ein gdObjApplikation spezifiziert ist, wird zuerst in diesem gesucht
            if (gdOptApplication != Guid.Empty)
            {
                // The application's direct children are searched first, and only library managers
                // whose parent is the application count.
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectToSearchIn, gdOptApplication);
                if (FindLibraryByNamespaceAndObjectGuids(iProjectToSearchIn, mosApp.SubObjectGuids, gdOptApplication, false, stLibNamespace, out iProjectHandle))
                    return true;
            }

            // Wenn die Suche im Applikationsobjekt die Libaryhandle nicht liefern konnte, dann sind wirklich Objekte mit vollständiger Pfadangabe
            // (Also vergesst an dieser Stelle nicht, dass man aus einem Library-Objekt natürlich auch eine Applikation holen kann) gefragt.
            // Schritt 2: Suche im iProj selbst
            Guid[] aObjProjs = APEnvironment.ObjectMgr.GetAllObjects(iProjectToSearchIn);

            // Then all objects of the project are searched: top-level library managers only,
            // unless returnAllProjectLibMans allows any parent.
            if (FindLibraryByNamespaceAndObjectGuids(iProjectToSearchIn, aObjProjs, Guid.Empty, returnAllProjectLibMans, stLibNamespace, out iProjectHandle))
                return true;

            iProjectHandle = -1;
            return false;
        }

        [Obsolete("This method is for compatibility reasons only. Has been replaced by SearchLibraryProjectHandleByNamespace")]
        private static bool FindLibraryByNamespaceAndObjectGuids(int nProjectHandle, Guid[] guids,
            Guid gdParentObjectGuid, bool returnAllProjectLibMans, string stNamespace, out int iProjectHandle)
        {
            // Scans library manager objects in order. The first library with the namespace that
            // maps to a loaded project wins; a matching library that does not map lets the scan go
            // on.
            foreach (Guid gdCurrent in guids)
            {
                IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdCurrent);

                if (typeof(ILibManObject).IsAssignableFrom(mosCurrent.ObjectType))
                {
                    // The parent filter ties a library manager to the application context, or to
                    // the top level when the parent guid is empty.
                    if (returnAllProjectLibMans || mosCurrent.ParentObjectGuid == gdParentObjectGuid)
                    {
                        ILibManObject lmObject =
                            APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdCurrent).Object as ILibManObject;
                        // Each library manager object is loaded for reading to list its libraries.
                        foreach (ILibManItem item in lmObject.GetAllLibraries(false))
                        {
                            if (stNamespace.Equals(item.Namespace, StringComparison.OrdinalIgnoreCase))
                            {
                                // A managed item gives its library directly; a placeholder gives
                                // its effective resolution. Any other item kind leaves ml null and
                                // is skipped.
                                IManagedLibManItem mlmi = item as IManagedLibManItem;
                                IPlaceholderLibManItem plmi = item as IPlaceholderLibManItem;
                                IManagedLibrary ml = null;
                                if (mlmi != null)
                                {
                                    ml = mlmi.ManagedLibrary;
                                }
                                else if (plmi != null)
                                {
                                    ml = plmi.EffectiveResolution;
                                }

                                if (ml != null)
                                {
                                    // The library is tied to a project by comparing its display
                                    // name with project Ids.
                                    IProject project = FindProjectByLibraryDisplayName(ml.DisplayName);
                                    if (project != null)
                                    {
                                        iProjectHandle = project.Handle;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            iProjectHandle = -1;
            return false;
        }

        public static IProject FindProjectByLibraryDisplayName(string stLibDisplayName)
        {
            // Returns the first loaded project whose Id equals the name, ignoring case, or null.
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (String.Compare(project.Id, stLibDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return project;
                }
            }
            return null;
        }

        private static IManagedLibrary FindLibraryByHandle(int iProjectHandle)
        {
            // Reverse of FindProjectByLibraryDisplayName: the project's Id is matched against the
            // display names of all managed libraries, ignoring case.
            IManagedLibrary[] libs = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true);
            IProject curProject = APEnvironment.Engine.Projects.GetProjectByHandle(iProjectHandle);
            foreach (IManagedLibrary lib in libs)
            {
                if (String.Compare(curProject.Id, lib.DisplayName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return lib;
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the specified object if it is an visualization object.
        /// </summary>
        /// <param name="iProjectHandle">Handle of the associated project.</param>
        /// <param name="gdObj">Guid of the visualization.</param>
        /// <returns>The object's meta object stub or null if object could not be obtained or is no 
        /// visualization.</returns>
        private static IMetaObjectStub GetObjectIfAvailable(int iProjectHandle, Guid gdObj)
        {
            // The object's existence is checked before its stub is fetched. Objects that are
            // missing or not visualizations both give null.
            if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObj))
            {
                IMetaObjectStub mosRes = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObj);
                if (typeof(IVisualObject).IsAssignableFrom(mosRes.ObjectType))
                {
                    return mosRes;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds all visualizations specified by the given object guids to the list.
        /// </summary>
        /// <param name="list">The list the visualization's meta object stubs should be added to.</param>
        /// <param name="objects">Objects to search for visualization.</param>
        /// <param name="iProjectHandle">The project's handle the objects are associated with.</param>
        /// <param name="bOnlyDialogs">True to add only dialog visualizations. False to add visualizations negligent of 
        /// they're type.</param>
        /// <param name="bOnlyLinkAlways">True to add only visualizations with 'LinkAlways' is set. False to add 
        /// visualizations negligent of the 'LinkAlways' build property setting.</param>
        /// <param name="bPool">Do not add pool visualizations.</param>
        private static void AddVisualizations(List<IMetaObjectStub> list, Guid[] objects, int iProjectHandle,
            bool bOnlyDialogs, bool bOnlyLinkAlways, bool bPool)
        {
            // Filters each object through four tests in order: the VisualObject type, the
            // top-level rule when bPool is set, the dialog filter and the LinkAlways filter.
            foreach (Guid gdCurrent in objects)
            {
                IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdCurrent);
                if (typeof(VisualObject).IsAssignableFrom(mosCurrent.ObjectType))
                {
                    // With bPool set, only objects without a parent are kept.
                    if (!bPool || mosCurrent.ParentObjectGuid == Guid.Empty)
                    {
                        APEnvironment.ObjectMgr.GetObjectToRead(mosCurrent.ProjectHandle, mosCurrent.ObjectGuid);
                        bool bLinkAlways = false;
                        bool bDialog = false;
                        // check build properties
                        foreach (IObjectProperty objectProperty in mosCurrent.Properties)
                        {
                            // LinkAlways and dialog usage are read from the stub's properties. A
                            // property is tested as a build property first, and the else-if means
                            // a property that matched as a build property is not tested as a
                            // visual property.
                            if (objectProperty is IBuildProperty2)
                            {
                                if (((IBuildProperty2) objectProperty).LinkAlways)
                                {
                                    bLinkAlways = true;
                                }
                            }
                            else if (objectProperty is IVisualProperty)
                            {
                                IVisualProperty visProperty = (IVisualProperty) objectProperty;
                                if (visProperty.UsageType == VisualUsageType.Dialog ||
                                    visProperty.UsageType == VisualUsageType.DialogBackground)
                                {
                                    bDialog = true;
                                }
                            }
                        }
                        // Example: with bOnlyDialogs = true and bOnlyLinkAlways = false, a dialog
                        // visualization is added whatever its LinkAlways setting, and a non-dialog
                        // one is left out.
                        if (!bOnlyDialogs || bDialog)
                        {
                            if (!bOnlyLinkAlways || bLinkAlways)
                            {
                                list.Add(mosCurrent);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list at once. Top-level visualizations of the primary project come first,
        /// then every visualization of each library project the helper reports for the project and
        /// application.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllVisualizations(int iProjectHandle, Guid gdApp,
            bool bOnlyDialogs, bool bOnlyLinkAlways)
        {
            // Initialize must run before AllLibraryProjects is read, since it receives the project
            // and application to resolve.
            ReferencedLibrariesHelper helper = new ReferencedLibrariesHelper();
            helper.Initialize(iProjectHandle, gdApp);

            IProject[] projects = helper.AllLibraryProjects;

            // Search primary project
            int priProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(priProjectHandle);
            List<IMetaObjectStub> list = new List<IMetaObjectStub>();
            // bPool = true limits the primary project to top-level visualizations.
            AddVisualizations(list, objects, priProjectHandle, bOnlyDialogs, bOnlyLinkAlways, true);

            // Search libraries
            foreach (IProject project in projects)
            {
                objects =APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                // Library projects are searched at every depth.
                AddVisualizations(list, objects, project.Handle, bOnlyDialogs, bOnlyLinkAlways, false);
            }
            return list;
        }
    }
    #endregion

    #region NamespaceSearchOptimizer

    /// <summary>
    /// Scope guard meant for a using block. Construction starts the shared cached namespace search
    /// and Dispose ends it, so the two calls stay paired on the singleton.
    /// </summary>
    internal class NamespaceSearchOptimizer : IDisposable
    {
        /// <summary>
        /// The virtual Optimize is read here in the base constructor, so a derived class's override
        /// is already in effect when the search starts.
        /// </summary>
        public NamespaceSearchOptimizer()
        {
            if (Optimize)
            {
                ProjectHandleToNamespaceMapping.Singleton.StartCachedNamespaceSearch();
            }
        }

        #region IDisposable implementation
        /// <summary>
        /// Reads Optimize again. This stays paired with the constructor only while Optimize returns
        /// the same value both times.
        /// </summary>
        public void Dispose()
        {
            if (Optimize)
            {
                ProjectHandleToNamespaceMapping.Singleton.EndCachedNamespaceSearch();
            }
        }
        #endregion

        /// <summary>
        /// The base class always uses the cache.
        /// </summary>
        protected virtual bool Optimize => true;
    }

    /// <summary>
    /// Uses the cache only when the GE_V35_3_60 flag is set; otherwise construction and disposal do
    /// nothing.
    /// </summary>
    internal class CompilerVersion35360NamespaceSearchOptimizer : NamespaceSearchOptimizer
    {
        protected override bool Optimize 
        {
            get { return CompilerVersions.GE_V35_3_60; }
        }
    }

    #endregion
}
