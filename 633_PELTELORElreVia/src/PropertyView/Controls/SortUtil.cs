namespace PELTELOR.ElreVia.PropertyView.Controls
{
	using System;
	using System.Collections;
	using System.Diagnostics;

	using PELTELOR.ElreVia.PropertyView2;

	/****************************************************************************/
	/// <summary>
	///  A set of Sorting Utilities used by the PropertyView.
	/// </summary>
	/****************************************************************************/
	internal static class SortUtil
	{
		/// <summary>
		/// Compares through IComparable on the first argument, so a child that does not implement
		/// it throws InvalidCastException, and a null first argument throws NullReferenceException.
		/// </summary>
		private class DefaultComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((IComparable)x).CompareTo(y);
			}
		} // private class DefaultComparer

		/************************************************************************/
		/// <summary>
		///  A singleton instance of a field of type
		///  <see cref="System.Collections.IComparer" /> which does the same thing
		///  as the <see cref="System.Array.Sort" /> with one <c>Array</c>
		///  argument.
		/// </summary>
		/************************************************************************/
		internal static readonly IComparer DEFAULT_COMPARER = new DefaultComparer();

		/************************************************************************/
		/// <summary>
		///  Recursive quick sort algorithm.  Note:  the end index is inclusive.
		/// </summary>
		/// <param name="node">
		///  The parent of the array of child <c>TreeTableNode</c> objects
		///  that we need to sort.
		/// </param>
		/// <param name="comparer">
		///  The <c>Comparer</c> used ot make the
		///  <c>TreeTableNode</c> sorting decisions.
		/// </param>
		/// <param name="start">
		///  index of first <c>TreeTableNode</c> within the array,
		///  inclusive.
		/// </param>
		/// <param name="end">
		///  index of last <c>TreeTableNode</c> within the array,
		///  inclusive.
		/// </param>
		/// <returns>
		///  If the sort operation resulted in one or more elements getting
		///  swapped within the children array.
		/// </returns>
		/************************************************************************/
		internal static bool QuickSort(ITreeTableNode node, IComparer comparer,
				int start, int end)
		{
			// Children are sorted in place through SwapChildren; the result reports only whether
			// any swap happened, so a caller can skip a refresh when the order was already right.
			bool bModified = false;
			int nLeftIndex = start;
			int nRightIndex = end;
			// The pivot is a node reference, not an index, so it stays the same object even after
			// swaps move it elsewhere in the range.
			ITreeTableNode middleNode = node.GetChild((start + end) / 2);

			do
			{
				// The bound checks keep both scans inside start..end even when the comparer is
				// inconsistent. The comparer still runs once before the bound is tested.
				while (comparer.Compare(node.GetChild(nLeftIndex), middleNode) < 0
						&& nLeftIndex < end)
				{
					nLeftIndex++;
				}

				while (comparer.Compare(middleNode, node.GetChild(nRightIndex)) < 0
						&& nRightIndex > start)
				{
					nRightIndex--;
				}

				// After this step the indices have crossed, leaving start..nRightIndex no greater
				// than the pivot and nLeftIndex..end no smaller.
				if (nLeftIndex <= nRightIndex)
				{
					// Equal elements are not swapped, so a range of equal keys reports no change,
					// and equal items are not needlessly reordered.
					if (nLeftIndex != nRightIndex
							&& comparer.Compare(node.GetChild(nLeftIndex),
									node.GetChild(nRightIndex)) != 0)
					{
						node.SwapChildren(nLeftIndex, nRightIndex);
						bModified = true;
					}

					++nLeftIndex;
					--nRightIndex;
				}
			}
			while (nLeftIndex <= nRightIndex);

			// A partition of more than 11 elements (end minus start above 10) recurses. A smaller
			// one goes to insertion sort, which costs less on short runs. For example, start 0 and
			// nRightIndex 8 means 9 elements, handled by InsertSort.
			if (start < nRightIndex)
			{
				if ((nRightIndex - start) > 10)
				{
					bModified |= QuickSort(node, comparer, start, nRightIndex);
				}
				else
				{
					bModified |= InsertSort(node, comparer, start, nRightIndex);
				}
			}

			if (nLeftIndex < end)
			{
				if ((end - nLeftIndex) > 10)
				{
					bModified |= QuickSort(node, comparer, nLeftIndex, end);
				}
				else
				{
					bModified |= InsertSort(node, comparer, nLeftIndex, end);
				}
			}

			return bModified;
		} // internal static bool QuickSort(ITreeTableNode, IComparer, int, int)

		/************************************************************************/
		/// <summary>
		///  Sorts a list using the insertion sort algorithm.
		/// </summary>
		/// <param name="node">
		///  The parent of the array of child <c>TreeTableNode</c> objects
		///  that we need to sort.
		/// </param>
		/// <param name="comparer">
		///  The <c>Comparer</c> used ot make the
		///  <c>TreeTableNode</c> sorting decisions.
		/// </param>
		/// <param name="nStart">
		///  index of first <c>TreeTableNode</c> within the array,
		///  inclusive.
		/// </param>
		/// <param name="nEnd">
		///  index of last <c>TreeTableNode</c> within the array,
		///  inclusive.
		/// </param>
		/// <returns>
		///  <c>true</c> if the array was modified;  <c>false</c> otherwise.
		/// </returns>
		/************************************************************************/
		private static bool InsertSort(ITreeTableNode node,
				IComparer comparer, int nStart, int nEnd)
		{
			// Asserts fire only in debug builds. In release builds a null argument fails on first
			// use instead.
			Debug.Assert(node != null);
			Debug.Assert(comparer != null);

			bool bModified = false;
			// A range of zero or one element is already sorted, so this returns false without
			// comparing.
			if (nEnd > nStart)
			{
				for (int i = nStart + 1; i <= nEnd; ++i)
				{
					for (int j = i; j > nStart; --j)
					{
						// Using >= stops at an equal neighbour, so equal elements keep their
						// relative order and no change is reported for them.
						if (comparer.Compare(node.GetChild(j),
								node.GetChild(j - 1)) >= 0)
						{
							// Since the "working" element is now "greater than" the
							// numbers "found so far" we can stop scanning;  we can
							// put this number at j and go on to the next number.
							break;
						}
						// Adjacent swaps move the working child down one slot at a time. For
						// example, if it ends three places lower, that takes three swaps.
						node.SwapChildren(j, j - 1);
						bModified = true;
					}
				}
			}

			return bModified;
		} // InsertSort(ITreeTableNode, IComparer, int, int)
	} // internal static class SortUtil
} // namespace PELTELOR.ElreVia.PropertyView.Controls
