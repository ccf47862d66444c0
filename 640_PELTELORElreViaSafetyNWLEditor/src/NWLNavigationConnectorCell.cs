/*
 * Draws a horizontal connector line through the vertical middle of its bounds, tied to the cell it
 * was created for and sharing that cell's Tag. Its only drop target is the branch key point
 * dropped inside, which follows the same start and end rules as the drop-target cell. Focus and
 * drop feedback are painted in the layer above the cell, after the line.
 */
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.ToolBox;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Nwl UI element: A connector line above or below a box or above a variable.
    /// </summary>
    internal class NWLNavigationConnectorCell : AbstractNWLConnectorCell
    {
        private AbstractNWLCell _mainCell = null;
        private Pos _position;
        /// <summary>
        /// Copying the main cell's Tag makes the connector report the same item id; the cell is
        /// marked as a connector, and Position starts at Left.
        /// </summary>
        public NWLNavigationConnectorCell(AbstractNWLCell mainCell)
        {
            this._mainCell = mainCell;
            this.Tag = mainCell.Tag;
            this.Attributes = Attrs.Connector;

            this._position = Pos.Left;
        }
        public Pos Position
        {
            get { return this._position; }
            set { this._position = value; }
        }
        public override bool AcceptDropAt(object o, Pos pos)
        {
            if (o != null)
            {
                if (o is IToolBoxItem)
                {
                    NWLCurrentSelection cs = null;
                    // Only a branch key point dropped inside counts, and the cell needs an
                    // NWLEditor parent. Without a current branch start any such cell accepts; with
                    // one, the cell must be a possible end point that accepts a branch end.
                    if (pos == Pos.Inside && o == NWLToolBoxItem.LDBranchPoint)
                    {
                        if (this.Control.Parent is NWLEditor)
                        {
                            NWLEditor nwlEditor = this.Control.Parent as NWLEditor;
                            cs = nwlEditor.BranchStartPoint;
                            if (cs == null)
                            {
                                return true;
                            }
                            else if (this.PossibleEndPoint == false)
                            {
                                return false;
                            }
                            else if (this.AcceptsBranchEnd)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            Color penColor = this.Selected ? Color.FromArgb(247, 226, 234) : this.BackColor;
            Color lineColor = this.Selected ? ControlPaint.Dark(penColor) : this.ForeColor;

            // middle is the vertical centre of the bounds: Top 40 and Height 9 give y = 44.
            int middle = this.AbsoluteBounds.Top + this.AbsoluteBounds.Height / 2;

            int lineWidth = 1;
            // The line is drawn with a one-pixel pen in the selection-darkened or fore colour.
            var pDouble = PaintObjects.GetAnyPen(lineColor, lineWidth);

            e.Graphics.DrawLine(pDouble, this.AbsoluteBounds.Left, middle, this.AbsoluteBounds.Right, middle);
        }

        protected override void OnPaintAboveCellLayer(PaintEventArgs e)
        {
            Color penColor = this.Selected ? Color.FromArgb(247, 226, 234) : this.BackColor;
            Color lineColor = this.Selected ? ControlPaint.Dark(penColor) : this.ForeColor;

            if (this.Focused)
            {
                var r = this.AbsoluteBounds;
                // The focus rectangle is drawn one pixel inside the bounds on every side.
                r.Inflate(-1, -1);
                ControlPaint.DrawFocusRectangle(e.Graphics, r, lineColor, penColor);
            }

            var mainCell = this.TopLevelParent as NWLNetworkCell;
            // The assert runs only in debug builds; a top-level parent that is not an
            // NWLNetworkCell makes the DropObject access throw.
            System.Diagnostics.Debug.Assert(mainCell != null);
            if (mainCell.DropObject != null)
            {
                this.PaintDropPositions(e, mainCell.DropObject, mainCell.DropPoint);
            }
        }

        public AbstractNWLCell MainCell
        {
            get
            {
                return this._mainCell;
            }
        }
    }
}
