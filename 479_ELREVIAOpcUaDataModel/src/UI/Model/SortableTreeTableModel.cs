using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaDataModel.Properties;
using System;
using System.Collections;
using System.Windows.Forms;

namespace ELREVIA.OpcUaDataModel.UI.Model
{
	/// <summary>
	/// Implements a tree table view model with sortable columns.
	/// </summary>
	abstract class SortableTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// The tree table view object.
		/// </summary>
		protected TreeTableView _treeTableView;

		/// <summary>
		/// Sets the tree table view and assigns the sort direction images.
		/// </summary>
		/// <param name="ttv">The tree table view</param>
		internal virtual void SetTreeTableView(TreeTableView ttv)
		{
			// Must run before any sort call, because PassSortOrderToTreeTableView dereferences
			// _treeTableView.
			_treeTableView = ttv;
			var imgList = new ImageList();
			// Ascending is added first so it gets image index 0 and Descending gets 1, matching
			// the indices set in PassSortOrderToTreeTableView.
			imgList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"ELREVIA.OpcUaDataModel.Resources.Ascending.ico"));
			imgList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"ELREVIA.OpcUaDataModel.Resources.Descending.ico"));
			_treeTableView.SmallImageList = imgList;
		}
		/// <summary>
		/// The last sorted column or -1.
		/// </summary>
		internal int LastSortedColumn { get; private set; } = -1;

		/// <summary>
		/// The "last ascending"-flag.
		/// </summary>
		internal bool LastSortedAscending { get; private set; } = true;

		/// <summary>
		/// Sorts the model data by the passed column in the passed order.
		/// </summary>
		/// <param name="nColumn">Index of column that should be sorted</param>
		/// <param name="bAscending">Sort order</param>
		internal void SortByColumn(int nColumn, bool bAscending)
		{
			// The base CreateComparer returns null, so without an override Sort reports false and
			// the sort state is left unchanged.
			var eComparer = CreateComparer(nColumn, bAscending);
			// Column images and the remembered column change only when a sort actually ran, so an
			// empty tree keeps the previous indicator.
			if (Sort(eComparer))
			{
				PassSortOrderToTreeTableView(nColumn, bAscending);
				LastSortedColumn = nColumn;
				LastSortedAscending = bAscending;
			}
		}

		/// <summary>
		/// Sorts the model data by the passed comparer.
		/// </summary>
		/// <param name="comparer">Object that knows how to compare two nodes</param>
		internal bool Sort(IComparer comparer)
		{
			// Only the sentinel's children are sorted; the false argument is passed through to
			// base.Sort unchanged.
			var sentinel = UnderlyingModel.Sentinel;
			if (sentinel.HasChildren && comparer != null)
			{
				base.Sort(sentinel, false, comparer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sorts the model data by the last column with ascending/descending flags.
		/// </summary>
		internal void ReSort()
		{
			// -1 means no column has been sorted yet, so ReSort does nothing until SortByColumn
			// has succeeded once.
			if (0 <= LastSortedColumn)
			{
				var eComparer = CreateComparer(LastSortedColumn, LastSortedAscending);
				if (Sort(eComparer))
				{
					PassSortOrderToTreeTableView(LastSortedColumn, LastSortedAscending);
				}
			}
		}

		void PassSortOrderToTreeTableView(int nColumn, bool bAscending)
		{
			// Set sort direction image to appropriate column
			for (var i = 0; _treeTableView.Columns.Count > i; i++)
			{
				if (i == nColumn)
				{
					_treeTableView.Columns[i].ImageIndex = bAscending ? 0 : 1;
				}
				else
				{
					// Unsorted columns have their image cleared and are left-aligned; the sorted
					// column keeps its current alignment.
					_treeTableView.Columns[i].ImageIndex = -1;
					_treeTableView.Columns[i].TextAlign = HorizontalAlignment.Left;
				}
			}
		}

		/// <summary>
		/// Creates a comparer for the tree model sorting.
		/// </summary>
		/// <param name="nColumn">The column to compare</param>
		/// <param name="bAscending">Ascending Flag on or off</param>
		/// <returns>The compare object</returns>
		protected virtual IComparer CreateComparer(int nColumn, bool bAscending)
		{
			return null;
		}
	}
}
