using System;
using System.Collections;

namespace PELTELOR.ElreVia.TextList
{
  //----------------------------------------------------------------------------
  /// <summary>
  /// Comparer for a row-element in the help-string.
  /// </summary>
  /// <remarks>
  /// Handles the name column and the help column.
  /// </remarks>
  internal sealed class TextListHelpColumnComparer : IComparer
  {
    #region fields

    /// <summary>
    /// 0 is the name column and 1 is the help column. Any other index makes every pair compare
    /// equal.
    /// </summary>
    private readonly int     _iColumn;
    private readonly bool    _bAscending;

    #endregion

    #region constructor

    /// <summary>
    /// Constructs a comparer.
    /// </summary>
    /// <param name="iColumnIndex">Index of the column.</param>
    /// <param name="bAscending"><see langword="true"/> if ascending; otherwise, <see langword="false"/>.</param>
    internal TextListHelpColumnComparer(int iColumnIndex, bool bAscending)
    {
      _iColumn = iColumnIndex;
      _bAscending = bAscending;
    }

    #endregion

    #region IComparer Members

    /// <summary>
    /// Performs a comparison of the elements to sort.
    /// </summary>
    /// <param name="x">First element to compare.</param>
    /// <param name="y">Second element to compare.</param>
    /// <returns>
    /// Returns a signed number indicating the relative values of <paramref name="x"/> and <paramref name="y"/> 
    /// during comparison. If the result is less than zero, means <paramref name="x"/> is less than <paramref name="y"/>. 
    /// The result of zero means <paramref name="x"/> equals to <paramref name="y"/>. The result is greater than zero 
    /// when <paramref name="x"/> is greater than <paramref name="y"/>. 
    /// </returns>
    public int Compare(object x, object y)
    {
      TextListNodeHelp tlNode1 = (TextListNodeHelp)x;
      TextListNodeHelp tlNode2 = (TextListNodeHelp)y;

      int iCompareResult = 0;
      string stValue1 = null;
      string stValue2 = null;

      switch (_iColumn)
      {
        // The name cell holds ColoredCheckboxIconLabelData, so its Text is compared rather than
        // the cell itself.
        case 0: // Name
          object o1 = tlNode1.GetValue(_iColumn);
          object o2 = tlNode2.GetValue(_iColumn);
          stValue1 = ((ColoredCheckboxIconLabelData)o1).Text;
          stValue2 = ((ColoredCheckboxIconLabelData)o2).Text;
          // string.CompareTo compares by the current culture, not ordinally.
          iCompareResult = stValue1.CompareTo(stValue2);
          break;
        case 1: // Help
          // The help cell holds a plain string.
          stValue1 = (string) tlNode1.GetValue(_iColumn);
          stValue2 = (string) tlNode2.GetValue(_iColumn);
          iCompareResult = stValue1.CompareTo(stValue2);
          break;
      }
      // Descending order negates the result. For example, 1 becomes -1 and 0 stays 0.
      if (!_bAscending)
        iCompareResult *= -1;

      return iCompareResult;
    }
    #endregion
  }
}
