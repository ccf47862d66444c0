using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    /// <summary>
    /// This edit handler implements the resizing of columns of the table element.
    /// </summary>
    internal sealed class TableColumnResizeHandler : AbstractTableEditHandler
    {
        /// <summary>
        /// Flag is set if the handler is actually resizing a column.
        /// </summary>
        private bool _bDuringColumnResize;
        /// <summary>
        /// During resizing this value holds the column index of the currently resized column.
        /// </summary>
        private int _iResizingColumnIndex;
        /// <summary>
        /// During resizing this value holds the left corner of the currently resized column.
        /// </summary>
        private int _iResizingColumnLeftEdge;
        /// <summary>
        /// This value holds the value of the last x mouse cursor position.
        /// </summary>
        private int _iLastMouseX;


        /// <summary>
        /// Preferred constructor.
        /// </summary>
        /// <param name="owner">The module that owns this object.</param>
        /// <param name="visualTableElem">The visual element that belongs 
        /// to the visual of the table. This object is responsible for showing
        /// the content of the table element in the visualization.</param>
        internal TableColumnResizeHandler(
            GenericVisualElem owner,
            GenericVisualElem.VisualTableElem visualTableElem)
            : base(owner, visualTableElem)
        { }


        /// <summary>
        /// Checks if the user clicked into an edit zone of this edit handler.
        /// For column resizing this means the column margin.
        /// </summary>
        /// <param name="x">The x position of the mouse in the coordinate system of the visualization.</param>
        /// <param name="y">The y position of the mouse in the coordinate system of the visualization.</param>
        /// <returns>True if the mouse were clicked over a column margin.</returns>
        public override bool IsClickedToModify(int x, int y)
        {
            return IsOverColumnMargin(x);
        }

        #region make use of model elements from visual elem graph

        /// <summary>
        /// Retrieves the cursors to use in various occasions.
        /// </summary>
        /// <param name="x">The current x coordinate of the mouse.</param>
        /// <param name="y">The current y coordinate of the mouse.</param>
        /// <param name="csState">Currently set cursor.</param>
        /// <returns>No cursor or resize cursor.</returns>
        public override Cursor GetCursor(int x, int y, ref CursorState csState)
        {
            // The cursor stays a splitter for the whole drag, even after the mouse leaves the
            // margin zone. It only switches to No when the column would get zero or negative
            // width.
            if (_bDuringColumnResize || IsOverColumnMargin(x))
            {
                if (_bDuringColumnResize && x < _iResizingColumnLeftEdge)
                {
                    return Cursors.No;
                }
                else
                {
                    return Cursors.VSplit;
                }
            }

            return null;
        }

        /// <summary>
        /// Tests if a column resize can be started.
        /// </summary>
        /// <param name="x">The x position of mouse down.</param>
        /// <param name="y">The y position of mouse down.</param>
        /// <param name="bProcessed">Out parameter, returns if the event were handled.</param>
        /// <returns>Always null.</returns>
        public override IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
        {
            // GetColumnMargin writes the left edge of the hit column into this variable, despite
            // its name. That edge becomes the reference for every width computed later in the
            // drag.
            int emptyCols = 0;
            int currColIndex = GetColumnMargin(x, ref emptyCols);
            if (0 <= currColIndex)
            {
                _bDuringColumnResize = true;
                _iResizingColumnIndex = currColIndex;
                _iResizingColumnLeftEdge = emptyCols;

                bProcessed = true;
            }

            return null;
        }

        /// <summary>
        /// Initiates a column width preview during mouse move.
        /// </summary>
        /// <param name="x">The x position of the mouse in client view.</param>
        /// <param name="y">The y position of the mouse in client view.</param>
        /// <param name="bProcessed">Returns if the event were handled or not.</param>
        /// <returns>Always null.</returns>
        public override IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
        {
            if (_bDuringColumnResize)
            {
                // The preview is refreshed only when the x position actually changes. It writes
                // just the property view entry, keyed by the CRC32 of the width path, and leaves
                // the model untouched until mouse up.
                if (_iLastMouseX != x)
                {
                    int iCurrentWith = x - _iResizingColumnLeftEdge;
                    // A zero or negative width is not previewed. The last valid preview value
                    // stays shown.
                    if (0 < iCurrentWith)
                    {
                        long crcId = Utilities.CalculateCrc32(
                            GetColumnWidthPath(_iResizingColumnIndex));
                        GetOwner().GetPropertyViewNode(crcId).Item.DataObject = iCurrentWith;
                    }
                }
                // This is updated even when the width is rejected, because DoAdditionalPainting
                // draws the drag line at this position.
                _iLastMouseX = x;
                bProcessed = true;
            }
            return null;
        }

        /// <summary>
        /// This implementation sets the new column width and returns an action for
        /// the undo redo mechanism.
        /// </summary>
        /// <param name="x">Mouse up position in the client.</param>
        /// <param name="y">Mouse up positon in the client.</param>
        /// <param name="bProcessed">Returns if the event were handled.</param>
        /// <returns>The currently performed action.</returns>
        public override IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
        {
            // This stays null when no drag is in progress, so the dispatcher records no undo
            // action for an ordinary click.
            IUndoableAction[] resultActions = null;
            if (_bDuringColumnResize)
            {
                try
                {
                    ShowWaitCursor(true);

                    int iPrevColWidth = 0;
                    // Example: a left edge at 40 and a mouse up at 160 give a width of 120. A
                    // release at or left of the edge gives a value of 0 or less, which is not
                    // applied.
                    int iColWidth = x - _iResizingColumnLeftEdge;
                    if (0 < iColWidth)
                    {
                        string stColumnWidthSymbolPath = GetColumnWidthPath(_iResizingColumnIndex);
                        IVisualElemMember visMember =
                            GetOwner().GetVisualElemMember(stColumnWidthSymbolPath);
                        if (null != visMember)
                        {
                            // The old width is read before the member is overwritten so that undo
                            // can restore it. It stays 0 when the member is missing or the width
                            // is invalid.
                            iPrevColWidth = GetIntValue(visMember, 0);

                            visMember.Value = iColWidth;
                            ITypeNode[] matches = Utilities.FindTypeNodesByPath(
                                GetOwner().DescriptionTree,
                                stColumnWidthSymbolPath);

                            if (null != matches && 0 < matches.Length && matches[0] is IBasicTypeNode)
                            {
                                ((IBasicTypeNode)(matches[0])).Value = iColWidth;
                                GetOwner().GetPropertyViewNode(visMember.Id).Item.DataObject = visMember.Value;
                            }

                            GetOwner().OnElementChanged(false, false);
                        }
                    }

                    // The drag ends and an action is created even when no width was applied. In
                    // that case the action carries the rejected width and a previous width of 0.
                    _bDuringColumnResize = false;
                    bProcessed = true;

                    TableColumnResizeAction action = new TableColumnResizeAction(
                        GetOwner(), _iResizingColumnIndex, iPrevColWidth, iColWidth);
                    resultActions = new TableColumnResizeAction[]{action};
                }
                finally
                {
                    // Restoring the cursor in finally means an exception thrown while writing the
                    // model cannot leave the wait cursor showing.
                    ShowWaitCursor(false);
                }
            }

            return resultActions;
        }

        /// <summary>
        /// Gets a value indicating whether the user pressed any key which need to be
        /// processed within this edit handler.
        /// </summary>
        /// <param name="key">The currently pressed key.</param>
        /// <param name="modifiers">Any other modifiers pressed when the current key were pressed.</param>
        /// <param name="iMouseX">The current x position of the mouse in client coordinates.</param>
        /// <param name="iMouseY">The current y position of the mouse in client coordinates.</param>
        /// <returns>True if the user pressed a key that is handled by this edit handler.</returns>
        public override bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY)
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the user pressed any key which need to be
        /// processed within this edit handler.
        /// </summary>
        /// <param name="key">The currently pressed key.</param>
        /// <param name="modifiers">Any other modifiers pressed when the current key were pressed.</param>
        /// <param name="iMouseX">The current x position of the mouse in client coordinates.</param>
        /// <param name="iMouseY">The current y position of the mouse in client coordinates.</param>
        /// <returns>True if the user pressed a key that is handled by this edit handler.</returns>
        public override bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY)
        {
            return false;
        }

        /// <summary>
        /// This function is able to draw some stuff in the client view.
        /// </summary>
        /// <param name="graphics">We want to paint on this graphics object.</param>
        public override void DoAdditionalPainting(Graphics graphics)
        {
            // The dotted guide line is drawn only during a drag, at the last recorded mouse x,
            // across the full height of the element.
            if (_bDuringColumnResize)
            {
                Rectangle clientArea = GetRect();

                Point top = new Point();
                top.X = _iLastMouseX;
                top.Y = clientArea.Top;

                Point bottom = new Point();
                bottom.X = _iLastMouseX;
                bottom.Y = clientArea.Bottom;

                graphics.DrawLine(GetDottedLinePen(), top, bottom);
            }
        }

        #endregion

        #region internal helpers

        /// <summary>
        /// Retrieves the index of the column for the given x coordinate.
        /// </summary>
        /// <param name="x">The x coordinate in the client.</param>
        /// <param name="iLeftMargin">Out parameter, contains
        /// the left margin of the found column.</param>
        /// <returns>Returns the column index or -1 if this coordinate
        /// does not point to a column margin.</returns>
        private int GetColumnMargin(int x, ref int iLeftMargin)
        {
            // Boolean flag that indicates whether a column margin has been found.
            bool bFound = false;
            // A margin at left or right of a column margin in pixel.
            const int MARGIN = 2;
            // Rectangle area size of this object.
            Rectangle rect = GetRect();

            // Reference to the member whose selected value indicates
            // whether a column is displayed or not.
            IVisualElemMember selectedMember = null;
            // Reference to the member whose value indicates the width of
            // a column.
            IVisualElemMember colWidthMember = null;

            // The width of the row header.
            int iRowHeaderWidth = RowHeaderWidth;

            // The width of the column to retrieve from the model.
            int iColWidth = 0;
            // The paint position of the left edge of a column.
            int iLeftEdge = rect.X + iRowHeaderWidth;

            // Holds the string comprising the path to the member
            // whose selected value indicates whether a column is displayed or not.
            System.Text.StringBuilder stBuilder = null;

            // Column index variable.
            int iColIndex = 0;
            // The column walk stops at the first missing Selected member, and it is capped at 100
            // columns. Hidden columns are skipped because they add no width.
            while (!bFound && iColIndex < 100)
            {
                stBuilder = new System.Text.StringBuilder();
                stBuilder.Append("Columns.Column.[").
                    Append(iColIndex).Append("].Selected");

                selectedMember = GetOwner().GetVisualElemMember(stBuilder.ToString());
                if (null == selectedMember)
                {
                    break;
                }
                else if (null != selectedMember.Value
                    && selectedMember.Value is bool
                    && ((bool)selectedMember.Value))
                {
                    colWidthMember = GetOwner().GetVisualElemMember(GetColumnWidthPath(iColIndex));
                    iColWidth = GetIntValue(colWidthMember, 0);
                    // The left edge is recorded before the width is added. The return value then
                    // pairs the column index with that column's left edge, while the margin that
                    // was hit is its right edge.
                    iLeftMargin = iLeftEdge;
                    iLeftEdge += iColWidth;

                    // Is the x coordinate in the interval of this column margin?
                    bFound = (iLeftEdge - MARGIN <= x && x <= iLeftEdge + MARGIN);
                }

                if (!bFound)
                {
                    // Edges only grow from left to right, so once x lies left of the current edge
                    // plus margin, no later column can match.
                    if (x < iLeftEdge + MARGIN)
                    {
                        // We reached the x coordinate but did not find
                        // a column start line near the x coordinate.
                        break;
                    }

                    ++iColIndex;
                }
            }

            // If the walk ran through all 100 columns, the index is left at 100 and not reset to
            // -1. Callers then treat it as a hit.
            if (!bFound && iColIndex < 100)
            {
                iColIndex = -1;
            }

            return iColIndex;
        }

        /// <summary>
        /// Checks whether the mouse position is over a column margin.
        /// </summary>
        /// <param name="x">The x coordinate of the mouse.</param>
        /// <returns>True if we found a column which belongs to the given
        /// x coordinate.</returns>
        private bool IsOverColumnMargin(int x)
        {
            int emptyCols = 0;
            int currColIndex = GetColumnMargin(x, ref emptyCols);
            return 0 <= currColIndex;
        }
        #endregion
    }
}
