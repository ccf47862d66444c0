using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    #region Class RecursionCache
    /// <summary>
    /// Is needed to build up the reference tree, because we need the visu-guid to test
    /// references.<br/>
    /// This class only depends on metaobject-guid, so we cache the references of every metaobject,
    /// so that after the first test run no further test runs are needed.
    /// </summary>
    internal class RecursionCache
    {
        private readonly Guid _visuObjectGuid;
        private readonly int _projectHandle;
        private readonly IVisualObjectSearchAlgorithms3 _searchAlgos;
        private readonly Dictionary<int, Dictionary<Guid, bool>> _cache = new Dictionary<int, Dictionary<Guid, bool>>();
        private readonly string _visuName;
        /// <summary>
        /// Holds the visus on the current descent path and is empty between calls.
        /// </summary>
        private Stack<Guid> _objInTestRecurs = new Stack<Guid>();

        #region Constructors
        /// <summary>
        /// Creates a new instance of RecursionCache.
        /// </summary>
        /// <param name="projectHandle">The project handle of the 'root' visu.</param>
        /// <param name="visuObjectGuid">The object guid of the 'root' visu.</param>
        /// <param name="searchAlgos">The visu-object-searh-algorithms.</param>
        internal RecursionCache(int projectHandle, Guid visuObjectGuid, IVisualObjectSearchAlgorithms3 searchAlgos)
        {
            Debug.Assert(searchAlgos != null, "searchAlgos != null");

            _projectHandle = projectHandle;
            _visuObjectGuid = visuObjectGuid;
            _searchAlgos = searchAlgos;
            _objInTestRecurs.Clear();

            // The root's name is fetched once here, because the recursion test also matches
            // contained visus by name.
            _visuName = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _visuObjectGuid).Name;
        }

        /// <summary>
        /// Creates a new instance of RecursionCache.
        /// </summary>
        /// <param name="projectHandle">The project handle of the 'root' visu.</param>
        /// <param name="visuObjectGuid">The object guid of the 'root' visu.</param>
        internal RecursionCache(int projectHandle, Guid visuObjectGuid)
            : this(projectHandle, visuObjectGuid, APEnvironment.CreateCachingVisualizationAlgorithmHelper())
        {
        }
        #endregion Constructors
        #region Methods
        /// <summary>TRUE if referenced visu would case recursion</summary>
        /// <param name="node">The visu node to test.</param>
        /// <return>TRUE if referenced visu would case recursion, otherwise FALSE.</return>
        internal bool WouldCauseRecursion(IVisuNavigatorVisuNode node)
        {
            return WouldCauseRecursion(node.ProjectHandle, node.ObjectGuid);
        }

        /// <summary>TRUE if referenced visu would case recursion</summary>
        /// <param name="projectHandle">The project handle of the visu to test.</param>
        /// <param name="objectGuid">The object guid of the visu to test.</param>
        /// <return>TRUE if referenced visu would case recursion, otherwise FALSE.</return>
        internal bool WouldCauseRecursion(int projectHandle, Guid objectGuid)
        {
            bool isRecursive;
            // Results are cached per project and object guid, so each visu is walked at most once
            // for this root.
            if (TryGet(projectHandle, objectGuid, out isRecursive))
            {
                return isRecursive;
            }

            // The list holds the tested visu itself plus every visu reachable from it through
            // frames, so a self-reference is caught as well as a deeper cycle back to the root.
            var containedVisus = GetReferencedVisus(projectHandle, objectGuid);
            foreach (var containedVisu in containedVisus)
            {
                // A contained visu counts as the root either by the same guid or, within the
                // root's project, by a case-insensitive match on the name.
                if (((containedVisu.ProjectHandle == _projectHandle) && (containedVisu.ObjectGuid == _visuObjectGuid))
                    || ((containedVisu.ProjectHandle == _projectHandle)
                        && containedVisu.Name.Equals(_visuName, StringComparison.OrdinalIgnoreCase)))
                {
                    // The result is stored before returning so later calls for the same visu skip
                    // the tree walk.
                    AddToReferences(projectHandle, objectGuid, true);
                    return true;
                }
            }

            AddToReferences(projectHandle, objectGuid, false);
            return false;
        }

        private bool TryGet(int projectHandle, Guid objectGuid, out bool value)
        {
            value = false;
            Dictionary<Guid, bool> visugByProject;
            if (_cache.TryGetValue(projectHandle, out visugByProject))
            {
                return visugByProject.TryGetValue(objectGuid, out value);
            }

            return false;
        }

        /// <summary>
        /// Start point to build the whole referenced visu-tree without recursion.
        /// </summary>
        /// <param name="projectHandle">The project-handle of the starting visu.</param>
        /// <param name="objectGuid">The object guid of the starting visu.</param>
        /// <returns>the starting visu and the referenced visus as <see cref="IMetaObjectStub"/>s</returns>
        private IEnumerable<IMetaObjectStub> GetReferencedVisus(int projectHandle, Guid objectGuid)
        {
            var referencedVisus = new List<IMetaObjectStub>();
            GetReferencedVisusRecursion(projectHandle, objectGuid, referencedVisus, 0);
            return referencedVisus;
        }

        /// <summary>
        /// Gathers all <see cref="IMetaObjectStub"/>s starting from <paramref name="objectGuid"/> <br/>
        /// while not descending into visus that are already on the current reference path
        /// to prevents us from "walking in circles".
        /// </summary>
        /// <param name="projectHandle">project of the visu object</param>
        /// <param name="objectGuid">object guid of the visu</param>
        /// <param name="result">the resulting referenced visuses</param>
        /// <param name="depth">depth of the reference tree</param>
        private void GetReferencedVisusRecursion(int projectHandle, Guid objectGuid, List<IMetaObjectStub> result, int depth)
        {
            Debug.Assert(result != null, "result != null");

            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // The stub is added before the cycle check, so a visu reached twice appears twice in
            // the result.
            result.Add(stub);
            
            var md = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            Debug.Assert(md.Object is IVisualObject, "metaObject.Object is IVisualObject");
            var visu = (IVisualObject)md.Object;

            // A visu already on the current reference path is still added to the result but not
            // descended into, which ends the walk on cyclic frame references.
            if (_objInTestRecurs.Contains(md.ObjectGuid))
            {
                return;
            }

            // Push and the matching Pop bracket the descent; the stack holds only the current
            // path, not every visu seen so far.
            _objInTestRecurs.Push(md.ObjectGuid);

            // get all frame elements
            foreach (IVisualElem visuElem in Utilities.GetElementListFlatIfPossible(visu))
            {
                if (visuElem.IsFrame)
                {
                    var fi = visuElem.FrameInformation;
                    Debug.Assert(fi != null, "fi != null");

                    // search for newly referenced visus
                    foreach (var containedVisu in fi.ContainedVisualizations)
                    {
                        var foundStub = FindReferencedVisu(containedVisu, stub);
                        if (foundStub != null)
                        {
                            // The depth argument is passed on unchanged and is never read, so it
                            // does not limit the walk.
                            GetReferencedVisusRecursion(foundStub.ProjectHandle, foundStub.ObjectGuid, result, depth);
                        }
                    }
                }
            }

            _objInTestRecurs.Pop();
        }

        private IMetaObjectStub FindReferencedVisu(string visuName, IMetaObjectStub mosContextVisu)
        {
            Debug.Assert(visuName != null, "visuName != null");
            Debug.Assert(mosContextVisu != null, "mosContextVisu != null");
            Debug.Assert(typeof(IVisualObject).IsAssignableFrom(mosContextVisu.ObjectType), "typeof(IVisualObject).IsAssignableFrom(mosContextVisu.ObjectType)");
            
            // Names are resolved relative to the referencing visu's parent object, so the same
            // name can resolve differently in different folders.
            var parentObjectGuid = mosContextVisu.ParentObjectGuid;

            int pHandle;
            Guid objectGuid;
            var retVal = _searchAlgos.FindVisualization(visuName, mosContextVisu.ProjectHandle, parentObjectGuid, out pHandle, out objectGuid);
            
            if (retVal)
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(pHandle, objectGuid);
            }

            // A name that cannot be resolved yields null and is skipped by the caller.
            return null;
        }

        private void AddToReferences(int projectHandle, Guid guid, bool value)
        {
            Dictionary<Guid, bool> visugByProject;
            if (!_cache.TryGetValue(projectHandle, out visugByProject))
            {
                visugByProject = new Dictionary<Guid, bool>();
                _cache.Add(projectHandle, visugByProject);
            }

            // The indexer overwrites an existing entry, so storing a guid twice does not throw.
            visugByProject[guid] = value;
        }
        #endregion Methods
    }
    #endregion Class RecursionCache
}
