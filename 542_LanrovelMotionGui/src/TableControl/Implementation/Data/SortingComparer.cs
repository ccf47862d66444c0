using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Class overriden to Sort multi-column rows in table control
    /// </summary>
    internal class SortingComparer : IComparer
    {
        private readonly string _sortColumnNames;

        private readonly List<Tuple<string, SortDirection, Func<string, string, int>>> columnSortOrder;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortingComparer"/> class.
        /// </summary>
        /// <param name="sortColumnNames">The sort column names.</param>
        public SortingComparer(string sortColumnNames)
        {
            _sortColumnNames = sortColumnNames;
            this.columnSortOrder = new List<Tuple<string, SortDirection, Func<string, string, int>>>();
        }

        /// <summary>
        /// Adds the column sorting options.
        /// </summary>
        /// <param name="sortOrder">The sort order.</param>
        public void AddComparer(Tuple<string, SortDirection, Func<string, string, int>> sortOrder)
        {
            this.columnSortOrder.Add(sortOrder);
        }

        /// <summary>
        /// Override Compare function to sort columns
        /// </summary>
        /// <param name="x">The DataGridViewRow compare</param>
        /// <param name="y">The DataGridViewRow compare</param>
        /// <returns>0: Equal -1: x is smaller 1: y is smaller </returns>
        public int Compare(object x, object y)
        {
            DataGridViewRow r1 = (DataGridViewRow)x;

            DataGridViewRow r2 = (DataGridViewRow)y;

            return this.CompareRows(r1, r2);
        }

        /// <summary>
        /// Returns whether DataGridViewRow needs to be moved up or down in sort order
        /// </summary>
        /// <param name="r1">The DataGridViewRow to compare</param>
        /// <param name="r2">The DataGridViewRow to compare</param>
        /// <returns>0: Equal -1: x is smaller 1: y is smaller </returns>
        public int CompareRows(DataGridViewRow r1, DataGridViewRow r2)
        {
            int result = 0;

            // The names are split again on every comparison; a name with spaces around the comma
            // will not match a cell or a registered option.
            string[] sortColumnNames = _sortColumnNames.Split(new char[] { ',' });

            for (int i = 0; i < sortColumnNames.Length; i += 1)
            {
                SortingComparer.ColumnKeyMatcher sortColumn = new SortingComparer.ColumnKeyMatcher() { columnName = sortColumnNames[i] };
                // Find returns null if no option was added for this name, so every listed column
                // needs an AddComparer call before sorting.
                Tuple<string, SortDirection, Func<string, string, int>> column = this.columnSortOrder.Find(sortColumn.MatchesColumnName);

                int tResult;

                // Two empty cells tie and the loop goes on to the next sort column.
                if (r1.Cells[sortColumn.columnName].Value == null && r2.Cells[sortColumn.columnName].Value == null)
                {
                    tResult = 0;

                    // it continues to next sort column
                }
                else if (r1.Cells[sortColumn.columnName].Value == null)
                {
                    // An empty cell counts as smaller than any value before the direction is
                    // applied, so empties go first ascending and last descending.
                    tResult = -1;
                }
                else if (r2.Cells[sortColumn.columnName].Value == null)
                {
                    tResult = 1;
                }
                else if (column.Item3 != null)
                {
                    // If custom method is provided use that to compare between two strings
                    tResult = column.Item3(r1.Cells[sortColumn.columnName].Value.ToString(), r2.Cells[sortColumn.columnName].Value.ToString());
                }
                else
                {
                    // The result is clamped to -1, 0 or 1, so the negation below flips the order
                    // exactly.
                    int r = string.Compare(r1.Cells[sortColumn.columnName].Value.ToString(), r2.Cells[sortColumn.columnName].Value.ToString(), StringComparison.CurrentCulture);

                    if (r == 0)
                    {
                        tResult = 0;

                        // it continues to next sort column
                    }
                    else if (r > 0)
                    {
                        tResult = 1;
                    }
                    else
                    {
                        tResult = -1;
                    }
                }

                if (tResult != 0)
                {
                    // Item2 equal to zero is taken as ascending; any other direction negates the
                    // result, e.g. -1 becomes 1.
                    result = column.Item2 == 0 ? tResult : -tResult;
                    break;

                    // no need to sort any more as we check more columns only if values in either column to be sorted are equal
                }
            }

            // Zero when every listed column ties, so the rows keep no defined order relative to
            // each other.
            return result;
        }

        /// <summary>
        /// Matches sorting options by their column name
        /// </summary>
        private sealed class ColumnKeyMatcher
        {
            public string columnName;

            /// <summary>
            /// Determines whether the sorting option belongs to the column.
            /// </summary>
            /// <param name="sortOrder">The sorting option.</param>
            /// <returns><c>true</c> if the option names this column; otherwise, <c>false</c>.</returns>
            internal bool MatchesColumnName(Tuple<string, SortDirection, Func<string, string, int>> sortOrder)
            {
                // Exact, case-sensitive match on the column name.
                return sortOrder.Item1.Equals(this.columnName);
            }
        }
    }
}
