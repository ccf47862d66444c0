/*
 * Orders alarm table rows by one chosen column, for any sort that takes a non-generic IComparer.
 * Compare casts both arguments to AlarmTreeTableNode and puts empty rows after filled ones. It
 * then reads each row's cell for the column and compares by type: observation type by enum name,
 * details, alarm class and message by their text, and numeric-looking columns by value. The result
 * is negated for descending order.
 */
using System.Collections;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
  internal sealed class AlarmColumnComparer: IComparer
  {
    /// <summary>
    /// Column index whose cells are compared; it is matched against both the fixed
    /// AlarmTableColumns indices and indices computed from the alarm's column lookup.
    /// </summary>
    private int _iColumn = -1;
    private bool _bAscending = true;
    internal const int LESS = -1;
    internal const int EQUAL = 0;
    internal const int GREATER = 1;

    internal AlarmColumnComparer(int iColumnIndex, bool bAscending)
    {
      _iColumn = iColumnIndex;
      _bAscending = bAscending;
    }

    public int Compare(object x, object y)
    {
      AlarmTreeTableNode xObject = (AlarmTreeTableNode)x;
      AlarmTreeTableNode yObject = (AlarmTreeTableNode)y;

      int iCompare = EQUAL;

      // Empty rows return before the descending flip, so they stay after all filled rows whichever
      // direction the column is sorted.
      if (xObject.IsEmpty && yObject.IsEmpty)
      {
        return EQUAL;
      }

      if (xObject.IsEmpty)
      {
        return GREATER;
      }

      if (yObject.IsEmpty)
      {
        return LESS;
      }


      string sDetailsLeft = null;
      string sDetailsRight = null;

      switch (_iColumn)
      {
        case AlarmTableColumns.COLIDX_OBSERVATION_TYPE:
          ObservationType xType = ((IObservationType)xObject.GetValue(_iColumn)).Type;
          ObservationType yType = ((IObservationType)yObject.GetValue(_iColumn)).Type;
          // Compares the enum names as text, so the order is alphabetical by name rather than by
          // the enum's numeric value.
          iCompare = xType.ToString().CompareTo(yType.ToString());
          break;

        case AlarmTableColumns.COLIDX_DETAILS:
          sDetailsLeft = ((Common.Adapter.IDetailAdapter)xObject.GetValue(_iColumn)).Details;
          sDetailsRight = ((Common.Adapter.IDetailAdapter)yObject.GetValue(_iColumn)).Details;
          iCompare = sDetailsLeft.CompareTo(sDetailsRight);
          break;

        case AlarmTableColumns.COLIDX_ALARM_CLASS:
          sDetailsLeft = ((IAlarmClassAdapter)xObject.GetValue(_iColumn)).Name;
          sDetailsRight = ((IAlarmClassAdapter)yObject.GetValue(_iColumn)).Name;
          iCompare = sDetailsLeft.CompareTo(sDetailsRight);
          break;

        case AlarmTableColumns.COLIDX_MESSAGE:
          sDetailsLeft = ((ITextListRowAdapter)xObject.GetValue(_iColumn)).Default;
          sDetailsRight = ((ITextListRowAdapter)yObject.GetValue(_iColumn)).Default;
          iCompare = sDetailsLeft.CompareTo(sDetailsRight);
          break;

        default:
          // The remaining column positions depend on how many message and latch-variable columns
          // the layout has, so they are looked up through the left row's alarm on each call.
          IAlarmColumnLookup colLookup = (AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(xObject.Alarm) as IAlarmColumnLookup);
          int iColumnDelay = colLookup.GetColumnIndex(AlarmProperty.Delay);
          int iColumnVariableName = colLookup.GetColumnIndex(AlarmProperty.VariableName);
          int iColumnLatchVariable1 = colLookup.GetColumnIndex(AlarmProperty.LatchVariable1);
          int iColumnLatchVariable2 = colLookup.GetColumnIndex(AlarmProperty.LatchVariable2);
          int iColumnLatchVariable3 = colLookup.GetColumnIndex(AlarmProperty.LatchVariable3);

          if (_iColumn == iColumnDelay || _iColumn == iColumnLatchVariable1 || _iColumn == iColumnLatchVariable2 || _iColumn == iColumnLatchVariable3
            || _iColumn == AlarmTableColumns.COLIDX_DEACTIVATION || _iColumn == AlarmTableColumns.COLIDX_ID || _iColumn == iColumnVariableName)
          {
            string sValueLeft = (string)xObject.GetValue(_iColumn);
            string sValueRight = (string)yObject.GetValue(_iColumn);
            long lValueLeft = 0;
            long lValueRight = 0;

            // Both cells must parse as long to be compared by value: "10" against "9" gives
            // GREATER, where a text comparison would give LESS. If either cell fails to parse,
            // both are compared as strings.
            if (long.TryParse(sValueLeft, out lValueLeft) && long.TryParse(sValueRight, out lValueRight))
            {
              if (lValueLeft < lValueRight)
              {
                iCompare = LESS;
              }
              else if (lValueLeft > lValueRight)
              {
                iCompare = GREATER;
              }
              else
              {
                iCompare = EQUAL;
              }
            }
            else
            {
              iCompare = sValueLeft.CompareTo(sValueRight);
            }
          }

          // Columns not matched by any branch keep EQUAL, so the comparer does not order rows by
          // those columns.
          break;
      }

      if (!_bAscending)
        iCompare *= -1;

      return iCompare;
    }
  }
}
