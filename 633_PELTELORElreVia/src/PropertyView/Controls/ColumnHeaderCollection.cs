/*
 * Exposes the view's columns by model column index. Each lookup turns the model index into its
 * view position through the owning TreeTableView, then reads the view-ordered column list, so
 * callers never deal with column reordering.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// Represents the collection of columns in TreeTableView.
	/// Provides getters and enumerators by model column index.
	/// </summary>
	public class ColumnHeaderCollection: IEnumerable<ColumnHeader>, IColumnHeaderCollection
	{
		private TreeTableView _treeTableView;
		
		/// <summary>
		/// Only a reference to the view is kept, so every member reads the current column list
		/// rather than a snapshot.
		/// </summary>
		internal ColumnHeaderCollection(TreeTableView treeTableView)
		{
			if (treeTableView == null)
			{
				throw new System.ArgumentNullException("treeTableView");
			}
			_treeTableView = treeTableView;
		}
		
		public ColumnHeader this[int modelIndex]
		{
			get {
				int viewIndex = _treeTableView.GetViewColumnIndex(modelIndex);
				return _treeTableView.ColumnsSortedByViewIndex[viewIndex];
			}
		}
		
		public int Count 
		{
			get {
				return _treeTableView.ColumnsSortedByViewIndex.Count;
			}
		}
		
		/// <summary>
		/// Walks model indices 0 to Count-1, so headers come out in model order even when the user
		/// has reordered the columns on screen.
		/// </summary>
		public IEnumerator<ColumnHeader> GetEnumerator()
		{
			for (int i=0; i<Count; i++)
			{
				yield return this[i];
			}
		}
		
		#region IEnumerable impl
		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i=0; i<Count; i++)
			{
				yield return this[i];
			}
		}
		#endregion
	}
}
