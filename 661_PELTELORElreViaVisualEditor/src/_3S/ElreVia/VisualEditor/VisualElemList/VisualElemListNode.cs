using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.Core.Components;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Node of the list editor.
	/// </summary>
	public class VisualElemListNode : IVisualElemListNode, ITreeTableNode
	{
		#region Member

		/// <summary>
		/// the link to the model classe
		/// </summary>
		VisualElemListModel _model;
		
		//the visual list item
		IVisualElemListItem4 _visualElemListItem;
		
		//the parent visual list node
		IVisualElemListNode _parent;

		//the boolean, if the node is selected
		bool _bSelected;

		//the child nodes
		ArrayList _childNodes;

		//the LimitedAccessRights image
		static readonly Image IMAGE_PADLOCK;
		#endregion

		#region Columns

		/// <summary>
		/// Indices must match the view's column order. SetValue relies on X, Y, WIDTH and HEIGHT
		/// being the contiguous range 1 to 4.
		/// </summary>
		public const int COLUMN_TYPE = 0;
		public const int COLUMN_POSITION_X = 1;
		public const int COLUMN_POSITION_Y = 2;
		public const int COLUMN_POSITION_WIDTH = 3;
		public const int COLUMN_POSITION_HEIGHT = 4;
		public const int COLUMN_ID = 5;
		public const int COLUMN_NAME = 6;
		public const int COLUMN_ACCESSRIGHT = 7;
		public const int COLUMN_TABORDER = 8;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the VisualElemListNode class.
		/// </summary>
		public VisualElemListNode()
		{
			// Leaves the model and the item null.
			_childNodes = new ArrayList();
		}

		/// <summary>
		/// Initializes a new instance of the VisualElemListNode class.
		/// </summary>
		public VisualElemListNode(VisualElemListModel model, VisualElemListNode parent, VisualElemListItem visualElemListItem)
		{
			if (visualElemListItem == null)
			{
				throw new ArgumentNullException("visualElemListItem");
			}

			_model = model;
			_parent = parent;
			_visualElemListItem = visualElemListItem;
			_childNodes = new ArrayList();
		}

		static VisualElemListNode()
		{
			// The padlock image is created once, from the embedded icon, and shared by all nodes.
			Icon icon = APEnvironment.Engine.ResourceManager.
			    GetIcon(typeof(VisualElemListNode), @"_3S.ElreVia.VisualEditor.Resources.SecuritySmall.ico");
			IMAGE_PADLOCK = Bitmap.FromHicon(icon.Handle);
		}

		#endregion

		#region IVisualElemListNode Members

		/// <summary>
		/// Get or set the visual element item.
		/// </summary>
		public IVisualElemListItem Item
		{
			get
			{
				return _visualElemListItem;
			}
			set
			{
				// A value that is not an IVisualElemListItem4 is ignored, and the current item is
				// kept.
				if (value is IVisualElemListItem4)
				{
					_visualElemListItem = (IVisualElemListItem4)value;
				}
			}
		}

		/// <summary>
		/// Gets the model that has been associated with the implementing object.
		/// </summary>
		public VisualElemListModel Model
		{
			get
			{
				return _model;
			}
			set
			{
				_model = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		public bool Selected
		{
			get
			{
				return _bSelected;
			}
			set
			{
				_bSelected = value;
			}
		}

		/// <summary>
		/// Indicates whether this node has child nodes.
		/// </summary>
		/// <remarks>
		/// This property should be true if the return value of <see cref="ChildCount"/>
		/// is greater than 0.
		/// </remarks>
		public bool HasChildren
		{
			get
			{
				return this.ChildCount > 0;
			}
		}

		/// <summary>
		/// Gets count of the child nodes.
		/// </summary>
		public int ChildCount
		{
			get
			{
				if (_childNodes != null)
				{
					return _childNodes.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// Inserts a node at the given location. It is the responsibility of this method to
		/// insert the node into the child node list accordingly.
		/// </summary>
		/// <param name="nIndex">Zero-based index to insert the node at.</param>
		/// <param name="node">The node to insert; <c>null</c> is not allowed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
		public void InsertChild(int nIndex, VisualElemListNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// The parent is set before the model is notified, so listeners see the node already in
			// place.
			node.ParentNode = this;
			_childNodes.Insert(nIndex, node);
			if (_model != null)
			{
				_model.RaiseInserted(node);
			}
		}

		/// <summary>
		/// Append a node to the end of the list of child nodes.
		/// </summary>
		/// <param name="node">The node to insert; <c>null</c> is not allowed.</param>
		public void AppendChild(IVisualElemListNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// The parent is assigned before the type check, so a node rejected below already has
			// this node as its parent.
			node.ParentNode = this;
			ITreeTableNode treeTableNode = node as ITreeTableNode;
			if (treeTableNode == null)
			{
				throw new ArgumentException("The specified node must be a ITreeTableNode.");
			}
			// Inserting at ChildCount appends.
			_childNodes.Insert(this.ChildCount, node);
			if (_model != null)
			{
				_model.RaiseInserted(treeTableNode);
			}
		}

		/// <summary>
		/// Removes all nodes from the list of nodes.
		/// </summary>
		public void RemoveAllChilds()
		{
			// Unlike inserting, this raises no model notification.
			if (this.ChildCount > 0)
			{
				_childNodes.Clear();
			}
		}

		/// <summary>
		/// Returns the index of the specified node.
		/// </summary>
		/// <returns>The zero-based index of the node or -1 if the node is not found.</returns>
		/// <param name="node">The node.</param>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> must not be <c>null</c>.</exception>
		public int GetIndex(ITreeTableNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// Only VisualElemListNode children can be found; any other node type gives -1.
			if (node is VisualElemListNode)
			{
				return _childNodes.IndexOf(node);
			}

			return -1;
		}

		/// <summary>
		/// Gets the index of the node within its parent node.
		/// </summary>
		public int Index
		{
			get
			{
				ITreeTableNode parent = this.Parent;
				if (parent != null)
				{
					return parent.GetIndex(this);
				}
				// Root nodes have no parent and are looked up in the model's sentinel, which
				// requires a model.
				return _model.Sentinel.GetIndex(this);
			}
		}

		/// <summary>
		/// Returns a child node.
		/// </summary>
		/// <param name="nIndex">The zero-based index of the node to return.</param>
		/// <returns>The node.</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return (ITreeTableNode)_childNodes[nIndex];
		}

		/// <summary>
		/// Returns the parent node. For root nodes this is the sentinel node.
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				if (_parent == null)
				{
					// Root nodes return null here.
					return null;
				}
				return (ITreeTableNode)_parent;
			}
		}

		/// <summary>
		/// Get or set the parent visual list node.
		/// </summary>
		public IVisualElemListNode ParentNode
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Indicates whether the cell at the specified index within this node can be edited.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column, can be 0.</param>
		/// <returns><c>true</c> if the cell can be edited, otherwise <c>false</c>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="nColumnIndex"/> is invalid.</exception>
		public bool IsEditable(int nColumnIndex)
		{
			// A read-only model blocks every column. A node without a model throws here.
			if (_model.ReadOnly)
			{
				return false;
			}

			switch (nColumnIndex)
			{

			case COLUMN_POSITION_X:
			case COLUMN_POSITION_Y:
				return true;

			case COLUMN_POSITION_WIDTH:
			case COLUMN_POSITION_HEIGHT:
				// Width and height are editable only for rectangle type elements.
				if (_visualElemListItem != null && _visualElemListItem.RectangleType)
				{
					return true;
				}
				break;
			// Type, Id and access right cells are never editable.
			case COLUMN_NAME:
			case COLUMN_TABORDER:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the value to display in the specified column.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column, can be 0.</param>
		/// <returns>
		/// An object that describes the value. This can be a <see cref="String"/>, or one of the
		/// data classes like <see cref="IconLabelTreeTableViewCellData"/>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="nColumnIndex"/> is invalid.</exception>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
			case COLUMN_TYPE:
				// E.g. index 3 and type "Button" give "#3 Button".
				return new IconLabelTreeTableViewCellData(_visualElemListItem.Image, "#" + _visualElemListItem.Index + " " + _visualElemListItem.Type);
			case COLUMN_POSITION_X:
				return String.Format("{0}", _visualElemListItem.Position.X);
			case COLUMN_POSITION_Y:
				return String.Format("{0}", _visualElemListItem.Position.Y);
			case COLUMN_POSITION_WIDTH:
				return String.Format("{0}", _visualElemListItem.Position.Width);
			case COLUMN_POSITION_HEIGHT:
				return String.Format("{0}", _visualElemListItem.Position.Height);
			case COLUMN_ID:
				// Returned as a number, not as formatted text like the position columns.
				return _visualElemListItem.Id;
			case COLUMN_NAME:
				return _visualElemListItem.Name;
			case COLUMN_ACCESSRIGHT:
				if (_visualElemListItem.LimitedAccessRights)
				{
					return new IconLabelTreeTableViewCellData(IMAGE_PADLOCK, string.Empty);
				}
				else
				{
					return new IconLabelTreeTableViewCellData((Image)null, string.Empty);
				}
			case COLUMN_TABORDER:
				// Null shows an empty regular cell; zero or more is shown bold.
				if (!_visualElemListItem.TabOrder.HasValue)
				{
					return new ConfigurableFontStyleLabelCellData() {Value = "", FontStyle = System.Drawing.FontStyle.Regular };
				}
				else if (_visualElemListItem.TabOrder >= 0)
				{
					return new ConfigurableFontStyleLabelCellData() {Value = _visualElemListItem.TabOrder.ToString(), FontStyle = System.Drawing.FontStyle.Bold };
				}
				else if (_visualElemListItem.TabOrder == short.MinValue) //item TabStops = false
				{
					return new ConfigurableFontStyleLabelCellData() { Value = "0", FontStyle = System.Drawing.FontStyle.Regular };
				}
				else
				{
					return new ConfigurableFontStyleLabelCellData() { Value = string.Format("{0}", _visualElemListItem.TabOrder * -1), FontStyle = System.Drawing.FontStyle.Regular };
				}

			default:
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Updates the editor item value with the specified new value.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column: COLUMN_POSITION_X  or COLUMN_POSITION_Y.</param>
		/// <param name="value">The new x position value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			Rectangle rectangle = _visualElemListItem.Position;

			int intValue = 0;
			// Position columns accept only integer text. Anything else returns without a change or
			// an event.
			if (nColumnIndex >= COLUMN_POSITION_X && nColumnIndex <= COLUMN_POSITION_HEIGHT)
			{
				if (!Int32.TryParse(value.ToString(), out intValue))
				{
					return;
				}
			}

			switch (nColumnIndex)
			{
			case COLUMN_POSITION_X:
				rectangle.X = intValue;
				break;
			case COLUMN_POSITION_Y:
				rectangle.Y = intValue;
				break;
			case COLUMN_POSITION_WIDTH:
				rectangle.Width = intValue;
				break;
			case COLUMN_POSITION_HEIGHT:
				rectangle.Height = intValue;
				break;
			case COLUMN_NAME:
				// A value that is not a string throws InvalidCastException.
				_visualElemListItem.Name = (string)value;
				break;
			case COLUMN_TABORDER:
				// Empty text clears the tab order. Non-numeric text or values outside 0 to 32767
				// are ignored, but the change events below are still raised.
				if (value.ToString().Length == 0)
				{
					_visualElemListItem.TabOrder = null;
				}
				else
				{
					int testTabOrder = -1;
					if (Int32.TryParse(value.ToString(), out testTabOrder))
					{
						if (testTabOrder >= 0 && testTabOrder <= 32767)
						{
							_visualElemListItem.TabOrder = Int32.Parse(value.ToString());
						}
					}
				}
				break;

			default:
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}

			// Written back for every column; for name and tab order this is the unchanged
			// rectangle.
			_visualElemListItem.Position = rectangle;

			TreeTableModelEventArgs args = new TreeTableModelEventArgs(null, nColumnIndex, this);
			// The view row is refreshed first, then the editor is told of the value change.
			_model.RaiseChanged(this);
			_model.OnElementValueChanged(args);
        }

		/// <summary>
		/// create an new event args.
		/// </summary>
		/// <returns>The event args.</returns>
		TreeTableModelEventArgs CreateEventArgs()
		{
			return new TreeTableModelEventArgs(Parent, this.Index, this);
		}

		/// <summary>
		/// Notifies the node that the specified child nodes should be swapped. This method is used
		/// by the <see cref="TreeTableModel"/> when the <see cref="TreeTableModel.SwapNodes"/> is
		/// called to reorder some child nodes.
		/// </summary>
		/// <param name="nIndex1">The index of the first child node.</param>
		/// <param name="nIndex2">The index of the second child node.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion

	}
}
