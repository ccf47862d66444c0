/*
 * Collects the library projects a visualisation references, together with optional namespace
 * providers, and turns them into generated variable declarations that describe the library
 * hierarchy and each library's namespaces. AddProject fills a handle-keyed map and records the
 * root project and application on its first effective call. GetLMInfoForAmbigousLibs then reads
 * the cached library hierarchies for that root, keeps only branches leading to recorded libraries,
 * and copies symbol-publishing nodes up to their grandparents. It also resolves a compiler
 * namespace and a visu namespace for each recorded handle. The resulting LanguageModelInfo writes
 * libraries, child references, roots and a registering hierarchy instance into a StringBuilder, in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

// ElreVia using
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration {

	/// <summary>
	/// Manages conversion of Attribute &quot;namespace&quot; &lt;-&gt; ProjekInfo index and vice versa
	/// </summary>
	internal class CompactNamespaceMappingTable : INamespacesMappingTable {
		#region fields

		/// <summary>
		/// Supplies the library info cache, which gives the per-root hierarchies and the
		/// display-name to id lookup used when marking nodes.
		/// </summary>
		private readonly NamespacesSearcher _searcher;

		/// <summary>
		/// Keyed by project handle; the sorted order makes namespace infos come out ordered by
		/// handle. A null value means no namespace provider is known yet for that library.
		/// </summary>
		private readonly SortedDictionary<int, INamespaceExpressionProvider> _referencedLibs2OptNamespaceProvider = new SortedDictionary<int, INamespaceExpressionProvider>();

		/// <summary>
		/// -1 means no project has been added yet; the first effective AddProject call replaces it.
		/// </summary>
		private int _rootProjectHandle = -1;

		/// <summary>
		/// Application guid captured together with _rootProjectHandle; it selects the cache entry
		/// and the application precompile set.
		/// </summary>
		private Guid _appGuid;
		#endregion fields

		#region ctor

		internal CompactNamespaceMappingTable(NamespacesSearcher searcher) {
			Debug.Assert(searcher != null, "searcher != null");
			_searcher = searcher;
		}
		#endregion ctor

		/// <summary>
		/// Root handle and application are taken only from the first call that gets past the first
		/// check; later calls cannot change them. For example, calls with roots 5 and then 9 leave
		/// 5 as the root.
		/// </summary>
		public void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor, INamespaceExpressionProvider optNamespaceExprProvider) {
			// Skips the root project itself. Before the first recorded call this compares against
			// -1.
			if (_rootProjectHandle == projectHandleToSearchFor) {
				return;
			}
			if (_rootProjectHandle == -1) {
				_rootProjectHandle = rootProjectHandle;
				_appGuid = searchApplication;
			}

			// The primary project is never recorded, and nothing is recorded when there is no
			// primary project. The root and application may still have been captured just above.
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null || project.Handle == projectHandleToSearchFor) {
				return;
			}

			INamespaceExpressionProvider optNamespaceProvider;
			// A library can appear more than once in the hierarchy. Only a null provider is
			// upgraded to a non-null one; the first non-null provider is kept.
			if (_referencedLibs2OptNamespaceProvider.TryGetValue(projectHandleToSearchFor, out optNamespaceProvider)) {
				// known lib (dupl. hier. allowed)
				if (optNamespaceProvider == null && optNamespaceExprProvider != null) {
					// replace imported (no compiler namespace)
					// with its originals (with optional namespace attribute/compiler namespace)
					_referencedLibs2OptNamespaceProvider[projectHandleToSearchFor] = optNamespaceExprProvider;
				}
			}
			else {
				// unknown -> add
				_referencedLibs2OptNamespaceProvider[projectHandleToSearchFor] = optNamespaceExprProvider;
			}
		}

		/// <summary>
		/// Call after all AddProject calls. With no calls, the root stays -1 and the guid stays
		/// empty.
		/// </summary>
		public INamespacesLanguageModelInfo GetLMInfoForAmbigousLibs() {
			// Materialising the lazy GetHierarchies here runs marking, pruning and symbol
			// publishing exactly once per hierarchy; the code generator enumerates the list
			// several times.
			var libHierarchies  = new List<LibraryHierarchyCompact>(GetHierarchies());

			// One NamespaceInfoCollector serves all handles, so its precompile lookups and handle
			// table are built once.
			var collector       = new NamespaceInfoCollector(_appGuid, _searcher.LibInfoCache.ProjectIds);
			var namespaceInfos  = new List<NamespaceInfo>(
				_referencedLibs2OptNamespaceProvider.Select(projectHandle2namespaceprovider => collector.GetNamespaceInfo(projectHandle2namespaceprovider.Key, projectHandle2namespaceprovider.Value))
			);

			return new LanguageModelInfo(libHierarchies, namespaceInfos);
		}
		
		#region private harvesting
		private void TraverseHierarchyAndMarkUsed(LibraryHierarchyCompact hierarchy) {
			Debug.Assert(hierarchy != null, "hierarchy != null");
			foreach (var node in hierarchy.GetHierarchy()) {
				TraverseHierarchyNodeAndMarkUsed(node);
			}
		}

		/// <summary>
		/// Uses the cache's display-name lookup to get the value that is compared against the
		/// handle keys of the recorded map. A match marks the node and all its ancestors, and the
		/// walk continues into every child.
		/// </summary>
		private void TraverseHierarchyNodeAndMarkUsed(LibraryHierarchyNode node) {
			Debug.Assert(node != null, "node != null");
			Debug.Assert(node.LibManNode.ManagedLibrary != null, "node.LibManNode.ManagedLibrary != null");

			var id = _searcher.LibInfoCache.ProjectIds[node.LibManNode.ManagedLibrary.DisplayName];
			if (_referencedLibs2OptNamespaceProvider.ContainsKey(id)) {
				node.MarkUsed();
			}

			foreach (var child in node.Children) {
				TraverseHierarchyNodeAndMarkUsed(child);
			}
		}

		/// <summary>
		/// Each hierarchy is built, marked, pruned and then published, in that order. Publishing
		/// must see the pruned tree, because clones are inserted only beside nodes that survived.
		/// </summary>
		private IEnumerable<LibraryHierarchyCompact> GetHierarchies() {
			var cachedHierarchies = _searcher.LibInfoCache[_rootProjectHandle, _appGuid, false].Select(
				info => new LibraryHierarchyCompact(info.RootLibManObject)
			);

			foreach (var hierarchy in cachedHierarchies) {
				TraverseHierarchyAndMarkUsed(hierarchy);
				// Removes every branch that contains no recorded library.
				hierarchy.Optimize();
				hierarchy.EvaluatePublishSymbols();
				yield return hierarchy;
			}
		}

		/// <summary>
		/// Resolves the compiler and visu namespace expressions for one project handle, trying an
		/// explicit provider first and then the application and pool library tables.
		/// </summary>
		private class NamespaceInfoCollector {
			#region fields
			private readonly CompilerNamespaceInfo _appLibInfos;
			private readonly CompilerNamespaceInfo _poolLibInfos;
			private readonly Guid _searchingApp;
			private readonly Dictionary<int, string> _projectHandle2projectId = new Dictionary<int, string>();
			#endregion fields

			#region ctor
			internal NamespaceInfoCollector(Guid searchingAppGuid, ProjectIdCache projectIds) {
				_searchingApp = searchingAppGuid;
				// The application's own precompile set is consulted first; the set under
				// Guid.Empty is the fallback pool, read for the same application.
				_appLibInfos = new CompilerNamespaceInfo(searchingAppGuid, searchingAppGuid);
				_poolLibInfos = new CompilerNamespaceInfo(Guid.Empty, searchingAppGuid);

				// Builds a handle-to-id table from every loaded project; on a duplicate handle, a
				// later project overwrites an earlier one.
				foreach (IProject proj in APEnvironment.Engine.Projects.Projects) {
					_projectHandle2projectId[proj.Handle] = proj.Id;
				}
			}
			#endregion ctor

			#region internal

			/// <summary>
			/// Compiler namespace precedence is provider expression, then derived namespace, then
			/// the visu namespace converted to a literal expression.
			/// </summary>
			internal NamespaceInfo GetNamespaceInfo(int projectHandle, INamespaceExpressionProvider optNamespaceProvider) {
				// get visu-namespace
				var visuNamespace        = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(projectHandle, _searchingApp);

				// get project id for prj-handle
				string projectId;
				// An unknown handle is treated as an internal error: it traces a failure and then
				// throws InvalidOperationException.
				if (!_projectHandle2projectId.TryGetValue(projectHandle, out projectId)) {
					var message = string.Format("Cannot resolve project handle {0} to according project id", projectHandle);
					Trace.Fail(message);
					throw new InvalidOperationException(message);
				}

				// get compile-namespace
				string compilerNamespace;
				var compilerNamespaceSource = optNamespaceProvider != null ? optNamespaceProvider.CompilerNamespaceExpression : null;
				if (compilerNamespaceSource != null) {
					compilerNamespace = compilerNamespaceSource;
				} else {
					compilerNamespace = TryDeriveCompilerNamespace(projectHandle, projectId);
					// An empty visu namespace is not used as a fallback, so the compiler namespace
					// may stay null here.
					if (compilerNamespace == null && !String.IsNullOrEmpty(visuNamespace)) {
						compilerNamespace = Utilities.String2StringLiteralExpression(visuNamespace);
					}
				}

				// The reverse fallback runs only when the visu namespace is null, not when it is
				// empty.
				if (visuNamespace == null && compilerNamespace != null) {
					visuNamespace = Utilities.StringLiteral2StringExpression(compilerNamespace);
				}
				return new NamespaceInfo(projectHandle, projectId, compilerNamespace, visuNamespace);
			}

			/// <summary>
			/// Returns a literal expression from the first table that references the project and
			/// yields a namespace. Null, with a trace line, means neither table gave one.
			/// </summary>
			private string TryDeriveCompilerNamespace(int projectHandle, string projectId) {
				if (_appLibInfos.IsReferencedLibrary(projectId)) {
					var ns = _appLibInfos.TryDeriveNamespace(projectId);
					if (ns != null) {
						return Utilities.String2StringLiteralExpression(ns);
					}
				}

				if (_poolLibInfos.IsReferencedLibrary(projectId)) {
					var ns = _poolLibInfos.TryDeriveNamespace(projectId);
					if (ns != null) {
						return Utilities.String2StringLiteralExpression(ns);
					}
				}

				Trace.WriteLine(String.Format("Visu, CodeGen: Unable to derive namespace for library {0}!", projectId));
				return null;
			}
			#endregion internal

			/// <summary>
			/// Snapshot of one precompile set's library table for an application, with its
			/// referenced library ids copied into a case-insensitive set for fast membership tests.
			/// </summary>
			private sealed class CompilerNamespaceInfo {
				private readonly IPreCompileContext9 _pcc;
				private readonly ILibraryTable4      _libraryTable;
				private readonly HashSet<string>     _references = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

				internal CompilerNamespaceInfo(Guid precompileSet, Guid application) {
					var set = APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(precompileSet);
					Debug.Assert(set != null, "set != null");
					_pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(precompileSet) as IPreCompileContext9;
					Debug.Assert(_pcc != null, "_pcc != null");
					_libraryTable = set.GetLibraryTable(application) as ILibraryTable4;
					Debug.Assert(_libraryTable != null, "_libraryTable != null");
					foreach (var reference in _libraryTable.AllReferencedLibraries()) {
						_references.Add(reference);
					}
				}

				/// <summary>
				/// Delegates to the library table's recursive namespace lookup within this set's
				/// precompile context; a null result makes the caller fall back to the next table.
				/// </summary>
				internal string TryDeriveNamespace(string projectId) {
					return _libraryTable.GetLocalLibraryNamespaceRecursive(_pcc, projectId);
				}

				internal bool IsReferencedLibrary(string projectId) {
					return _references.Contains(projectId);
				}

				internal void FillLibInfo(string headline, StringBuilder sb) {
					Debug.Assert(headline != null, "headline != null");
					Debug.Assert(sb != null, "sb != null");
					sb.AppendLine(String.Format("--- {0} ---", headline));
					sb.AppendLine("From Hashset");
					var orderedReferences = new List<string>(_references);
					orderedReferences.Sort();
					foreach (var reference in orderedReferences) {
						sb.AppendLine(String.Format(" * {0}", reference));
					}
					sb.AppendLine("From allReferended");
					foreach (var reference in _libraryTable.AllReferencedLibraries()) {
						sb.AppendLine(String.Format(" * {0}", reference));
					}
					sb.AppendLine();
				}
			}
		}
		#endregion private harvesting

		#region private

		/// <summary>
		/// Immutable record of one library's handle, id and both namespace expressions, read by the
		/// code generator.
		/// </summary>
		private class NamespaceInfo {
			#region fields
			private readonly int    _projectHandle;
			private readonly string _projectId;
			private readonly string _compilerNamespaceExpression;
			private readonly string _visuNamespaceExpression;
			#endregion fields

			#region ctor
			internal NamespaceInfo(int projectHandle, string projectId, string compilerNamespaceExpression, string visuNamespace) {
				Debug.Assert(projectId != null, "projectId != null");
				Debug.Assert(compilerNamespaceExpression != null, "compilerNamespaceExpression != null");
				Debug.Assert(visuNamespace != null, "visuNamespace != null");

				_projectHandle = projectHandle;
				_projectId = projectId;
				// Only the visu namespace is converted here; the compiler value is already an
				// expression. LibraryInitValue relies on this when it compares the two.
				_visuNamespaceExpression    = Utilities.String2StringLiteralExpression(visuNamespace);
				_compilerNamespaceExpression = compilerNamespaceExpression;
			}
			#endregion ctor

			#region properties
			internal string ProjectId {
				get { return _projectId; }
			}

			internal int ProjectHandle {
				get { return _projectHandle; }
			}

			internal string CompilerNamespaceExpression {
				get { return _compilerNamespaceExpression; }
			}

			internal string VisuNamespaceExpression {
				get { return _visuNamespaceExpression; }
			}
			#endregion properties
		}

		/// <summary>
		/// Tree of hierarchy nodes for one cached library manager object. It owns the root list
		/// that pruning, publishing and AddUnique change in place.
		/// </summary>
		private class LibraryHierarchyCompact {
			#region fields
			private readonly ILibManObject9 _lmo;
			private readonly List<LibraryHierarchyNode> _roots = new List<LibraryHierarchyNode>();
			#endregion fields

			#region ctor
			internal LibraryHierarchyCompact(ILibManObject lmo) {
				Debug.Assert(lmo != null, "lmo != null");
				_lmo = lmo as ILibManObject9;
				Debug.Assert(_lmo != null, "_lmo != null");

				foreach (ILibManNode rootNode in _lmo.GetLibraryHierarchyCompact()) {
					// Library made with ElreVia-Wizard don't have a managed Library, but have an default empty one.
					if (rootNode.ManagedLibrary != null) {
						_roots.Add(new LibraryHierarchyNode(_lmo, this, null, rootNode));
					}
				}
			}
			#endregion ctor

			#region properties
			internal ILibManObject9 LibMan {
				get { return _lmo; }
			}
			#endregion properties

			#region internal
			internal void Optimize() {
				Optimize(_roots);
			}
			internal IEnumerable<LibraryHierarchyNode> GetHierarchy() {
				return _roots;
			}

			internal void EvaluatePublishSymbols() {
				EvaluatePublishSymbols(_roots);
			}

			/// <summary>
			/// Iterates backwards so RemoveAt does not shift entries that have not been visited
			/// yet; kept nodes are pruned recursively.
			/// </summary>
			internal static void Optimize(List<LibraryHierarchyNode> list) {
				Debug.Assert(list != null, "list != null");
				for (var i = list.Count - 1; i >= 0; i--) {
					if (!list[i].Used) {
						list.RemoveAt(i);
					} else {
						list[i].Optimize();
					}
				}
			}

			/// <summary>
			/// Used when a child of a root publishes its symbols: its clone becomes a new root
			/// unless a root with the same local namespace already exists.
			/// </summary>
			internal void AddUnique(LibraryHierarchyNode node) {
				AddUnique(_roots, node);
			}
			#endregion internal

			#region private
			internal static void EvaluatePublishSymbols(List<LibraryHierarchyNode> list) {
				Debug.Assert(list != null, "list != null");
				// The count is read once, so clones appended to this list during the pass are not
				// evaluated again in the same loop.
				int   count = list.Count;
				for (int i = 0; i < count; i++) {
					list[i].EvaluatePublishSymbols();
				}
			}

			internal static void AddUnique(List<LibraryHierarchyNode> list, LibraryHierarchyNode node) {
				Debug.Assert(list != null, "list != null");
				Debug.Assert(node != null, "node != null");

				// Uniqueness is by ordinal, case-sensitive local namespace, which forces each
				// candidate's lazy library item lookup.
				if (!list.Any(existingNode => String.Equals(existingNode.LocalNamespace, node.LocalNamespace))) {
					list.Add(node);
				}
			}

			#endregion private
		}

		/// <summary>
		/// One node of a library hierarchy, built recursively from the library manager nodes
		/// together with its whole subtree. It carries a used flag and a lazily resolved library
		/// item.
		/// </summary>
		[DebuggerDisplay("LibraryHierarchyNode: {_node.ManagedLibrary.DisplayName}")]
		private class LibraryHierarchyNode {
			#region fields
			private readonly LibraryHierarchyNode _parent;
			private readonly ILibManNode _node;
			private readonly ILibManObject _lmo;
			private readonly LibraryHierarchyCompact _hierarchy;
			/// <summary>
			/// Deferred so Find runs only when the namespace or attributes are needed, such as
			/// during uniqueness checks, publishing and code generation.
			/// </summary>
			private readonly Lazy<ILibManItem> _libManItem;
			private bool _isUsed;
			private readonly List<LibraryHierarchyNode> _children = new List<LibraryHierarchyNode>();
			#endregion fields

			#region ctor
			internal LibraryHierarchyNode(ILibManObject lmo, LibraryHierarchyCompact hierarchy, LibraryHierarchyNode parent, ILibManNode node) {
				Debug.Assert(lmo != null, "lmo != null");
				Debug.Assert(hierarchy != null, "hierarchy != null");
				Debug.Assert(node != null, "node != null");
				Debug.Assert(node.ManagedLibrary != null, "node.ManagedLibrary != null");

				_lmo = lmo;
				_hierarchy = hierarchy;
				_parent = parent;
				_node = node;
				_libManItem = new Lazy<ILibManItem>(() => DeriveLibManItem());

				// The subtree is built eagerly, so clones made later rebuild all children from the
				// same library manager node.
				foreach (var child in node.ChildNodes) {
					// Libraries made with ElreVia-Wizard doesn't have a managed library.
					if (child.ManagedLibrary != null) {
						_children.Add(new LibraryHierarchyNode(lmo, hierarchy, this, child));
					}
				}
			}
			#endregion ctor

			#region properties
			internal LibraryHierarchyNode Parent {
				get { return _parent; }
			}

			internal ILibManNode LibManNode {
				get { return _node; }
			}
			
			internal string LocalNamespace {
				get { return _libManItem.Value.Namespace; }
			}

			internal bool Used {
				get { return _isUsed; }
			}

			internal List<LibraryHierarchyNode> Children {
				get { return _children; }
			}
			#endregion properties

			#region internal
			internal void Optimize() {
				LibraryHierarchyCompact.Optimize(_children);
			}

			/// <summary>
			/// Propagates to the root, so a used leaf keeps its whole ancestor chain alive through
			/// Optimize.
			/// </summary>
			internal void MarkUsed() {
				_isUsed = true;
				if (_parent != null) {
					_parent.MarkUsed();
				}
			}

			/// <summary>
			/// The clone rebuilds its subtree with no nodes marked. When CompilerVersions.GE_V35_17
			/// is set, marking only walks upward, so the following Optimize drops all rebuilt
			/// children and the clone is a leaf.
			/// </summary>
			internal LibraryHierarchyNode CloneWithChangedParent(LibraryHierarchyNode changedParent) {
				var node = new LibraryHierarchyNode(_lmo, _hierarchy, changedParent, _node);
				if (CompilerVersions.GE_V35_17) {
					node.MarkUsed();
					node.Optimize();
				}
				return node;
			}
			#endregion internal

			#region private

			private ILibManItem DeriveLibManItem() {
				var item = _lmo.Find(_node.Id);
				Debug.Assert(item != null, "item != null");
				return item;
			}

			/// <summary>
			/// False when the library item does not implement IExtendedLibManItemAttributes.
			/// </summary>
			private bool PublishesSymbols {
				get {
					// (for attention see: ILibManItemAttributes2.PublishSymbolsInContainer)
					var attrs = _libManItem.Value as IExtendedLibManItemAttributes;
					if (attrs == null) {
						return false;
					}
					return attrs.PublishSymbolsInContainer;
				}
			}

			private void AddUnique(LibraryHierarchyNode node) {
				LibraryHierarchyCompact.AddUnique(_children, node);
			}

			/// <summary>
			/// A publishing non-root node is copied one level up before its children are evaluated;
			/// the original stays in place.
			/// </summary>
			internal void EvaluatePublishSymbols() {
				if (PublishesSymbols && _parent != null) {
					InsertIntoGreatParent();
				}

				LibraryHierarchyCompact.EvaluatePublishSymbols(_children);
			}

			/// <summary>
			/// When the parent is a root, the clone is added to the hierarchy's root list with no
			/// parent; otherwise it goes into the grandparent's children. In both cases an equal
			/// local namespace already there suppresses the clone.
			/// </summary>
			private void InsertIntoGreatParent() {
				Debug.Assert(_parent != null, "_parent != null");
				if (_parent._parent == null) {
					_hierarchy.AddUnique(CloneWithChangedParent(null));
				} else {
					_parent._parent.AddUnique(CloneWithChangedParent(_parent._parent));
				}
			}
			#endregion private
		}

		/// <summary>
		/// Result handed to the code generator: the pruned hierarchies plus namespace infos keyed
		/// case-insensitively by project id, where a later duplicate id replaces an earlier one.
		/// </summary>
		private class LanguageModelInfo : INamespacesLanguageModelInfo {
			private readonly List<LibraryHierarchyCompact> _libHierarchies;
			private readonly Dictionary<string, NamespaceInfo> _dictProjectId2LibWithVisuContent = new Dictionary<string, NamespaceInfo>(StringComparer.OrdinalIgnoreCase);

			internal LanguageModelInfo(List<LibraryHierarchyCompact> libHierarchies, List<NamespaceInfo> libsWithVisuContent) {
				Debug.Assert(libHierarchies != null, "libHierarchies != null");
				Debug.Assert(libsWithVisuContent != null, "libsWithVisuContent != null");
				_libHierarchies = libHierarchies;
				foreach (var item in libsWithVisuContent) {
					_dictProjectId2LibWithVisuContent[item.ProjectId] = item;
				}
			}

			/// <summary>
			/// True once at least one library namespace was resolved; hierarchies alone do not
			/// count.
			/// </summary>
			public bool SomethingToDeclare {
				get { return _dictProjectId2LibWithVisuContent.Count > 0; }
			}

			public void DeclareVariables(StringBuilder sb, ILibraryIdentifiers idents) {
				var helper = new CodeGenHelper(this, idents);
				helper.Declare(sb);
			}

			#region CodeGenHelper
			/// <summary>
			/// Builds the declaration text for one DeclareVariables call. The constructor fills
			/// both lookup tables before Declare uses them.
			/// </summary>
			private class CodeGenHelper {
				#region fields
				private readonly ILibraryIdentifiers _idents;

				private readonly IEnumerable<LibraryHierarchyCompact> _hierarchies;
				private readonly Dictionary<string, NamespaceInfo> _dictProjectId2LibWithVisuContent;

				/// <summary>
				/// One chosen node per library display name, sorted by the default string comparer.
				/// The position in this order becomes the library's array index.
				/// </summary>
				private readonly SortedDictionary<string, LibraryHierarchyNode> _displayName2Node = new SortedDictionary<string, LibraryHierarchyNode>();
				/// <summary>
				/// Maps each display name to its index in the libraries array, numbered in the same
				/// sorted order as _displayName2Node.
				/// </summary>
				private readonly Dictionary<string, int> _displayName2VarIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				#endregion fields

				#region ctor

				internal CodeGenHelper(LanguageModelInfo parent, ILibraryIdentifiers idents) {
					Debug.Assert(parent != null, "parent != null");
					Debug.Assert(idents != null, "idents != null");

					_idents = idents;

					_hierarchies = parent._libHierarchies;
					_dictProjectId2LibWithVisuContent = parent._dictProjectId2LibWithVisuContent;

					FillDisplayName2Node();
					FillDisplayName2VarIndex();
				}
				#endregion ctor

				#region internal
				/// <summary>
				/// Libraries, then child reference arrays, then roots, then the instance whose
				/// initialiser points at hierarchies and libraries.
				/// </summary>
				internal void Declare(StringBuilder sb) {
					DeclareLibraries(sb);
					DeclareLibraryChildren(sb);
					DeclareRoots(sb);
					DeclareInstanceAndRegister(sb);
				}
				#endregion internal

				#region private
				/// <summary>
				/// Writes the hierarchy instance with addresses and element counts of the
				/// hierarchies and libraries arrays. Its _registrationDummy initialiser passes
				/// VisuElems.g_pOptLibraryHierarchy and ADR(libHierarchy) to
				/// VisuElems.VisuRegistrationHelpDuringDecl.
				/// </summary>
				private void DeclareInstanceAndRegister(StringBuilder sb) {
					sb.AppendFormat(@"libHierarchy : {0} := (_pHierarchies := ADR(hierarchies), _hierarchyCount := {1}, 
															_pLibraryInfos := ADR(libraries), _libraryInfoCount := {2}, 
															_registrationDummy := VisuElems.VisuRegistrationHelpDuringDecl(VisuElems.g_pOptLibraryHierarchy, ADR(libHierarchy)));",
						_idents.VisuFbLibHierarchy, _hierarchies.Count(), LibrariesCount);
				}

				/// <summary>
				/// Variable suffixes follow hierarchy positions. A hierarchy with no roots gets no
				/// roots array, and its entry uses 0 as pRoots, so the numbers can have gaps; for
				/// example, roots0 and roots2 when the middle hierarchy is empty.
				/// </summary>
				private void DeclareRoots(StringBuilder sb) {
					Debug.Assert(sb != null, "sb != null");

					var i = 0;
					foreach (var compact in _hierarchies) {
						if (compact.GetHierarchy().Any()) {
							DeclareLibReferences(sb, "roots", i, compact.GetHierarchy());
						}
						i++;
					}

					sb.AppendFormat("hierarchies: ARRAY[0..{0}] OF {1} := [", _hierarchies.Count() - 1, _idents.VisuStructLibHierarchy);
					i = 0;
					foreach (var compact in _hierarchies) {
						sb.AppendFormat("(numRoots := {0}, pRoots := {1})", compact.GetHierarchy().Count(), compact.GetHierarchy().Any() ? string.Format("ADR(roots{0})", i) : "0");
						i++;
						// Compares against the last hierarchy by reference to avoid a separator
						// after the final element.
						if(compact != _hierarchies.Last()) {
							sb.AppendLine(", ");
						}
					}
					sb.AppendLine("];");
				}

				private int LibrariesCount {
					get { return _displayName2Node.Count; }
				}

				/// <summary>
				/// Each entry's index equals its position in the sorted dictionary, which matches
				/// both _displayName2VarIndex and the libReferences suffixes.
				/// </summary>
				private void DeclareLibraries(StringBuilder sb) {
					Debug.Assert(sb != null, "sb != null");
					
					sb.Append(@"{implicit on}");

					// Upper bound is count minus one; for three libraries this gives ARRAY[0..2],
					// with commas after the first two entries.
					sb.AppendFormat("libraries : ARRAY[0..{0}] OF {1} := [", LibrariesCount - 1, _idents.VisuStructLibInfo);
					var i = 0;
					foreach (KeyValuePair<string, LibraryHierarchyNode> id2lib in _displayName2Node) {
						sb.Append(LibraryInitValue(id2lib, i));
						i++;
						if (i < _displayName2Node.Count) {
							sb.AppendLine(",");
						}
					}
					sb.AppendLine("];");

					sb.Append(@"{implicit off}");
				}

				/// <summary>
				/// Uses the same enumeration and counter as DeclareLibraries, so libReferences{i}
				/// belongs to libraries[i]. The array is declared only when the library has
				/// children, the same condition LibraryInitValue uses to emit its address.
				/// </summary>
				private void DeclareLibraryChildren(StringBuilder sb) {
					Debug.Assert(sb != null, "sb != null");

					var i = 0;
					foreach (KeyValuePair<string, LibraryHierarchyNode> kvp in _displayName2Node) {
						var children = kvp.Value.Children;
						if (children.Count > 0) {
							DeclareLibReferences(sb, "libReferences", i, children);
						}
						i++;
					}
				}

				/// <summary>
				/// Entries are sorted by local namespace, so the output order does not depend on
				/// how the hierarchy was built.
				/// </summary>
				private void DeclareLibReferences(StringBuilder sb, string varPrefix, int index, IEnumerable<LibraryHierarchyNode> nodes) {
					Debug.Assert(sb != null, "sb != null");
					Debug.Assert(!String.IsNullOrEmpty(varPrefix), "!String.IsNullOrEmpty(varPrefix)");
					Debug.Assert(nodes != null, "nodes != null");

					sb.AppendFormat("{0}{1} : ARRAY[0..{2}] OF {3} := [", varPrefix, index, nodes.Count() - 1, _idents.VisuStructLibReference);
					sb.Append(string.Join(", ", nodes.OrderBy(node => node.LocalNamespace).Select(node => LibraryNodeInitValue(node))));
					sb.AppendLine("];");
				}

				/// <summary>
				/// referencedLibIndex is the library's slot in the libraries array. The lookup
				/// succeeds for every node, because TraverseForLibraryCollection visited all nodes,
				/// clones included.
				/// </summary>
				private string LibraryNodeInitValue(LibraryHierarchyNode node) {
					Debug.Assert(node != null, "node != null");
					return string.Format("(referencedLibIndex := {0}, pLocalNamespace := ADR('{1}'))", _displayName2VarIndex[node.LibManNode.ManagedLibrary.DisplayName], node.LocalNamespace);
				}

				/// <summary>
				/// Looks up namespace info by the library's dictionary key; without an entry, both
				/// namespace pointers are 0.
				/// </summary>
				private string LibraryInitValue(KeyValuePair<string, LibraryHierarchyNode> id2lib, int index) {
					NamespaceInfo namespaceInfo;
					_dictProjectId2LibWithVisuContent.TryGetValue(id2lib.Key, out namespaceInfo);

					string visuNamespace;
					string compilerNamespace;
					if (namespaceInfo != null) {
						compilerNamespace = string.Format("ADR({0})", namespaceInfo.CompilerNamespaceExpression);
						// When the visu expression equals the compiler expression, for example
						// because the compiler namespace was built from the visu namespace, only
						// the compiler address is written and pVisuNamespace is 0.
						if (namespaceInfo.VisuNamespaceExpression == namespaceInfo.CompilerNamespaceExpression) {
							visuNamespace = "0";
						}
						else {
							visuNamespace = string.Format("ADR({0})", namespaceInfo.VisuNamespaceExpression);
						}
					} else {
						compilerNamespace = visuNamespace = "0";
					}

					// Only the chosen node's children are written for a display name; children of
					// other nodes with the same name are not emitted.
					var referencedLibs = id2lib.Value.Children.Count > 0 ? string.Format("ADR(libReferences{0})", index) : "0";
					return String.Format("\t(pCompilerNamespace := {0}, pVisuNamespace := {1}, numReferencedLibs := {2}, pReferencedLibs := {3})", compilerNamespace, visuNamespace, id2lib.Value.Children.Count, referencedLibs);
				}

				private void FillDisplayName2Node() {
					foreach (LibraryHierarchyCompact compact in _hierarchies) {
						foreach (var node in compact.GetHierarchy()) {
							TraverseForLibraryCollection(node);
						}
					}
				}

				/// <summary>
				/// Must run after FillDisplayName2Node, because it numbers exactly that
				/// dictionary's entries in iteration order.
				/// </summary>
				private void FillDisplayName2VarIndex() {
					var i = 0;
					foreach (KeyValuePair<string, LibraryHierarchyNode> candidate in _displayName2Node) {
						_displayName2VarIndex.Add(candidate.Key, i++);
					}
				}

				/// <summary>
				/// Every node is visited, including published clones, so each display name that
				/// appears anywhere gets an entry.
				/// </summary>
				private void TraverseForLibraryCollection(LibraryHierarchyNode node) {
					Debug.Assert(node != null, "node != null");
					Debug.Assert(node.LibManNode != null, "node.LibManNode != null");
					Debug.Assert(node.LibManNode.ManagedLibrary != null, "node.LibManNode.ManagedLibrary != null");

					LibraryHierarchyNode subNode;
					if (_displayName2Node.TryGetValue(node.LibManNode.ManagedLibrary.DisplayName, out subNode)) {
						// When a library appears more than once, the node with strictly more
						// children wins, and a tie keeps the first one seen. For example, a node
						// with 2 children replaces an earlier one with 1.
						if (node.Children.Count > subNode.Children.Count) {
							_displayName2Node[node.LibManNode.ManagedLibrary.DisplayName] = node;
						}
					} else {
						_displayName2Node[node.LibManNode.ManagedLibrary.DisplayName] = node;
					}

					foreach (var child in node.Children) {
						TraverseForLibraryCollection(child);
					}
				}
				#endregion private
			}
			#endregion CodeGenHelper
		}

		#endregion private
	}
}
