/*
 * Records one column width change of a table element so it can be undone and redone. It keeps the
 * element, the column index and the widths before and after. Both Undo and Redo write their width
 * through SetColumnWidth and return the element. Merge returns false, so consecutive resizes stay
 * separate actions.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    internal sealed class TableColumnResizeAction : IUndoableAction
    {
        private GenericVisualElem _visualElem;

        private int _iColIndex;
        private int _iPrevColWidth;
        private int _iNewColWidth;

        internal TableColumnResizeAction(GenericVisualElem visualElem, int iColIndex, int iPrevColWidth, int iNewColWidth)
        {
            _visualElem = visualElem;

            _iColIndex = iColIndex;
            _iPrevColWidth = iPrevColWidth;
            _iNewColWidth = iNewColWidth;
        }

        #region IUndoableAction Member

        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public object Undo()
        {
            SetColumnWidth(_iPrevColWidth);

            return _visualElem;
        }

        public object Redo()
        {
            SetColumnWidth(_iNewColWidth);

            return _visualElem;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion

        #region internal helpers

        private void SetColumnWidth(int iColWidth)
        {
            System.Text.StringBuilder path = new System.Text.StringBuilder();
            // For column index 2 the path is "Columns.Column.[2].Width", and the same string
            // addresses both the member on the element and the node in its description tree.
            path.Append("Columns.Column.[").Append(_iColIndex).Append("].Width");
            string stPath = path.ToString();

            IVisualElemMember visMember = _visualElem.GetVisualElemMember(stPath);
            if (null != visMember)
            {
                visMember.Value = iColWidth;
            }

            // The width goes to the member and to the matching basic type node, and then to the
            // property view item, so all of them agree before OnElementChanged notifies listeners.
            ITypeNode[] matches = Utilities.FindTypeNodesByPath(
                _visualElem.DescriptionTree,
                stPath);
            if (null != matches && 0 < matches.Length && matches[0] is IBasicTypeNode)
            {
                ((IBasicTypeNode)(matches[0])).Value = iColWidth;
                _visualElem.GetPropertyViewNode(visMember.Id).Item.DataObject = visMember.Value;
            }
            _visualElem.OnElementChanged(false, false);
        }

        #endregion
    }
}
