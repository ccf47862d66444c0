/*
 * Represents one export object in the filter tree and keeps its check state directly in the
 * object's MarkedForExport flag. The constructor adds a node for each child object except info
 * functions and objects that sit inside a folder. It then adds a folder node for every folder
 * directly below the object in the project structure, and those foldered objects appear there
 * instead. Checking a node checks its whole subtree, and checking one that requires its parent
 * also marks that parent without touching the parent's other children.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// A TreeTableNode for PLCopenXMLExportObjects.
	/// </summary>
	class PLCopenXMLExportObjectNode : AbstractExportObjectNode
	{
		private AbstractPLCopenXMLExportObject _object;

		internal PLCopenXMLExportObjectNode(AbstractPLCopenXMLExportObject obj, PLCopenXMLExportObjectsModel model) : this(obj, null, model)
		{
		}

		private PLCopenXMLExportObjectNode(AbstractPLCopenXMLExportObject obj, AbstractExportObjectNode parentNode, PLCopenXMLExportObjectsModel model) : base(parentNode, model)
		{
			_object = obj;
			_image = Bitmap.FromHicon(obj.Icon.Handle);

			IProjectStructure projStruct = APEnvironment.ObjectMgr.GetProjectStructure(obj.ProjectHandle);

			if (obj.Children != null)
			{
				foreach (AbstractPLCopenXMLExportObject childobj in obj.Children)
				{
					// InfoObjects is null when the project has no info functions, so the null
					// check comes first.
					if (model.InfoObjects != null && model.InfoObjects.Contains(childobj.ObjectGuid))
					{
						continue;
					}

					if (!model.ObjectsInFolders.Contains(childobj.ObjectGuid))
					{
						_childNodes.Add(new PLCopenXMLExportObjectNode(childobj, this, model));
					}
				}
			}
			//find the pou's folders adding them as children node
			IPSNode pouNode = projStruct.FindNode(obj.ObjectGuid, true);
			// The search is recursive, and the loop below dereferences the result, so the object
			// must be present in the project structure.
			System.Diagnostics.Debug.Assert(pouNode != null);
			foreach (IPSNode folderNode in pouNode.GetNodes())
			{
				if (folderNode.IsFolder)
				{
					_childNodes.Add(new FolderObjectNode(folderNode, obj, model));
				}
			}
		}

		internal AbstractPLCopenXMLExportObject Object
		{
			get { return _object; }
		}


		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
			{
				throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}

			return new PLCopenXMLObjectNodeData(_image, _object.Name, _object.MarkedForExport, true);
		}

		public override bool Checked
		{
			get
			{
				return _object.MarkedForExport;
			}
			set
			{
				this.SetCheckedNonRecursive(value);
				for (int i = 0; i < this.ChildCount; ++i)
				{
					(this.GetChild(i) as AbstractExportObjectNode).Checked = value;
				}
				if (value && _object.RequiresParentObject && _parentNode != null)
				{
					_parentNode.SetCheckedNonRecursive(true);
				}
			}
		}

		public override void SetCheckedNonRecursive(bool bChecked)
		{
			// The model is notified only on an actual change, with index -1.
			if (bChecked != _object.MarkedForExport)
			{
				_object.MarkedForExport = bChecked;
				_model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(_parentNode, -1, this));
			}
		}

		public override int Index
		{
			get { return _object.Index; }
		}

		public override string Name
		{
			get { return _object.Name; }
		}


	}
}
