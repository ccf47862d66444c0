/*
 * Builds the navigator's root nodes from the configuration: a project node first, followed by
 * namespace nodes for referenced libraries. The work is done on the first read of RootNodes.
 * Visualizations and image pools are gathered per project. Only objects whose parent lies on the
 * current application chain or at global scope are kept, and for a clashing name the copy nearest
 * the application wins. Library projects are found by walking the library managers' hierarchies
 * into a temporary tree keyed by namespace. In hierarchical mode, visualizations are grouped under
 * structured-view folders and namespace nodes are nested like the library references; in flat
 * mode, each library project becomes a single namespace root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    internal class VisuNodeTreeBuilder
    {
        /// <summary>
        /// Null until the first read of RootNodes; after that, the same list is returned without
        /// being rebuilt.
        /// </summary>
        List<VisuNodeBase> _rootNodes;
        readonly IVisuNodeTreeBuilderConfig _config;

        internal VisuNodeTreeBuilder(IVisuNodeTreeBuilderConfig config)
        {
            Debug.Assert(config != null, "config != null");
            _config = config;
        }

        public IEnumerable<VisuNodeBase> RootNodes
        {
            get
            {
                if (_rootNodes == null)
                {
                    BuildTree();
                }
                return _rootNodes;
            }
        }


        void BuildTree()
        {
            _rootNodes = new List<VisuNodeBase>();

            // The project node is added first, so it heads the roots before any namespace node.
            VisuNodeProject projectNode = new VisuNodeProject(_config.ProjectHandle);
            _rootNodes.Add(projectNode);

            if (_config.Hierarchical)
            {
                // The project's visualizations, and any folders that hold them, become children of
                // the project node. Only top-level items are yielded here; nested ones were
                // already attached to their folder.
                foreach (var visuNode in HierarchifyNodesFromProject(GetProjectVisualizations(_config.ProjectHandle), _config.ProjectHandle))
                {
                    visuNode.Parent = projectNode;
                }

                foreach (var nsNode in GetNamespaceNodeTree())
                {
                    _rootNodes.Add(nsNode);
                }
            }
            else
            {
                foreach (var visuNode in GetProjectVisualizations(_config.ProjectHandle))
                {
                    visuNode.Parent = projectNode;
                }

                // In flat mode, each library project that has visualizations becomes one namespace
                // root, with no nesting by reference.
                _rootNodes.AddRange(GetReachableLibNodes());
            }
        }

        /// <summary>
        /// A deferred iterator: no folder nodes are created until the result is enumerated. Each
        /// node's structured-view parent decides where it goes. A node with no parent or a
        /// non-folder parent stays top-level. Otherwise it is attached to a folder node, and the
        /// folder chain above it is built as needed. Top-level nodes are yielded before top-level
        /// folders.
        /// </summary>
        IEnumerable<VisuNodeBase> HierarchifyNodesFromProject(IEnumerable<VisuNode> nodes, int projectHandle)
        {
            Debug.Assert(nodes != null, "nodes != null");

            var rootNodes = new LList<VisuNode>();
            var rootFolders = new LList<VisuNodeFolder>();
            var svnodes2folder = new LDictionary<ISVNode, VisuNodeFolder>();

            foreach (var visuNode in nodes)
            {
                IStructuredView sv = DeriveStructuredView(visuNode);
                Debug.Assert(sv != null, "sv != null");

                // The lookup uses the node's own GUID in the view picked by DeriveStructuredView.
                ISVNode svnode = sv.GetNode(visuNode.MetaObjectStub.ObjectGuid);
                if (svnode.Parent == null || !svnode.Parent.IsFolder)
                {
                    rootNodes.Add(visuNode);
                }
                else
                {
                    VisuNodeFolder folderNode = GetFolderNodeRecursively(sv, svnode.Parent, svnodes2folder, rootFolders);
                    Debug.Assert(folderNode != null, "folderNode != null");
                    visuNode.Parent = folderNode;
                }
            }

            foreach (var v in rootNodes)
            {
                yield return v;
            }
            foreach (var v in rootFolders)
            {
                yield return v;
            }
        }

        /// <summary>
        /// Folder nodes are memoized per structured-view node, so visualizations that share a
        /// folder end up under one folder node. The entry is added before recursing upward. For
        /// folders F1/F2 holding V, the call for F2 creates F2, recurses to create F1 as a root
        /// folder, and then sets F2.Parent to F1.
        /// </summary>
        VisuNodeFolder GetFolderNodeRecursively(IStructuredView sv, ISVNode folderNode, LDictionary<ISVNode, VisuNodeFolder> svnodes2folder, LList<VisuNodeFolder> rootFolders)
        {
            Debug.Assert(sv != null, "sv != null");
            Debug.Assert(folderNode != null && folderNode.IsFolder, "folderNode != null && folderNode.IsFolder");
            Debug.Assert(svnodes2folder != null, "svnodes2folder != null");
            Debug.Assert(rootFolders != null, "rootFolders != null");

            VisuNodeFolder folder;
            if (svnodes2folder.TryGetValue(folderNode, out folder))
            {
                return folder;
            }

            VisuNodeFolder newFolder = new VisuNodeFolder(folderNode);
            svnodes2folder.Add(folderNode, newFolder);

            if (folderNode.Parent != null && folderNode.Parent.IsFolder)
            {
                var visuParent = GetFolderNodeRecursively(sv, folderNode.Parent, svnodes2folder, rootFolders);
                Debug.Assert(visuParent != null, "visuParent != null");
                newFolder.Parent = visuParent;
            }
            else
            {
                rootFolders.Add(newFolder);
            }

            return newFolder;
        }

        IStructuredView DeriveStructuredView(VisuNode node)
        {
            Debug.Assert(node != null, "node != null");

            // Objects at the project root are looked up in the POUs view; objects with a parent
            // object are looked up in the devices view.
            return (node.MetaObjectStub.ParentObjectGuid == Guid.Empty)
                ? APEnvironment.ObjectMgr.GetStructuredView(node.MetaObjectStub.ProjectHandle, Guids.StructuredViewPous)
                : APEnvironment.ObjectMgr.GetStructuredView(node.MetaObjectStub.ProjectHandle, Guids.StructuredViewDevices);
        }

        /// <summary>
        /// Gathers the candidate objects of one project and removes name clashes. When IncludeVisus
        /// holds, visualizations are kept only if their parent is in the allowed set and the
        /// config's DisplayNode accepts them. When IncludeImagePools holds, image pools are kept
        /// too. The resulting List is reused later by callers, which enumerate it more than once.
        /// </summary>
        IEnumerable<VisuNode> GetProjectVisualizations(int projectHandle)
        {
            // For a library project, this set holds only Guid.Empty, so only that project's
            // root-level visualizations pass the parent check.
            var allowedParentGuids = new HashSet<Guid>(GetAllowedParentObjectsInOrder(projectHandle));
            var name2visu = new LDictionary<string, VisuNode>();
            var name2ambigousVisus = new LDictionary<string, List<VisuNode>>();

            foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

                if (Utilities.IsHiddenInternalVisualization(mos))
                {
                    continue;
                }

                bool addNode = false;
                if (_config.IncludeVisus
                    && allowedParentGuids.Contains(mos.ParentObjectGuid)
                    && typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)
                    && _config.DisplayNode(new VisuNode(mos)))
                {
                    addNode = true;
                }
                else if (_config.IncludeImagePools && typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
                {
                    addNode = true;
                }
                if (addNode)
                {
                    VisuNode firstVisuWithThatName;
                    // The first object with a given name goes into name2visu. A second object with
                    // that name moves the first one into a new ambiguous list and adds itself
                    // there. Later ones are appended to that list. For example, the names A, B, A,
                    // A leave B unambiguous and A with three candidates.
                    if (name2visu.TryGetValue(mos.Name, out firstVisuWithThatName)
                        || name2ambigousVisus.ContainsKey(mos.Name))
                    {
                        name2visu.Remove(mos.Name);
                        List<VisuNode> ambigousVisusWithThatName;
                        if (!name2ambigousVisus.TryGetValue(mos.Name, out ambigousVisusWithThatName))
                        {
                            ambigousVisusWithThatName = new List<VisuNode>();
                            name2ambigousVisus.Add(mos.Name, ambigousVisusWithThatName);
                            Debug.Assert(firstVisuWithThatName != null, "firstVisuWithThatName != null");
                            ambigousVisusWithThatName.Add(firstVisuWithThatName);
                        }
                        // Image pools are wrapped as ImagePoolNode so that they can share the
                        // VisuNode-typed collections.
                        ambigousVisusWithThatName.Add(typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) ? new VisuNode(mos) : (VisuNode)new ImagePoolNode(mos));
                    }
                    else
                    {
                        name2visu.Add(mos.Name, typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) ? new VisuNode(mos) : (VisuNode)new ImagePoolNode(mos));
                    }
                }
            }

            var unambigousVisus = new List<VisuNode>(name2visu.Count);
            unambigousVisus.AddRange(name2visu.Values);
            if (name2ambigousVisus.Count > 0)
            {
                unambigousVisus.AddRange(DisambiguifyVisuNodes(name2ambigousVisus, projectHandle));
            }

            return unambigousVisus;
        }

        /// <summary>
        /// For each clashing name, picks the candidate whose parent appears earliest in the
        /// allowed-parent order. A parent outside that order ranks as the order's length. With the
        /// order [application, outer application, Guid.Empty], a candidate under the outer
        /// application (rank 1) beats a global one (rank 2). On equal rank, the earlier candidate
        /// is kept.
        /// </summary>
        IEnumerable<VisuNode> DisambiguifyVisuNodes(LDictionary<string, List<VisuNode>> name2ambigousVisus, int projectHandle)
        {
            Debug.Assert(name2ambigousVisus.Count > 0, "name2ambigousVisus.Count > 0");

            var parentsInOrder = GetAllowedParentObjectsInOrder(projectHandle);

            foreach (List<VisuNode> ambigouslyNamedVisuList in name2ambigousVisus.Values)
            {
                int minRank = int.MaxValue;
                VisuNode minVisu = null;
                foreach (var visu in ambigouslyNamedVisuList)
                {
                    int rank = 0;
                    foreach (var guid in parentsInOrder)
                    {
                        if (visu.MetaObjectStub.ParentObjectGuid == guid)
                        {
                            break;
                        }
                        ++rank;
                    }
                    if (rank < minRank)
                    {
                        minRank = rank;
                        minVisu = visu;
                    }
                }
                Debug.Assert(minVisu != null, "minVisu != null");
                yield return minVisu;
            }
        }

        /// <summary>
        /// A deferred iterator, so the object manager is queried again on each enumeration. It
        /// starts at the configured application and climbs through the parents while they are
        /// application objects, so nearer scopes come first. Guid.Empty, standing for global scope,
        /// is yielded last. The application chain is used only for the configured project and only
        /// when ApplicationGuid is set.
        /// </summary>
        IEnumerable<Guid> GetAllowedParentObjectsInOrder(int projectHandle)
        {
            //current application
            if (projectHandle == _config.ProjectHandle  &&  _config.ApplicationGuid != Guid.Empty)
            {
                IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(_config.ProjectHandle, _config.ApplicationGuid);
                while (typeof(IApplicationObject).IsAssignableFrom(mosCurrent.ObjectType))
                {
                    yield return mosCurrent.ObjectGuid;

                    if (mosCurrent.ParentObjectGuid == Guid.Empty)
                    {
                        break;
                    }
                    mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(_config.ProjectHandle, mosCurrent.ParentObjectGuid);
                }
            }

            //global scope
            yield return Guid.Empty;
        }

        /// <summary>
        /// The sentinel's namespace tree gives the set of referenced library projects. Each one is
        /// paired with the first library item that was reached for it.
        /// </summary>
        IEnumerable<VisuNodeBase> GetReachableLibNodes()
        {
            SentinelLibItem sentinel = new SentinelLibItem(GetLibMans());
            Dictionary<int, TemporaryLibItem> projectHandles2LibItem = new Dictionary<int, TemporaryLibItem>();
            sentinel.CollectUsedProjects(projectHandles2LibItem);

            foreach (int libProjectHandle in projectHandles2LibItem.Keys)
            {
                var libVisus = GetProjectVisualizations(libProjectHandle);
                Debug.Assert(libVisus != null, "libVisus != null");
                // Library projects without matching visualizations get no namespace node.
                if (!Fun.IsEmpty(libVisus))
                {
                    VisuNodeNamespace namespaceNode = new VisuNodeNamespace(
                        projectHandles2LibItem[libProjectHandle].Namespace,
                        libProjectHandle);
                    foreach (var visu in libVisus)
                    {
                        visu.Parent = namespaceNode;
                        namespaceNode.AddChild(visu);
                    }
                    yield return namespaceNode;
                }
            }
        }

        /// <summary>
        /// Hierarchical variant: the visualizations of each library project are attached to the
        /// library item that the first visualization's context path leads to. Namespace nodes are
        /// then created top-down only where visualizations exist at or below a library item.
        /// </summary>
        IEnumerable<VisuNodeNamespace> GetNamespaceNodeTree()
        {
            SentinelLibItem sentinel = new SentinelLibItem(GetLibMans());
            Dictionary<int, TemporaryLibItem> projectHandles2LibItem = new Dictionary<int, TemporaryLibItem>();
            sentinel.CollectUsedProjects(projectHandles2LibItem);

            IVisualObjectSearchAlgorithms3 searchAlgorithms3 = APEnvironment.CreateCachingVisualizationAlgorithmHelper();

            foreach (int libProjectHandle in projectHandles2LibItem.Keys)
            {
                var libVisusEnum = GetProjectVisualizations(libProjectHandle);
                Debug.Assert(libVisusEnum != null, "libVisus != null");

                if (!Fun.IsEmpty(libVisusEnum))
                {
                    VisuNode first = Fun.First(libVisusEnum);
                    Debug.Assert(first != null, "first != null");
                    string path = null;
                    // Image pools and visualizations use different path lookups. Both resolve the
                    // path as seen from the configured project and application.
                    if (typeof(IImagePoolObject).IsAssignableFrom(first.MetaObjectStub.ObjectType))
                    {
                        path = searchAlgorithms3.GetObjectPathWithContext(first.MetaObjectStub.ProjectHandle, first.MetaObjectStub.ObjectGuid, _config.ProjectHandle, _config.ApplicationGuid);
                    }
                    else
                    {
                        path = ((IVisualObjectSearchAlgorithms2)searchAlgorithms3).GetVisualizationPathWithContext(first.MetaObjectStub.ProjectHandle, first.MetaObjectStub.ObjectGuid, _config.ProjectHandle, _config.ApplicationGuid);
                    }

                    Debug.Assert(path != null, "path != null");

                    // All tokens except the last are namespaces, and the last is the object name.
                    // A path "LibA.LibB.V1" walks sentinel, then LibA, then LibB. GetByNamespace
                    // uses the dictionary indexer, so a token missing from the tree throws
                    // KeyNotFoundException.
                    string[] pathTokens = path.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    Debug.Assert(pathTokens.Length > 1, "pathTokens.Length > 1");

                    TemporaryLibItemBase resultingNode = sentinel;
                    for (int i = 0; i < pathTokens.Length-1; i++)
                    {
                        resultingNode = resultingNode.GetByNamespace(pathTokens[i]);
                    }

                    var tmpLibItem = resultingNode as TemporaryLibItem;

                    Debug.Assert(tmpLibItem != null, "resultingNode != null");

                    // The deferred hierarchy iterator is stored as it is and enumerated only when
                    // the namespace nodes are created.
                    tmpLibItem.AssignReferencedVisualizations(HierarchifyNodesFromProject(libVisusEnum, libProjectHandle));
                }
            }

            return sentinel.CreateNamespaceNodesIfNecessary();
        }

        /// <summary>
        /// Yields library managers in scope order: those that are direct sub-objects of each
        /// application on the chain, then, for global scope, the library managers at the project
        /// root.
        /// </summary>
        IEnumerable<ILibManObject6> GetLibMans()
        {
            IEnumerable<Guid> allowedGuids = GetAllowedParentObjectsInOrder(_config.ProjectHandle);

            foreach (var guid in allowedGuids)
            {
                if (guid != Guid.Empty)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_config.ProjectHandle, guid);
                    foreach (Guid childGuid in mos.SubObjectGuids)
                    {
                        IMetaObjectStub childMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_config.ProjectHandle, childGuid);
                        if (typeof(ILibManObject6).IsAssignableFrom(childMos.ObjectType))
                        {
                            yield return (ILibManObject6)APEnvironment.ObjectMgr.GetObjectToRead(_config.ProjectHandle, childGuid).Object;
                        }
                    }
                }
                else
                {
                    foreach (var rootGuid in APEnvironment.ObjectMgr.GetAllObjects(_config.ProjectHandle))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_config.ProjectHandle, rootGuid);
                        if (mos.ParentObjectGuid == Guid.Empty && typeof(ILibManObject6).IsAssignableFrom(mos.ObjectType))
                        {
                            yield return (ILibManObject6)APEnvironment.ObjectMgr.GetObjectToRead(_config.ProjectHandle, rootGuid).Object;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A node of the temporary library tree; its children are keyed by namespace with the
        /// default case-sensitive string comparer.
        /// </summary>
        [DebuggerDisplay("TemporaryLibItemBase: ChildCount {_namespace2childLib.Count}")]
        abstract class TemporaryLibItemBase
        {
            internal abstract void CollectUsedProjects(Dictionary<int, TemporaryLibItem> projectHandles2libItem);

            internal TemporaryLibItem GetByNamespace(string st)
            {
                Debug.Assert(_namespace2childLib.ContainsKey(st), "_namespace2childLib.ContainsKey(st)");
                return _namespace2childLib[st];
            }

            protected readonly Dictionary<string, TemporaryLibItem> _namespace2childLib = new Dictionary<string, TemporaryLibItem>();
        }

        /// <summary>
        /// The invisible root of the temporary library tree. Its children are the top-level
        /// references of every library manager that resolve to a loaded library project.
        /// </summary>
        class SentinelLibItem : TemporaryLibItemBase
        {
            internal SentinelLibItem(IEnumerable<ILibManObject6> libmans)
            {
                Debug.Assert(libmans != null, "libmans != null");
                var id2project = FillLib2ProjectDict();

                foreach (var libman in libmans)
                {
                    foreach (var node in GetLibraryHierarchy(libman))
                    {
                        int libprojectHandle;
                        if (node.ManagedLibrary != null && id2project.TryGetValue(node.ManagedLibrary.DisplayName, out libprojectHandle))
                        {
                            TemporaryLibItem newTemporaryLibItem = new TemporaryLibItem(node, libman, libprojectHandle, id2project);
                            // When two top-level references share a namespace, the first one seen
                            // is kept.
                            if (!_namespace2childLib.ContainsKey(newTemporaryLibItem.Namespace))
                            {
                                _namespace2childLib.Add(newTemporaryLibItem.Namespace, newTemporaryLibItem);
                            }
                        }
                    }
                }
            }

            internal IEnumerable<VisuNodeNamespace> CreateNamespaceNodesIfNecessary()
            {
                foreach (var libItem in _namespace2childLib.Values)
                {
                    VisuNodeNamespace namespaceNode = libItem.CreateNamespaceNodeIfNecessary();
                    if (namespaceNode != null)
                    {
                        yield return namespaceNode;
                    }
                }
            }

            internal override void CollectUsedProjects(Dictionary<int, TemporaryLibItem> projectHandles2libItem)
            {
                foreach (var libItem in _namespace2childLib.Values)
                    libItem.CollectUsedProjects(projectHandles2libItem);
            }

            IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
            {
                Debug.Assert(lmo != null, "lmo != null");
                ILibManObject9 lmo2 = lmo as ILibManObject9;
                // The compact hierarchy is preferred when the library manager supports
                // ILibManObject9.
                return (lmo2 != null) ? lmo2.GetLibraryHierarchyCompact() : lmo.GetLibraryHierarchy();
            }

            /// <summary>
            /// Maps library project IDs to project handles, ignoring case. A later library project
            /// with the same ID overwrites an earlier one. References are matched on
            /// ManagedLibrary.DisplayName against these IDs.
            /// </summary>
            static LDictionary<string, int> FillLib2ProjectDict()
            {
                LDictionary<string, int> res = new LDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                foreach (var project in APEnvironment.Engine.Projects.Projects)
                {
                    if (project.Library)
                    {
                        res[project.Id] = project.Handle;
                    }
                }
                
                return res;
            }
        }

        /// <summary>
        /// One library reference resolved to a loaded project. The constructor builds the whole
        /// subtree of nested references, and the results of a later tree build are stored on it.
        /// </summary>
        [DebuggerDisplay("TemporaryLibItem: Namespace {_namespace}, Project {_projectHandle}")]
        class TemporaryLibItem : TemporaryLibItemBase
        {
            readonly ILibManObject6 _lmo;
            readonly ILibManNode _node;
            readonly int _projectHandle;
            readonly string _namespace;

            IEnumerable<VisuNodeBase> _referencedVisualizations;

            internal TemporaryLibItem(ILibManNode node, ILibManObject6 lmo, int libProjectHandle, LDictionary<string, int> libid2projectHandle)
            {
                Debug.Assert(node != null, "node != null");
                Debug.Assert(lmo != null, "lmo != null");
                Debug.Assert(libid2projectHandle != null, "libid2projectHandle != null");
                Debug.Assert(libProjectHandle != 0, "libProjectHandle != 0");

                _node = node;
                _lmo = lmo;
                _projectHandle = libProjectHandle;

                var item = _lmo.Find(_node.Id);
                Debug.Assert(item != null, "item != null");

                // The namespace comes from the library manager's item for this node, not from the
                // hierarchy node itself.
                _namespace = item.Namespace;
                

                Recurse(libid2projectHandle);
            }

            /// <summary>
            /// Child references are expanded only when the node has no RecursionNode. A child is
            /// kept only if its library resolves to a loaded project, and for a repeated namespace
            /// the later child replaces the earlier one.
            /// </summary>
            void Recurse(LDictionary<string, int> libid2projectHandle)
            {
                if (_node.RecursionNode == null)
                {
                    foreach (var childNode in _node.ChildNodes)
                    {
                        int libprojectHandle;
                        if (childNode.ManagedLibrary != null && libid2projectHandle.TryGetValue(childNode.ManagedLibrary.DisplayName, out libprojectHandle))
                        {
                            var newTemporaryLibItem = new TemporaryLibItem(childNode, _lmo, libprojectHandle, libid2projectHandle);
                            _namespace2childLib[newTemporaryLibItem.Namespace] = newTemporaryLibItem;
                        }
                    }
                }
            }

            internal string Namespace
            {
                get { return _namespace; }
            }

            internal void AssignReferencedVisualizations(IEnumerable<VisuNodeBase> visus)
            {
                _referencedVisualizations = visus;
            }

            /// <summary>
            /// Depth-first. The first item reached for a project handle is recorded, and the
            /// subtree of a later duplicate is not walked, so each project appears once.
            /// </summary>
            internal override void CollectUsedProjects(Dictionary<int, TemporaryLibItem> projectHandles2libItem)
            {
                if (!projectHandles2libItem.ContainsKey(_projectHandle))
                {
                    projectHandles2libItem.Add(_projectHandle, this);
                    foreach (var libItem in _namespace2childLib.Values)
                        libItem.CollectUsedProjects(projectHandles2libItem);
                }
            }

            /// <summary>
            /// A namespace node is created only when the first child arrives, so a library item
            /// with no visualizations at or below it yields null and is left out of the tree.
            /// </summary>
            internal VisuNodeNamespace CreateNamespaceNodeIfNecessary()
            {
                VisuNodeNamespace namespaceNode = null;
                foreach (var childNode in GetChildNodesIfNecessary())
                {
                    if (namespaceNode == null)
                    {
                        namespaceNode = new VisuNodeNamespace(_namespace, _projectHandle);
                    }
                    childNode.Parent = namespaceNode;
                }

                return namespaceNode;
            }

            /// <summary>
            /// Assigned visualizations come first, followed by namespace nodes for child library
            /// items, which are built recursively in the same way.
            /// </summary>
            IEnumerable<VisuNodeBase> GetChildNodesIfNecessary()
            {
                if (_referencedVisualizations != null)
                {
                    foreach (var visu in _referencedVisualizations)
                    {
                        yield return visu;
                    }
                }

                foreach (var libItem in _namespace2childLib.Values)
                {
                    VisuNodeNamespace namespaceNode = libItem.CreateNamespaceNodeIfNecessary();
                    if (namespaceNode != null)
                    {
                        yield return namespaceNode;
                    }
                }
            }
        }
    }
}
