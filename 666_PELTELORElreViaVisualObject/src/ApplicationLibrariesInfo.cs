/*
 * Wraps a root library-manager object and answers lookups over the libraries it references. Nodes
 * and items are wrapped as search nodes, and nodes are found by id or project handle through a
 * breadth-first walk of the library hierarchy. A project handle is matched to a node by comparing
 * the project's Id with the node's managed-library DisplayName, ignoring case; ProjectIdCache does
 * the reverse lookup from name to handle. The hierarchy and the top-level library list are fetched
 * from the root object on first use and then kept. Results of ReferencedLibsByProjectHandle are
 * cached per handle for the life of the instance.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;
using PELTELOR.ElreVia.VisualPaintCommands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class ApplicationLibrariesInfo
    {
        #region Lazy initialized properties
        /// <summary>
        /// Root library-manager object set by the constructor; the hierarchy, the top-level
        /// libraries and the root project handle are all read from it.
        /// </summary>
        private ILibManObject6 _lmo;

        // Lazy initialized!
        private IEnumerable<ILibManNode> _lazyLibHierarchy;

        // Lazy initialized!
        private IEnumerable<ILibManItem> _lazyTopLevelItems;
        #endregion

        /// <summary>
        /// Per-handle cache of ReferencedLibsByProjectHandle results, pairing the search nodes with
        /// the library-manager object found outside the root hierarchy (or null). A null node
        /// result for an unknown handle is stored too, so a failed lookup is not repeated.
        /// </summary>
        private readonly Dictionary<int, Tuple<IEnumerable<ISearchLibManNode>, ILibManObject6>> _projectHandle2referencedLibs = new Dictionary<int, Tuple<IEnumerable<ISearchLibManNode>, ILibManObject6>>();

        internal ApplicationLibrariesInfo(ILibManObject6 lmo)
        {
            Debug.Assert(lmo != null, "lmo != null");

            _lmo = lmo;
        }

        internal ILibManObject RootLibManObject
        {
            get { return _lmo; }
        }

        /// <summary>
        /// Wraps each hierarchy node as a LibManNodeWrapper so callers see every source uniformly
        /// as ISearchLibManNode.
        /// </summary>
        internal IEnumerable<ISearchLibManNode> LibManNodes2SearchNodes(IEnumerable<ILibManNode> src)
        {
            Debug.Assert(src != null, "src != null");
            return Fun.Map<ILibManNode, ISearchLibManNode>(delegate(ILibManNode node)
            {
                return new LibManNodeWrapper(node);
            }, src);
        }

        /// <summary>
        /// Each wrapper is given this instance, so item wrappers share the same lookup context as
        /// node wrappers.
        /// </summary>
        internal IEnumerable<ISearchLibManNode> LibManItems2SearchNodes(IEnumerable<ILibManItem> src)
        {
            Debug.Assert(src != null, "src != null");
            return Fun.Map<ILibManItem, ISearchLibManNode>(delegate(ILibManItem item)
            {
                return new LibManItemWrapper(item, this);
            }, src);
        }

        /// <summary>
        /// Only the first call for a handle does any work; later calls return the stored enumerable
        /// and the stored lmo6Out. The cache is never cleared, so changes to the libraries after
        /// the first call are not seen.
        /// </summary>
        internal IEnumerable<ISearchLibManNode> ReferencedLibsByProjectHandle(int projectHandle, out ILibManObject6 lmo6Out)
        {
            Debug.Assert(_lmo.MetaObject != null, "_lmo.MetaObject != null");

            // Caching of referenced libs for searched projectHandle
            Tuple<IEnumerable<ISearchLibManNode>, ILibManObject6> resultCache;
            if (!_projectHandle2referencedLibs.TryGetValue(projectHandle, out resultCache))
            {
                ILibManObject6 lmo6;
                resultCache = Tuple.Create(DoGetReferencedLibsByProjectHandle(projectHandle, out lmo6), lmo6);
                _projectHandle2referencedLibs.Add(projectHandle, resultCache);
            }
            lmo6Out = resultCache.Item2;
            return resultCache.Item1;
        }

        private IEnumerable<ISearchLibManNode> DoGetReferencedLibsByProjectHandle(int projectHandle, out ILibManObject6 lmo6Out)
        {
            lmo6Out = null;

            // The root project's own handle yields its top-level libraries, with lmo6Out left
            // null.
            if (projectHandle == _lmo.MetaObject.ProjectHandle)
            {
                return LibManItems2SearchNodes(ReferencedRootLibs);
            }

            ILibManNode node = FindLibManNodeByProjectHandle(projectHandle);
            if (node == null)
            {
                // Automation Workspace refactoring: Search for library in complete object-manager.
                ILibManObject6 lmo6 = Common.FindLibraryInLibManFindPoolLibMan(projectHandle) as ILibManObject6;
                // lmo6Out is set only in this branch, which tells callers the library came from
                // the pool and not from the root hierarchy. If the pool has no ILibManObject6 for
                // the handle, the method returns null.
                if (lmo6 != null)
                {
                    lmo6Out = lmo6;
                    IEnumerable<ILibManNode> libraryHierarchy = GetLibraryHierarchy(lmo6);
                    return LibManNodes2SearchNodes(libraryHierarchy);
                }

                return null;
            }
            else
            {
                // A handle found in the root hierarchy yields that node's children, not the node
                // itself.
                return LibManNodes2SearchNodes(node.ChildNodes);
            }
        }

        /// <summary>
        /// Uses the compact hierarchy whenever the object also implements ILibManObject9, and falls
        /// back to the plain hierarchy otherwise.
        /// </summary>
        private IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
        {
            Debug.Assert(lmo != null, "lmo != null");

            ILibManObject9 lmo9 = lmo as ILibManObject9;
            if (lmo9 != null)
            {
                return lmo9.GetLibraryHierarchyCompact();
            }
            else
            {
                return lmo.GetLibraryHierarchy();
            }
        }

        /// <summary>
        /// Methods that read _lmo.MetaObject, such as ReferencedLibsByProjectHandle, rely on this
        /// being true.
        /// </summary>
        internal bool Valid
        {
            get { return _lmo.MetaObject != null; }
        }

        /// <summary>
        /// Returns -1 for a null library. Otherwise it looks up the library's DisplayName in the
        /// cache, which also gives -1 when no open project has that id.
        /// </summary>
        internal int ProjectHandleFromManagedLib(IManagedLibrary managedLib, ProjectIdCache cache)
        {
            Debug.Assert(cache != null, "cache != null");

            if (managedLib == null)
            {
                return -1;
            }

            return cache[managedLib.DisplayName];
        }

        /// <summary>
        /// Returns the first match in breadth-first order, or null. Only the cached root hierarchy
        /// is searched.
        /// </summary>
        internal ILibManNode FindLibManNodeById(Int64 searchedId)
        {
            return (FindLibManNodesByPredicate(ReferencedRootLibsHierarchy, node => searchedId == node.Id)).FirstOrDefault();
        }
        /// <summary>
        /// Fetched once from the root object; later hierarchy changes are not reflected here.
        /// </summary>
        private IEnumerable<ILibManNode> ReferencedRootLibsHierarchy
        {
            get
            {
                if (_lazyLibHierarchy == null)
                {
                    _lazyLibHierarchy = _lmo.GetLibraryHierarchy();
                }
                return _lazyLibHierarchy;
            }
        }

        private IEnumerable<ILibManItem> ReferencedRootLibs
        {
            get
            {
                if (_lazyTopLevelItems == null)
                {
                    _lazyTopLevelItems = _lmo.GetAllLibraries(false);
                }
                return _lazyTopLevelItems;
            }
        }

        /// <summary>
        /// Breadth-first iterator that runs lazily as the caller enumerates it. All top-level nodes
        /// are queued first, so for roots A and B with A's child C, the visit order is A, B, C.
        /// </summary>
        private IEnumerable<ILibManNode> FindLibManNodesByPredicate(IEnumerable<ILibManNode> nodes, Predicate<ILibManNode> predicate)
        {
            Debug.Assert(nodes != null, "nodes != null");
            Debug.Assert(predicate != null, "predicate != null");

            var queue = new Queue<ILibManNode>();
            foreach (ILibManNode node in nodes)
            {
                queue.Enqueue(node);
            }

            while (queue.Count > 0)
            {
                ILibManNode curNode = queue.Dequeue();
                // A matching node is yielded and its children are not queued, so a match inside an
                // already matched subtree is never reported.
                if (predicate(curNode))
                {
                    yield return curNode;
                }
                else
                {
                    foreach (ILibManNode childNode in (curNode.ChildNodes))
                    {
                        // Children whose RecursionNode is set are never queued, so those branches
                        // are skipped entirely. Top-level nodes are queued without this check.
                        if (childNode.RecursionNode == null)
                        {
                            queue.Enqueue(childNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Negative handles, such as the -1 that ProjectIdCache returns for unknown ids, return
        /// null without any search.
        /// </summary>
        internal ILibManNode FindLibManNodeByProjectHandle(int searchedProjectHandle)
        {
            if (searchedProjectHandle < 0)
            {
                return null;
            }

            return this.FindAllLibManNodesByProjectHandle(searchedProjectHandle).FirstOrDefault();
        }

        internal IEnumerable<ILibManNode> FindAllLibManNodesByProjectHandle(int searchedProjectHandle)
        {
            // A handle with no open project gives an empty sequence rather than null.
            IProject curSearchedProject = APEnvironment.Engine.Projects.GetProjectByHandle(searchedProjectHandle);

            if(curSearchedProject == null)
            {
                return new ILibManNode[0];
            }

            string comparisonProjectId = curSearchedProject.Id;
            return FindLibManNodesByPredicate(ReferencedRootLibsHierarchy,
                node => node.ManagedLibrary != null && string.Equals(node.ManagedLibrary.DisplayName, comparisonProjectId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Batch form that walks the hierarchy once for all handles. The predicate always returns
        /// false, so the walker yields nothing and descends into every reachable node. Matches are
        /// collected into result as a side effect. Building the list below is what forces the lazy
        /// walk to run. A node may appear several times in result when its library matches several
        /// searched handles.
        /// </summary>
        internal IEnumerable<NodeAndProjectHandle> FindAllLibManNodesByProjectHandle(List<int> projectHandlesToSearchFor)
        {
            // Remembers the handle of every managed library seen, so later nodes with the same
            // library skip the string comparisons.
            Dictionary<IManagedLibrary, int> dictManagedLibToProjectHandle = new Dictionary<IManagedLibrary, int>();
            ProjectIdCache _projectIdCache = new ProjectIdCache();
            List<NodeAndProjectHandle> result = new List<NodeAndProjectHandle>();
            Dictionary<int, string> dictProjectHandle2ProjectId = new Dictionary<int, string>();
            HashSet<int> hashSetToSearchFor = new HashSet<int>(projectHandlesToSearchFor);

            foreach (int projectHandle in projectHandlesToSearchFor)
            {
                IProject curSearchedProject = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
                if (curSearchedProject != null)
                {
                    // Only existing projects get an id; a handle without a project is skipped
                    // by the lookup below.
                    dictProjectHandle2ProjectId.Add(projectHandle, curSearchedProject.Id);
                }
            }

            List<ILibManNode> result2 = new List<ILibManNode>(FindLibManNodesByPredicate(ReferencedRootLibsHierarchy,
                node =>
                {
                    if (node.ManagedLibrary == null)
                    {
                        return false;
                    }

                    bool bProjectHandleFound = false;
                    int curProjectHandle;
                    // Library already seen: it is reported only if its remembered handle is one of
                    // the searched handles.
                    if (dictManagedLibToProjectHandle.TryGetValue(node.ManagedLibrary, out curProjectHandle))
                    {
                        bProjectHandleFound = true;

                        if (hashSetToSearchFor.Contains(curProjectHandle))
                        {
                            result.Add(new NodeAndProjectHandle(node, curProjectHandle));
                        }
                    }

                    // First sighting: its DisplayName is compared with the id of each searched
                    // handle that has a project. On a match, the library is recorded and the node
                    // is reported.
                    if (!bProjectHandleFound)
                    {
                        foreach (int curProHandle in hashSetToSearchFor)
                        {
                            string strProId;
                            if (!dictProjectHandle2ProjectId.TryGetValue(curProHandle, out strProId))
                            {
                                continue;
                            }
                            if (string.Equals(node.ManagedLibrary.DisplayName, strProId, StringComparison.OrdinalIgnoreCase))
                            {
                                dictManagedLibToProjectHandle.Add(node.ManagedLibrary, curProHandle);
                                result.Add(new NodeAndProjectHandle(node, curProHandle));
                            }
                        }
                    }

                    // A library that matched no searched id is stored with its real handle, or -1,
                    // from ProjectIdCache. For example, a library whose project has handle 7 when
                    // 7 is not searched is stored as 7, and its later nodes are then skipped by
                    // the Contains check.
                    if (!dictManagedLibToProjectHandle.ContainsKey(node.ManagedLibrary))
                    {
                        dictManagedLibToProjectHandle.Add(node.ManagedLibrary, _projectIdCache[node.ManagedLibrary.DisplayName]);
                    }

                    // Returning false keeps the walk descending into every node's children, so
                    // nested occurrences of a library are found as well.
                    return false;
                }
                ));

            return result;
        }
    }
}
