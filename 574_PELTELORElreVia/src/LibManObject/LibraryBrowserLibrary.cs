/*
 * Holds one library's browsable object tree as an array of top-level LibraryBrowserNode. The tree
 * comes from a "Library" XML element, from a library file, or from a given project handle and
 * precompile context. A library file is read either through its stored browser cache or by loading
 * it temporarily. RemoveHiddenObjects prunes the tree, and Save writes it in the element shape the
 * XML constructor reads.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryBrowserLibrary : ILibraryBrowserLibrary
    {
		private LibraryBrowserNode[] _nodes;

		internal LibraryBrowserLibrary(XmlElement element)
        {
			if (element == null)
				throw new ArgumentNullException("element");

			var name = element.GetAttribute("Name");

			this._nodes = GetNodesFromXml(element);
			this.Name = name;
		}

		/// <summary>
		/// Initializes an instance of this class based on the stored browser cache.
		/// </summary>
		/// <param name="library">The corresponding ILibrary instance.</param>
		/// <param name="stPath">The path of the library (must not be a folder).</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal LibraryBrowserLibrary(IManagedLibrary library, string stPath)
        {
			if (library == null)
				throw new ArgumentNullException("library");

			Name = library.DisplayName;

			// Libraries with license info are not loaded. Instead, the project is opened read-only
			// and the tree is read from its "__browser_cache__" auxiliary entry. If that entry is
			// missing, _nodes stays null here.
			if (library is IManagedLibrary5 lib5 && lib5.RequiredLicenseInfo != null) {
				IProject p = null;
				try {
					p = APEnvironment.Engine.Projects.OpenProject(
						stPath,
						new Guid[] { ProjectAttributes.ReadOnly });

					if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(p.Handle, "__browser_cache__")) {
						using (var cms = new ChunkedMemoryStream()) {
							APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(
								p.Handle,
								"__browser_cache__",
								cms);

							// Rewinds the filled stream, so XmlDocument.Load reads from its start.
							cms.Position = 0;

							var doc = new XmlDocument();
							// A null XmlResolver keeps the loader from resolving external DTDs or
							// entities.
							doc.XmlResolver = null;
							doc.Load(cms);

							_nodes = GetNodesFromXml(doc.DocumentElement);
						}
					}
				}
				finally {
					p?.Close();
				}
			}
			else {
				var id = APEnvironment.LibraryLoader.LoadTemporaryLibrary(library, stPath, out var f);
				try {
					// The loaded library is found among the open projects by Id. Nodes are built
					// only when both that project and its precompile context are available.
					var p = GetProjectById(id);
					var pcc = ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetLibraryPrecompileContext(id);
					if (p != null && pcc != null) {
						_nodes = GetNodesFromCompileContext(p.Handle, pcc);
					}
				}
				finally {
					// The temporary library is unloaded in finally, whenever an id was returned.
					if (id != null)
						APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id);
				}
			}
			// Any path that produced no nodes leaves an empty array here, so Nodes and Save never
			// get null from this constructor.
			_nodes = _nodes ?? Array.Empty<LibraryBrowserNode>();
		}

		private static IProject GetProjectById(string libraryId)
		{
			foreach (var p in APEnvironment.Engine.Projects.Projects) {
				if (p.Id == libraryId)
					return p;
			}
			return null;
		}

		internal LibraryBrowserLibrary(int projectHandle, IPreCompileContext pcc, string name)
        {
			this.Name = name;
			this._nodes = GetNodesFromCompileContext(projectHandle, pcc);
		}

		public string Name { get; }

		/// <summary>
		/// Gets a list of child nodes of this node. Child nodes may also have child nodes of their own.
		/// </summary>
		public ILibraryBrowserNode[] Nodes
        {
			get {
				var nodes = this._nodes;
				return nodes;
			}
		}

		/// <summary>
		/// Top-level nodes that mark themselves are collected first and removed afterwards, because
		/// the array can't change while it is enumerated. Hidden descendants are pruned inside each
		/// node.
		/// </summary>
		internal void RemoveHiddenObjects()
		{
			if (_nodes != null) {
				var lstHiddenTopLevelNodesToDelete = new List<LibraryBrowserNode>();

				foreach (var node in _nodes)
					node?.MarkHiddenNodeForDeletion(lstHiddenTopLevelNodesToDelete);

				if (0 < lstHiddenTopLevelNodesToDelete.Count) {
					var nodesNew = new List<LibraryBrowserNode>();

					nodesNew.AddRange(_nodes);

					foreach (var node in lstHiddenTopLevelNodesToDelete)
						nodesNew.Remove(node);

					_nodes = nodesNew.ToArray();
				}
			}
		}
	
		internal void Save(XmlWriter writer)
        {
			writer.WriteStartElement("Library");
			writer.WriteAttributeString("Name", Name);
			foreach (var node in this._nodes)
				node.Save(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each "Node" child element becomes a node. Elements that throw while parsing are skipped,
		/// other child elements are ignored, and a null element yields an empty array.
		/// </summary>
		private static LibraryBrowserNode[] GetNodesFromXml(XmlElement element)
		{
			var nodes = new LList<LibraryBrowserNode>();
			if (element != null) {
				foreach (var node in element.ChildNodes) {
					if (node is XmlElement elementNode && (elementNode.Name == "Node")) {
						try	{
							var libraryNode = new LibraryBrowserNode(null, elementNode);
							nodes.Add(libraryNode);
						}
						catch {
						}
					}
				}
			}
			return nodes.ToArray();
		}

		/// <summary>
		/// Only objects with no parent object become top-level nodes, and TryCreateBrowserNode
		/// recurses into their children. Objects that throw are skipped.
		/// </summary>
		private static LibraryBrowserNode[] GetNodesFromCompileContext(int projectHandle, IPreCompileContext pcc)
		{
			var nodes = new LList<LibraryBrowserNode>();

			foreach (var mos in APEnvironment.ObjectMgr.GetAllObjects(projectHandle)) {
				try {
					var mosStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mos);
					if (mosStub.ParentObjectGuid == Guid.Empty) {
						var node = LibraryBrowserNode.TryCreateBrowserNode(null, mosStub, pcc);
						if (node != null)
							nodes.Add(node);
					}
				}
				catch {
				}
			}
			return nodes.ToArray();
		}
	}
}
