using System;
using System.Collections;

using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{

	/// <summary>
	/// <para>Immutable model type. Use when creating a new TreeTableControl
	/// once in a while and when it's not feasible to send model change
	/// events for every single happening.</para>
	/// </summary>
	public class VirtualTreeTableModel : ITreeTableModel
	{
		public VirtualTreeTableModel()
		{
			// An empty array gives a sentinel with no root nodes until SetRootNodes is called.
			_sentinel = new SentinelTreeTableNode(new ITreeTableNode[]{ });
		}

		/// <summary>
		/// Replaces all root nodes and sends a structure changed event.
		/// </summary>
		/// <param name="nodes">The new root nodes.</param>
		public void SetRootNodes(ITreeTableNode[] nodes)
		{
			// A new sentinel replaces the old one, so references held to the previous Sentinel
			// keep the old rows and must be fetched again after the event.
			_sentinel = new SentinelTreeTableNode(nodes);
			// Index -1 and a null node mark the whole root level as replaced.
			var e = new TreeTableModelEventArgs(null, -1, null);
			RaiseStructureChanged(e);
		}

		#region ITreeTableModel
		/// <summary>
		/// See <see cref="ITreeTableModel.Sentinel"/>.
		/// </summary>
		public ITreeTableNode Sentinel
		{
			get { return _sentinel; }
		}

		/// <summary>
		/// See <see cref="ITreeTableModel.ColumnCount"/>.
		/// </summary>
		public int ColumnCount
		{
			get { return _columns.Count; }
		}

		public string GetColumnName(int nColumnIndex)
		{
			return _columns[nColumnIndex].Name;
		}

		public System.Windows.Forms.HorizontalAlignment GetColumnAlignment(int nColumnIndex)
		{
			return _columns[nColumnIndex].Alignment;
		}

		public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
		{
			return _columns[nColumnIndex].Renderer;
		}

		public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
		{
			return _columns[nColumnIndex].Editor;
		}

		public bool IsColumnEditable(int nColumnIndex)
		{
			// Cells are never editable here, whatever the column's own Editable flag says.
			return false;
		}

		/// <summary>
		/// Adds a new column at the end.
		/// </summary>
		public virtual int AddColumn(string stName, System.Windows.Forms.HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			var column = new TreeTableViewColumn(stName, alignment, renderer, editor, bEditable);
			_columns.Add(column);
			RaiseColumnsChanged();
			// Count minus one after the add is the index of the new column, 0 for the first.
			return _columns.Count - 1;
		}

		/// <summary>
		/// Adds a new column.
		/// </summary>
		public virtual void InsertColumn(int nColumnIndex, string stName, System.Windows.Forms.HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			var column = new TreeTableViewColumn(stName, alignment, renderer, editor, bEditable);
			_columns.Insert(nColumnIndex, column);
			RaiseColumnsChanged();
		}

		/// <summary>
		/// Removes a column.
		/// </summary>
		public virtual void RemoveColumn(int nColumnIndex)
		{
			_columns.RemoveAt(nColumnIndex);
			RaiseColumnsChanged();
		}

		/// <summary>
		/// <para>Sorts the children of a given node in the model. If the sort method returns "true", the model will send a structure changed event.</para>
		/// <para>This method may be called on a worker thread. The implementation has to marshal the changes in the model to the GUI thread before actually modifying the model.</para>
		/// </summary>
		/// <param name="rootNode">NODE_SENTINEL for the root node, i.e. all root nodes; or any other node within the model.</param>
		/// <param name="bRecursive">True if the sort should be applied recursively for all nodes under the given node.</param>
		/// <param name="comparer">An instance of IComparer. SortUtil.DEFAULT_COMPARER can be used for the default sorting (ascending).</param>
		public void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
		{
			// A null node means the current sentinel, so all root nodes are sorted.
			if (rootNode == null)
				rootNode = _sentinel;
			if (comparer == null)
				comparer = SortUtil.DEFAULT_COMPARER;

			if (this.InternalSort(rootNode, bRecursive, comparer))
			{
				// Sorting at the sentinel reports a null node in the event, as SetRootNodes does.
				TreeTableModelEventArgs e = new TreeTableModelEventArgs((rootNode != _sentinel) ? rootNode : null, -1, null);
				RaiseStructureChanged(e);
			}
		}

		/// <summary>
		/// Returns true if any level visited reported a change from QuickSort; every child is
		/// visited regardless.
		/// </summary>
		private bool InternalSort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
		{
			bool result = false;
			if (rootNode.ChildCount > 0)
			{
				if (SortUtil.QuickSort(rootNode, comparer, 0, rootNode.ChildCount - 1))
					result = true;

				if (bRecursive)
				{
					for (int i = 0; i < rootNode.ChildCount; i++)
					{
						ITreeTableNode child = rootNode.GetChild(i);
						result |= InternalSort(child, true, comparer);
					}
				}
			}
			
			return result;
		}

		public void RaiseChanged(TreeTableModelEventArgs e)
		{
			// Only whole replacement and sorting are reported by this model, so per-node change
			// events throw.
			throw new InvalidOperationException("Instances of ImmutableTreeTableModel cannot be modified.");
		}

		public void RaiseInserted(TreeTableModelEventArgs e)
		{
			throw new InvalidOperationException("Instances of ImmutableTreeTableModel cannot be modified.");
		}

		public void RaiseRemoved(TreeTableModelEventArgs e)
		{
			throw new InvalidOperationException("Instances of ImmutableTreeTableModel cannot be modified.");
		}

		/// <summary>
		/// StructureChanged and ColumnsChanged are the only events this model can raise.
		/// </summary>
		public void RaiseStructureChanged(TreeTableModelEventArgs e)
		{
			this.OnStructureChanged(e);
		}

		public void RaiseColumnsChanged()
		{
			this.OnColumnsChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Raises Changed event.
		/// </summary>
		protected virtual void OnChanged(TreeTableModelEventArgs e)
		{
			// Uses the plain event field, so subscribers are held strongly, unlike in
			// DefaultTreeTableModel.
			if (this.Changed != null)
				this.Changed(this, e);
		}

		/// <summary>
		/// Raises Inserted event.
		/// </summary>
		protected virtual void OnInserted(TreeTableModelEventArgs e)
		{
			if (this.Inserted != null)
				this.Inserted(this, e);
		}

		/// <summary>
		/// Raises Removed event.
		/// </summary>
		protected virtual void OnRemoved(TreeTableModelEventArgs e)
		{
			if (this.Removed != null)
				this.Removed(this, e);
		}

		/// <summary>
		/// Raises StructureChanged event.
		/// </summary>
		protected virtual void OnStructureChanged(TreeTableModelEventArgs e)
		{
			if (this.StructureChanged != null)
				this.StructureChanged(this, e);
		}

		/// <summary>
		/// Raises ColumnsChanged event.
		/// </summary>
		protected virtual void OnColumnsChanged(EventArgs e)
		{
			if (this.ColumnsChanged != null)
				this.ColumnsChanged(this, e);
		}

		/// <summary><seealso cref="ITreeTableModel.Changed"/></summary>
		public event TreeTableModelEventHandler Changed;
		/// <summary><seealso cref="ITreeTableModel.Inserted"/></summary>
		public event TreeTableModelEventHandler Inserted;
		/// <summary><seealso cref="ITreeTableModel.Removed"/></summary>
		public event TreeTableModelEventHandler Removed;
		/// <summary><seealso cref="ITreeTableModel.StructureChanged"/></summary>
		public event TreeTableModelEventHandler StructureChanged;
		/// <summary><seealso cref="ITreeTableModel.ColumnsChanged"/></summary>
		public event EventHandler ColumnsChanged;

		#endregion

		SentinelTreeTableNode _sentinel;
		LList<TreeTableViewColumn> _columns = new LList<TreeTableViewColumn>();

		/// <summary>
		/// Used internally to provide the sentinel node.
		/// </summary>
		class SentinelTreeTableNode : ITreeTableNode
		{
			internal SentinelTreeTableNode(ITreeTableNode[] children)
			{
				// The array is cloned so later changes to the caller's array do not reorder or
				// replace rows; sorting swaps inside the copy only.
				_children = (children != null) ? (ITreeTableNode[]) children.Clone() : null;
			}

			#region ITreeTableNode
			public bool HasChildren
			{
				get
				{
					// A null array counts as no children, the same as an empty one.
					return _children != null && _children.Length != 0;
				}
			}

			public int ChildCount
			{
				get
				{
					if (_children == null)
						return 0;
					return _children.Length;
				}
			}

			public ITreeTableNode GetChild(int nIndex)
			{
				// A null array has no valid index, so every index throws as if out of range.
				if (_children == null)
					throw new ArgumentOutOfRangeException("nIndex");
				return _children[nIndex];
			}

			public ITreeTableNode Parent
			{
				get
				{
					return null;
				}
			}

			public int GetIndex(ITreeTableNode node)
			{
				if (_children == null)
					return -1;
				else
					return Array.IndexOf(_children, node);
			}

			public bool IsEditable(int nColumnIndex)
			{
				throw new InvalidOperationException("Cannot query the sentinel node.");
			}

			public object GetValue(int nColumnIndex)
			{
				throw new InvalidOperationException("Cannot query the sentinel node.");
			}

			public void SetValue(int nColumnIndex, object value)
			{
				throw new InvalidOperationException("Cannot query the sentinel node.");
			}

			public void SwapChildren(int nIndex1, int nIndex2)
			{
				// Used by sorting to reorder the copied array; no event is raised here.
				ITreeTableNode temp = _children[nIndex1];
				_children[nIndex1] = _children[nIndex2];
				_children[nIndex2] = temp;
			}
			#endregion

			ITreeTableNode[] _children;
		}
	}
}
