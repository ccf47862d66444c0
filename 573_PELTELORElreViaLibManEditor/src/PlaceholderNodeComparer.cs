/*
 * Orders tree-table nodes by their column-0 text, ignoring case; the same reference compares equal
 * and null sorts first.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal sealed class PlaceholderNodeComparer : IComparer
	{
		internal static readonly PlaceholderNodeComparer Singleton = new PlaceholderNodeComparer();

		public int Compare(object x, object y)
		{
			if (x == y)
			{
				return 0;
			}
			if (x == null)
			{
				return -1;
			}
			if (y == null)
			{
				return 1;
			}

			// Non-null arguments that are not ITreeTableNode throw InvalidCastException here.
			var x2 = (ITreeTableNode)x;
			var y2 = (ITreeTableNode)y;

			var xComparisonValue = x2.GetValue(0) as string;
			var yComparisonValue = y2.GetValue(0) as string;

			// A non-string cell becomes null through as, and null ranks below any string.
			return String.Compare(xComparisonValue, yComparisonValue, true);
		}
	}
}
