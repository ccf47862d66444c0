/*
 * Builds a two-level tree for the tool box, with category nodes at the root and item nodes under
 * them, and draws both in a single column. Rebuild gathers a flat item list from the given
 * IHasToolBoxItems sources and compares it with the list from the last real rebuild. If the lists
 * match, it only runs Update, which walks every item node and raises Changed for items whose
 * Enabled value flipped. Otherwise it clears the root nodes and groups items by category in order
 * of first appearance. It then tells the owning ToolBoxView, which raises ContentsChanged. The
 * renderer chooses how to draw each cell from the type of its value, which is either an
 * IToolBoxCategory or an IToolBoxItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ToolBox
{
	#region ToolBoxTreeTableModel
	/// <summary>
	/// Represents all categorys and items in a <see cref="ToolBoxView"/>.
	/// </summary>
	class ToolBoxTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// The view that is told, through RaiseContentsChanged, after a rebuild has replaced the
		/// tree.
		/// </summary>
		private ToolBoxView _view;
		/// <summary>
		/// Flat item list, in source order, from the last rebuild that replaced the tree; the next
		/// Rebuild compares against it element by element.
		/// </summary>
		LList<IToolBoxItem> _currentItems = new LList<IToolBoxItem>();

		#region Construction and initialization
		/// <summary>
		/// Creates a new instance of the class ToolBoxTreeTableModel.
		/// </summary>
		/// <param name="view">The view showing this model.</param>
		internal ToolBoxTreeTableModel(ToolBoxView view)
		{
			_view = view;
			// The model has one unnamed column, and every node returns its category or item as the
			// value at index 0, which the renderer singleton draws.
			this.UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, ToolBoxTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Linear scan over every category node and its children, comparing with object.Equals;
		/// returns the first match, or null. Items without a category never get a node, so they
		/// always return null here.
		/// </summary>
		internal ToolBoxItemNode FindItemNode(IToolBoxItem value)
		{
			for(int ic = 0; ic < this.Sentinel.ChildCount; ic++)
			{
				ITreeTableNode catnode = this.Sentinel.GetChild(ic);
				for (int iit = 0; iit < catnode.ChildCount; iit++)
				{
                    ToolBoxItemNode item = catnode.GetChild(iit) as ToolBoxItemNode;
					if(item != null && object.Equals(item.ToolBoxItem, value))
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only root nodes are scanned, because category nodes are always added as roots.
		/// </summary>
		internal ToolBoxCategoryNode FindCategoryNode(IToolBoxCategory value)
		{
			for(int ic = 0; ic < this.Sentinel.ChildCount; ic++)
			{
				ToolBoxCategoryNode catnode = this.Sentinel.GetChild(ic) as ToolBoxCategoryNode;
				if(catnode != null && object.Equals(catnode.ToolBoxCategory, value))
				{
					return catnode;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first item node created, for the caller to select, or null when nothing
		/// changed or no item has a category.
		/// </summary>
		internal ToolBoxItemNode Rebuild(IEnumerable<IHasToolBoxItems> activeHTBIs)
		{
			LList<IToolBoxItem> newItems = new LList<IToolBoxItem>();
			if(activeHTBIs != null)
			{
				foreach(IHasToolBoxItems hti in activeHTBIs)
				{
					try
					{
						// Sources that report through IHasToolBoxItems2 that they have no items
						// are skipped without reading ToolBoxItems.
						if(hti is IHasToolBoxItems2 && !((IHasToolBoxItems2)hti).HasToolBoxItems) continue;
						IToolBoxItem[] items = hti.ToolBoxItems;
						if(items != null)
							newItems.AddRange(items);
					}
					catch
					{}
				}
			}
			// The comparison depends on order: [A, B] against [A, B] counts as equal, but [B, A]
			// against [A, B] causes a full rebuild.
			bool equal = false;
			if(newItems.Count == _currentItems.Count)
			{
				equal = true;
				for(int i = 0; i < newItems.Count; i++)
				{
					if(!object.Equals(newItems[i], _currentItems[i]))
                    {
						equal = false;
						break;
					}
				}
			}
			if(equal)
			{
				// Same items: only the enabled states are refreshed, and null tells the caller not
				// to change the selection.
				this.Update();
				return null;
			}
			_currentItems = newItems;

			// Every node is discarded and rebuilt, so node references obtained earlier, for
			// example from FindItemNode, no longer belong to the tree.
			this.UnderlyingModel.ClearRootNodes();

			// Categories are created when their first item appears, so root order follows first
			// appearance. For example, A(X), B(Y), C(X) gives the roots X[A, C] and Y[B].
			LDictionary<IToolBoxCategory, ToolBoxCategoryNode> categoryNodes = new LDictionary<IToolBoxCategory, ToolBoxCategoryNode>();
			ToolBoxItemNode firstItemNode = null;
			foreach(IToolBoxItem tbi in newItems)
			{
				// Items with a null Category get no node, but they still count in _currentItems
				// for the next comparison.
				if(tbi.Category != null)
				{
                    ToolBoxCategoryNode catnode;
                    categoryNodes.TryGetValue(tbi.Category, out catnode);
					if(catnode == null)
					{
						catnode = new ToolBoxCategoryNode(this, tbi.Category);
						this.UnderlyingModel.AddRootNode(catnode);
						categoryNodes[tbi.Category] = catnode;
					}
					// Every categorised item gets a node, disabled ones too. They are drawn gray,
					// and Update repaints them when they become enabled.
					ToolBoxItemNode itemnode = new ToolBoxItemNode(this, catnode, tbi);
					catnode.AddChild(itemnode);
					if(firstItemNode == null)
					{
						firstItemNode = itemnode;
					}
				}
			}
			// Raised after every real rebuild, even when the new tree is empty.
			_view.RaiseContentsChanged();
			return firstItemNode;
		}

		/// <summary>
		/// Cheap refresh that keeps the tree shape and only reports items whose Enabled value
		/// changed since the last check.
		/// </summary>
		internal void Update()
		{
			for(int ic = 0; ic < this.Sentinel.ChildCount; ic++)
			{
				ToolBoxCategoryNode catnode = this.Sentinel.GetChild(ic) as ToolBoxCategoryNode;
				if(catnode != null)
                {
					catnode.Update();
				}
			}
		}
		#endregion
	}
	#endregion
	#region ToolBoxCategoryNode
	/// <summary>
	/// Root node for one category, with Parent always null. Its children are ToolBoxItemNode
	/// instances in insertion order, and it refuses edits.
	/// </summary>
	internal class ToolBoxCategoryNode : ITreeTableNode2
	{
		#region Construction and initialization
		internal ToolBoxCategoryNode(ToolBoxTreeTableModel model, IToolBoxCategory tbc)
		{
			if(model == null) throw new ArgumentNullException("model");
			if(tbc == null) throw new ArgumentNullException("tbc");
			this.Model = model;
			this.ToolBoxCategory = tbc;
		}
		#endregion
		#region Properties
		internal ToolBoxTreeTableModel Model
		{
			get; private set;
		}

		internal IToolBoxCategory ToolBoxCategory
		{
			get; private set;
		}
		#endregion
		#region Overrides
		#endregion
		#region Implementation of ITreeTableNode
		#region Properties
		/// <summary>
		/// Filled only through AddChild, so each insertion raises a model event; SwapChildren
		/// reorders the list without raising one.
		/// </summary>
		LList<ToolBoxItemNode> _children = new LList<ToolBoxItemNode>();
		public int ChildCount
		{
			get { return _children.Count; }
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}
		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 for nodes that are not item nodes, and, through IndexOf, for item nodes
			// that are not children here.
			if(node is ToolBoxItemNode)
				return _children.IndexOf((ToolBoxItemNode)node);
			else
				return -1;
		}
		public object GetValue(int nColumnIndex)
		{
			// Only column 0 exists.
			if(nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");
			return this.ToolBoxCategory;
		}
		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get { return null; }
		}
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ToolBoxItemNode temp = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = temp;
		}
		#endregion
		#endregion
		#region Implementation of ITreeTableNode2
		public string GetToolTipText(int nColumnIndex)
		{
			if(nColumnIndex != 0) throw new ArgumentNullException("nColumnIndex");
			// A null category description becomes an empty tooltip.
			return this.ToolBoxCategory.Description ?? String.Empty;
		}
		#endregion
		#region Methods
		internal void Update()
        {
			foreach(ToolBoxItemNode itemnode in _children)
			{
				itemnode.Update();
			}
		}

		/// <summary>
		/// Raises Inserted with the index of the new last child, so the view learns the exact
		/// position of the node.
		/// </summary>
		internal void AddChild(ToolBoxItemNode itemNode)
		{
			_children.Add(itemNode);
			this.Model.RaiseInserted(new TreeTableModelEventArgs(this, _children.Count - 1, itemNode));
		}
		#endregion
		#region Events
		#endregion
	}
	#endregion
	#region ToolBoxItemNode
	/// <summary>
	/// Leaf node for one tool box item, holding its category node as parent; it has no children and
	/// refuses edits.
	/// </summary>
	internal class ToolBoxItemNode : ITreeTableNode2
	{
		#region Fields
		ToolBoxCategoryNode _parent;
		Image _image;
		/// <summary>
		/// Enabled value at the last check; Update compares against it so Changed is raised only on
		/// a transition.
		/// </summary>
		bool _enabled;
		#endregion
		#region Construction and initialization
		internal ToolBoxItemNode(ToolBoxTreeTableModel model, ToolBoxCategoryNode parent, IToolBoxItem tbi)
		{
			if(model == null) throw new ArgumentNullException("model");
			if(parent == null) throw new ArgumentNullException("parent");
			if(tbi == null) throw new ArgumentNullException("tbi");
			this.Model = model;
			_parent = parent;
			this.ToolBoxItem = tbi;
			_image = (this.ToolBoxItem.SmallIcon != null) ? Bitmap.FromHicon(this.ToolBoxItem.SmallIcon.Handle) : null;
			_enabled = this.ToolBoxItem.Enabled;
		}
		#endregion
		#region Properties
		internal ToolBoxTreeTableModel Model
		{
			get; private set;
		}

		internal IToolBoxItem ToolBoxItem
		{
			get; private set;
		}
		#endregion
		#region Overrides
		#endregion
		#region Implementation of ITreeTableNode
		#region Properties
		public int ChildCount
		{
			get { return 0; }
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		public object GetValue(int nColumnIndex)
		{
			if(nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");
			return this.ToolBoxItem;
		}
		public bool HasChildren
		{
			get { return false; }
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get { return _parent; }
		}
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		#endregion
		#endregion
		#region Implementation of ITreeTableNode2
		public string GetToolTipText(int nColumnIndex)
		{
			if(nColumnIndex != 0) throw new ArgumentNullException("nColumnIndex");
			// A null item description becomes an empty tooltip.
			return this.ToolBoxItem.Description ?? String.Empty;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Example: an item built while disabled is drawn gray with _enabled false. Once the item
		/// reports true, the next Update stores true and raises Changed for this node, so it is
		/// redrawn black. A later Update with no change raises nothing.
		/// </summary>
		internal void Update()
        {
			if(this.ToolBoxItem.Enabled != _enabled)
			{
				_enabled = this.ToolBoxItem.Enabled;
				this.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}

        #endregion
    }
    #endregion

    #region ToolBoxTreeTableViewRenderer

    /// <summary>
    /// Stateless renderer shared through Singleton by every cell of the single column.
    /// </summary>
    internal class ToolBoxTreeTableViewRenderer : ITreeTableViewRenderer2
	{
		#region Singleton
		internal static readonly ITreeTableViewRenderer Singleton = new ToolBoxTreeTableViewRenderer();
		private ToolBoxTreeTableViewRenderer()
		{}
		#endregion
		#region Static readonly
		/// <summary>
		/// One line, vertically centred, trimmed with an ellipsis, and with hotkey prefixes off so
		/// an ampersand is drawn as written.
		/// </summary>
		private static readonly StringFormat STRING_FORMAT;
		static ToolBoxTreeTableViewRenderer()
		{
			STRING_FORMAT = new StringFormat();
			STRING_FORMAT.Alignment = StringAlignment.Near;
			STRING_FORMAT.FormatFlags = StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}
		#endregion
		#region ITreeTableViewRenderer Members
		/// <summary>
		/// Every cell asks for a tooltip; the node's GetToolTipText supplies the description.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			if(g == null) throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if(view == null) throw new ArgumentException("The node is not associated with a view.");

			// The type of the cell value picks the drawing path; any other value type leaves the
			// cell undrawn.
			object modelValue = node.CellValues[nColumnIndex];

			if(modelValue is IToolBoxCategory)
			{
				this.DrawCategoryCell((IToolBoxCategory)modelValue, g, node.GetBounds(nColumnIndex, CellBoundsPortion.Label), node.Selected, view);
			}
			else if(modelValue is IToolBoxItem)
			{
				this.DrawItemCell((IToolBoxItem)modelValue, g, node.GetBounds(nColumnIndex, CellBoundsPortion.Label), node.Selected, view);
			}
		}

		/// <summary>
		/// Fills the control background and, when selected, draws an outline whose Width - 1 and
		/// Height - 1 keep the right and bottom edges inside the bounds. The text uses a bold font
		/// created and disposed on each call.
		/// </summary>
		private void DrawCategoryCell(IToolBoxCategory category, Graphics g, Rectangle bounds, bool selected, TreeTableView view)
		{
			g.FillRectangle(SystemBrushes.Control, bounds);
			if(selected)
				g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			using(Font font = new Font(view.Font, FontStyle.Bold))
			{
				g.DrawString(category.Text, font, Brushes.Black, bounds, STRING_FORMAT);
			}
		}
		private void DrawItemCell(IToolBoxItem item, Graphics g, Rectangle bounds, bool selected, TreeTableView view)
		{
			g.FillRectangle(SystemBrushes.Control, bounds);
			if(selected)
				g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			// A 16x16 icon is centred vertically; for a 24-pixel row, Y is bounds.Y + 4. Text
			// starts 20 pixels in, after 16 for the icon and a 4-pixel gap.
			Rectangle iconBounds = new Rectangle(bounds.X, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
			Rectangle textBounds = new Rectangle(bounds.X + 20, bounds.Y, bounds.Width - 20, bounds.Height);
			if(item.SmallIcon != null)
				g.DrawIcon(item.SmallIcon, iconBounds);
			// Disabled items are drawn gray.
			g.DrawString(item.Name, view.Font, item.Enabled ? Brushes.Black : Brushes.Gray, textBounds, STRING_FORMAT);
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
		}

		/// <summary>
		/// Both kinds of cell are measured in bold and 20 is added for the icon area, so text
		/// measuring 80 pixels gives 100.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			Control control = node.View;
			if(control == null) throw new ArgumentException("The node is not associated with a view.");
			string text = this.GetStringRepresentation(node, nColumnIndex);
			using(Font font = new Font(control.Font, FontStyle.Bold))
			{
				Size size = TextRenderer.MeasureText(text, font);
				return size.Width + 20;
			}
		}

		/// <summary>
		/// Category Text or item Name; any other value gives an empty string.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if(node == null) throw new ArgumentNullException("node");
			object value = node.CellValues[nColumnIndex];
			if(value is IToolBoxCategory) return ((IToolBoxCategory)value).Text;
			if(value is IToolBoxItem) return ((IToolBoxItem)value).Name;
			return String.Empty;
		}
		#endregion
	}
	

    #endregion
}
