using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// Comparer used to compare multi column list view
	/// </summary>
	internal class MetricsColumnComparer : IComparer
	{
		private int _iColumn = -1;
		private bool _bAscending = true;

		/// <summary>
		/// Constructur of MetricsColumnComparer
		/// </summary>
		/// <param name="iColumnIndex">Column index</param>
		/// <param name="bAscending">Ascending?</param>
		public MetricsColumnComparer(int iColumnIndex, bool bAscending)
		{
			this._iColumn = iColumnIndex;
			this._bAscending = bAscending;
		}

        /// <summary>
        /// Comapres two metric actually sorting.
        /// </summary>
        /// <param name="o1">1st metric</param>
        /// <param name="o2">2n metric</param>
        /// <returns>Value depending of sorting order.</returns>
		public int Compare(object o1, object o2)
		{
			MetricsResultNode lvi1 = o1 as MetricsResultNode;
			MetricsResultNode lvi2 = o2 as MetricsResultNode;

			// First columns contains label = string
			string stTemp1 = string.Empty;
			string stTemp2 = string.Empty;
			// Metric columns hold numeric strings. An empty value is replaced by -1, so in
			// ascending order it sorts below every non-negative value.
			if (this._iColumn > 0)
			{
				stTemp1 = (lvi1.GetValue(this._iColumn) as string);
				if (stTemp1 == string.Empty)
				{
					stTemp1 = "-1";
				}
				stTemp2 = (lvi2.GetValue(this._iColumn) as string);
				if (stTemp2 == string.Empty)
				{
					stTemp2 = "-1";
				}
			}
			else
			{
				// Column 0 holds icon-label cell data, and its label is compared as text.
				stTemp1 = (lvi1.GetValue(this._iColumn) as IconLabelTreeTableViewCellData).Label as string;
				stTemp2 = (lvi2.GetValue(this._iColumn) as IconLabelTreeTableViewCellData).Label as string;
			}

			// if column is bigger than 1 strings are containing a float value
			// So convert it and compare float values
			if (this._iColumn > 0)
			{
				// float.Parse follows the current culture. If either value fails to parse, the
				// pair counts as equal.
				try
				{
					float f1 = float.Parse(stTemp1);
					float f2 = float.Parse(stTemp2);

					// Descending order swaps the operands rather than negating the result.
					if (this._bAscending)
					{
						return f1.CompareTo(f2);
					}
					return f2.CompareTo(f1);
				}
				catch (Exception)
				{
					return 0;
				}
			}
			// Otherwise compare strings
			if (this._bAscending)
			{
				return String.Compare(stTemp1, stTemp2);
			}
			return String.Compare(stTemp2, stTemp1);
		}
	}
}
