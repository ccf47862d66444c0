/*
 * Base for nodes of the export filter tree. It holds a node's parent, its child list, the shared
 * model that receives change events and the icon, and it implements the navigation members of
 * ITreeTableNode over that list. Subclasses fill the children in their constructors and supply the
 * value, check state, index and name, and no cell is ever editable.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// Common base class for nodes of the PLCopen XML Filter dialog.
	/// </summary>
	abstract class AbstractExportObjectNode : ITreeTableNode
	{
		/// <summary>
		/// Null for root nodes and for any node built through a subclass constructor that passes no
		/// parent.
		/// </summary>
		protected AbstractExportObjectNode _parentNode;
		protected LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();
		protected PLCopenXMLExportObjectsModel _model;
		protected System.Drawing.Image _image;

		internal AbstractExportObjectNode(AbstractExportObjectNode parentNode, PLCopenXMLExportObjectsModel model)
		{
			_parentNode = parentNode;
			_model = model;
		}

		public int ChildCount
		{
			get { return _childNodes.Count; }
		}

		public bool HasChildren
		{
			get { return _childNodes.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Only nodes of this hierarchy are stored as children, so any other node yields -1.
			if (node is AbstractExportObjectNode)
			{
				return _childNodes.IndexOf((AbstractExportObjectNode)node);
			}
			return -1;
		}

		public abstract object GetValue(int nColumnIndex);

		public abstract bool Checked { get; set; }

		public abstract void SetCheckedNonRecursive(bool bChecked);

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			var v = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = v;
		}


		public abstract int Index { get; }


		public abstract string Name { get; }

	}
}
