using System;
using System.Collections;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Compares profiling watch nodes by a column.
	/// </summary>
	internal class ProfilerNodeComparer : IComparer
	{
		private int _column;
		private bool _order;

    	/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">column to compare</param>
		/// <param name="order">false reverses the order</param>
    	public ProfilerNodeComparer(int column, bool order)
		{
			_column = column;
			_order = order;
		}

		#region IComparer Members

		/// <summary>
		/// Objects that are not watch nodes compare as equal.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;

			if (x is ProfilingWatchNode && y is ProfilingWatchNode)
			{
				ProfilingWatchNode nodeX = (x as ProfilingWatchNode);
				ProfilingWatchNode nodeY = (y as ProfilingWatchNode);

				result = nodeX.GetSortValue(_column).CompareTo(nodeY.GetSortValue(_column));
				
			}

			// Negating reverses the order; the model passes true for descending.
			if (_order == false)
				result *= -1;

			return result;
		}
		#endregion
	}
}
