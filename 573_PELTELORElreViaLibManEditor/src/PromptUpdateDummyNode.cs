/*
 * Acts as a single read-only, parentless leaf row whose first column shows the message that all
 * libraries are up to date. It reports no children, so child access and swaps throw, and SetValue
 * refuses every edit.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class PromptUpdateDummyNode : ITreeTableNode
    {
        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for every node, since this node has no children to match.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Columns 1 and 2 are blank, and column 3 gets a fixed-choice cell with an empty
            // choice list; any column above 3 or below 0 throws.
            switch (nColumnIndex)
            {
                case 0:
                    return Strings.AllLibrariesAreUpToDate;
                case 1:
                case 2:
                    return string.Empty;
                case 3:
                    return new FixedChoiceCellTreeTableViewCellData(-1, new LList<string>());
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }
        #endregion
    }
}
