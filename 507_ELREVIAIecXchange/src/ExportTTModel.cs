/*
 * Builds the tree model that a selection view shows for exporting a project, and derives the
 * export object structure from it. The constructor splits the project's root nodes into device
 * nodes and a synthetic pool node that gathers everything else, and hangs them under a sentinel.
 * It then builds ExportObjects and runs the export helper on them. CreateObjectTreeFromTTVModel
 * produces four fixed top-level objects: file header, content header, a types namespace and an
 * instances container, with device applications and pool objects filling the last two. The
 * change-notification members of the tree table interface do nothing, and only column 0 exists.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace ELREVIA.IecXchange
{
	///<summary/>
	[
	SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Tree table model always has many couplings")
	]
	internal class ExportTTModel : ITreeTableModel
	{
		internal readonly int _projectHandle;
		private readonly ExportTTNode _poolParent;
		/// <summary>
		/// Top-level rows are the device nodes in project order, followed by the pool node when one
		/// exists; the same list becomes the sentinel's children.
		/// </summary>
		private readonly LList<ExportTTNode> _allTopLevelObjects = new LList<ExportTTNode>();
		///<summary/>
		internal ExportTTModel(int projectHandle)
		{
			_projectHandle = projectHandle;
			// build object model
			LList<ExportTTNode> poolList = new LList<ExportTTNode>();
			foreach (IPSNode node in APEnvironment.ObjectMgr.GetProjectStructure(projectHandle).GetNodes())
			{
				System.Console.WriteLine($"'{node.GetName(true)}': {node.ObjectGuid} - {node.ObjectType}");
				// Only root nodes of the project structure are taken; nested nodes get no row of
				// their own from this loop.
				if(node.ParentNode == null)
				{
					// check if this is a POU, DUT, GVL, DataType, Task or anything else that is normally placed in the POOL
					if (typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
					{
						// _sentinel is already set here because field initializers run before the
						// constructor body, even though the field is declared further down.
						_allTopLevelObjects.Add(new ExportTTNode(_sentinel, node));
					}
					else
					{
						poolList.Add(new ExportTTNode(_sentinel, node));
					}
				}
			}
			// The pool node is created only when at least one non-device root exists, so otherwise
			// _poolParent stays null and no pool handlers are attached.
			if(poolList.Count > 0)
			{
				_poolParent = new ExportTTNode(_sentinel, "Pool-Objects", Resources.Pool, poolList);
				_allTopLevelObjects.Add(_poolParent);
				foreach (ExportTTNode poolNode in poolList)
				{
					poolNode.CheckedChanged += OnPoolObjectCheckedChanged;
				}
			}
			_sentinel.SetChildren(_allTopLevelObjects);
			// complete
			ExportObjects = CreateObjectTreeFromTTVModel(this, null);
			ObjectsExportHelper exportHelper = new ObjectsExportHelper(ExportObjects, this);
			exportHelper.CheckObjectsExportable();
			exportHelper.SetupMarkedForExport();
		}
		private void OnPoolObjectCheckedChanged(object o, bool checkedValue)
		{
			// Checking any pool object also checks the pool node; unchecking one leaves the pool
			// node as it is. The single & evaluates both operands, which here only reads a bool.
			if(!_poolParent.Checked & checkedValue)
			{
				_poolParent.Checked = checkedValue;
			}
		}

		/// <summary>
		/// Handle of the ELREVIA project from where the object tree is built
		/// </summary>
		internal int ProjectHandle => _projectHandle;
		/// <summary>
		/// Root object of the object tree.
		/// </summary>
		internal LList<ExportTTNode> ObjectTree => _allTopLevelObjects;
		/// <summary>
		/// Collection of object nodes contained in the <see cref="ObjectTree"/>; c.p. to <see cref="ExportTTNode.Descendents"/>.
		/// </summary>
		internal IEnumerable<ExportTTNode> AllDescendents => _allTopLevelObjects.SelectMany(c => c.Descendents);
		/// <summary>
		/// Export object structure
		/// </summary>
		internal LList<IIecXchangeExportObject> ExportObjects { get; private set; }

		#region implementation of ITreeTableModel
		/// <inheritdoc/>
		public ITreeTableNode Sentinel => _sentinel;
		/// <summary>
		/// The sentinel is named after the primary project's file name without extension, or
		/// "Unknown" when there is no primary project or path.
		/// </summary>
		readonly ExportTTNode _sentinel = new ExportTTNode(
			Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects?.PrimaryProject?.Path ?? "Unknown"), null);
		/// <inheritdoc/>
		public int ColumnCount => 1;
		/// <inheritdoc/>
		public HorizontalAlignment GetColumnAlignment(int nColumnIndex)
		{
			return HorizontalAlignment.Left;
		}
		/// <inheritdoc/>
		public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
		{
			// Only column 0 exists, matching ColumnCount; any other index throws.
			switch (nColumnIndex)
			{
				case 0: return new TextBoxTreeTableViewEditor();
				default: throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		/// <inheritdoc/>
		public string GetColumnName(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0: return Resources.Column_Header_Object;
				default: throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		/// <inheritdoc/>
		public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0: return ExportTTNodeRenderer.Singleton;
				default: throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		/// <inheritdoc/>
		public bool IsColumnEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0: return true;
				default: throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		/// <inheritdoc/>
		public void RaiseChanged(TreeTableModelEventArgs e)
		{
		}
		/// <inheritdoc/>
		public void RaiseColumnsChanged()
		{
		}
		/// <inheritdoc/>
		public void RaiseInserted(TreeTableModelEventArgs e)
		{
		}
		/// <inheritdoc/>
		public void RaiseRemoved(TreeTableModelEventArgs e)
		{
		}
		/// <inheritdoc/>
		public void RaiseStructureChanged(TreeTableModelEventArgs e)
		{
		}
		/// <inheritdoc/>
		public void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
		{
		}
		/// <inheritdoc/>
#pragma warning disable 0067 // event never used
		public event TreeTableModelEventHandler Changed;
#pragma warning restore 0067
		/// <inheritdoc/>
#pragma warning disable 0067 // event never used
		public event TreeTableModelEventHandler Inserted;
#pragma warning restore 0067
		/// <inheritdoc/>
#pragma warning disable 0067 // event never used
		public event TreeTableModelEventHandler Removed;
#pragma warning restore 0067
		/// <inheritdoc/>
#pragma warning disable 0067 // event never used
		public event TreeTableModelEventHandler StructureChanged;
#pragma warning restore 0067
		/// <inheritdoc/>
#pragma warning disable 0067 // event never used
		public event EventHandler ColumnsChanged;
#pragma warning restore 0067
		// The tree view asks the model for these under their names in the host's version of the interface.
		public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => GetColumnRenderer(nColumnIndex);
		public int GetRootCount() => Sentinel.ChildCount;
		public ITreeTableNode GetRoot(int nIndex) => Sentinel.GetChild(nIndex);
		public event TreeTableModelEventHandler NodesChanged { add => Changed += value; remove => Changed -= value; }
		#endregion

		#region helper methods
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "can be this way")]
		internal static LList<IIecXchangeExportObject> CreateObjectTreeFromTTVModel(ExportTTModel model, IIecXchangeReporter expRep)
		{
			LList<IIecXchangeExportObject> list = new LList<IIecXchangeExportObject>();
			// If the project info node is present, it feeds both header objects; otherwise a node
			// wrapping a null IPSNode is used.
			ExportTTNode projectInfoNode = model.AllDescendents.FirstOrDefault(n => n.ObjectGuid == Common.GUID_PROJECTINFOOBJECT);
			IPSNode myipsn = null;
			if (projectInfoNode == null)
			{
				projectInfoNode = new ExportTTNode(null, myipsn);
			}
			FileHeaderIecXchangeExportObject fh = new FileHeaderIecXchangeExportObject(null, projectInfoNode);
			ContentHeaderIecXchangeExportObject ch = new ContentHeaderIecXchangeExportObject(null, projectInfoNode, DateTime.Now);
			TypesGlobalNamespaceIecXchangeExportObject types = new TypesGlobalNamespaceIecXchangeExportObject(null, new ExportTTNode(null, myipsn));
			InstancesIecXchangeExportObject instances = new InstancesIecXchangeExportObject(null, new ExportTTNode(null, myipsn));

			// list holds only these four objects; device and pool content is attached below as
			// children of types and instances.
			list.Add(fh);
			list.Add(ch);
			list.Add(types);
			list.Add(instances);

			LList<IIecXchangeExportObject> folderDeviceList = new LList<IIecXchangeExportObject>();
			LList<IIecXchangeExportObject> folderDevice4Config = new LList<IIecXchangeExportObject>();
			LList<IIecXchangeExportObject> pool = new LList<IIecXchangeExportObject>();

			// Each top-level row is handled in one of these ways: its pool children are converted
			// one by one; it is skipped (empty guid, no stub, stub with a parent, unreadable,
			// workspace or project info); it goes through device handling; or it is converted
			// directly into the pool list.
			foreach (var objNode in model.ObjectTree)
			{//foreach root node like POUs DUTs, GVL
				if (objNode.Type == "POOL")
				{//add pool objects

					foreach (var pObj in objNode.Children)
					{
						IIecXchangeExportObject fdao = AbstractIecXchangeExportObject.CreateObject(null, pObj);
						if (fdao != null)
						{
							pool.Add(fdao);
						}
					}

					continue;
				}

				if (objNode.ObjectGuid == Guid.Empty) { continue; }
				var metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(model.ProjectHandle, objNode.ObjectGuid);
				if (metaObjStub == null) { continue; }
				if (metaObjStub.ParentObjectGuid != Guid.Empty) { continue;}
				IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(model.ProjectHandle, objNode.ObjectGuid);
				// An unreadable object is reported to expRep when one is given, always printed to
				// the console, and then skipped.
				if (metaObj == null)
				{
					if (expRep != null)
					{
						expRep.ReportError(String.Format(Resources.ExportWarning_CannotReadMetaObject, metaObjStub.Name));
					}
					System.Console.WriteLine(String.Format(Resources.ExportWarning_CannotReadMetaObject, metaObjStub.Name));
					continue;
				}
				if(metaObj.Object is IWorkspaceObject || metaObj.Object is IProjectInfoObject)
				{
					//skip Workspace and prjInfo objects
					continue;
				}

				if (metaObj.Object is IDeviceObject obj)
				{
					// A device without children contributes nothing; for a device with children,
					// only its first child whose object is a PLC logic object is used.
					if (objNode.HasChildren)
					{//config device object
						ExportTTNode plcLogicNode = null;
						foreach (var child in objNode.Children)
						{
							IMetaObject co = APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid);
							if (co != null)
								if (co.Object is IPlcLogicObject plo)
								{
									plcLogicNode = child;
									break;
								}
						}
						if(plcLogicNode != null) 
						{

							// Each PLC logic child becomes a folder or application subtree under
							// types; children that are neither are dropped.
							foreach (var appNode in plcLogicNode.Children)
							{//application/folder objects
								IIecXchangeExportObject para0 = null;
								para0 = GetFolderDeviceApplicationTree(appNode, obj);
								if (para0 != null)
								{
									folderDeviceList.Add(para0);
								}
							}
							// The configuration under instances is added only for devices that are
							// not hidden, either directly or by any registered adorner, yet their
							// applications were already added under types above.
							if (!(metaObj.Object is IHiddenObject) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(metaObj.Object)))
							{
								IIecXchangeExportObject cf = new ConfigurationIecXchangeExportObject(null, objNode, obj);
								folderDevice4Config.Add(cf);
							}							
						}
						
					}

				}
				else
				{// root DUT objects
					// Objects that cannot be converted are reported as warnings only when a
					// reporter is given; otherwise they are silently dropped.
					IIecXchangeExportObject fdao = AbstractIecXchangeExportObject.CreateObject(null, objNode);
					if (fdao != null)
					{
						pool.Add(fdao);
					}
					else if (expRep != null)
					{
						expRep.ReportWarning(objNode.ProjectHandle, objNode.ObjectGuid, String.Format(Resources.ExportWarning_CannotHandleObject, metaObj.Name));
					}
				}
			}
			// Pool objects appear twice: once in a namespace under types and once in a
			// configuration under instances, and each receives its own array holding the same
			// object references.
			if (pool.Count > 0)
			{
				IIecXchangeExportObject pdao = new NamespaceIecXchangeExportObject(null, new ExportTTNode(null, myipsn), "ELREVIA_POOLObjects", pool.ToArray());
				folderDeviceList.Add(pdao);
				IIecXchangeExportObject cdao = new ConfigurationIecXchangeExportObject(null, new ExportTTNode(null, myipsn), "ELREVIA_POOLObjects", pool.ToArray());
				folderDevice4Config.Add(cdao);
			}
			types.Children = folderDeviceList.ToArray();
			instances.Children = folderDevice4Config.ToArray();

			return list;
		}

		/// <summary>
		/// Returns a folder object whose children are the converted subtree, a namespace object for
		/// an application, or null for any other node. A folder with no children is returned
		/// without Children being assigned, and null results from children are left out.
		/// </summary>
		private static IIecXchangeExportObject GetFolderDeviceApplicationTree(ExportTTNode node, IDeviceObject devObj)
		{
			IIecXchangeExportObject retObj = null;
			if (node.PSNode.IsFolder)
			{ // folder object
				retObj = new FolderIecXchangeExportObject(null, node);
				if (node.ChildCount > 0)
				{
					LList<IIecXchangeExportObject> list = new LList<IIecXchangeExportObject>();
					foreach (var child in node.Children)
					{
						IIecXchangeExportObject para0 = GetFolderDeviceApplicationTree(child, devObj);
						if (para0 != null)
						{
							list.Add(para0);
						}
					}
					retObj.Children = list.ToArray();
				}
				return retObj;
			}

			// The object type is checked before loading, so only nodes typed as applications cost
			// an object read; a failed read or an object of another type returns null.
			if (typeof(IApplicationObject).IsAssignableFrom(node.PSNode.ObjectType))
			{
				IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(node.PSNode.ProjectHandle, node.PSNode.ObjectGuid);
				if (metaObj != null)
				{
					if (metaObj.Object is IApplicationObject appObj)
					{// application objects
						retObj = new NamespaceIecXchangeExportObject(null, node, devObj, appObj);
						return retObj;
					}
				}
			}
			return retObj;
		}


		#endregion
	}
}
