using System;

using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{

	/// <summary>
	/// Mutable default model type.
	/// </summary>
	public class DefaultTreeTableModel : ITreeTableModel
	{
		public DefaultTreeTableModel()
		{
			// The sentinel is created once and never replaced, so a reference to Sentinel stays
			// valid for the life of the model; root nodes are its children.
			_sentinel = new SentinelTreeTableNode(this);
		}

		#region ITreeTableModel

		/// <summary>
		/// See <see cref="ITreeTableModel.Sentinel"/>.
		/// </summary>
		public virtual ITreeTableNode Sentinel
		{
			get { return _sentinel; }
		}

		/// <summary>
		/// Adds a new root node, inserted at the end.
		/// </summary>
		/// <param name="node">The new root node.</param>
		/// <returns>Index of the new root node.</returns>
		public virtual int AddRootNode(ITreeTableNode node)
		{
			// The sentinel raises Inserted with a null parent and the new index, so callers need
			// not raise it themselves.
			return _sentinel.AddChild(node);
		}

		/// <summary>
		/// Adds a new root node.
		/// </summary>
		/// <param name="nIndex">Index of the new root node.</param>
		/// <param name="node">The new root node.</param>
		public virtual void InsertRootNode(int nIndex, ITreeTableNode node)
		{
			// An index outside 0..ChildCount throws from the list before any event is raised.
			_sentinel.InsertChild(nIndex, node);
		}

		/// <summary>
		/// Removes a root node.
		/// </summary>
		/// <param name="node">The root node to remove.</param>
		public virtual void RemoveRootNode(ITreeTableNode node)
		{
			// A node that is not a root node is ignored without an event; a null node throws
			// ArgumentNullException.
			_sentinel.RemoveChild(node);
		}

		/// <summary>
		/// Removes a root node.
		/// </summary>
		/// <param name="nIndex">Index of the root node to remove.</param>
		public virtual void RemoveRootNode(int nIndex)
		{
			_sentinel.RemoveChild(nIndex);
		}

		/// <summary>
		/// Removes all root nodes.
		/// </summary>
		public virtual void ClearRootNodes()
		{
			// Clearing raises StructureChanged with index -1 rather than one Removed per node, so
			// listeners must rebuild instead of removing rows one by one.
			_sentinel.ClearChildren();
		}

		/// <summary>
		/// See <see cref="ITreeTableModel.ColumnCount"/>.
		/// </summary>
		public virtual int ColumnCount
		{
			get { return _columns.Count; }
		}

		public virtual string GetColumnName(int nColumnIndex)
		{
			return GetColumn(nColumnIndex).Name;
		}

		public virtual HorizontalAlignment GetColumnAlignment(int nColumnIndex)
		{
			return GetColumn(nColumnIndex).Alignment;
		}

		public virtual ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
		{
			return GetColumn(nColumnIndex).Renderer;
		}

		public virtual ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
		{
			return GetColumn(nColumnIndex).Editor;
		}

		public virtual bool IsColumnEditable(int nColumnIndex)
		{
			return GetColumn(nColumnIndex).Editable;
		}

		/// <summary>
		/// Returns a given column.
		/// </summary>
		public TreeTableViewColumn GetColumn(int nColumnIndex)
		{
			return _columns[nColumnIndex];
		}

		/// <summary>
		/// Adds a new column at the end.
		/// </summary>
		public virtual int AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			// The count is read before the add, so it equals the index of the new column; an empty
			// model returns 0.
			int nIndex = _columns.Count;
			TreeTableViewColumn column = new TreeTableViewColumn(stName, alignment, renderer, editor, bEditable);
			_columns.Add(column);
			// ColumnsChanged carries no index, so listeners recalculate every column after any
			// add, insert or remove.
			RaiseColumnsChanged();
			return nIndex;
		}

		/// <summary>
		/// Adds a new column.
		/// </summary>
		public virtual void InsertColumn(int nColumnIndex, string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			TreeTableViewColumn column = new TreeTableViewColumn(stName, alignment, renderer, editor, bEditable);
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
			// A null node means the sentinel, so all root nodes are sorted.
			if (rootNode == null)
				rootNode = _sentinel;
			if (comparer == null)
				comparer = SortUtil.DEFAULT_COMPARER;

			if (this.InternalSort(rootNode, bRecursive, comparer))
			{
				// Sorting at the sentinel reports a null node in the event, the same as root-level
				// changes elsewhere.
				TreeTableModelEventArgs e = new TreeTableModelEventArgs(rootNode != _sentinel ? rootNode : null, -1, null);
				// Nothing is raised when no level reported a change, so an already ordered tree
				// sends no event.
				RaiseStructureChanged(e);
			}
		}

		/// <summary>
		/// Returns true if any level visited reported a change from QuickSort; the result is OR-ed
		/// across the whole subtree.
		/// </summary>
		private bool InternalSort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
		{
			bool result = false;
			// Nodes without children are skipped, so the range 0..ChildCount-1 passed on is never
			// empty.
			if (rootNode.ChildCount > 0)
			{
				if (SortUtil.QuickSort(rootNode, comparer, 0, rootNode.ChildCount - 1))
					result = true;

				if (bRecursive)
				{
					// Children are visited in their new order after the parent has been sorted;
					// each child is sorted even when the parent reported no change.
					for (int i = 0; i < rootNode.ChildCount; i++)
					{
						ITreeTableNode child = rootNode.GetChild(i);
						// The OR is not short-circuiting, so every child is sorted even after one
						// reported a change.
						result |= InternalSort(child, true, comparer);
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// <para>Sends a TreeTableModelChanged event. To be called when existing node(s) change.</para>
		/// <para>Be sure to change the nodes on the GUI thread.</para>
		/// </summary>
		public virtual void RaiseChanged(TreeTableModelEventArgs e)
		{
			// Handlers are invoked through an object array holding sender and arguments, matching
			// the handler signature.
			if (_ehChanged != null)
				_ehChanged.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// <para>Sends a TreeTableModelInserted event. To be called when a new node is inserted.</para>
		/// <para>Be sure to change the model on the GUI thread. You may not modify the nodes, as these may be normal values.</para>
		/// </summary>
		public virtual void RaiseInserted(TreeTableModelEventArgs e)
		{
			if (_ehInserted != null)
				_ehInserted.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// <para>Sends a TreeTableModelRemoved event. To be called when an existing node is removed.</para>
		/// <para>Be sure to change the model on the GUI thread. You may not modify the nodes, as these may be normal values.</para>
		/// </summary>
		public virtual void RaiseRemoved(TreeTableModelEventArgs e)
		{
			if (_ehRemoved != null)
				_ehRemoved.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// <para>Sends a TreeTableModelChanged event. To be called when major portions of the model are restructured.</para>
		/// <para>Be sure to change the model on the GUI thread. You may not modify the nodes, as these may be normal values.</para>
		/// </summary>
		public virtual void RaiseStructureChanged(TreeTableModelEventArgs e)
		{
			if (_ehStructureChanged != null)
				_ehStructureChanged.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// <para>Sends a ColumnsChanged event. To be called when the number, name and/or size of the columns change.</para>
		/// <para>This normally results in a recalculation of the control.</para>
		/// </summary>
		public virtual void RaiseColumnsChanged()
		{
			if (_ehColumnsChanged != null)
				_ehColumnsChanged.Invoke(new object[] { this, System.EventArgs.Empty });
		}

		/// <summary>
		/// Subscriptions go through WeakMulticastDelegate with CombineUnique, so adding the same
		/// handler twice registers it once.
		/// </summary>
		WeakMulticastDelegate _ehChanged;
		/// <summary><seealso cref="ITreeTableModel.Changed"/></summary>
		public event TreeTableModelEventHandler Changed {
			add { _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
			remove { _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
		}

		WeakMulticastDelegate _ehInserted;
		/// <summary><seealso cref="ITreeTableModel.Inserted"/></summary>
		public event TreeTableModelEventHandler Inserted {
			add { _ehInserted = WeakMulticastDelegate.CombineUnique(_ehInserted, value); }
			remove { _ehInserted = WeakMulticastDelegate.Remove(_ehInserted, value); }
		}

		WeakMulticastDelegate _ehRemoved;
		/// <summary><seealso cref="ITreeTableModel.Removed"/></summary>
		public event TreeTableModelEventHandler Removed {
			add { _ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value); }
			remove { _ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value); }
		}

		WeakMulticastDelegate _ehStructureChanged;
		/// <summary><seealso cref="ITreeTableModel.StructureChanged"/></summary>
		public event TreeTableModelEventHandler StructureChanged {
			add { _ehStructureChanged = WeakMulticastDelegate.CombineUnique(_ehStructureChanged, value); }
			remove { _ehStructureChanged = WeakMulticastDelegate.Remove(_ehStructureChanged, value); }
		}

		WeakMulticastDelegate _ehColumnsChanged;
		/// <summary><seealso cref="ITreeTableModel.ColumnsChanged"/></summary>
		public event System.EventHandler ColumnsChanged {
			add { _ehColumnsChanged = WeakMulticastDelegate.CombineUnique(_ehColumnsChanged, value); }
			remove { _ehColumnsChanged = WeakMulticastDelegate.Remove(_ehColumnsChanged, value); }
		}

		#endregion

		SentinelTreeTableNode _sentinel;
		LList<TreeTableViewColumn> _columns = new LList<TreeTableViewColumn>();
	
		/// <summary>
		/// Used internally to provide the sentinel node.
		/// </summary>
		class SentinelTreeTableNode : ITreeTableNode3
		{
			/// <summary>
			/// The model is kept to raise Inserted, Removed and StructureChanged on behalf of
			/// root-level changes.
			/// </summary>
			public SentinelTreeTableNode(ITreeTableModel model)
			{
				if (model == null)
					throw new ArgumentNullException("model");

				_model = model;
			}

			#region ITreeTableNode3
			public bool HasChildren
			{
				get
				{
					return _children.Count > 0;
				}
			}

			public int ChildCount
			{
				get
				{
					return _children.Count;
				}
			}

			public ITreeTableNode GetChild(int nIndex)
			{
				return _children[nIndex];
			}

			public ITreeTableNode Parent
			{
				get
				{
					// Root nodes have no parent node; the sentinel sits above them.
					return null;
				}
			}

			public int GetIndex(ITreeTableNode node)
			{
				return _children.IndexOf(node);
			}

			public bool IsEditable(int nColumnIndex)
			{
				// The sentinel has no row of its own, so any cell query on it throws.
				throw new InvalidOperationException("Cannot query the sentinel node.");
			}

			public object GetValue(int nColumnIndex)
			{
				throw new InvalidOperationException("Cannot query the sentinel node.");
			}

			public void SetValue(int nColumnIndex, object value)
			{
				throw new InvalidOperationException("Cannot modify the sentinel node.");
			}

			public int AddChild(ITreeTableNode node)
			{
				if (node == null)
					throw new ArgumentNullException("node");

				int nResult = _children.Count;
				_children.Add(node);
				// A null parent in the event marks a root-level change.
				TreeTableModelEventArgs e = new TreeTableModelEventArgs(null, nResult, node);
				_model.RaiseInserted(e);
				return nResult;
			}

			public void InsertChild(int nIndex, ITreeTableNode node)
			{
				if (node == null)
					throw new ArgumentNullException("node");

				_children.Insert(nIndex, node);
				TreeTableModelEventArgs e = new TreeTableModelEventArgs(null, nIndex, node);
				_model.RaiseInserted(e);
			}

			public void RemoveChild(ITreeTableNode node)
			{
				if (node == null)
					throw new ArgumentNullException("node");

				// Removal by reference uses the first matching entry; a duplicate later in the
				// list stays.
				int nIndex = _children.IndexOf(node);
				if (nIndex >= 0)
					this.RemoveChild(nIndex);
			}

			public void RemoveChild(int nIndex)
			{
				// The node is read before removal so the Removed event can carry it together with
				// its former index.
				ITreeTableNode node = _children[nIndex];
				_children.RemoveAt(nIndex);
				TreeTableModelEventArgs e = new TreeTableModelEventArgs(null, nIndex, node);
				_model.RaiseRemoved(e);
			}

			public void ClearChildren()
			{
				_children.Clear();
				TreeTableModelEventArgs e = new TreeTableModelEventArgs(null, -1, null);
				_model.RaiseStructureChanged(e);
			}

			/// <summary>
			/// Swaps raise no event; a caller that reorders, such as a sort, must report the change
			/// itself.
			/// </summary>
			public void SwapChildren(int nIndex1, int nIndex2)
			{
				ITreeTableNode temp = _children[nIndex1];
				_children[nIndex1] = _children[nIndex2];
				_children[nIndex2] = temp;
			}

			public string GetToolTipText(int nColumnIndex)
			{
				return string.Empty;
			}

			public void SetChild(int nIndex, ITreeTableNode child)
			{
				// An index out of range is ignored here, unlike GetChild, which throws.
				if (nIndex >= 0 && nIndex < _children.Count)
					_children[nIndex] = child;
			}
			#endregion

			ITreeTableModel _model;
			LList<ITreeTableNode> _children = new LList<ITreeTableNode>();
		}
	}
}
