/*
 * Draws one network as a row cell in a graphical network editor and handles drag-over feedback for
 * it. Painting draws a left margin with the network number, a color strip showing change state,
 * bookmark, breakpoint and execution markers, and drop targets. SetDropContext records the dragged
 * object and canvas point, sets the drag effect and invalidates the cell. The next paint then
 * draws drop targets through PaintDropPositions, which uses AcceptDropAt and Contains like
 * GetDropPosition does. The margin width and drop label size are measured during painting and
 * reused by hit testing, so Contains and CanBeginDrag depend on a prior paint.
 */
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Safety;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Acts as both drag source (margin area) and drop target (arrows above and below the network,
    /// and Begin and End labels).
    /// </summary>
    internal class NWLNetworkCell : AbstractNWLBasicCell, INWLDragCell, INWLDropCell
    {
        /// <summary>
        /// The item id is passed unchanged to the base cell.
        /// </summary>
        public NWLNetworkCell(long lItemId)
            : base(lItemId)
        {
        }

        public bool OutCommented
        {
            get { return _outcommented; }
            set { _outcommented = value; }
        }

        /// <summary>
        /// Uses local coordinates with origin 0,0 and the cell's own size, unlike the
        /// AbsoluteBounds canvas coordinates used for painting and hit tests.
        /// </summary>
        public override System.Drawing.Rectangle DisplayRectangle
        {
            get { return new System.Drawing.Rectangle(0, 0, Width, Height); }
        }

        /// <summary>
        /// Returns the current size, so layout keeps whatever size the cell already has.
        /// </summary>
        public override System.Drawing.Size PreferredSize
        {
            get { return this.Size; }
        }

        /// <summary>
        /// The user can neither move nor resize the cell; its position and size come from the
        /// editor layout.
        /// </summary>
        public override bool UserCanMove
        {
            get { return false; }
        }

        public override bool UserCanResize
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates if this cell can be selected by the user. 
        /// </summary>
        public override bool UserCanSelect
        {
            get { return true; }
        }

        /// <summary>
        /// The base layer is painted first; the margin decorations below are drawn in order, so
        /// later items overdraw earlier ones where they overlap.
        /// </summary>
        protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            System.Drawing.Color foreColor = this.ForeColor;
            System.Drawing.Color backColor = this.BackColor;
            // The default strip color depends on FlowReached; the change states below override it.
            System.Drawing.Color bookmarkColor = _bFlowReached == true ? Attrs.FlowControlBox[StandardCellAttributes.BACK_COLOR] : Attrs.Gray[StandardCellAttributes.BACK_COLOR];
            
            // The first true state wins in the order Added, Inserted, Deleted, Changed, Accepted;
            // for example, a cell that is both Deleted and Changed gets the deleted color.
            if (Added)
                bookmarkColor = this.Adapter.ColorAdded;
            else if (Inserted)
                bookmarkColor = this.Adapter.ColorInserted;
            else if (Deleted)
                bookmarkColor = this.Adapter.ColorDeleted;
            else if (Changed)
                bookmarkColor = this.Adapter.ColorChanged;
            else if (Accepted)
                bookmarkColor = System.Drawing.Color.Gold;
                       

            // Recomputed on every paint as 11 px plus the width of five digits in the current
            // font. Contains, PaintDropPositions and CanBeginDrag read this value, and it is 0
            // until the first paint.
            _iMarginWidth = 11 + (int)e.Graphics.MeasureString("12345", this.Font).Width;

            // The selection and focus area is the margin strip, shrunk by 2 px on every side.
            System.Drawing.Rectangle rCanvasRect = this.AbsoluteBounds;
            rCanvasRect.Width = this._iMarginWidth;
            rCanvasRect.Inflate(-2, -2);
            if (this.Selected)
            {
                System.Drawing.Brush brush = PaintObjects.GetBrush(System.Drawing.Color.FromArgb(247, 226, 234));
                e.Graphics.FillRectangle(brush, rCanvasRect);
            }
            if (this.Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, rCanvasRect, foreColor, backColor);
            }

            System.Drawing.Pen pen = PaintObjects.GetMediumPen(foreColor);
            e.Graphics.DrawLine(pen, AbsoluteBounds.Left + _iMarginWidth, AbsoluteBounds.Top, AbsoluteBounds.Left + _iMarginWidth, AbsoluteBounds.Bottom); //seitlicher Rand mit Zahlenbereich
            // A number of -1 is shown as "RET" instead of a digit.
            string number = _iNumber == -1 ? "RET" : _iNumber.ToString();
            System.Drawing.Point point = AbsoluteLocation;
            System.Drawing.SizeF size = e.Graphics.MeasureString(number, this.Font);
            // Right-aligns the text 1 px left of the margin line; X comes from the margin width
            // alone, while Y keeps the cell's top.
            point.X = _iMarginWidth - (int)e.Graphics.MeasureString(number, this.Font).Width - 1;
            e.Graphics.DrawString(number, this.Font, PaintObjects.GetBrush(foreColor), point);

            if (_iDeletedNWsBefore > 0)
            {
                number = "<" + _iDeletedNWsBefore.ToString() + " deleted>";
                point = AbsoluteLocation;
                point.Y -= (int)size.Height + 2;
                e.Graphics.DrawString(number, this.Font, PaintObjects.GetBrush(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted), point);
            }
            if (_iDeletedNWsAfter > 0)
            {
                number = "<" + _iDeletedNWsAfter.ToString() + " deleted>";
                point = AbsoluteLocation;
                // The after-label starts 2 px below the cell's bottom edge.
                point.Y += AbsoluteBounds.Height + 2;
                e.Graphics.DrawString(number, this.Font, PaintObjects.GetBrush(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted), point);
            }
            
            // The state strip is DECORATION_SIZE px wide, sits 1 px right of the margin line and
            // spans the full cell height.
            System.Drawing.Rectangle rColorMark = new System.Drawing.Rectangle(AbsoluteLocation.X + _iMarginWidth + 1, AbsoluteLocation.Y, DECORATION_SIZE, AbsoluteBounds.Height);
            System.Drawing.Brush brushColor = PaintObjects.GetBrush(bookmarkColor);
            e.Graphics.FillRectangle(brushColor, rColorMark); // Rect unter Zahlen

            if (HasBookmark)
            { //Lesezeichen
                // The bookmark is a 13x11 cyan box near the top of the state strip.
                System.Drawing.Rectangle rBookmark = new System.Drawing.Rectangle(this.AbsoluteLocation.X + this._iMarginWidth + 2, this.AbsoluteLocation.Y + 3, 13, 11);
                e.Graphics.FillRectangle(System.Drawing.Brushes.Cyan, rBookmark);
                e.Graphics.DrawRectangle(System.Drawing.Pens.DarkCyan, rBookmark);
            }

            // bFound is set when any breakpoint exists, and bFoundEnabled when at least one is
            // enabled; the loop stops at the first enabled breakpoint.
            bool bFound = false;
            bool bFoundEnabled = false;
            foreach(BreakpointRect bp in _bpList.List())
            {
                bFound = true;
                if (bp.Enable == true)
                {
                    bFoundEnabled = true;
                    break;
                }
            }
            if (bFound)
            { // Breakpoint
                // The circle is centered 8 px into the strip and 8 px down, with radius 5, giving
                // a 10x10 bounding box. It is filled dark red if any breakpoint is enabled and
                // light gray otherwise.
                System.Drawing.Point center = new System.Drawing.Point(this.AbsoluteLocation.X + this._iMarginWidth + 8, this.AbsoluteLocation.Y + 8);
                int iRadius = 5;
                System.Drawing.Rectangle rBreakpoint = new System.Drawing.Rectangle(center.X - iRadius, center.Y - iRadius, 2 * iRadius, 2 * iRadius);
                if (bFoundEnabled == true)
                {
                    e.Graphics.FillEllipse(System.Drawing.Brushes.DarkRed, rBreakpoint);
                    e.Graphics.DrawEllipse(System.Drawing.Pens.DarkRed, rBreakpoint);
                }
                else
                {
                    e.Graphics.FillEllipse(System.Drawing.Brushes.LightGray, rBreakpoint);
                    e.Graphics.DrawEllipse(System.Drawing.Pens.DarkRed, rBreakpoint);
                }
            }

            if (this.HasCurrentExecutionPosition)
            { // aktueller Breakpoint
                int x = this.AbsoluteLocation.X + this._iMarginWidth + 4, y = this.AbsoluteLocation.Y + 4;
                // This is an arrow 8 px wide and 8 px tall at x+4,y+4: the shaft runs from y+2 to
                // y+6 and the head tip is at x+8,y+4. The last point repeats the first to close
                // the outline.
                System.Drawing.Point[] pty = new System.Drawing.Point[8]{new Point(x,y+2),new Point(x+4,y+2),
                                                                         new Point(x+4,y),new Point(x+8,y+4),
                                                                         new Point(x+4,y+8),new Point(x+4,y+6),
                                                                         new Point(x,y+6), new Point(x,y+2)        };

                e.Graphics.FillPolygon(System.Drawing.Brushes.Yellow, pty);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, pty);
            };
            

            // When the focused cell belongs to this network, the area from X = margin +
            // DECORATION_SIZE + 3, with the cell's full size, is filled with the back color.
            GfxCell focusedCell = base.Control.FocusedCell;
            if (focusedCell != null && focusedCell.TopLevelParent == this)
            { // Cursor
                System.Drawing.Brush brush = PaintObjects.GetBrush(backColor);
                System.Drawing.Rectangle rCursor = this.AbsoluteBounds;
                rCursor.X = _iMarginWidth + DECORATION_SIZE + 3;
                e.Graphics.FillRectangle(brush, rCursor);
            }

            if (DeletedAfter == true)
            { // logisch geloeschter Nw_delimiter
                // The deleted-delimiter marker is a 14x14 box placed 20 px right of the strip,
                // near the bottom. It is drawn with a medium blue pen and crossed by two thin
                // diagonals.
                System.Drawing.Rectangle rDDelete = new System.Drawing.Rectangle(new System.Drawing.Point(_iMarginWidth + DECORATION_SIZE + 20, this.AbsoluteBounds.Bottom - DECORATION_SIZE - 9), new System.Drawing.Size(14, 14));
                pen = PaintObjects.GetMediumPen(System.Drawing.Color.Blue);
                e.Graphics.DrawRectangle(pen, rDDelete);

                pen = PaintObjects.GetPen(System.Drawing.Color.Blue);
                e.Graphics.DrawLine(pen, rDDelete.X, rDDelete.Y, rDDelete.X + rDDelete.Width, rDDelete.Y + rDDelete.Height);
                e.Graphics.DrawLine(pen, rDDelete.X, rDDelete.Y + rDDelete.Height, rDDelete.X + rDDelete.Width, rDDelete.Y);
            }

            // Each breakpoint stores a rectangle relative to the cell, which is shifted here by
            // the cell's canvas location. Empty rectangles are skipped; enabled breakpoints are
            // filled and disabled ones only outlined.
            foreach(BreakpointRect bp in _bpList.List())
            {   // normaler Breakpoint
                System.Drawing.Rectangle rBpoint = bp.Rect;
                if (rBpoint.IsEmpty == false)
                {
                    rBpoint.Offset(AbsoluteBounds.Location);
                    if (bp.Enable == true)
                        e.Graphics.FillRectangle(System.Drawing.Brushes.LightCoral, rBpoint);
                    else
                        e.Graphics.DrawRectangle(System.Drawing.Pens.LightCoral, rBpoint);
                }
            }
            
            // The execution rectangle is also cell-relative and is painted only while the
            // execution-position flag is set.
            if (this.HasCurrentExecutionPosition && _rCurrentExecution.IsEmpty == false)
            {
                System.Drawing.Rectangle rect = _rCurrentExecution;
                rect.Offset(AbsoluteBounds.Location);
                e.Graphics.FillRectangle(System.Drawing.Brushes.Yellow, rect); // aktueller Breakpoint an Box
            }

            // Drop targets appear only while SetDropContext has left a dragged object; a null
            // DragEventArgs clears it and hides them.
            if (this.DropObject != null)
            { // Drag&Drop
                this.PaintDropPositions(e, this.DropObject, this.DropPoint);
            }


            if (Options.Singleton.ShowNetworkSeparators)
            {
                // The separator runs 1 px above the bottom, from the margin line to the right
                // edge.
                e.Graphics.DrawLine(PaintObjects.GetPen(System.Drawing.Color.LightGray), new System.Drawing.Point(AbsoluteBounds.Left + _iMarginWidth, AbsoluteBounds.Bottom - 1), new System.Drawing.Point(AbsoluteBounds.Right, AbsoluteBounds.Bottom - 1));
            }
            // The chosen strip color's string form is passed on under the margin-color content key
            // on every paint.
            UpdateVisibleContent(NWLNetworkCellContentTypes.PAINTER_MARGIN_COLOR, bookmarkColor.ToString());
        }

        public bool EmptyNetwork
        {
            // AcceptDropAt only accepts Begin drops on networks flagged empty.
            get { return _bEmpty; }
            set { _bEmpty = value; }
        }

        #region INWLDragCell Members

        /// <summary>
        /// A null DragEventArgs ends the drag feedback: the stored object is cleared and the cell
        /// is repainted, but only if something was stored.
        /// </summary>
        public void SetDropContext(DragEventArgs e)
        {
            object objectToDrop = null;

            if (e == null && _draggedObject != null)
            {
                _draggedObject = null;
                this.Invalidate();
            }
            else if (e != null)
            {
                bool bChanged = false;
                bool bStringType = false;
                string sDataType = string.Empty;

                // Only the first data format chooses the branch. With no formats, sDataType stays
                // empty and the default branch runs.
                string[] formats = e.Data.GetFormats();
                if (formats.Length > 0)
                    sDataType = formats[0];

                switch (sDataType)
                {
                    case "DragNWLTree":
                        objectToDrop = e.Data.GetData("DragNWLTree");
                        break;
                    case "DragNWLBox":
                        objectToDrop = e.Data.GetData("DragNWLBox");
                        break;
                    case "DragNWLNetworks":
                        // The as casts yield null when the data has another type, and a null
                        // object is then accepted nowhere.
                        objectToDrop = e.Data.GetData("DragNWLNetworks") as INetwork[];
                        break;
                    case "DragNWLOutput":
                        objectToDrop = e.Data.GetData("DragNWLOutput") as IOperand;
                        break;
                    default: // Variable
                        // The default branch scans every format for plain text and otherwise asks
                        // the toolbox to convert the data object.
                        foreach (string sData in formats)
                        {
                            if (sData == "System.String") { bStringType = true; objectToDrop = e.Data.GetData("System.String"); break; }
                        }
                        if (bStringType == false) { objectToDrop = Tools.ToolBoxItemFromDataObject(e.Data); }
                        break;
                }

                // Objects are compared by reference, so a different instance of equal data still
                // counts as a change and triggers a repaint.
                if (this._draggedObject != objectToDrop)
                {
                    this._draggedObject = objectToDrop;
                    bChanged = true;
                }

                // e.X and e.Y are screen coordinates; they are converted to client coordinates and
                // then to canvas coordinates so they can be compared with AbsoluteBounds.
                System.Drawing.Point p = base.Control.PointToCanvas(((Control)base.Control).PointToClient(new System.Drawing.Point(e.X, e.Y)));
                // A repaint is also needed when the previous point was inside, so markers for a
                // pointer that just left get redrawn unhighlighted.
                if (base.AbsoluteBounds.Contains(p) || base.AbsoluteBounds.Contains(_dragPoint))
                    bChanged = true;
                _dragPoint = p;

                // Nested cells are asked first and this cell last, so this cell's effect overrides
                // a child's choice when it also has a drop position. Nothing is set while the
                // point lies outside the cell.
                if (base.AbsoluteBounds.Contains(p))
                {
                    SetDropContextForEmbeddedCells(this.Cells, e, objectToDrop, p);

                    SetDropContextForCell(this, e, objectToDrop, p);
                }
                if (bChanged == true)
                    this.Invalidate();
            }
        }

        /// <summary>
        /// The drop position is tested with the stored _draggedObject, while the type tests use the
        /// parameter; SetDropContext passes the same object for both. Toolbox items and text always
        /// copy. Otherwise copy is chosen when KeyState bit 8 (the Ctrl key) is down and copy is
        /// allowed, move when allowed, and the effect is left unchanged if neither applies.
        /// </summary>
        private void SetDropContextForCell(INWLDropCell dropCell, DragEventArgs e, object draggedObject, System.Drawing.Point p)
        {
            if (dropCell.GetDropPosition(_draggedObject, p) != Pos.None)
            {// schon mit DropPosition gleichzeitig behandelt
                if (draggedObject is IToolBoxItem)
                    e.Effect = DragDropEffects.Copy;
                else if (draggedObject is string)
                    e.Effect = DragDropEffects.Copy;
                else if ((e.KeyState & 8) == 8 && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                    e.Effect = DragDropEffects.Copy;
                else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                    e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Walks every descendant depth first; each drop-capable cell that has a drop position
        /// overwrites e.Effect, so the last one visited wins.
        /// </summary>
        private void SetDropContextForEmbeddedCells(GfxCellCollection cells, DragEventArgs e, object draggedObject, System.Drawing.Point p)
        {
            foreach (GfxCell cell in cells)
            {
                INWLDropCell dropCell = cell as INWLDropCell;
                if (dropCell != null)
                {
                    SetDropContextForCell(dropCell, e, draggedObject, p);
                }
                if (cell.Cells.Count > 0)
                    SetDropContextForEmbeddedCells(cell.Cells, e, draggedObject, p);
            }
        }

        /// <summary>
        /// Returns the object that is dragged (over this element).
        /// </summary>
        public object DropObject
        {
            get { return _draggedObject; }
        }

        /// <summary>
        /// Returns the point p that is passed in the last call to SetDropContext().
        /// </summary>
        public System.Drawing.Point DropPoint
        {
            get { return _dragPoint; }
        }
        #endregion

        public int Number
        {
            // Number 1 marks the first network, which alone accepts drops above it; -1 is painted
            // as "RET".
            get { return _iNumber; }
            set { _iNumber = value; }
        }

        public bool HasBookmark
        {
            // The setters of HasBookmark, HasCurrentExecutionPosition and
            // CurrentExecutionRectangle repaint only when the value actually changes.
            get
            {
                return _bHasBookmark;
            }
            set
            {
                if (_bHasBookmark != value)
                {
                    _bHasBookmark = value;
                    Invalidate();
                }
            }
        }

        public bool HasCurrentExecutionPosition
        {
            get
            {
                return _bHasCurrentExecutionPosition;
            }
            set
            {
                if (_bHasCurrentExecutionPosition != value)
                {
                    _bHasCurrentExecutionPosition = value;
                    Invalidate();
                }
            }
        }

        public System.Drawing.Rectangle CurrentExecutionRectangle
        {
            // The rectangle is relative to the cell and is offset to canvas coordinates when
            // painted.
            get
            { return _rCurrentExecution; }
            set
            {
                if (_rCurrentExecution != value)
                {
                    _rCurrentExecution = value;
                    Invalidate();
                }
            }
        }

        public bool FlowReached
        {
            // Setting this does not repaint; the flow color shows on the next paint.
            get { return _bFlowReached; }
            set { _bFlowReached = value; }
        }

        public BreakPointList BreakPointList
        {
            // The list instance itself cannot be replaced; callers change its contents, and
            // painting reads them.
            get { return _bpList; }
        }

        public bool IsReadOnly
        {
            get 
            { return _bReadOnly; }
            set 
            { _bReadOnly = value; }
        }

        #region Navigation
        public GfxCell NavigationFirstCell
        {
            get
            {
                // The first and last navigation cells are only stored here; nothing in this class
                // reads them.
                GfxCell cell = _firstCell;
                return cell;
            }
            set
            { _firstCell = value; }
        }

        public GfxCell NavigationLastCell
        {
            get
            {
                GfxCell cell = _lastCell;
                return cell;
            }
            set
            { _lastCell = value; }
        }
        #endregion

        /// <summary>
        /// Positions are tested in the fixed order Up, Down, Begin, End, and the first one that is
        /// both accepted and under the point wins; a null object gives None. For example, the
        /// Network toolbox item over network 1's top arrow returns Up.
        /// </summary>
        public Pos GetDropPosition(object objectToDrop, System.Drawing.Point p)
        {
            if (objectToDrop != null)
            {
                System.Drawing.Rectangle r;
                if (AcceptDropAt(objectToDrop, Pos.Up) && Contains(Pos.Up, p, out r))
                {
                    return Pos.Up;
                }
                else if (AcceptDropAt(objectToDrop, Pos.Down) && Contains(Pos.Down, p, out r))
                {
                    return Pos.Down;
                }
                else if (AcceptDropAt(objectToDrop, Pos.Begin) && Contains(Pos.Begin, p, out r))
                {
                    return Pos.Begin;
                }
                else if (AcceptDropAt(objectToDrop, Pos.End) && Contains(Pos.End, p, out r))
                {
                    return Pos.End;
                }
            }
            return Pos.None;
        }

        public bool AcceptDropAt(object o, Pos pos)
        {
            if (o != null)
            {
                // The editor is only needed to resolve text drops; if the parent is not an
                // NWLEditor, Guid.Empty is passed instead.
                NWLEditor control = ((Control)base.Control).Parent as NWLEditor;
                if (o is IToolBoxItem)
                {
                    // The Network item goes above network 1 or below any network. Other items may
                    // start an empty network unless End is hidden or they are Input, ConversionBox
                    // or LDBranchPoint. Coils, Jump and Return may go at End unless End is hidden.
                    if (pos == Pos.Up && Number == 1 && o == (object)NWLToolBoxItem.Network)
                        return true;
                    else if (pos == Pos.Down && o == (object)NWLToolBoxItem.Network)
                        return true;
                    else if (pos == Pos.Begin && EmptyNetwork == true && (_hiddenInsertion & Pos.End) != Pos.End && o != (object)NWLToolBoxItem.Input && o != (object)NWLToolBoxItem.ConversionBox && o != (object)NWLToolBoxItem.LDBranchPoint)
                        return true;
                    else if (pos == Pos.End && (_hiddenInsertion & Pos.End) != Pos.End && (o == (object)NWLToolBoxItem.Coil || o == (object)NWLToolBoxItem.CoilSet || o == (object)NWLToolBoxItem.CoilReset || o == (object)NWLToolBoxItem.Jump || o == (object)NWLToolBoxItem.Return))
                        return true;
                }
                else if (o is IBoxTree)
                {
                    IBoxTreeOperand opWritable = o as IBoxTreeOperand;
                    // Operand type names are compared to "BOOL" without regard to case. A BOOL
                    // operand may start an empty network or be added at End; a box or assignment
                    // may only start an empty network.
                    if (pos == Pos.Begin && EmptyNetwork && opWritable != null && string.Compare(opWritable.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                    else if (pos == Pos.End && opWritable != null && string.Compare(opWritable.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                    else
                    {
                        IBoxTreeBox box = o as IBoxTreeBox;
                        if (pos == Pos.Begin && EmptyNetwork && box != null)
                            return true;
                        else
                        {
                            IBoxTreeAssign assign = o as IBoxTreeAssign;
                            if (pos == Pos.Begin && EmptyNetwork && assign != null)
                                return true;
                        }
                    }
                }
                else if (o is INetwork[])
                {
                    // Dragged networks may go above network 1 or below any network.
                    if (pos == Pos.Up && Number == 1)
                        return true;
                    else if (pos == Pos.Down)
                        return true;
                }
                else if (o is IOperand)
                {
                    // An operand may always be added at End; it may start an empty network only
                    // when it is neither a jump nor a return.
                    if (pos == Pos.End)
                        return true;
                    else if (pos == Pos.Begin && EmptyNetwork == true && 
                        (o as IOperand).Flags.Jump == false && (o as IOperand).Flags.Return == false )
                        return true;
                }
                else if (o is string)
                {
                    if (pos == Pos.Begin && EmptyNetwork == true)
                    {
                        IType type;
                        // Text is accepted only when a variable name can be resolved for it and
                        // that variable's type class is BOOL.
                        string sName = Common.GetVariableToDeclare(control == null ? System.Guid.Empty : control.ObjectGuid, o as string, out type);
                        if (!string.IsNullOrEmpty(sName) && type.Class == TypeClass.BOOL)
                            return true;
                    }
                }
            }
            return false;
        }

        public void PaintDropPositions(System.Windows.Forms.PaintEventArgs e, object dropObj, System.Drawing.Point dropPoint)
        {
            // Arrow size comes from the margin width: a 43 px margin gives d = 10 and size = 6, so
            // an arrow is 4*size = 24 px wide. sizeUp is the stem length; it drops to 0 in cells
            // shorter than 3*size, leaving only the triangle head.
            int d = _iMarginWidth / 4, 
                size = d / 2 + 1,
                sizeUp = size;

            if (AbsoluteBounds.Height < 3*size)
                sizeUp = 0;

            if (AcceptDropAt(dropObj, Pos.Up))
            {
                System.Drawing.Rectangle r;
                bool contains = Contains(Pos.Up, dropPoint, out r);
                // The hovered arrow is enlarged by 1 px and moved 2 px left; size is restored at
                // the end of the block so the Down arrow starts from the base size.
                if (contains)
                    size++;
                // Seven points trace the head and then the stem. With size 6 at Left = 0 and Top =
                // 0 they are (6,6), (18,0), (30,6), (24,6), (24,12), (12,12), (12,6).
                System.Drawing.Point[] p = new System.Drawing.Point[7];
                p[0].X = AbsoluteBounds.Left + size;
                if (contains)
                    p[0].X -= 2;
                p[0].Y = AbsoluteBounds.Top + size;
                p[1].X = p[0].X + 2 * size;
                p[1].Y = p[0].Y - size;
                p[2].X = p[1].X + 2 * size;
                p[2].Y = p[0].Y;
                p[3].X = p[2].X - size;
                p[3].Y = p[0].Y;
                p[4].X = p[3].X;
                p[4].Y = p[3].Y + sizeUp;
                p[5].X = p[4].X - 2 * size;
                p[5].Y = p[4].Y;
                p[6].X = p[5].X;
                p[6].Y = p[0].Y;
                System.Drawing.Brush brush = System.Drawing.Brushes.LightGray;
                if (contains)
                {
                    brush = System.Drawing.Brushes.LightGreen;
                    size--;
                }
                e.Graphics.FillPolygon(brush, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }

            if (AcceptDropAt(dropObj, Pos.Down))
            {
                System.Drawing.Rectangle r;
                bool contains = Contains(Pos.Down, dropPoint, out r);
                if (contains)
                    size++;
                System.Drawing.Point[] p = new System.Drawing.Point[7];
                p[0].X = AbsoluteBounds.Left + size;
                if (contains)
                    p[0].X -= 2;
                // The Down arrow mirrors the Up arrow: its base is 3 + size px above the bottom,
                // its tip points down and its stem rises.
                p[0].Y = AbsoluteBounds.Bottom - 3 - size;
                p[1].X = p[0].X + 2 * size;
                p[1].Y = p[0].Y + size;
                p[2].X = p[1].X + 2 * size;
                p[2].Y = p[0].Y;
                p[3].X = p[2].X - size;
                p[3].Y = p[0].Y;
                p[4].X = p[3].X;
                p[4].Y = p[3].Y - sizeUp;
                p[5].X = p[4].X - 2 * size;
                p[5].Y = p[4].Y;
                p[6].X = p[5].X;
                p[6].Y = p[0].Y;
                System.Drawing.Brush brush = System.Drawing.Brushes.LightGray;
                if (contains)
                {
                    brush = System.Drawing.Brushes.LightGreen;
                    size--;
                }
                e.Graphics.FillPolygon(brush, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }

            if (AcceptDropAt(dropObj, Pos.Begin))
            {
                // A BOOL operand that is neither jump nor return gets the contact text; anything
                // else gets the start text.
                string s = Strings.StartHere;
                IOperand op = dropObj as IOperand;
                if (op != null && string.Compare(op.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0 && 
                    op.Flags.Jump == false && op.Flags.Return == false )
                    s = Strings.ConvertToContact;
                // The measured label size is stored because Contains sizes the Begin and End hit
                // rectangles from the label measured in the last paint; before any label is
                // painted those rectangles are empty.
                this._sizeDropLabel = e.Graphics.MeasureString(s, Font);
                System.Drawing.Rectangle r;
                bool contains = Contains(Pos.Begin, dropPoint, out r);
                System.Drawing.Brush brush = System.Drawing.Brushes.LightGray;
                int u = 1;
                // The label box grows by 1 px, or by 2 px when hovered, and the text offset u
                // grows to match.
                r.Inflate(1, 1);
                if (contains)
                {
                    r.Inflate(1, 1);
                    u++;
                    brush = System.Drawing.Brushes.LightGreen;
                }
                e.Graphics.FillRectangle(brush, r);
                e.Graphics.DrawString(s, Font, System.Drawing.Brushes.Black, r.Left + u, r.Top + u);
                e.Graphics.DrawRectangle(System.Drawing.Pens.Black, r);
            }

            if (AcceptDropAt(dropObj, Pos.End) && (_hiddenInsertion & Pos.End) != Pos.End)
            {
                string s = Strings.AddOutput;
                IBoxTreeOperand op = dropObj as IBoxTreeOperand;
                // A BOOL operand from the tree gets the coil text instead of the add-output text.
                if (op != null && string.Compare(op.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
                    s = Strings.ConvertToCoil;
                this._sizeDropLabel = e.Graphics.MeasureString(s, Font);
                int u = 1;
                System.Drawing.Rectangle r;
                bool contains = Contains(Pos.End, dropPoint, out r);
                System.Drawing.Brush brush = System.Drawing.Brushes.LightGray;
                r.Inflate(1, 1);
                if (contains)
                {
                    r.Inflate(1, 1);
                    u++;
                    brush = System.Drawing.Brushes.LightGreen;
                }
                e.Graphics.FillRectangle(brush, r);
                e.Graphics.DrawString(s, Font, System.Drawing.Brushes.Black, r.Left + u, r.Top + u);
                e.Graphics.DrawRectangle(System.Drawing.Pens.Black, r);
            }
        }

        public Pos HiddenInsertion
        {
            // Flags for drop targets to suppress; when the End bit is set, no End target is
            // accepted or drawn.
            get { return _hiddenInsertion; }
            set { _hiddenInsertion = value; }
        }
        
        public bool Contains(Pos position, System.Drawing.Point p, out System.Drawing.Rectangle r)
        {
            // Uses the same size formula as PaintDropPositions, but here the stem is dropped only
            // for network 1. The rectangles are in canvas coordinates.
            int d = _iMarginWidth / 4, 
                size = d / 2 + 1,
                sizeUp = size;
            if (AbsoluteBounds.Height < 3*size && Number == 1)
                sizeUp = 0;

            switch (position)
            {
                case Pos.Up:
                    // With size 6 and the cell at 0,0, the Up rectangle is (6,0,24,12), covering
                    // the arrow head and stem.
                    r = new System.Drawing.Rectangle(AbsoluteBounds.X + size, AbsoluteBounds.Top, 4 * size, size + sizeUp);
                    break;
                case Pos.Down:
                    r = new System.Drawing.Rectangle(AbsoluteBounds.X + size, AbsoluteBounds.Bottom - 3 - size - sizeUp, 4 * size, size + sizeUp);
                    break;
                case Pos.Begin:
                    // The Begin label sits two margin widths from the left edge and 6 px above the
                    // bottom, at the size of the last measured label.
                    r = new System.Drawing.Rectangle(AbsoluteBounds.Left + 2 * _iMarginWidth, AbsoluteBounds.Bottom - (int)_sizeDropLabel.Height - 6, (int)_sizeDropLabel.Width, (int)_sizeDropLabel.Height);
                    break;
                case Pos.End:
                    // The End label is placed from the editor control's right edge minus the
                    // scrollbar width, so it stays at the visible right side regardless of the
                    // cell's width. It is also pushed left by the label's width plus its height.
                    int width = ((Control)base.Control).Right - SystemInformation.VerticalScrollBarWidth;
                    int pos = width - (int)_sizeDropLabel.Width - (int)_sizeDropLabel.Height;
                    r = new System.Drawing.Rectangle(pos, AbsoluteBounds.Bottom - (int)_sizeDropLabel.Height - 6, (int)_sizeDropLabel.Width, (int)_sizeDropLabel.Height);
                    break;
                default:
                    // Any other position yields an empty rectangle and false.
                    r = new System.Drawing.Rectangle();
                    return false;
            }
            return r.Contains(p);
        }

        public bool CanBeginDrag(System.Drawing.Point p)
        {
            // Drags may only start in the margin strip; before the first paint the margin width is
            // 0, so no point qualifies.
            System.Drawing.Rectangle r = AbsoluteBounds;
            r.Width = _iMarginWidth;
            return r.Contains(p);
        }

        /// <summary>
        /// Number of deleted NWs before this network.
        /// </summary>
        public int DeletedNWsBefore
        {
            // The painter shows this count as a label above the cell when it is greater than 0.
            get { return _iDeletedNWsBefore; }
            set { _iDeletedNWsBefore = value; }
        }

        /// <summary>
        /// Number of deleted NWs after this network.
        /// </summary>
        public int DeletedNWsAfter
        {
            // The painter shows this count as a label below the cell when it is greater than 0.
            get { return _iDeletedNWsAfter; }
            set { _iDeletedNWsAfter = value; }
        }

        /// <summary>
        /// The object being dragged over this cell, or null when no drag is active.
        /// </summary>
        private object _draggedObject;
        /// <summary>
        /// The last canvas point from SetDropContext, used to repaint after the pointer leaves.
        /// </summary>
        private System.Drawing.Point _dragPoint;

        /// <summary>
        /// The size of the last drop label measured in PaintDropPositions, which sets the Begin and
        /// End hit rectangles in Contains.
        /// </summary>
        private SizeF _sizeDropLabel;
        private bool _bEmpty;
        private int _iNumber;
        private bool _bHasBookmark;
        private bool _bHasCurrentExecutionPosition;
        private System.Drawing.Rectangle _rCurrentExecution;
        private BreakPointList _bpList = new BreakPointList();
        /// <summary>
        /// Width in pixels of the state strip right of the margin line; the cursor fill and deleted
        /// marker are placed from it.
        /// </summary>
        public const int DECORATION_SIZE = 16;
        /// <summary>
        /// Set during painting from the font; 0 until the first paint.
        /// </summary>
        int _iMarginWidth = 0;
        /// <summary>
        /// A bit set of Pos values; only the End bit is tested.
        /// </summary>
        private Pos _hiddenInsertion;

        private bool _outcommented = false;
        private bool _bFlowReached = false;
        private bool _bReadOnly = false;
        private int _iDeletedNWsBefore;
        private int _iDeletedNWsAfter;
        private GfxCell _firstCell = null;
        private GfxCell _lastCell = null;
    }
}
