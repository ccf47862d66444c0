/*
 * Tree table model that sorts the top-level children of its underlying model by column and shows
 * the sort direction as header icons. Subclasses supply comparers through CreateComparer. The last
 * successful column and direction are remembered, so ReSort can reapply them and the static Sort
 * helpers can toggle the direction.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region sorting
	public abstract class SortableTreeTableModel : AbstractTreeTableModel
	{
		internal bool LastSortedAscending { get; private set; } = true;
		protected TreeTableView _treeTableView;

		public virtual void SetTreeTableView(TreeTableView ttv)
		{
			_treeTableView = ttv;

			// Image index 0 is the ascending icon and index 1 the descending icon;
			// PassSortOrderToTreeTableView relies on this order.
			ImageList il = new ImageList();
			il.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.Ascending.ico"));
			il.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.Descending.ico"));
			_treeTableView.SmallImageList = il;
		}

		internal void SortByColumn(int nColumn, bool bAscending)
		{
			IComparer comparer = CreateComparer(nColumn, bAscending);
			// Column and direction are recorded only when a sort actually ran.
			if (Sort(comparer))
			{
				this.PassSortOrderToTreeTableView(nColumn, bAscending);
				this.LastSortedColumn = nColumn;
				this.LastSortedAscending = bAscending;
			}
		}

		internal bool Sort(IComparer comparer)
		{
			ITreeTableNode sentinel = this.UnderlyingModel.Sentinel;
			// Nothing happens when there are no children or when CreateComparer yields null, which
			// the base implementation always does.
			if (sentinel.HasChildren && comparer != null)
			{
				base.Sort(sentinel, false, comparer);
				return true;
			}
			return false;
		}

		internal void ReSort()
		{
			// LastSortedColumn starts at 0, so ReSort asks for a column 0 ascending comparer even
			// before any explicit sort.
			if (this.LastSortedColumn >= 0)
			{
				IComparer sorter = CreateComparer(this.LastSortedColumn, this.LastSortedAscending);
				if (this.Sort(sorter))
					this.PassSortOrderToTreeTableView(this.LastSortedColumn, this.LastSortedAscending);
			}
		}

		private void PassSortOrderToTreeTableView(int nColumn, bool bAscending)
		{
			if (_treeTableView != null)
			{
				for (int i = 0; i < _treeTableView.Columns.Count; i++)
				{
					if (i == nColumn)
						_treeTableView.Columns[i].ImageIndex = bAscending ? 0 : 1;
					else
					{
						// Every other column loses its icon and is left-aligned.
						_treeTableView.Columns[i].ImageIndex = -1;
						_treeTableView.Columns[i].TextAlign = HorizontalAlignment.Left;
					}
				}
			}
		}

		internal int LastSortedColumn { get; private set; }

		internal static void Sort(SortableTreeTableModel tableModel, int iColumnToSort)
		{
			if (tableModel != null)
			{
				// Choosing the last sorted column again flips its direction, while any other
				// column sorts ascending. For example, after column 2 ascending, column 2 gives
				// descending, then ascending again, while column 3 gives ascending.
				bool bAsc = tableModel.LastSortedColumn != iColumnToSort || !tableModel.LastSortedAscending;
				tableModel.SortByColumn(iColumnToSort, bAsc);
			}
		}

		internal static void Sort(TreeTableView ttv, int iColumnToSort)
		{
			try
			{
				// The wait cursor is reset in finally even if sorting throws. A null view or a
				// non-sortable model arrives as null and is ignored by the other overload.
				if (APEnvironment.FrameForm != null)
					APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
				Sort(ttv?.Model as SortableTreeTableModel, iColumnToSort);
			}
			finally
			{
				if (APEnvironment.FrameForm != null)
					APEnvironment.FrameForm.Cursor = Cursors.Default;
			}
		}

		protected virtual IComparer CreateComparer(int nColumn, bool bAscending) => null;
	}
	#endregion
}
