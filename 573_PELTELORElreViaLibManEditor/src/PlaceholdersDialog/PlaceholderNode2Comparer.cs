/*
 * Orders placeholder rows for one column and direction, as created by PlaceholderModel2 for
 * sorting. Column 0 compares names, column 1 compares the versions parsed from the redirection
 * text, and column 2 compares the resolution info text. Equal rows are always ordered by name
 * ascending, whatever the direction.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;
    using System.Collections;

    internal class PlaceholderNode2Comparer : IComparer
    {
        private readonly int _nColumn;
        private readonly bool _bAscending;

        internal PlaceholderNode2Comparer(int nColumn, bool bAscending)
        {
            _nColumn = nColumn;
            _bAscending = bAscending;
        }

        public int Compare(object x, object y)
        {
            var c = 0;
            // If either object is not a PlaceholderNode2, the result stays 0 and the two count as
            // equal.
            if (x is PlaceholderNode2 node1)
            {
                if (y is PlaceholderNode2 node2)
                {
                    switch (_nColumn)
                    {
                        case 0:
                            c = node1.Name.CompareTo(node2.Name);
                            break;
                        case 1:
                            c = GetVersionOfRedirection(node1).CompareTo(GetVersionOfRedirection(node2));
                            break;
                        case 2:
                            c = node1.GetResolutionInfoText().CompareTo(node2.GetResolutionInfoText());
                            break;
                    }

                    // Only the column result is inverted; the name tie-break below stays ascending
                    // in both directions.
                    if (!_bAscending) c = -c;

                    if (c == 0)
                        c = node1.Name.CompareTo(node2.Name);
                }
            }
            return (c);
        }

        private static Version GetVersionOfRedirection(PlaceholderNode2 node)
        {
            // Uses the shown text, so a row with no redirection is ordered by its unredirected
            // resolution.
            var displayName = node.GetRedirection();
            if (APEnvironment.DisplayNameParser.ParseDisplayName(displayName, out var _, out var stRedirVersion, out var _)
                && Version.TryParse(stRedirVersion, out var redirVersion))
            {
                return redirVersion;
            }
            return new Version(0, 0, 0, 0);
        }
    }
}
