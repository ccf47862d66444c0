/*
 * Orders variable-usage nodes by the string value in one column. Equal references compare as 0;
 * otherwise both objects must be VariableUsageNode. Descending order swaps the operands instead of
 * negating the result.
 */
#pragma warning disable 1591

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    using System;
    using System.Collections;

    internal class VariableUsageColumnComparer : IComparer
    {
        private int _iColumn = -1;
        private bool _bAscending = true;

        public VariableUsageColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(object o1, object o2)
        {
            if (o1 == o2)
            {
                return 0;
            }

            VariableUsageNode node1 = (VariableUsageNode)o1;
            VariableUsageNode node2 = (VariableUsageNode)o2;

            // The column's value is cast to string, so each column used for sorting must hold
            // strings.
            string stValue1 = (string)node1.GetValue(_iColumn);
            string stValue2 = (string)node2.GetValue(_iColumn);

            if (_bAscending)
            {
                return stValue1.CompareTo(stValue2);
            }
            else
            {
                return stValue2.CompareTo(stValue1);
            }
        }
    }
}
