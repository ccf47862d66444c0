using System;

using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{

	/// <summary>
	/// Abstract Model Implementation for ITreeTable.
	/// </summary>
	public abstract class AbstractTreeTableModel : ITreeTableModel
	{
		#region ITreeTableModel
		/// <summary>
		/// See <see cref="ITreeTableModel.Sentinel"/>.
		/// </summary>
		public ITreeTableNode Sentinel
		{
			// Root nodes live in the wrapped DefaultTreeTableModel, so the sentinel and its
			// children belong to it.
			get { return _defaultModel.Sentinel; }
		}

		/// <summary>
		/// <para>Sends a TreeTableModelChanged event. To be called when existing node(s) change.</para>
		/// <para>Be sure to change the nodes on the GUI thread.</para>
		/// </summary>
		public virtual void RaiseChanged(TreeTableModelEventArgs e)
		{
			// These raise methods are virtual so a subclass can intercept every event forwarded
			// from the wrapped model.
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
		/// See <see cref="ITreeTableModel.ColumnCount"/>.
		/// </summary>
		public int ColumnCount
		{
			get { return _defaultModel.ColumnCount; }
		}

		public string GetColumnName(int nColumnIndex)
		{
			return _defaultModel.GetColumnName(nColumnIndex);
		}

		/// <summary>
		/// Returns a given column.
		/// </summary>
		public TreeTableViewColumn GetColumn(int nColumnIndex)
		{
			return _defaultModel.GetColumn(nColumnIndex);
		}

		public HorizontalAlignment GetColumnAlignment(int nColumnIndex)
		{
			return _defaultModel.GetColumnAlignment(nColumnIndex);
		}

		public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
		{
			return _defaultModel.GetColumnRenderer(nColumnIndex);
		}

		public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
		{
			return _defaultModel.GetColumnEditor(nColumnIndex);
		}

		public bool IsColumnEditable(int nColumnIndex)
		{
			return _defaultModel.IsColumnEditable(nColumnIndex);
		}

		/// <summary>
		/// <para>Sorts the children of a given node in the model. If the sort method returns "true", the model will send a structure changed event.</para>
		/// <para>This method may be called on a worker thread. The implementation has to marshal the changes in the model to the GUI thread before actually modifying the model.</para>
		/// </summary>
		/// <param name="rootNode">Sentinel for the root node, i.e. all root nodes; or any other node within the model.</param>
		/// <param name="bRecursive">True if the sort should be applied recursively for all nodes under the given node.</param>
		/// <param name="comparer">An instance of IComparer. SortUtil.DEFAULT_COMPARER can be used for the default sorting (ascending).</param>
		public void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
		{
			// Sorting runs in the wrapped model; its StructureChanged event reaches this model's
			// listeners through OnStructureChanged.
			_defaultModel.Sort(rootNode, bRecursive, comparer);
		}
		#endregion

		/// <summary>
		/// Event is called when a node changes.
		/// </summary>
		public event TreeTableModelEventHandler Changed {
			add { _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
			remove { _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
		}

		/// <summary>
		/// Event is called when a node is added.
		/// </summary>
		public event TreeTableModelEventHandler Inserted {
			add { _ehInserted = WeakMulticastDelegate.CombineUnique(_ehInserted, value); }
			remove { _ehInserted = WeakMulticastDelegate.Remove(_ehInserted, value); }
		}

		/// <summary>
		/// Event is called when a node is removed.
		/// </summary>
		public event TreeTableModelEventHandler Removed {
			add { _ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value); }
			remove { _ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value); }
		}

		/// <summary>
		/// Event is called when the model's structure is changed.
		/// </summary>
		public event TreeTableModelEventHandler StructureChanged {
			add { _ehStructureChanged = WeakMulticastDelegate.CombineUnique(_ehStructureChanged, value); }
			remove { _ehStructureChanged = WeakMulticastDelegate.Remove(_ehStructureChanged, value); }
		}

		/// <summary>
		/// Event is called when the model's columns are changed.
		/// </summary>
		public event System.EventHandler ColumnsChanged {
			add { _ehColumnsChanged = WeakMulticastDelegate.CombineUnique(_ehColumnsChanged, value); }
			remove { _ehColumnsChanged = WeakMulticastDelegate.Remove(_ehColumnsChanged, value); }
		}

		/// <summary>
		/// Events of the wrapped model are re-raised with this instance as sender, so listeners
		/// never see the inner model.
		/// </summary>
		public AbstractTreeTableModel()
		{
			// The wrapped model holds these handlers through WeakMulticastDelegate; the field
			// below keeps it alive as long as this model lives.
			_defaultModel.Changed             += new TreeTableModelEventHandler(OnChanged);
			_defaultModel.ColumnsChanged      += new EventHandler(OnColumnsChanged);
			_defaultModel.Inserted            += new TreeTableModelEventHandler(OnInserted);
			_defaultModel.Removed             += new TreeTableModelEventHandler(OnRemoved);
			_defaultModel.StructureChanged    += new TreeTableModelEventHandler(OnStructureChanged);
		}

		/// <summary>
		/// Listener lists of this model are kept apart from those of the wrapped model; duplicate
		/// handlers are stored once.
		/// </summary>
		WeakMulticastDelegate _ehChanged;
		WeakMulticastDelegate _ehInserted;
		WeakMulticastDelegate _ehRemoved;
		WeakMulticastDelegate _ehStructureChanged;
		WeakMulticastDelegate _ehColumnsChanged;


		private void OnChanged(object sender, TreeTableModelEventArgs e)
		{
			RaiseChanged(e);
		}

		private void OnColumnsChanged(object sender, EventArgs e)
		{
			RaiseColumnsChanged();
		}

		private void OnInserted(object sender, TreeTableModelEventArgs e)
		{
			RaiseInserted(e);
		}

		private void OnRemoved(object sender, TreeTableModelEventArgs e)
		{
			RaiseRemoved(e);
		}

		private void OnStructureChanged(object sender, TreeTableModelEventArgs e)
		{
			RaiseStructureChanged(e);
		}

		/// <summary>
		/// Direct accesss to underlying model. Use instead of Model property
		/// to be sure you get the model of type DefaultTreeTableModel.
		/// </summary>
		protected DefaultTreeTableModel UnderlyingModel
		{
			get { return _defaultModel; }
		}

		/// <summary>
		/// Created with the field initializer, so it exists before the constructor body subscribes
		/// to it.
		/// </summary>
		DefaultTreeTableModel _defaultModel = new DefaultTreeTableModel();
	}

}
