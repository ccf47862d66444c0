/*
 * Shows backup-and-restore entries as a two-level tree table with five columns: a selection
 * checkbox, component, file, size and a requires-stop marker. Refill turns a list of NodeData into
 * root nodes and their direct children. Each ComponentNode reads its cells from its NodeData and
 * shows a bitmap instead of the checkbox for protected or locked entries. Toggling a checkbox
 * writes NodeData.Selected and keeps both levels in step: a root copies its value to its children,
 * and a child checks its root when any sibling is checked. The model's IsUpdatingValuesInProgress
 * flag stops that round trip from coming back down.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Add 5 columns: activate, component, file, size, requires stop to TableTreeView
	/// </summary>
	internal class BackupAndRestoreModel
		: AbstractTreeTableModel
	{
		/// <summary>
		/// Column indices read by ComponentNode; they must match the order of the AddColumn calls
		/// in the constructor.
		/// </summary>
		internal const int COLUMN_ACTIVATE = 0;
		internal const int COLUMN_COMPONENT = 1;
		internal const int COLUMN_FILE = 2;
		internal const int COLUMN_SIZE = 3;
		internal const int COLUMN_REQUIRES_STOP = 4;

		/// <summary>
		/// Set by a child while it updates its root, so the root does not copy its value back down
		/// to the children.
		/// </summary>
		private bool _bIsUpdatingValuesInProgress;
		private readonly bool _bUserCanSelect;	//Activate items for backup or restore

		/// <summary>
		/// bUserCanSelect is read through ComponentNode.IsEditable; when false, no checkbox can be
		/// edited.
		/// </summary>
		internal BackupAndRestoreModel(bool bUserCanSelect)
			: base()
		{
			_bUserCanSelect = bUserCanSelect;
			// the following call must be in this order es determines the order of the columns
			UnderlyingModel.AddColumn(Strings.BackupAndRestore_Activate, HorizontalAlignment.Left,
				new HideableCheckBoxTreeTableViewRenderer(), CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnComponent, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnFileName, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnSize, HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnRequiresStop, HorizontalAlignment.Left, 
				new HideableCheckBoxTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		///	creates and adds root nodes and child nodes to the treeTableview
		/// </summary>
		/// <param name="listData">IList{NodeData}</param>
		internal void Refill(IList<NodeData> listData)
		{
			// Existing rows are cleared first, so each call replaces the whole tree; an empty list
			// leaves it empty.
			UnderlyingModel.ClearRootNodes();

			foreach (NodeData data in listData)
			{
				ComponentNode root = new ComponentNode(data, this);
				UnderlyingModel.AddRootNode(root);

				// Children may be null for a root-only entry; only one level below the root is
				// built, so Children of a child NodeData are not shown.
				if (data.Children != null)
				{
					foreach (NodeData childData in data.Children)
					{
						// The root is passed as parent, which GetValue and SetValue use to tell
						// roots from children.
						ComponentNode child = new ComponentNode(root, childData, this);
						root.AddChild(child);
						// no children, column of parent node doesn't need to refresh
						RaiseInserted(new TreeTableModelEventArgs(root, root.ChildCount - 1, child));
					}
				}
			}
		}

		public bool UserCanSelect
		{
			get { return _bUserCanSelect; }
		}

		internal void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		internal bool IsUpdatingValuesInProgress
		{
			get { return _bIsUpdatingValuesInProgress; }
			set { _bIsUpdatingValuesInProgress = value; }
		}
	}

	public class HideableCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
	{
		/// <summary>
		/// Created on first use from Strings.IconEmpty and then shared by every instance.
		/// </summary>
		private static System.Drawing.Bitmap s_bmpEmptyIcon;

		protected override bool IsValidValue(object value)
		{
			// Strings pass validation but are drawn as the empty icon below.
			if (value is string || value is bool || value is System.Drawing.Bitmap)
			{
				return true;
			}
			return false;
		}

		protected override System.Drawing.Image GetImageByValue(object value)
		{
			//Checkbox
			if (value is bool)
				return base.GetImageByValue(value);

			//Checked checkbox => active icon
			if (value is System.Drawing.Bitmap)
				return value as System.Drawing.Bitmap;
			
			//Otherwise => empty icon
			if (s_bmpEmptyIcon == null)
				s_bmpEmptyIcon = Strings.IconEmpty.ToBitmap();
			return s_bmpEmptyIcon;
		}
	}

	/// <summary>
	/// Each node has a path over his neighbour parent node.
	/// </summary>
	internal class ComponentNode
		: ITreeTableNode
	{
		/// <summary>
		/// Null for root nodes; only the three-argument constructor sets it.
		/// </summary>
		private ComponentNode _parent;
		private LList<ComponentNode> _children = new LList<ComponentNode>();
		private NodeData _data;
		private BackupAndRestoreModel _model;

		internal ComponentNode(NodeData data, BackupAndRestoreModel model)
		{
			_data = data;
			_model = model;
		}

		internal ComponentNode(ComponentNode parent, NodeData data, BackupAndRestoreModel model)
		{
			_parent = parent;
			_data = data;
			_model = model;
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// An index outside 0..ChildCount-1 yields null instead of throwing.
			if (nIndex >= 0 && nIndex < _children.Count)
			{
				return _children[nIndex];
			}
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			for (int i = 0; i < _children.Count; i++)
			{
				if (_children[i] == node)
				{
					return i;
				}
			}
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// Protected is tested first, so an entry flagged both Protected and Locked shows the
			// empty bitmap; Locked alone shows the active bitmap; otherwise the bool Selected is
			// returned and the renderer draws a checkbox.
			if (nColumnIndex == BackupAndRestoreModel.COLUMN_ACTIVATE)
			{
				if (_data.FileFlags.HasFlag(BackupAndRestoreFlags.Protected))
					return BackupAndRestoreControl.BmpEmpty;

				if (_data.FileFlags.HasFlag(BackupAndRestoreFlags.Locked))
					return BackupAndRestoreControl.BmpActive;

				return _data.Selected;
			}

			if (nColumnIndex == BackupAndRestoreModel.COLUMN_COMPONENT)
				return _data.Component;

			if (nColumnIndex == BackupAndRestoreModel.COLUMN_FILE)
			{
				// A protected entry with a non-empty Type T reads as T followed by the
				// NotSupported text in parentheses; an empty or null Type is returned unchanged.
				if(!String.IsNullOrEmpty(_data.Type) && _data.FileFlags.HasFlag(BackupAndRestoreFlags.Protected))
					return _data.Type + " (" + Strings.NotSupported + ")";
				return _data.Type;
			}
				
			if (nColumnIndex == BackupAndRestoreModel.COLUMN_SIZE)
				return _data.Size;

			if (nColumnIndex == BackupAndRestoreModel.COLUMN_REQUIRES_STOP)
			{
				// Only child rows can show the active bitmap; a Relevant root and any entry
				// without Relevant show the empty bitmap.
				if (_parent == null && _data.FileFlags.HasFlag(BackupAndRestoreFlags.Relevant))
					return BackupAndRestoreControl.BmpEmpty;
				
				if (_parent != null && _data.FileFlags.HasFlag(BackupAndRestoreFlags.Relevant))
					return BackupAndRestoreControl.BmpActive ;
				
				return BackupAndRestoreControl.BmpEmpty;
			}

			return null;
		}

		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the activate column is editable, and only when the model allows selection and
			// the entry is not Locked.
			return nColumnIndex == BackupAndRestoreModel.COLUMN_ACTIVATE &&
				_model.UserCanSelect && _data != null && !_data.FileFlags.HasFlag(BackupAndRestoreFlags.Locked);
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == BackupAndRestoreModel.COLUMN_ACTIVATE)
			{
				// Non-bool values are ignored, and IsEditable is not consulted here.
				if (value is bool)
				{
					_data.Selected = (bool)value;

					// Root branch: store, notify, then copy the value to every child unless a
					// child is currently updating this root.
					if (_parent == null) //this is a root node
					{
						_model.RaiseChanged(new TreeTableModelEventArgs(this,
							nColumnIndex, this));

						//update children
						if (!_model.IsUpdatingValuesInProgress)
						{
							// Each child.SetValue runs the child branch, which updates this root
							// again with the flag set, so the recursion stops there.
							foreach (ComponentNode child in _children)
							{
								child.SetValue(nColumnIndex, (bool)value);
								_model.RaiseChanged(new TreeTableModelEventArgs(this,
									nColumnIndex, child));
							}
						}
					}
					else //this is a child
					{
						_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));

						//update parent
						_model.IsUpdatingValuesInProgress = true;
						// The root becomes checked if at least one child's GetValue returns true;
						// children showing a bitmap never count. Example: children A true and B
						// false; unchecking A leaves no true value, so the root is set to false,
						// and because the flag is set the root leaves B alone.
						bool selected = false;
						for (int i = 0; i < _parent.ChildCount; i++)
						{
							object value2 = _parent.GetChild(i).GetValue(nColumnIndex);
							if (value2 is bool && (bool)value2 == true)
							{
								selected = true;
								break;
							}
						}
						_parent.SetValue(nColumnIndex, selected);
						// Reset after the root update so the next direct edit of the root
						// propagates again.
						_model.IsUpdatingValuesInProgress = false;
					}
				}
			}
			else
			{
				// other columns are not editable
				throw new InvalidOperationException("<read-only>");
			}
		}


		/// <summary>
		/// Does nothing, so the child order stays as Refill added it.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		internal void AddChild(ComponentNode childNode)
		{
			_children.Add(childNode);
		}

		internal NodeData Data
		{
			get { return _data; }
		}
	}

	/// <summary>
	/// store element data: 
	/// description (Component name + optional plc name), 
	/// size, subelements
	/// </summary>
	internal class NodeData
	{
		private string _stComponent;
		private string _stType;
		private string _stSize;
		private IList<NodeData> _children;
		/// <summary>
		/// Defaults to true, so every entry starts checked.
		/// </summary>
		private bool _bSelected = true;
		private BackupAndRestoreFlags _flags;


		internal NodeData(string stComponent, string stType, string stSize, IList<NodeData> children, BackupAndRestoreFlags flags)
		{
			_stComponent = stComponent;
			_stType = stType;
			_stSize = stSize;
			_children = children;
			_flags = flags;
		}

		public bool Selected
		{
			get { return _bSelected; }
			set { _bSelected = value; }
		}

		public string Size
		{
			get { return _stSize; }
			set { _stSize = value; }
		}

		public string Type
		{
			get { return _stType; }
			set { _stType = value; }
		}

		public string Component
		{
			get { return _stComponent; }
			set { _stComponent = value; }
		}

		public BackupAndRestoreFlags FileFlags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		internal IList<NodeData> Children
		{
			get { return _children; }
			set { _children = value; }
		}
	}
}
