using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// Cancel args for an edit: the value may differ from the cell's stored value, e.g. a
	/// checkbox's new state.
	/// </summary>
	[Serializable()]
	public class TreeTableViewEditEventArgs : CancelEventArgs
	{
		private TreeTableViewNode _node;
		private int _nModelColumnIndex;
		private object _value;
	
		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewEditEventArgs"/>.
		/// </summary>
		/// <param name="node">A <see cref="TreeTableViewNode"/>.</param>
		/// <param name="nModelColumnIndex">
		/// Column index of edited cell.
		/// </param>
		/// <param name="value">
		/// Instead of taking the cell's value of item <c>item</c> and column <c>nColumn</c> using
		/// <see cref="TreeTableViewItem.GetValue(int nColumn)" />, the 
		/// <paramref name="value">value</paramref> is used. (For example a checkbox)
		/// </param>
		public TreeTableViewEditEventArgs(TreeTableViewNode node, int nModelColumnIndex, object value) : base()
		{
			_node = node;
			// This is the model column index, which can differ from the displayed column position.
			_nModelColumnIndex = nModelColumnIndex;
			_value = value;
		}

		/// <summary>
		/// Returns the <see cref="TreeTableViewNode">node</see> to be edited.
		/// </summary>
		public TreeTableViewNode Node
		{
			get { return _node; }
		}

		/// <summary>
		/// Returns the index of the column in the <see cref="TreeTableViewNode.CellValues">model</see> to be edited.
		/// </summary>
		public int ColumnIndex
		{
			get { return _nModelColumnIndex; }
		}

		/// <summary>
		/// Returns the value of the item which should be edited.
		/// </summary>
		/// <remarks>
		/// This value returned is allowed to differ from that one retrieved from the item itself; for example
		/// if a checking of an item changed it is not always necessary to let the item change its state itself.
		/// </remarks>
		/// <seealso cref="ITreeTableViewNode.GetValue"/>
		public object Value
		{
			get { return _value; }
		}
	}

	/// <summary>
	/// Wraps a node which is or should be dragged.
	/// </summary>
	[Serializable()]
	public class TreeTableViewDragEventArgs : EventArgs
	{
		private TreeTableViewNode _node;
		private System.Windows.Forms.MouseButtons _button;

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewDragEventArgs"/>.
		/// </summary>
		/// <param name="node">A <see cref="TreeTableViewNode"/>.</param>
		/// <param name="button">
		/// One of the <see cref="System.Windows.Forms.MouseButtons"/> values indicating which mouse
		/// button was pressed.
		/// </param>
		public TreeTableViewDragEventArgs(TreeTableViewNode node, System.Windows.Forms.MouseButtons button) : base()
		{
			_node = node;
			_button = button;
		}

		/// <summary>
		/// The <see cref="TreeTableViewNode">node</see> being dragged.
		/// </summary>
		public TreeTableViewNode Node
		{
			get { return _node; }
		}

		/// <summary>
		/// One of the <see cref="System.Windows.Forms.MouseButtons"/> values indicating which mouse
		/// button was pressed.
		/// </summary>
		public System.Windows.Forms.MouseButtons Button
		{
			get { return _button; }
		}
	}


	/// <summary>
	/// Event argument for events of nodes and lists informing about a change.
	/// </summary>
	[Serializable()]
	public class TreeTableViewEventArgs : EventArgs
	{
		private TreeTableViewNode _node;
		private TreeTableViewAction _action;

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewEventArgs"/>.
		/// </summary>
		/// <param name="node">The <see cref="TreeTableViewNode">node</see> affected by an action.</param>
		/// <param name="action">
		/// A <see cref="TreeTableViewAction"/> value indicating what action has happened to the <paramref name="node">node</paramref>.
		/// </param>
		public TreeTableViewEventArgs(TreeTableViewNode node, TreeTableViewAction action) : base()
		{
			_node = node;
			_action = action;
		}

		/// <summary>
		/// The <see cref="TreeTableViewNode">node</see> affected by <see cref="TreeTableViewEventArgs.Action">Action</see>.
		/// </summary>
		public TreeTableViewNode Node
		{
			get { return _node; }
		}

		/// <summary>
		/// A <see cref="TreeTableViewAction"/> value indicating what action has happened to the <see cref="TreeTableViewEventArgs.Node">node</see>.
		/// </summary>
		public TreeTableViewAction Action
		{
			get { return _action; }
		}
	}

	/// <summary>
	/// Event argument for events of nodes and lists informing about a change which could be cancelled.
	/// </summary>
	[Serializable()]
	public class TreeTableViewCancelEventArgs : CancelEventArgs
	{
		private TreeTableViewNode _node;
		private TreeTableViewAction _action;

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewCancelEventArgs"/>.
		/// </summary>
		/// <param name="node">The <see cref="TreeTableViewNode">node</see> affected by an action.</param>
		/// <param name="action">
		/// A <see cref="TreeTableViewAction"/> value indicating what action has happened to the <paramref name="node">node</paramref>.
		/// </param>
		public TreeTableViewCancelEventArgs(TreeTableViewNode node, TreeTableViewAction action) : base()
		{
			_node = node;
			_action = action;
		}

		/// <summary>
		/// The <see cref="TreeTableViewNode">node</see> affected by <see cref="TreeTableViewCancelEventArgs.Action">Action</see>.
		/// </summary>
		public TreeTableViewNode Node
		{
			get { return _node; }
		}

		/// <summary>
		/// A <see cref="TreeTableViewAction"/> value indicating what action has happened to the <see cref="TreeTableViewEventArgs.Node">node</see>.
		/// </summary>
		public TreeTableViewAction Action
		{
			get { return _action; }
		}
	}

	/// <summary>
	/// Event argument for events of nodes and lists affecting a list of node.
	/// </summary>
	[Serializable()]
	public class TreeTableViewNodeCollectionEventArgs : EventArgs
	{
		/// <summary>
		/// Indices, Nodes and OldNodes are parallel arrays; the single-node constructors build
		/// one-element arrays.
		/// </summary>
		private int[] _indices;
		private TreeTableViewNode[] _nodes;
		private TreeTableViewNode[]	_oldNodes;

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewNodeCollectionEventArgs"/>.
		/// </summary>
		/// <param name="nIndex">
		/// Index of first affected <see cref="TreeTableViewNode">node</see>.
		/// </param>
		/// <param name="node">
		/// The <see cref="TreeTableViewNode">node</see> concerned by the 
		/// event raised.
		/// </param>
		public TreeTableViewNodeCollectionEventArgs(int nIndex, TreeTableViewNode node) : this(nIndex, node, null)
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewNodeCollectionEventArgs"/>.
		/// </summary>
		/// <param name="nIndex">
		/// Index of first affected <see cref="TreeTableViewNode">node</see>.
		/// </param>
		/// <param name="node">
		/// The node concerned by the event raised.
		/// </param>
		/// <param name="oldNode">
		/// Old node which was replaced by new one.
		/// </param>
		public TreeTableViewNodeCollectionEventArgs(int nIndex, TreeTableViewNode node, TreeTableViewNode oldNode) : this(new int[] {nIndex}, new TreeTableViewNode[] {node}, oldNode != null ? new TreeTableViewNode[] {oldNode} : null)
		{
		}            
		

		/// <summary>
		/// Creates an instance of <see cref="TreeTableViewNodeCollectionEventArgs"/>.
		/// </summary>
		/// <param name="indices">
		/// Index (-es) of added or removed <see cref="TreeTableViewNode">node(s)</see>.
		/// </param>
		/// <param name="nodes">
		/// Affected <see cref="TreeTableViewNode">nodes</see>.
		/// </param>
		public TreeTableViewNodeCollectionEventArgs(int[] indices, TreeTableViewNode[] nodes) : this(indices, nodes, null)
		{
		}

		/// <summary>
		/// No check is made that the arrays have equal length; callers must keep them aligned.
		/// </summary>
		public TreeTableViewNodeCollectionEventArgs(int[] indices, TreeTableViewNode[] nodes, TreeTableViewNode[] oldNodes) : base()
		{
			_indices = indices;
			_nodes = nodes;
			// Null for add and remove; for a replace it holds the nodes at the same positions as
			// Nodes.
			_oldNodes = oldNodes;
		}

		/// <summary>
		/// Returns the indices of the region of added, replaced or removed nodes in the TreeTableView
		/// corresponding to the list <see cref="TreeTableViewNode.Nodes">TreeTableViewNode.Nodes</see> affected.
		/// </summary>
		public int[] Indices
		{
			get { return _indices; }
		}

		/// <summary>
		/// Returns the nodes affected by add, replace or remove operation.
		/// </summary>
		public TreeTableViewNode[] Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// In the case of add and remove operations returns null.
		/// </summary>
		/// <remarks>
		/// In replace operation returns the nodes which are replaced by nodes in 
		/// <see cref="TreeTableViewNodeCollectionEventArgs.Nodes">Nodes</see>.
		/// </remarks>
		public TreeTableViewNode[]	OldNodes
		{
			get { return _oldNodes; }
			}
	}

#pragma warning disable CS0809
    /// <summary>
    /// Event argument for mouse events on Node.
    /// </summary>
    public class TreeTableViewMouseEventArgs : EventArgs
	{
		private readonly TreeTableViewNode _node;
		/// <summary>
		/// The point is relative to the container control, not to the node or the screen.
		/// </summary>
		private readonly System.Drawing.Point	_point;
			
		/// <summary> Creates an instance of <see cref="TreeTableViewMouseEventArgs"/>. </summary>
		/// <param name="node"> Current <see cref="TreeTableViewNode">TreeTableViewNode</see> </param>
		/// <param name="point"> <see cref="System.Drawing.Point">Point</see> indicating absolute 
		/// position in container control</param> 
		public TreeTableViewMouseEventArgs(TreeTableViewNode node, System.Drawing.Point point) : base()
		{
            this._node = node;
            this._point = point;
		}
			
		/// <summary> Returns the current <see cref="TreeTableViewNode" /> </summary>
		public TreeTableViewNode Node
		{
			get { return _node; }
		}

		/// <summary> Returns the absolute position <see cref="System.Drawing.Point">Point</see> </summary>
		public System.Drawing.Point Position
		{
			get { return _point; }
		}
    }
#pragma warning restore CS0809
}
