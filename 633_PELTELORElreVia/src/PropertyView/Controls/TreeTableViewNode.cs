using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView.Collections;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// Represents a node.
	/// </summary>
	public class TreeTableViewNode: ITreeTableViewNode
	{
		#region Properties
		private object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		public TreeTableViewNode Parent
		{
			get {
				if (_owner == null) 
				{
					return null;
				}
				return _owner.OwningNode;
			}
		}

		
		/// <summary>
		/// Gets the subnodes of this node.
		/// </summary>
		public TreeTableViewNodeCollection Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// Returns the number of subnodes of this node. 
		/// You can choose to include subnodes of subnodes in the count (i.e. all children recursively).
		/// </summary>
		/// <param name="bIncludeSubtrees">If set to true, then subnodes of subnodes are counted as well.</param>
		public int GetNodeCount(bool bIncludeSubtrees)
		{
			int count = Nodes.Count;
			if (bIncludeSubtrees)
			{
				foreach (TreeTableViewNode node in Nodes)
				{
					count += node.GetNodeCount(true);
				}
			}

			return count;
		}

		/// <summary>
		/// Gets the first subnode.
		/// </summary>
		public TreeTableViewNode FirstNode
		{
			get 
			{
				if (Nodes.Count > 0)
				{
					return Nodes[0];
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the last subnode.
		/// </summary>
		public TreeTableViewNode LastNode
		{
			get 
			{
				if (Nodes.Count > 0)
				{
					return Nodes[Nodes.Count - 1];
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the next node below this node, regardless of toggle state.
		/// </summary>
		public TreeTableViewNode NextNode
		{
			get
			{
				if (_owner != null)
				{
					int index = Index;
					if (index + 1 < _owner.Count)
					{
						return _owner[index + 1];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the previous node above this node, regardless of toggle state.
		/// </summary>
		public TreeTableViewNode PrevNode
		{
			get
			{
				if (_owner != null)
				{
					int index = Index;
					if (index - 1 >= 0)
					{
						return _owner[index - 1];
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the index of this node in its collection (Parent.Nodes).
		/// </summary>
		public int Index
		{
			get
			{
				if (_owner == null)
				{
					return -1;
				}

				return _owner.IndexOf(this);
			}
		}

		/// <summary>
		/// Removes this node from its parent's nodes (<see cref="Parent">Parent.Nodes</see>).
		/// This is a shortcut for calling Parent.Remove().
		/// </summary>
		public void Remove()
		{
			if (_owner != null)
			{
				_owner.Remove(this);
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Called when new nodes have been inserted in this node's nodes
		/// collection. 
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="TreeTableViewNodeCollectionEventArgs"/> instance containing the event data.</param>
		private void OnNodesInserted(object sender,
			TreeTableViewNodeCollectionEventArgs e)
		{
			for (int i = 0; i < e.Nodes.Length; i++)
			{
				TreeTableViewNode n = e.Nodes[i];
				int index = e.Indices[i];

				if (n.Owner != null)
				{
					// A node can belong to only one collection; it has to be removed from the old
					// one before it is inserted again.
					throw new System.InvalidOperationException("The node is already associated with another collection.");
				}

				n.Owner = Nodes;

				if (ViewImpl != null)
				{
					ViewImpl.NodeInserted(index, n);
				}
			}
		}

		/// <summary>
		/// Called when nodes have been removed from this node's nodes
		/// collection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="TreeTableViewNodeCollectionEventArgs"/> instance containing the event data.</param>
		private void OnNodesRemoved(object sender, TreeTableViewNodeCollectionEventArgs args)
		{
			for (int i = 0; i < args.Nodes.Length; i++)
			{
				TreeTableViewNode n = args.Nodes[i];

				if (ViewImpl != null)
				{
					ViewImpl.NodeRemoved(n);
				}

				n.Owner = null;
			}
		}

		/// <summary>
		/// Called when nodes have been replaced in this node's nodes collection.
		///</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="TreeTableViewNodeCollectionEventArgs"/> instance containing the event data.</param>
		private void OnNodesReplaced(object sender, TreeTableViewNodeCollectionEventArgs args)
		{
			for (int i = 0; i < args.Nodes.Length; i++)
			{
				TreeTableViewNode n = args.Nodes[i];
				TreeTableViewNode o = args.OldNodes[i];
				int index = args.Indices[i];

				if (n.Owner != null)
				{
					throw new System.InvalidOperationException("The node is already associated with another collection.");
				}

				n.Owner = Nodes;

				if (ViewImpl != null)
				{
					ViewImpl.NodeReplaced(index, o, n);
				}

				o.Owner = null;
			}
		}

		/// <summary>
		/// Called when this node's nodes collection has been cleared.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="TreeTableViewNodeCollectionEventArgs"/> instance containing the event data.</param>
		private void OnCleared(object sender, TreeTableViewNodeCollectionEventArgs args)
		{
			OnNodesRemoved(sender, args);
		}

		private void OnCellValuesChanged(object sender, System.EventArgs e)
		{
			if (ViewImpl != null)
			{
				ViewImpl.CellValuesChanged(this);
			}
		}
		#endregion
		#region Fields
		ListViewItem _item;
		TreeTableViewNodeCollection _owner;
		TreeTableViewNodeCollection _nodes;
		object _tag;
		bool _bExpanded;
		TreeTableViewCellValueCollection _cellValues = new TreeTableViewCellValueCollection();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeTableViewNode"/> class.
		/// </summary>
		public TreeTableViewNode()
		{
			_nodes = new TreeTableViewNodeCollection(this);

			_nodes.Inserted += this.OnNodesInserted;
			_nodes.Removed += this.OnNodesRemoved;
			_nodes.Replaced += this.OnNodesReplaced;
			_nodes.Cleared += this.OnCleared;

			_cellValues.Changed += OnCellValuesChanged;
		}

		#region ITreeTableViewNode implementation

		/// <summary>
		/// Gets the bounding rectangle for the part of the node that is
		/// located in column 0. Note that this area may not be visible if
		/// the node is scrolled horizontally.
		/// </summary>
		public Rectangle Bounds
		{
			get {
				if (ViewImpl != null)
				{
					return GetBounds(ViewImpl.GetModelColumnIndex(0), CellBoundsPortion.Node);
				}

				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets the bounding rectangle of an individual cell or a portion of the cell
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the cell's column.</param>
		/// <param name="portion">Flags that specify the portion of the cell that
		/// is to be included in the rectangle.</param>
		/// <returns>Bounding rectangle. May be empty if the node is not visible.</returns>
		public Rectangle GetBounds(int nModelColumnIndex, CellBoundsPortion portion)
		{
			if (null != ViewImpl)
			{
				return ViewImpl.GetBounds(this, nModelColumnIndex, portion);
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// Gets a value indicating whether the node is displayed, i.e. some part of it
		/// is visible within the boundaries of the control.
		/// </summary>
		public bool Displayed
		{
			get 
			{
				if (ViewImpl != null)
				{
					// Bounds are compared in the control's client coordinates, and only column 0
					// is tested, so a row scrolled sideways can count as not displayed.
					Rectangle visible = new Rectangle(0, 0, ViewImpl.Width, ViewImpl.Height);
					return visible.IntersectsWith(Bounds);
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the node is visible. A node
		/// is visible when all of its ancestors are expanded. The node
		/// may still not be displayed if it is scrolled out of the visible
		/// area or if its height is zero.
		/// </summary>
		public bool Visible
		{
			get { 
				// A node is visible only when every ancestor is visible and expanded; a root node
				// is visible as soon as it belongs to a view.
				if (Parent != null)
				{
					return Parent.Visible && Parent.Expanded;
				}

				return View != null; 
			}
		}

		/// <summary>
		/// Ensures that the node is visible by expanding all ancestors and
		/// making sure that the view is scrolled so that the node becomes visible.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of a specific column (or -1)</param>
		public void EnsureVisible()
		{
			EnsureVisible(0);
		}

		public void EnsureVisible(int nModelColumnIndex)
		{
			ExpandParents();

			if (View != null)
			{
				ViewImpl.ScrollIntoView(this, nModelColumnIndex);
			}
		}

		/// <summary>
		/// Expands all parent nodes.
		/// </summary>
		private void ExpandParents()
		{
			// The outermost ancestor is expanded first, so each expand works on a parent that is
			// already visible.
			if (Parent != null)
			{
				Parent.ExpandParents();
				Parent.Expand();
			}
		}

		/// <summary>
		/// Gets the next node below this node, honoring toggle state.
		/// </summary>
		public TreeTableViewNode NextVisibleNode
		{
			get
			{
				if (ViewImpl == null)
				{
					return null;
				}

				return ViewImpl.GetNextVisibleNode(this);
			}
		}

		/// <summary>
		/// Gets the previous node above this node, honoring toggle state.
		/// </summary>
		public TreeTableViewNode PrevVisibleNode
		{
			get
			{
				if (ViewImpl == null)
				{
					return null;
				}

				return ViewImpl.GetPrevVisibleNode(this);
			}
		}

		/// <summary>
		/// Gets a boolean value that indicates whether this node or one of
		/// its subitems has the focus.
		/// </summary>
		public bool Focused
		{
			get 
			{
				if (ViewImpl == null)
				{
					return false;
				}

				return ViewImpl.FocusedNode == this;
			}
		}

		/// <summary>
		/// Gets a boolean value that indicates whether this node or one of
		/// its subitems has the focus, and the model column index of the subitem
		/// that has the focus.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the focused column. If the function
		/// returns true, then the index is the one of the column that has the focus;
		/// otherwise, it is undefined.</param>
		/// <returns>True if this node or one of its subitems has the focus.
		/// False otherwise. If the function returns false, then the argument may still
		/// receive some additional information in the out parameter.</returns>
		public bool IsFocused(out int nModelColumnIndex)
		{
			nModelColumnIndex = -1;
			// When the view is null the column index stays -1.
			return ViewImpl != null && this == ViewImpl.GetFocusedNode(out nModelColumnIndex);
		}

		/// <summary>
		/// Sets the focus to the node's first column.
		/// </summary>
		public void Focus()
		{
			Focus(0);
		}

		/// <summary>
		/// Sets the focus to the node.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the model column to focus.</param>
		public void Focus(int nModelColumnIndex)
		{
			if (ViewImpl != null)
			{
				ViewImpl.Focus(this, nModelColumnIndex);
			}
		}

		/// <summary>
		/// Sets the focus to the node.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the model column to focus.</param>
		/// <param name="bScroll">If true, the view scrolls the node into view.</param>
		public void Focus(int nModelColumnIndex, bool bScroll)
		{
			if (ViewImpl != null)
			{
				ViewImpl.Focus(this, nModelColumnIndex, bScroll);
			}
		}

		/// <summary>
		/// Gets or sets the node's selected state.
		/// </summary>
		public bool Selected
		{
			get {
				if (ViewImpl == null)
				{
					return false;
				}
				return ViewImpl.IsSelected(this);
			}
			set 
			{
				if (ViewImpl != null)
				{
					ViewImpl.SetSelected(this, value);
				}
			}
		}

		/// <summary>
		/// Gets the collection of primitive object cell values
		/// </summary>
		public IList CellValues
		{
			get
			{
				return _cellValues;
			}
		}

		/// <summary>
		/// Replaces the cell values of this node by the given sequence.
		/// </summary>
		public void ReplaceCellValues(IList replacementValues)
		{
			_cellValues.ReplacementValues = replacementValues;
		}

		/// <summary>
		/// A node whose cell values are replaced by the contents of a delegate
		/// </summary>
		internal bool IsPlaceholder
		{
			get 
			{
				return _cellValues.Placeholder;
			}
			set 
			{
				_cellValues.Placeholder = value;
			}
		}

		/// <summary>
		/// Begins edit mode on a node's cell.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the model column to edit.</param>
		/// <returns>true if edit mode started.</returns>
		public bool BeginEdit(int nModelColumnIndex)
		{
			if (ViewImpl == null)
			{
				return false;
			}
			return ViewImpl.BeginEdit(this, nModelColumnIndex);
		}

		/// <summary>
		/// Begins edit mode on the node's cell. The character that triggered
		/// editing is immediately passed to the editor, i.e. you can start
		/// typing immediately into the editing control.
		/// </summary>
		/// <param name="nModelColumnIndex">Index of the model column to edit.</param>
		/// <param name="cImmediate">Immediate character to pass to the editor.</param>
		/// <returns>true if edit mode started.</returns>
		public bool BeginEdit(int nModelColumnIndex, char cImmediate)
		{
			if (ViewImpl == null)
			{
				return false;
			}
			
			// The trailing zero is passed unchanged to the view's edit start.
			return ViewImpl.BeginEdit(this, nModelColumnIndex, cImmediate, 0);
		}

		/// <summary>
		/// Ends an edit operation in the given node's cell, if the cell is currently
		/// in edit mode.
		/// </summary>
		/// <param name="bCancel">If true, then the edit is canceled before
		/// terminating its session.</param>
		public void EndEdit(int nModelColumnIndex, bool bCancel)
		{
			if (ViewImpl != null && ViewImpl.IsEditing(this, nModelColumnIndex))
			{
				ViewImpl.EndEdit(bCancel);
			}
		}

		public bool IsEditing(int nModelColumnIndex)
		{
			if (ViewImpl == null)
			{
				return false;
			}

			return ViewImpl.IsEditing(this, nModelColumnIndex);
		}
		#endregion

		

		/// <summary>
		/// Expands this node.
		/// </summary>
		public void Expand()
		{
			if (!_bExpanded)
			{
				// When the node is in a view, the view may veto the expand; the flag changes only
				// if BeginExpand returns true, and EndExpand is called only after the flag is set.
				if (ViewImpl != null)
				{
					if (ViewImpl.BeginExpand(this, true))
					{
						_bExpanded = true;
						ViewImpl.EndExpand(this);
					}
				}
				else 
				{
					_bExpanded = true;
				}
			}
		}

		/// <summary>
		/// Expands all child nodes.
		/// </summary>
		public void ExpandAll()
		{
			Expand();
			// Children are expanded only if this node's own expand was not vetoed.
			if (Expanded) foreach (TreeTableViewNode subNode in Nodes) subNode.ExpandAll();
		}

		/// <summary>
		/// Expands all child nodes, but returns earlier, if stopAfter has elapsed.
		/// </summary>
		public void ExpandAll(System.DateTime stopAfter)
		{
			Expand();
			if (Expanded) foreach (TreeTableViewNode subNode in Nodes)
			{
				// The deadline is checked before each child; the node already being processed is
				// always finished, so the call can run past stopAfter.
				if (System.DateTime.Now > stopAfter)
					return;
				else
					subNode.ExpandAll(stopAfter);
			}
		}

		/// <summary>
		/// Collapses this node.
		/// </summary>
		public void Collapse()
		{
			if (_bExpanded)
			{
				if (ViewImpl != null)
				{
					// Same rule as Expand: the view may veto, and the flag changes only if
					// BeginCollapse returns true.
					if (ViewImpl.BeginCollapse(this))
					{
						_bExpanded = false;
						ViewImpl.EndCollapse(this);
					}
				}
				else 
				{
					_bExpanded = false;
				}
			}
		}
		/// <summary>
		/// Collapses all child nodes.
		/// </summary>
		public void CollapseAll()
		{
			Collapse();
			// Children are collapsed only if this node's own collapse took effect.
			if (!Expanded) foreach (TreeTableViewNode subNode in Nodes) subNode.CollapseAll();
		}

		/// <summary>
		/// Expands or collapses all child nodes if the Ctrl key is pressed.
		/// Otherwise, the node is simply toggled.
		/// </summary>
		public void Toggle()
		{
			try
			{
				// Updates are batched, and EndUpdate sits in the finally block so a failure during
				// a recursive expand or collapse cannot leave the view frozen.
				if (ViewImpl != null)
				{
					ViewImpl.BeginUpdate();
				}

				// The high bit of GetKeyState means the Ctrl key is down at the time of the call;
				// in that case the whole subtree is toggled instead of just this node.
				if ((User32.GetKeyState(User32.VK_CONTROL) & 0x8000) == 0)
				{
					if (Expanded)
					{
						Collapse();
					}
					else
					{
						Expand();
					}
				}
				else 
				{
					if (Expanded)
					{
						CollapseAll();
					}
					else 
					{
						ExpandAll();
					}
				}
			}
			finally
			{
				if (ViewImpl != null)
				{
					ViewImpl.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Gets a boolean value that indicates whether the node is currently expanded.
		/// If this returns true, and the node is visible, then the subnodes will also be
		/// visible.
		/// </summary>
		public bool Expanded
		{
			get { return _bExpanded; }
		}

		/// <summary>
		/// Gets the TreeTableView which owns this node.
		/// </summary>
		public ITreeTableView View 
		{
			get { return _owner == null ? null : _owner.OwningView; }
		}

		/// <summary>
		/// Gets the coresponding TreeTableView.
		/// </summary>
		internal TreeTableView ViewImpl
		{
			get { return View as TreeTableView; }
		}

		internal TreeTableViewNodeCollection Owner
		{
			get { return _owner; }
			set 
			{
				_owner = value;
			}
		}

		/// <summary>
		/// This node's level in the tree, i.e. the number of ancestors this
		/// node has to the root node.
		/// </summary>
		internal int Level
		{
			get { return Parent == null ? 0 : Parent.Level + 1; }
		}

		/// <summary>
		/// The originating ListViewItem object wich represents this node.
		/// </summary>
		internal ListViewItem Item
		{
			get { return _item; }
			set 
			{
				// An item can be attached only once and cleared only after it has been attached;
				// setting it twice in either direction throws.
				if (null == value && null == _item)
				{
					throw new System.InvalidOperationException("This node has not been associated with an item yet.");
				}

				if (null != value && null != _item)
				{
					throw new System.InvalidOperationException("This node is already associated with an item.");
				}

				_item = value;
			}
		}
	}
}
