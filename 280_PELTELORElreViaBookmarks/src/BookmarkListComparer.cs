using System;
using System.Collections;

using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Bookmarks
{
	/// <summary>
	/// Compares <see cref="BookmarkNode"/> objects by a column and a sort order.
	/// </summary>
	internal class BookmarkListComparer : IComparer, IComparer<BookmarkNode>
	{

		#region fields

		/// <summary>
		/// The column index for sorting.
		/// </summary>
		private int _sortColumn;

		/// <summary>
		/// The sort order.
		/// </summary>
		private SortOrder _sortOrder;

		#endregion

		#region constructors/destructor

		/// <summary>
		/// New instance ebed sorting column and sorting order.
		/// </summary>
		/// <param name="sortColumn">The sort column.</param>
		/// <param name="sortOrder">The sort order.</param>
		internal BookmarkListComparer(int sortColumn, SortOrder sortOrder)
		{
			_sortColumn = sortColumn;
			_sortOrder = sortOrder;
		}
		#endregion

		#region IComparer Members

		/// <summary>
		/// Implementation of <see cref="IComparer"/> interface
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns></returns>
		public int Compare(object x, object y)
		{
			// Get BookmarkNode objects
			BookmarkNode nodeA = (BookmarkNode)x;
			BookmarkNode nodeB = (BookmarkNode)y;
			return Compare(nodeA, nodeB);
		}

		/// <summary>
		/// Compares the specified node A.
		/// </summary>
		/// <param name="nodeA">The node A.</param>
		/// <param name="nodeB">The node B.</param>
		/// <returns></returns>
		public int Compare(BookmarkNode nodeA, BookmarkNode nodeB)
		{
			int nResult = 0;

			// determines return value according to sorting column
			if (_sortColumn == 0)
			{
				string a = nodeA.Bookmark.Name;
				string b = nodeB.Bookmark.Name;

				nResult = a.CompareTo(b);
			}
			else if (_sortColumn == 1)
			{
				string a = BookmarkModel.GetObjectName(nodeA.Bookmark);
				string b = BookmarkModel.GetObjectName(nodeB.Bookmark);

				nResult = a.CompareTo(b);
			}
			else if (_sortColumn == 2)
			{
				string a = BookmarkModel.GetObjectName(nodeA.Bookmark) + Common.GetLocationText(nodeA.Bookmark);
				string b = BookmarkModel.GetObjectName(nodeB.Bookmark) + Common.GetLocationText(nodeB.Bookmark);

				nResult = a.CompareTo(b);
			}

			// reverses sign when necessary
			if (_sortOrder == SortOrder.Descending)
				nResult *= -1;

			return nResult;
			
		}
		#endregion
	}
}
