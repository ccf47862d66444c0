/*
 * Shows SDO items as a read-only tree table with IDN, name, type and default columns.
 * SercosIdnSelectModel defines the columns and wraps items in IdnSelectNode objects, reporting
 * each root or child insert between BeginUpdate and EndUpdate on the view. A node adds itself to
 * its parent's child list when it is built. IdnSourceComparer orders nodes by the item's uiIndex.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.DeviceObject;
	using System.Collections.Generic;

	internal class IdnSourceComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IdnSelectNode n1 = (IdnSelectNode)x;
			IdnSelectNode n2 = (IdnSelectNode)y;

			// A null on either side counts as equal, so the comparer gives 0 instead of throwing;
			// for example, indexes 3 and 7 give -1.
			if (n1 == null || n2 == null)
			{
				return 0;
			}

			uint index1 = n1.ItemData.uiIndex;
			uint index2 = n2.ItemData.uiIndex;

			if (index1 == index2)
			{
				return 0;
			}
			else if (index1 < index2)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}

	internal class SercosIdnSelectModel : AbstractTreeTableModel
	{
		private readonly TreeTableView _view;

		public SercosIdnSelectModel(TreeTableView view)
		{
			_view = view;

			// The order of the columns must match the COLUMN_ constants in IdnSelectNode, because
			// GetValue picks each cell by its position.
			this.UnderlyingModel.AddColumn(
				Strings.TreetableColumnIDN,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			this.UnderlyingModel.AddColumn(
				Strings.TreetableColumnName,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			this.UnderlyingModel.AddColumn(
				Strings.TreetableColumnType,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			this.UnderlyingModel.AddColumn(
				Strings.TreetableColumnDefault,
				HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
		}

		public IdnSelectNode AddIDNRootNode(SDOITEM item)
		{
			IdnSelectNode node = null;
			// The finally block pairs EndUpdate with BeginUpdate even if building or adding the
			// node throws.
			try
			{
				_view.BeginUpdate();
				node = new IdnSelectNode(item, null);
				this.UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				_view.EndUpdate();
			}

			return node;
		}

		public void AddIDNChild(SDOITEM item, IdnSelectNode parent)
		{
			try
			{
				_view.BeginUpdate();
				// The constructor has already added the node to parent's list, so GetIndex finds
				// its position, which is the last one. The parent must not be null here, because
				// its GetIndex is called.
				IdnSelectNode node = new IdnSelectNode(item, parent);
				RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		public TreeTableView View { get { return _view; } }
	}

	internal class IdnSelectNode : ITreeTableNode
	{
		private readonly SDOITEM _node;
		private readonly IdnSelectNode _parent;

		private const int COLUMN_INDEX = 0;
		private const int COLUMN_NAME = COLUMN_INDEX + 1;
		private const int COLUMN_TYPE = COLUMN_NAME + 1;
		private const int COLUMN_DEFAULT = COLUMN_TYPE + 1;

		public SDOITEM ItemData { get { return _node; } }

		readonly ArrayList _children = new ArrayList();

		public IdnSelectNode(SDOITEM item, IdnSelectNode parent)
		{
			if (parent != null)
			{
				parent._children.Add(this);
			}

			_node = item;
			_parent = parent;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMN_INDEX:
					// uiIndex is cast to UInt16 to fill the IDN's Bin, and that IDN's ToString
					// gives the cell text.
					return new IDN() { Bin = (UInt16)_node.uiIndex }.ToString();
				case COLUMN_NAME:
					return _node.sName;
				case COLUMN_TYPE:
					// Subindex 0 of an entry whose type contains "array" in any case shows a blank
					// type. For example, "ARRAY OF INT" shows blank at subindex 0 and in full at
					// subindex 1.
					return (_node.usSubIndex==0 && _node.sDataType.ToLowerInvariant().Contains("array"))? string.Empty : _node.sDataType;
				case COLUMN_DEFAULT:
					return _node.sDefault;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren { get { return ChildCount > 0; } }

		public int ChildCount { get { return _children.Count; } }

		/// <summary>
		/// Every cell is read-only, as IsEditable also reports, so any edit throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
				throw new InvalidOperationException("This cell is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// An index at or past the count gives null; a negative index still reaches the
			// ArrayList, which throws.
			if (nIndex < _children.Count)
			{
				return (ITreeTableNode)_children[nIndex];
			}
			else
			{
				return null;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent { get { return _parent; } }
	}
}
