/*
 * Draws an empty placeholder cell in a network where new elements can be dropped, and marks it as
 * a branch start or a possible branch end. Painting fills the cell and overlays hover and focus.
 * It then adds the start or end-point colour, and finally the drop marker when the network cell
 * holds a drop object. AcceptDropAt decides what may land inside: most network toolbox items on a
 * writable network, or a branch key point depending on whether the editor already holds a branch
 * start. GetDropPosition and PaintDropPositions both rely on it and on Contains, which makes the
 * whole bounds the Inside target.
 */
using PELTELOR.ElreVia.Core.LibraryManager;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.ToolBox;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// An Editor for entering a new branch key point.
    /// </summary>
    internal class NWLDropTargetConnectorCell : AbstractNWLConnectorCell
    {
        public NWLDropTargetConnectorCell() : base() { }
        public NWLDropTargetConnectorCell(long lItemId) : base(lItemId) { }

        /// <summary>
        /// Always selectable, regardless of size.
        /// </summary>
        public override bool UserCanSelect
        {
            get { return true; }
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            var penColor = this.Selected ? Color.FromArgb(247, 226, 234) : this.BackColor;
            var lineColor = this.Selected ? ControlPaint.Dark(penColor) : Color.DarkGray;

            // The background uses the highlight colour when selected, then gets a darker or dark
            // grey outline.
            e.Graphics.FillRectangle(PaintObjects.GetBrush(penColor), this.AbsoluteBounds);
            e.Graphics.DrawRectangle(PaintObjects.GetPen(lineColor), this.AbsoluteBounds);
            bool firstLineDrawn = true;

            if (this.Control.Parent is NWLEditor && ((NWLEditor)this.Control.Parent).CellUnderMouse == this)
            {
                firstLineDrawn = true;
                var r = this.AbsoluteBounds;
                // Hover paints light grey over the background fill.
                e.Graphics.FillRectangle(Brushes.LightGray, r);
            }
            
            if (this.Focused)
            {
                var r = this.AbsoluteBounds;
                // The focus rectangle is inset one pixel at the left and top only: Inflate(-1,-1)
                // followed by one extra pixel of width and height turns bounds (10,10,20,12) into
                // (11,11,19,11), so the right and bottom edges stay put.
                r.Inflate(-1, -1);
                ++r.Height;
                ++r.Width;
                ControlPaint.DrawFocusRectangle(e.Graphics, r, lineColor, penColor);
            }

            // A branch start point takes precedence over a possible end point, so only one of the
            // two markers is drawn.
            if (this.StartPoint)
            {
                this.DrawStartPoint(e, firstLineDrawn);
            }
            else if (this.PossibleEndPoint)
            {
                this.DrawPossibleEndPoint(e, firstLineDrawn);
            }

            // Here drop feedback is painted within the cell layer itself, after the markers, so it
            // covers them.
            var mainCell = this.TopLevelParent as NWLNetworkCell;
            Debug.Assert(mainCell != null);
            if (mainCell.DropObject != null)
            {
                this.PaintDropPositions(e, mainCell.DropObject, mainCell.DropPoint);
            }
        }

        public override void DrawStartPoint(PaintEventArgs e, bool bHover)
        {
            var r = this.AbsoluteBounds;
            // bHover grows the marker 2px on every side beyond the cell.
            if (bHover)
            {
                r.Inflate(2, 2);
            }

            e.Graphics.FillRectangle(Brushes.Salmon, r);
        }

        public override void DrawPossibleEndPoint(PaintEventArgs e, bool bHover)
        {
            var r = this.AbsoluteBounds;
            if (bHover)
            {
                r.Inflate(2, 2);
            }

            e.Graphics.FillRectangle(Brushes.LightBlue, r);
        }

        public override Pos GetDropPosition(object o, Point p)
        {
            Rectangle r;

            // A null drag object never hits; any other miss also resets the safety editor's last
            // hit point.
            if (o == null)
            {
                return Pos.None;
            }
            else if (this.AcceptDropAt(o, Pos.Inside) && this.Contains(Pos.Inside, p, out r))
            {
                return Pos.Inside;
            }
            else
            {
                if (Ad.IsSafetyEditor)
                {
                    this.Adapter.ResetLastHitPoint();
                }
                return Pos.None;
            }
        }

        public override bool AcceptDropAt(object o, Pos pos)
        {
            if (o != null)
            {
                if (o is IToolBoxItem)
                {
                    var item = o as NWLToolBoxItem;
                    if (item == null)
                    {
                        return false;
                    }
                    
                    // Ordinary items are accepted only inside and only while the network is not
                    // read-only; the branch key point is not in this list and is handled below.
                    if (pos == Pos.Inside &&
                        (this.TopLevelParent as NWLNetworkCell).IsReadOnly == false &&
                        (item == NWLToolBoxItem.Contact || 
                         item == NWLToolBoxItem.ContactNegated || 
                         item.IsBox || 
                         item == NWLToolBoxItem.Coil || 
                         item == NWLToolBoxItem.CoilSet || 
                         item == NWLToolBoxItem.CoilReset || 
                         item == NWLToolBoxItem.Branch || 
                         item == NWLToolBoxItem.LDBranch || 
                         item == NWLToolBoxItem.Jump || 
                         item == NWLToolBoxItem.Return))
                    {
                        return true;
                    }
                    else if (o == NWLToolBoxItem.LDBranchPoint)
                    {
                        // A branch key point needs an NWLEditor parent. With no branch start yet,
                        // any such cell may start a branch; once a start exists, only cells marked
                        // PossibleEndPoint that also accept a branch end qualify. The read-only
                        // check does not apply here.
                        if (pos == Pos.Inside && this.Control.Parent is NWLEditor)
                        {
                            NWLCurrentSelection cs = null;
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

        public override void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint)
        {
            Rectangle r;

            if (this.AcceptDropAt(dropObj, Pos.Inside) == true)
            {
                // r is the whole bounds; when the pointer is over it, it grows one pixel on each
                // side and turns light green.
                var inner = this.Contains(Pos.Inside, dropPoint, out r);
                if (inner)
                {
                    r.Inflate(1, 1);
                }

                var b = Brushes.LightGray;
                if (inner)
                {
                    b = Brushes.LightGreen;
                }

                e.Graphics.FillRectangle(b, r);
                e.Graphics.DrawRectangle(Pens.Black, r);
            }
        }

        public override bool Contains(Pos position, Point p, out Rectangle r)
        {
            // Only Inside is a valid target, and it covers the full bounds.
            if (position == Pos.Inside)
            {
                r = this.AbsoluteBounds;
                return r.Contains(p);
            }

            r = new Rectangle();
            return false;
        }

        public override bool CanDelete
        {
            get
            {
                // The cell cannot be deleted, and the setter ignores assignments.
                return false;
            }
            set
            {
                // do nothing
            }
        }
    }
}
