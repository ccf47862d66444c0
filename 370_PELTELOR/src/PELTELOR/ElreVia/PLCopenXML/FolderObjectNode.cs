/*
 * Represents a project-structure folder in the export tree and builds its whole subtree in the
 * constructor. Subfolders become nested folder nodes. Other entries become object nodes, reusing a
 * matching child of the owning export object when one exists and otherwise creating a new export
 * object. The check state lives in a field on this node, and setting Checked pushes the value down
 * to every descendant, with each actual change raising an event on the shared model.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// A TreeTableNode for the folders in the project structure and not
	/// in the object manager
	/// </summary>
	class FolderObjectNode : AbstractExportObjectNode
	{
		private IPSNode _folderNode;
		private bool _bMarkedForExport;
		/// <summary>
		/// Export object the folder belongs to, or null for a top-level folder; it is passed
		/// unchanged to nested folders so their contents are matched against the same object's
		/// children.
		/// </summary>
		private IPLCopenXMLExportObject _objParent;

		internal FolderObjectNode(IPSNode folderNode, AbstractPLCopenXMLExportObject objParent, PLCopenXMLExportObjectsModel model) : this(folderNode, null, objParent, model)
		{
		}

		private FolderObjectNode(IPSNode folderNode, AbstractExportObjectNode parentNode, IPLCopenXMLExportObject objParent, PLCopenXMLExportObjectsModel model) : base(parentNode, model)
		{
			_folderNode = folderNode;
			_objParent = objParent;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_folderNode.ProjectHandle, _folderNode.ObjectGuid);
			_image = Bitmap.FromHicon(APEnvironment.Engine.Frame.GetIconForObject(stub, false).Handle);

			foreach (IPSNode subNode in _folderNode.GetNodes())
			{
				if (subNode.IsFolder)
				{
					_childNodes.Add(new FolderObjectNode(subNode, this, _objParent, model));
				}
				else
				{
					AbstractPLCopenXMLExportObject childObj = null;
					if (_objParent != null && _objParent.Children != null)
					{
						// Matches by object GUID, and the first hit wins.
						childObj = _objParent.Children.Where(ob => ob.ObjectGuid == subNode.ObjectGuid).FirstOrDefault() as AbstractPLCopenXMLExportObject;
					}
					if (childObj == null)
					{
						// CreateObject may return null, in which case the entry gets no node.
						childObj = AbstractPLCopenXMLExportObject.CreateObject(_objParent, subNode.ProjectHandle, subNode.ObjectGuid);
					}
					if (childObj != null)
					{
						// The object node is created without a parent node, so its change events
						// carry a null parent and its parent-marking rule never reaches this
						// folder.
						_childNodes.Add(new PLCopenXMLExportObjectNode(childObj, model));
					}
				}
			}
		}

		public override bool Checked
		{
			get
			{
				return _bMarkedForExport;
			}
			set
			{
				SetCheckedNonRecursive(value);
				for (int i = 0; i < ChildCount; ++i)
				{
					(GetChild(i) as AbstractExportObjectNode).Checked = value;
				}
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
			return new PLCopenXMLObjectNodeData(_image, Name, _bMarkedForExport, true);
		}

		public override void SetCheckedNonRecursive(bool bChecked)
		{
			// Re-setting the same value raises no event.
			if (bChecked != _bMarkedForExport)
			{
				_bMarkedForExport = bChecked;
				_model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(_parentNode, -1, this));
			}
		}

		public override int Index
		{
			get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_folderNode.ProjectHandle, _folderNode.ObjectGuid).Index; }
		}

		public override string Name
		{
			get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_folderNode.ProjectHandle, _folderNode.ObjectGuid).Name; }
		}
	}
}
