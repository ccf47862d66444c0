using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Provides structure to cache and check exclude from build state
    /// </summary>
    public static class ExcludeFromBuildProjectStructure
    {
        /// <summary>
        /// Init static helper class by registering the ProjectClosing handler
        /// </summary>
        internal static void Init()
        {
            // Only the closing handler is registered here; the Changed handler is attached later,
            // when a project becomes primary.
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
        }

        /// <summary>
        /// Remove registration of projectStructure.ChangedHandler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        public static void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Only the primary project had the Changed handler attached, so only its closing
            // detaches it.
            if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= OnProjectStructureChanged;
            }
        }

        /// <summary>
        /// Remove/Add event handlers of primary project
        /// </summary>
        /// <param name="oldProject">Former primary project</param>
        /// <param name="newProject">The new primary project</param>
        public static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Cached entries for the old project would never be cleared by the new project's
            // Changed events, so the whole cache is dropped on every switch.
            s_ExcludedFromBuild.Clear();

            if (newProject != null)
            {
                // Subscribe so any later structure change empties the cache.
                APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += OnProjectStructureChanged;
            }
        }

        /// <summary>
        /// Handler to project structure changed event to invalidate exclude from build state
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args for project structure changed</param>
        private static void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // Any change, for example moving a POU into an excluded folder, can alter inherited
            // state anywhere, so the whole cache is dropped rather than single entries.
            s_ExcludedFromBuild.Clear();
        }

        /// <summary>
        /// Helper method to read cached build state
        /// </summary>
        /// <param name="check">Cached checked value</param>
        /// <param name="inherited">Cached inherited value</param>
        /// <param name="guidObject">Guid of current project structure node</param>
        /// <param name="ProjectHandle">Project handle of currrent project structure node</param>
        /// <returns>True if value is cached</returns>
        private static bool GetExcludeFromBuildInfoCachedResult(out bool check, out bool inherited, Guid guidObject,
            int ProjectHandle)
        {
            ObjectIdentification oi = new ObjectIdentification(guidObject, ProjectHandle);
            check = false;
            inherited = false;
            bool cacheFound = false;

            if (s_ExcludedFromBuild.ContainsKey(oi))
            {
                check = s_ExcludedFromBuild[oi].Item1;
                inherited = s_ExcludedFromBuild[oi].Item2;
                cacheFound = true;
            }

            return cacheFound;
        }

        /// <summary>
        /// Cache current build state to object store
        /// </summary>
        /// <param name="check">Checked value</param>
        /// <param name="inherited">Inherited value</param>
        /// <param name="guidObject">Guid of current project structure node</param>
        /// <param name="ProjectHandle">Project handle of currrent project structure node</param>
        private static void CacheExcludeFromBuildInfo(bool check, bool inherited, Guid guidObject, int ProjectHandle)
        {
            ObjectIdentification oi = new ObjectIdentification(guidObject, ProjectHandle);
            // Add throws on a duplicate key; callers only add after a cache miss for the same key.
            s_ExcludedFromBuild.Add(oi, new Tuple<bool, bool>(check, inherited));
        }

        /// <summary>
        /// Checks if the given object is excluded from building projects.
        /// It is checked if the object is not compiled into the application because of manual or inherited settings in the POU itself or 
        /// in its parent nodes. The result is cached.
        /// </summary>
        /// <param name="projectHandle">Project handle to get object from</param>
        /// <param name="objectGuid">Object's guid specifying the wanted object of the wanted project</param>
        /// <param name="inherited">True if property is inherited from parent node</param>
        /// <returns>True if Exclude from Build is checked at current object, otherwise false</returns>
        public static bool IsExcludedFromBuild(int projectHandle,
            Guid objectGuid,
            out bool inherited)
        {
            bool tmpCheck = false;

            inherited = false;

            // On a miss the walk is done once and its result, including false, is cached until the
            // next structure change or primary project switch.
            if (!GetExcludeFromBuildInfoCachedResult(out tmpCheck, out inherited, objectGuid, projectHandle))
            {
                tmpCheck = IsExcludedFromBuild_Internal(projectHandle, objectGuid, out inherited);
                CacheExcludeFromBuildInfo(tmpCheck, inherited, objectGuid, projectHandle);
            }

            return tmpCheck;
        }

        /// <summary>
        /// Checks if the given object is excluded from building projects.
        /// It is checked if the object is not compiled into the application because of manual or inherited settings in the POU itself or 
        /// in its parent nodes.
        /// </summary>
        /// <param name="projectHandle">Project handle to get object from</param>
        /// <param name="objectGuid">Object's guid specifying the wanted object of the wanted project</param>
        /// <param name="inherited">True if property is inherited from parent node</param>
        /// <returns>True if Exclude from Build is checked at current object, otherwise false</returns>
        private static bool IsExcludedFromBuild_Internal(int projectHandle,
            Guid objectGuid,
            out bool inherited)
        {
            inherited = false;

            // Unknown objects count as not excluded, and that result is cached as well.
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                return false;
            }

            IProjectStructure tmpPs = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            // Support read without projectstructure
            // objects not in projectstructure can't be required
            if (tmpPs != null)
            {
                IPSNode node = tmpPs.FindNode(objectGuid, true);

                // Walks from the node up to the root; the first node with the flag set decides,
                // and inherited is true when that node is not the object itself.
                while (node != null)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);

                    IBuildProperty tmpBuildProperty = mos.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                    // IBuildProperty3 gives the object's own flag, so a parent's setting is not
                    // counted twice while walking upward.
                    if (tmpBuildProperty is IBuildProperty3)
                    {
                        if (((IBuildProperty3)tmpBuildProperty).ExcludeFromBuildLocal)
                        {
                            return true;
                        }
                    }
                    else if ((tmpBuildProperty != null) && tmpBuildProperty.ExcludeFromBuild)
                    {
                        return true;
                    }

                    // switch to folder above
                    node = node.ParentNode;
                    inherited = true;
                }
            }
            else
            {
                // Without a project structure there are no parents, so only the object's own flag
                // is checked and inherited stays false.
                IBuildProperty tmpBuildProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                if (tmpBuildProperty is IBuildProperty3)
                {
                    if (((IBuildProperty3)tmpBuildProperty).ExcludeFromBuildLocal)
                    {
                        return true;
                    }
                }
                else if ((tmpBuildProperty != null) && tmpBuildProperty.ExcludeFromBuild)
                {
                    return true;
                }
            }

            // reset flag diruing call has been not found -> root node reached
            inherited = false;

            return false;
        }

        #region Fields

        /// <summary>
        /// Build property GUID
        /// </summary>
        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        /// <summary>
        /// Object to cache Exclude from Build state of nodes.
        /// The bool type shows if the checkbox is set.
        /// The second bool type shows if the value was inherited from a folder, or it is set in the object itself.
        /// If the first bool value is true and the second bool value is true, the parent object had been checked
        /// and this object has inherited the state from the parent node.
        /// If the first bool value is true and the second bool value is false then Exclude from Buid is checked at POU object itself.
        /// </summary>
        private static readonly LDictionary<ObjectIdentification, Tuple<bool, bool>> s_ExcludedFromBuild = new LDictionary<ObjectIdentification, Tuple<bool, bool>>();

        #endregion
    }

    /// <summary>
    /// Wrapper class to combine project handle with project structure node guid
    /// </summary>
    public class ObjectIdentification
    {
        /// <summary>
        /// Object guid
        /// </summary>
        public Guid _guidObject = Guid.Empty;
        /// <summary>
        /// ProjectHandle
        /// </summary>
        public int _projectHandle = -1;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="guidObject">Object guid</param>
        /// <param name="projectHandle">ProjectHandle</param>
        public ObjectIdentification(Guid guidObject, int projectHandle)
        {
            _guidObject = guidObject;
            _projectHandle = projectHandle;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ObjectIdentification()
        {
        }

        /// <summary>
        /// Get combined hache code
        /// </summary>
        /// <returns>Computed hash code as XOR of guid und project handle hash code</returns>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals, since instances are dictionary keys.
            return _guidObject.GetHashCode() ^ _projectHandle.GetHashCode();
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="obj">Other other object</param>
        /// <returns>True if ObjectIdentification object is equal to current object</returns>
        public override bool Equals(object obj)
        {
            if (obj is ObjectIdentification)
            {
                ObjectIdentification item = obj as ObjectIdentification;
                return item._guidObject == this._guidObject &&
                       item._projectHandle == this._projectHandle;
            }

            return false;
        }
    }
}
