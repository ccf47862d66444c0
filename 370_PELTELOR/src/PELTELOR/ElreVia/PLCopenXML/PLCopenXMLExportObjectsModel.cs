/*
 * Builds and holds the tree shown in the PLCopen XML filter dialog and answers queries over it.
 * The constructor first walks the whole project structure to record every folder and the GUIDs of
 * the objects directly inside folders. It then gathers info functions through the project info
 * object when that exists, and finally turns top-level structure entries into root folder or
 * object nodes before sorting the roots. Node constructors read ObjectsInFolders and InfoObjects
 * during this build, so both must be filled before the roots are created. The remaining methods
 * walk the tree recursively from the sentinel to collect checked objects, all objects or all type
 * names, or to check objects by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// The filter model for the PLCopen XML filter dialog.
	/// </summary>
	internal class PLCopenXMLExportObjectsModel : AbstractTreeTableModel
	{
		private IEnumerable<IPLCopenXMLExportObject> _allObjects;
		private IEnumerable<string> _allObjectTypes;
		/// <summary>
		/// Stays null unless at least one info function exists, so readers must check for null.
		/// </summary>
		ICollection<Guid> _infoObjects;

		/// <summary>
		/// Recursively collects the folder nodes of the object manager structure.
		/// </summary>
		/// <param name="nodes">The object manager nodes of the project.</param>
		private void CollectFolderNodes(IPSNode[] nodes)
		{
			foreach (var node in nodes)
			{
				var subNodes = node.GetNodes();
				// Folder contents are recorded, but recursion continues into every node, so
				// folders nested inside objects or other folders are collected too.
				if (node.IsFolder)
				{
					_folderNodes.Add(node);
					_objectsInFolder.AddRange(subNodes.Select(obj => obj.ObjectGuid));
				}
				CollectFolderNodes(subNodes);
			}
		}

		/// <summary>
		/// The collected folder nodes from the component database.
		/// </summary>
		public LList<IPSNode> FolderNodes
		{
			get { return _folderNodes; }
		}

		/// <summary>
		/// The object GUIDs of all objects that are contained in a folder.
		/// </summary>
		public LList<Guid> ObjectsInFolders
		{
			get { return _objectsInFolder;  }
		}

		private LList<IPSNode> _folderNodes = new LList<IPSNode>();

		private LList<Guid> _objectsInFolder = new LList<Guid>();

		internal PLCopenXMLExportObjectsModel(int nProjectHandle)
		{
			APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle);
			// One column with an empty header; each node's GetValue accepts only column index 0.
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, PLCopenXMLObjectNodeRenderer.Singleton, PLCopenXMLObjectNodeEditor.Singleton, false);


			IPSNode[] projStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).GetNodes();
			CollectFolderNodes(projStructure);

			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, Common.GUID_PROJECTINFOOBJECT))
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, Common.GUID_PROJECTINFOOBJECT).Object is ProjectInfoObject.IProjectInfoObject4 projectInfoObject)
				{
					var guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
					foreach (var guid in guids)
					{
						if (projectInfoObject.IsInfoFunction(guid))
						{
							if (_infoObjects == null)
							{
								_infoObjects = new LList<Guid>();
							}
							_infoObjects.Add(guid);
						}
					}
				}
			}

			foreach (var node in projStructure)
			{
				// Skip the folder containing only Info Functions
				if (_infoObjects != null && node.IsFolder)
				{
					bool bContainsOnlyInfoFunctions = false;
					IPSNode[] aoSubNodes = node.GetNodes();
					// An empty folder is not treated as info-only and is kept. For example, a
					// folder holding two info functions is skipped, while one holding an info
					// function and another object stays.
					if (aoSubNodes.Length != 0)
					{
						bContainsOnlyInfoFunctions = true;
					}
					foreach(IPSNode subNode in aoSubNodes)
					{ 
						if (!_infoObjects.Contains(subNode.ObjectGuid))
						{
							bContainsOnlyInfoFunctions = false;
							break;
						}
					}

					if (bContainsOnlyInfoFunctions)
					{
						continue;
					}
				}

				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.ObjectGuid);
				// Only top-level entries are examined, and of those only the ones whose meta
				// object has no parent object become roots.
				if (metaObjectStub.ParentObjectGuid == Guid.Empty)
				{
					if (node.IsFolder)
					{
						FolderObjectNode pouNode = new FolderObjectNode(node, null, this);
						UnderlyingModel.AddRootNode(pouNode);
					}
					else
					{
						IPLCopenXMLExportObject obj = AbstractPLCopenXMLExportObject.CreateObject(null, nProjectHandle, node.ObjectGuid);
						if (obj != null)
						{
							PLCopenXMLExportObjectNode objNode = new PLCopenXMLExportObjectNode(obj as AbstractPLCopenXMLExportObject, this);
							UnderlyingModel.AddRootNode(objNode);
						}
					}
				}
			}


			Sort(null, true, Comparer.SINGLETON);
		}

		internal ICollection<Guid> InfoObjects
		{
			get { return _infoObjects; }
		}

		internal ICollection<IPLCopenXMLExportObject> GetCheckedObjects()
		{
			LList<IPLCopenXMLExportObject> list = new LList<IPLCopenXMLExportObject>();
			this.CollectCheckedObjects(list, this.UnderlyingModel.Sentinel);
			return list;
		}

		private void CollectCheckedObjects(IList<IPLCopenXMLExportObject> list, ITreeTableNode node)
		{
			for (int i = 0; i < node.ChildCount; ++i)
			{
				AbstractExportObjectNode child = node.GetChild(i) as AbstractExportObjectNode;
				// Folder nodes are traversed but never returned, and an object is listed whenever
				// its own node is checked, whatever its ancestors' state.
				if (child is PLCopenXMLExportObjectNode && child.Checked)
				{
					list.Add((child as PLCopenXMLExportObjectNode).Object as IPLCopenXMLExportObject);
				}
				this.CollectCheckedObjects(list, child);
			}
		}

		internal IEnumerable<IPLCopenXMLExportObject> GetAllObjects()
		{
			// Built once on the first call and returned as the same list afterwards.
			if (_allObjects == null)
			{
				LList<IPLCopenXMLExportObject> list = new LList<IPLCopenXMLExportObject>();
				this.CollectAllObjects(list, this.UnderlyingModel.Sentinel);
				_allObjects = list;
			}
			return _allObjects;
		}

		private void CollectAllObjects(IList<IPLCopenXMLExportObject> list, ITreeTableNode node)
		{
			for (int i = 0; i < node.ChildCount; ++i)
			{
				AbstractExportObjectNode child = node.GetChild(i) as AbstractExportObjectNode;
				if (child is PLCopenXMLExportObjectNode)
				{
					list.Add((child as PLCopenXMLExportObjectNode).Object as IPLCopenXMLExportObject);
				}
				this.CollectAllObjects(list, child);
			}
		}

		internal IEnumerable<string> GetAllObjectTypes()
		{
			if (_allObjectTypes == null)
			{
				// The set drops duplicate type names and returns them in sorted order.
				SortedSet<string> set = new SortedSet<string>();
				this.CollectAllObjectTypes(set, this.UnderlyingModel.Sentinel);
				_allObjectTypes = set;
			}
			return _allObjectTypes;
		}

		private void CollectAllObjectTypes(ISet<string> set, ITreeTableNode node)
		{
			for (int i = 0; i < node.ChildCount; ++i)
			{
				AbstractExportObjectNode child = node.GetChild(i) as AbstractExportObjectNode;
				// Nodes without an object or without a type name contribute nothing.
				if (child is PLCopenXMLExportObjectNode && (child as PLCopenXMLExportObjectNode).Object != null && (child as PLCopenXMLExportObjectNode).Object.TypeDisplayName != null)
				{
					set.Add((child as PLCopenXMLExportObjectNode).Object.TypeDisplayName);
				}
				this.CollectAllObjectTypes(set, child);
			}
		}

		internal void SetCheck(string stObjectType, bool bCheck)
		{
			SetCheck(this.UnderlyingModel.Sentinel, stObjectType, bCheck);
		}

		private void SetCheck(ITreeTableNode node, string stObjectType, bool bCheck)
		{
			for (int i = 0; i < node.ChildCount; ++i)
			{
				AbstractExportObjectNode child = node.GetChild(i) as AbstractExportObjectNode;
				// A null type selects every object node. Setting Checked also recurses through the
				// node's subtree, so nested objects of other types under a matching node are
				// changed too, and the recursive call below visits them again.
				if (child is PLCopenXMLExportObjectNode &&
					(stObjectType == null || (child as PLCopenXMLExportObjectNode).Object.TypeDisplayName == stObjectType))
				{
					child.Checked = bCheck;
				}
				SetCheck(child, stObjectType, bCheck);
			}
		}

		/// <summary>
		/// Orders nodes without an index (negative) before indexed ones. Among unindexed nodes the
		/// project info object goes last and the rest sort by name, while indexed nodes sort by
		/// ascending index. For example, indices 3 and -1 put the -1 node first, and indices 5 and
		/// 2 give 3, so the node with 2 sorts first.
		/// </summary>
		private class Comparer : IComparer
		{
			internal static readonly Comparer SINGLETON = new Comparer();

			public int Compare(Object x, Object y)
			{
				int xIndex = ((AbstractExportObjectNode)x).Index;
				int yIndex = ((AbstractExportObjectNode)y).Index;

				if (xIndex < 0 && yIndex < 0)
				{
					if (x is PLCopenXMLExportObjectNode && ((PLCopenXMLExportObjectNode)x).Object is ProjectInfoPLCopenXMLExportObject)
					{
						return 1;
					}
					if (y is PLCopenXMLExportObjectNode && ((PLCopenXMLExportObjectNode)y).Object is ProjectInfoPLCopenXMLExportObject)
					{
						return -1;
					}
					return ((AbstractExportObjectNode)x).Name.CompareTo(((AbstractExportObjectNode)y).Name);
				}

				if (xIndex >= 0 && yIndex >= 0)
				{
					return xIndex - yIndex;
				}

				if (xIndex >= 0)
				{
					return 1;
				}
				return -1;
			}
		}
	}
}
