/*
 * Connector cells for a network editor: each draws a horizontal line segment between elements and
 * can act as a drag-and-drop target. Painting happens in two passes. The cell layer draws the
 * line, coloured from a bool online value and the parent editor's flow-control or monitoring
 * settings, plus hover, selection and start/end-point markers. The layer above draws modifier
 * symbols, change marks, focus and drop markers. Which drop positions are allowed comes from the
 * subclass's AcceptDropAt. Contains defines the hit areas, and GetDropPosition and
 * PaintDropPositions both use it, so what is painted matches what is hit. The modifier rectangle
 * shifts both the drawn symbols and these hit areas.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.Safety;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Base for connector cells; concrete subclasses supply only AcceptDropAt, everything else
    /// (painting, hit testing, mouse-up handling) lives here.
    /// </summary>
    internal abstract class AbstractNWLConnectorCell : AbstractNWLBasicCell, IHasOnlineValue, INWLDropCell
    {
        private bool _bNonMovable = false;
        /// <summary>
        /// Bitmask of Accepts flags; starts as None, so no drop kind is flagged until a setter adds
        /// one.
        /// </summary>
        private Accepts _drop = Accepts.None;
        /// <summary>
        /// Tri-state: null means not yet determined; only stored and returned by IsBoolean here.
        /// </summary>
        private bool? _bBoolean = null;
        private bool _bCanDelete = false;
        /// <summary>
        /// Online value source; read on every cell-layer paint, and set through Online and read
        /// through OnlineValue.
        /// </summary>
        private INWLOnlineValue _online;
        /// <summary>
        /// Input and index are fixed at construction; the parameterless and id-only constructors
        /// leave them at true and 0.
        /// </summary>
        private bool _bInput = true;
        private int _nIndex = 0;
        /// <summary>
        /// Location is added to the cell bounds as an offset; a non-empty Size replaces the bounds
        /// size. Both the modifier painting and Contains apply it, so drop hit areas follow the
        /// drawn modifier.
        /// </summary>
        private Rectangle _rectModifier = Rectangle.Empty;
        /// <summary>
        /// Refreshed only inside OnPaintCellLayer, so CellValue reflects the last paint, not the
        /// live online value.
        /// </summary>
        private uint? _cellValue = null;
        /// <summary>
        /// Start and possible-end flags suppress the hover fill, choose the marker drawn, and (for
        /// the end point) trigger branch completion on mouse up.
        /// </summary>
        private bool _bStartPoint = false;
        private bool _bPossibleEndPoint = false;

        /// <summary>
        /// Called by GetDropPosition and PaintDropPositions once per Pos to decide which positions
        /// are offered for the dragged object.
        /// </summary>
        public abstract bool AcceptDropAt(object o, Pos pos);

        public AbstractNWLConnectorCell()
        { }

        public AbstractNWLConnectorCell(long nItemId)
            : base(nItemId)
        { }

        /// <summary>
        /// Stores direction and index; these have no setters, so they cannot change after
        /// construction.
        /// </summary>
        public AbstractNWLConnectorCell(long nItemId, bool bInput, int nIndex)
            : base(nItemId)
        {
            _bInput = bInput;
            _nIndex = nIndex;
        }

        #region IComponentCell Members

        public virtual bool CanDelete
        {
            get { return _bCanDelete; }
            set { _bCanDelete = value; }
        }

        #endregion

        /// <summary>
        /// Raw access to the whole flag set; the Accepts* properties below each read or change a
        /// single bit of the same value.
        /// </summary>
        public Accepts Accepts
        {
            get { return _drop; }
            set { _drop = value; }
        }

        public bool AcceptsOperand
        {
            // Tests one bit. The setter sets or clears only that bit and keeps the others, e.g.
            // Operand|Box with AcceptsOperand = false leaves Box.
            get { return (_drop & Accepts.Operand) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Operand;
                else
                    _drop &= ~Accepts.Operand;
            }
        }

        public bool AcceptsContact
        {
            get { return (_drop & Accepts.Contact) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Contact;
                else
                    _drop &= ~Accepts.Contact;
            }
        }

        public bool AcceptsBox
        {
            get { return (_drop & Accepts.Box) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Box;
                else
                    _drop &= ~Accepts.Box;
            }
        }

        public bool AcceptsBranch
        {
            get { return (_drop & Accepts.Branch) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Branch;
                else
                    _drop &= ~Accepts.Branch;
            }
        }

        public bool AcceptsJump
        {
            get { return (_drop & Accepts.Jump) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Jump;
                else
                    _drop &= ~Accepts.Jump;
            }
        }

        public bool AcceptsReturn
        {
            get { return (_drop & Accepts.Return) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Return;
                else
                    _drop &= ~Accepts.Return;
            }
        }

        public bool AcceptsAssignment
        {
            get { return (_drop & Accepts.Assign) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Assign;
                else
                    _drop &= ~Accepts.Assign;
            }
        }

        public bool AcceptsCoil
        {
            get { return (_drop & Accepts.Assign) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.Assign;
                else
                    _drop &= ~Accepts.Assign;
            }
        }

        public bool AcceptsBranchStart
        {
            get { return (_drop & Accepts.BranchStart) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.BranchStart;
                else
                    _drop &= ~Accepts.BranchStart;
            }
        }

        public bool AcceptsBranchEnd
        {
            get { return (_drop & Accepts.BranchEnd) > 0; }
            set
            {
                if (value)
                    _drop |= Accepts.BranchEnd;
                else
                    _drop &= ~Accepts.BranchEnd;
            }
        }

        /// <summary>
        /// Read-only; set only by the three-argument constructor.
        /// </summary>
        public int Index
        {
            get { return _nIndex; }
        }

        public bool Input
        {
            get { return _bInput; }
        }

        /// <summary>
        /// Cell related online value (Online value of the STBool/STStatus connected to the cell)
        /// This is a bool value (Valid, Value)
        /// </summary>
        public INWLOnlineValue OnlineValue
        {
            // Same object as the settable Online property.
            get { return _online; }
        }

        /// <summary>
        /// Current value of the cell.
        /// If this cell can take a flag this value includes the current flag.
        /// </summary>
        public uint? CellValue
        {
            // Null before the first paint and whenever the online value is missing, invalid or not
            // of bool type.
            get { return _cellValue; }
        }

        /// <summary>
        /// Besides the NOT circle, Negation switches the flag box text from S to R when FlagEnabled
        /// is set.
        /// </summary>
        public bool Negation { get; set; }

        /// <summary>
        /// Any of these four modifiers stops OnPaintCellLayer from overpainting the rows beside the
        /// centre line. In the upper layer FlagEnabled takes precedence over Rtrig, and Rtrig over
        /// Ftrig.
        /// </summary>
        public bool FlagEnabled { get; set; }

        public bool Rtrig { get; set; }

        public bool Ftrig { get; set; }

        public bool StartPoint
        {
            get
            {
                return _bStartPoint;
            }
            set
            {
                _bStartPoint = value;
            }
        }

        public bool PossibleEndPoint
        {
            get { return _bPossibleEndPoint; }
            set { _bPossibleEndPoint = value; }
        }

        public override Rectangle DisplayRectangle
        {
            // Local coordinates: origin 0,0 with the current size, unlike AbsoluteBounds used for
            // painting.
            get { return new Rectangle(0, 0, Width, Height); }
        }

        #region CellUtil Members

        public override Size PreferredSize
        {
            // Reports the current size, so layout keeps the cell at whatever size it already has.
            get { return Size; }
        }

        public override bool UserCanMove
        {
            get { return false; }
        }

        public override bool UserCanResize
        {
            get { return false; }
        }

        public override bool UserCanSelect
        {
            // A cell marked deleted, added or changed cannot be selected.
            get { return (Deleted || Added || Changed) ? false : true; }
        }

        #endregion

        /// <summary>
        /// Paints the cell on the normal cell layer
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            // Base painting runs first so the line and markers below are drawn over it.
            base.OnPaintCellLayer(e);

            // Selected cells use a fixed pink background, and their line colour is a darker shade
            // of it.
            Color selBack = Selected ? Color.FromArgb(247, 226, 234) : BackColor;
            Color forecol = Selected ? ControlPaint.Dark(selBack) : ForeColor;
            Color backcol = BackColor == Color.Transparent ? Color.White : ForeColor;

            // paint horizontal line
            int nCenterY = this.AbsoluteBounds.Top + this.AbsoluteBounds.Height / 2;
            int nTriangleHalfHeigt = this.AbsoluteBounds.Height / 2;

            // Pen is 1 px by default and becomes 3 px only when an online value is shown under
            // flow control or monitoring colours.
            int nPenWidth = 1;

            // Flow control applies only when the parent control is an NWLEditor with
            // FlowControlEnabled.
            bool bInFlowControl = this.Control.Parent is NWLEditor && ((NWLEditor)this.Control.Parent).FlowControlEnabled;
            // Monitoring colours count as enabled only when both the true and false colours from
            // the adapter are non-transparent.
            bool bMonitoringColors = this.Adapter.GetBooleanLinesFalseMonitoringColor() != Color.Transparent && this.Adapter.GetBooleanLinesTrueMonitoringColor() != Color.Transparent;

            bool paintOnlineColor = false;
            // Only a valid bool-typed online value changes the line colour; any other case clears
            // _cellValue below.
            if (_online != null && _online.Valid && _online.Type == NWLOnlineValueType.TypeBool)
            {
                _cellValue = _online.Value;
                if (_cellValue.HasValue)
                {
                    paintOnlineColor = true;
                    if (bInFlowControl || bMonitoringColors)
                        nPenWidth = 3;
                    // An unreached flow state forces gray whatever the value is.
                    if (_online.FlowState == FlowControlState.FlowNotReached)
                        forecol = Color.Gray;
                    else if (_online.FlowState == FlowControlState.None || _online.FlowState == FlowControlState.FlowReached)
                    {
                        // Zero means false. Flow control wins over monitoring colours: red/green
                        // in flow control, otherwise the adapter's false/true colours. If neither
                        // is active, the earlier colour stays.
                        if (_cellValue == 0)
                        {
                            if (bInFlowControl)
                                forecol = Color.Red;
                            else if (bMonitoringColors)
                                forecol = this.Adapter.GetBooleanLinesFalseMonitoringColor();
                        }
                        else
                        {
                            if (bInFlowControl)
                                forecol = Color.Green;
                            else if (bMonitoringColors)
                                forecol = this.Adapter.GetBooleanLinesTrueMonitoringColor();
                        }
                    }
                }
                else
                    forecol = Color.Gray;
            }
            else
                _cellValue = null;

            Pen pen = PaintObjects.GetAnyPen(forecol, nPenWidth);
            Pen warningPen = PaintObjects.GetAnyPen(forecol, 1);

            bool bHover = false;
            // selected cell
            if (Selected)
            {
                // Selection fill is inset 1 px. The border is skipped when focused, because the
                // upper layer draws a focus rectangle there.
                Brush selBrush = PaintObjects.GetBrush(selBack);
                
                Rectangle r = AbsoluteBounds;
                r.Inflate(-1, -1);
                e.Graphics.FillRectangle(selBrush, r);

                if (!Focused)
                    e.Graphics.DrawRectangle(pen, r);
            }
            else if (this.Control.Parent is NWLEditor && ((NWLEditor)this.Control.Parent).CellUnderMouse == this)
            { // cell that contains the mouse
                // Hover is known only via the parent editor's CellUnderMouse; outside an NWLEditor
                // no hover is painted.
                bHover = true;
                // paint hover background unless the cell is a start or end point
                Rectangle r = AbsoluteBounds;
                
                // Hover fill is skipped for start and end points so their own coloured marker
                // stays visible.
                if (!_bPossibleEndPoint && !_bStartPoint)
                    e.Graphics.FillRectangle(Brushes.LightGray, r);
            }

            // StartPoint takes precedence; a cell flagged as both shows only the start marker.
            if (StartPoint)
                DrawStartPoint(e, bHover);
            else if (PossibleEndPoint)
                DrawPossibleEndPoint(e, bHover);

            // The line is drawn after the markers so it stays visible on top of them.
            e.Graphics.DrawLine(pen, AbsoluteBounds.Left, nCenterY, AbsoluteBounds.Right, nCenterY);

            // With no modifier, and unless the thick online pen is in use ((no flow control and no
            // monitoring) or no online colour), the rows one pixel above and below the centre are
            // overpainted in BackColor. Only the 1 px centre row then stays visible there.
            if (!Negation && !Ftrig && !Rtrig && !FlagEnabled && (!bInFlowControl && !bMonitoringColors || !paintOnlineColor))
            {
                Pen p = PaintObjects.GetPen(BackColor);
                e.Graphics.DrawLine(p, AbsoluteBounds.Left, AbsoluteBounds.Top + AbsoluteBounds.Height / 2 - 1, AbsoluteBounds.Right, AbsoluteBounds.Top + AbsoluteBounds.Height / 2 - 1);
                e.Graphics.DrawLine(p, AbsoluteBounds.Left, AbsoluteBounds.Top + AbsoluteBounds.Height / 2 + 1, AbsoluteBounds.Right, AbsoluteBounds.Top + AbsoluteBounds.Height / 2 + 1);
            }

            // Publishes the line colour as text; the online value and type follow only when valid,
            // for any value type.
            UpdateVisibleContent(ConnectorContentTypes.PAINTER_CONNECTOR_COLOR, forecol.ToString());

            if (_online != null && _online.Valid)
            {
                UpdateVisibleContent(OnlineValueContentTypes.ONLINE_VALUE, _online.Value.ToString());
                UpdateVisibleContent(OnlineValueContentTypes.ONLINE_VALUE_TYPE, _online.Type.ToString());
            }
        }

        /// <summary>
        /// Paints the cell on the cell layer that lays *above* the normal cell layer
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintAboveCellLayer(PaintEventArgs e)
        {
            Color selBack = Selected ? Color.FromArgb(247, 226, 234) : BackColor;
            Color forecol = Selected ? ControlPaint.Dark(selBack) : ForeColor;
            // Transparent backgrounds are replaced by white so modifier symbols are filled opaque
            // and hide the line beneath them.
            Color backcol = BackColor == Color.Transparent ? Color.White : BackColor;

            // black position
            Rectangle rBounds = AbsoluteBounds;

            Pen pen = PaintObjects.GetAnyPen(forecol, 1);
            int nTriangleCenterY = rBounds.Top + rBounds.Height / 2;
            int nTriangleHalfHeigt = rBounds.Height / 2;
            // Example: bounds (100,50,20,16) with modifier location (2,0) and empty size give
            // (102,50,20,16); modifier size (10,10) would give (102,50,10,10).
            Rectangle modBounds = rBounds;
            modBounds.Offset(_rectModifier.Location);
            if (!_rectModifier.Size.IsEmpty)
                modBounds.Size = _rectModifier.Size;

            // paint negation or flag
            if (Negation)
            {
                // paint small circle like NOT
                Brush brush = PaintObjects.GetBrush(backcol);
                // Circle diameter is half the height plus 1. With height 16: half height 8, top =
                // centre − 4 − 1, size 9×9, at the left edge of modBounds.
                Rectangle rTriangle = new Rectangle(modBounds.Left, nTriangleCenterY - nTriangleHalfHeigt / 2 - 1, nTriangleHalfHeigt + 1, nTriangleHalfHeigt + 1);
                e.Graphics.FillEllipse(brush, rTriangle);
                e.Graphics.DrawEllipse(Pens.Black, rTriangle);
            }
            // Flag box fills modBounds and hides any trigger symbol, because the else-if chain
            // draws at most one of flag, Rtrig or Ftrig.
            if (FlagEnabled)
            {
                // paint S or R
                Brush brush = PaintObjects.GetBrush(backcol);
                e.Graphics.FillRectangle(brush, modBounds);
                e.Graphics.DrawRectangle(Pens.Black, modBounds);
                Rectangle drawingBounds = modBounds;
                // Text area is shifted 1 px right and narrowed by 1 so the centred letter clears
                // the left border.
                drawingBounds.X++;
                drawingBounds.Width--;

                StringFormat fmt = new StringFormat(StringFormat.GenericDefault);
                fmt.Alignment = StringAlignment.Center;
                e.Graphics.DrawString(Negation ? "R" : "S", Font,
                                       Brushes.Black, drawingBounds, fmt);
            }
            else if (Rtrig)
            {
                // R_TRIG
                Point[] pt = new Point[3];
                int nModifier = 1;
                // Rising trigger: a vertical side 1 px inside the left edge spanning the full
                // height, apex at the centre line half a height to the right. With height 16 the
                // triangle is 16 tall and 8 wide.
                pt[0].X = modBounds.Left + nModifier;
                pt[0].Y = nTriangleCenterY + nTriangleHalfHeigt;
                pt[1].X = modBounds.Left + nModifier;
                pt[1].Y = nTriangleCenterY - nTriangleHalfHeigt;
                pt[2].X = modBounds.Left + nModifier + nTriangleHalfHeigt;
                pt[2].Y = nTriangleCenterY;
                Brush br = PaintObjects.GetBrush(backcol);

                // The line is redrawn across modBounds with a 1 px pen before the triangle is
                // filled over it.
                e.Graphics.DrawLine(pen, modBounds.Left, nTriangleCenterY, modBounds.Right, nTriangleCenterY);
                e.Graphics.FillPolygon(br, pt);
                e.Graphics.DrawPolygon(pen, pt);
            }
            else if (Ftrig)
            {
                // F_TRIG
                Point[] pt = new Point[3];
                int nModifier = 1;
                // Falling trigger mirrors the rising one: vertical side 1 px inside the right
                // edge, apex pointing left.
                pt[0].X = modBounds.Right - nModifier;
                pt[0].Y = nTriangleCenterY + nTriangleHalfHeigt;
                pt[1].X = modBounds.Right - nModifier;
                pt[1].Y = nTriangleCenterY - nTriangleHalfHeigt;
                pt[2].X = modBounds.Right - nModifier - nTriangleHalfHeigt;
                pt[2].Y = nTriangleCenterY;
                Brush br = PaintObjects.GetBrush(backcol);

                e.Graphics.DrawLine(pen, modBounds.Left, nTriangleCenterY, modBounds.Right, nTriangleCenterY);
                e.Graphics.FillPolygon(br, pt);
                e.Graphics.DrawPolygon(pen, pt);
            }
            
            // Only one state mark is drawn; deletion (of any kind) outranks Changed, which
            // outranks Added.
            if (Deleted || DeletedBefore || DeletedAfter)
            {
                Rectangle r = modBounds;
                r.Inflate(-1, -1);
                DrawDeleteMark(e.Graphics, r);
            }
            else if (Changed)
            {
                Rectangle r = modBounds;
                r.Inflate(-1, -1);
                Pen p = PaintObjects.GetMediumPen(Color.Red);
                e.Graphics.DrawRectangle(p, r);
            }
            else if (Added)
            {    
                Rectangle r = modBounds;
                r.Inflate(-1, -1);
                Pen p = PaintObjects.GetMediumPen(Color.Green);
                e.Graphics.DrawRectangle(p, r);
            }
           
            if (Focused)
            {
                Rectangle r = AbsoluteBounds;
                r.Inflate(-1, -1);
                // Focus rectangle uses the full bounds, not modBounds, inset 1 px.
                ControlPaint.DrawFocusRectangle(e.Graphics, r, forecol, selBack);
            }

            // The top-level network cell holds the current drag state; drop markers are painted
            // only while it has a DropObject.
            NWLNetworkCell netw = this.TopLevelParent as NWLNetworkCell;
            Debug.Assert(netw != null);
            if (netw.DropObject != null) 
                PaintDropPositions(e, netw.DropObject, netw.DropPoint);
        }

        /// <summary>
        /// Draws a rectangle with both diagonals. The default is a blue medium pen; with an
        /// adapter, the colour comes from ColorDeleted. When Ad.IsSafetyEditor is true, the
        /// rectangle also grows 2 px per side and the border uses a thick pen.
        /// </summary>
        private void DrawDeleteMark(Graphics g, Rectangle r)
        {
            Color c = Color.Blue;
            Pen p = PaintObjects.GetMediumPen(c);
            if (this.Adapter != null)
            {
                c = this.Adapter.ColorDeleted;
                if (Ad.IsSafetyEditor)
                {
                    r.Inflate(2, 2);
                    p = PaintObjects.GetThickPen(c);
                }
            }
            g.DrawRectangle(p, r);
            // The diagonals use a pen from PaintObjects.GetPen in the final colour and run corner
            // to corner of the possibly enlarged rectangle.
            p = PaintObjects.GetPen(c);
            g.DrawLine(p, r.Left, r.Top, r.Right, r.Bottom);
            g.DrawLine(p, r.Right, r.Top, r.Left, r.Bottom);
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public bool NonMovable
        {
            get { return _bNonMovable; }
            set { _bNonMovable = value; }
        }

        public virtual Pos GetDropPosition(object objectToDrop, Point p)
        {
            // Null means nothing is being dragged, so no position applies.
            if (objectToDrop == null)
                return Pos.None;

            Rectangle r;
            // Positions are tried in the order Left, Right, Up, Down, Inside, and the first that
            // is both accepted and hit wins. Example: width 20 at x 0, point x 15 misses Left
            // (0–9) and hits Right (10–19). Inside covers the whole area, so it is reached only
            // when the earlier positions are refused or missed.
            if (AcceptDropAt(objectToDrop, Pos.Left) && Contains(Pos.Left, p, out r))
                return Pos.Left;
            else if (AcceptDropAt(objectToDrop, Pos.Right) && Contains(Pos.Right, p, out r))
                return Pos.Right;
            else if (AcceptDropAt(objectToDrop, Pos.Up) && Contains(Pos.Up, p, out r))
                return Pos.Up;
            else if (AcceptDropAt(objectToDrop, Pos.Down) && Contains(Pos.Down, p, out r))
                return Pos.Down;
            else if (AcceptDropAt(objectToDrop, Pos.Inside) && Contains(Pos.Inside, p, out r))
                return Pos.Inside;
            else
            {
                // On a miss with Ad.IsSafetyEditor true, the adapter's last hit point is reset.
                if (Ad.IsSafetyEditor)
                    this.Adapter.ResetLastHitPoint();
                return Pos.None;
            }
        }

        /// <summary>
        /// Draws one marker per accepted position, gray normally and light green when dropPoint
        /// lies in that position's area. The area comes from Contains, so markers sit where hits
        /// are detected.
        /// </summary>
        public virtual void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint)
        {
            Point[] pnts;
            Rectangle rectDropInfo;

            // Base size for side triangles: height 16 gives 16/4 + 2 = 6.
            int nTriangleHalfHeigt = this.AbsoluteBounds.Height / 4 + 2;

            // Left
            if (AcceptDropAt(dropObj, Pos.Left))
            {
                bool bInside = Contains(Pos.Left, dropPoint, out rectDropInfo);
                if (bInside)
                    nTriangleHalfHeigt++;
                // triangle for drop position
                pnts = new Point[3];
                // Tip sits at the left edge middle with the base to its right, so the triangle
                // points left. When hit, it grows by 1 and its tip moves 1 px left.
                pnts[0].X = rectDropInfo.Left;
                if (bInside)
                    pnts[0].X-=1;
                pnts[0].Y = rectDropInfo.Top + rectDropInfo.Height / 2;
                pnts[1].X = pnts[0].X + nTriangleHalfHeigt;
                pnts[1].Y = pnts[0].Y - nTriangleHalfHeigt;
                pnts[2].X = pnts[1].X;
                pnts[2].Y = pnts[0].Y + nTriangleHalfHeigt;
                // When Ad.IsSafetyEditor is true, the three points are handed by ref to
                // Adapter.ModifyTriangle before drawing.
                if (Ad.IsSafetyEditor)
                    this.Adapter.ModifyTriangle(ref pnts[0], ref pnts[1], ref pnts[2], Pos.Left);
                
                Color c = Color.LightGray;
                if (bInside)
                {
                    c = Color.LightGreen;
                    // Undoes the hit enlargement so the Right marker starts from the same base
                    // size.
                    nTriangleHalfHeigt--;
                }
                Brush brush = PaintObjects.GetBrush(c);
                e.Graphics.FillPolygon(brush, pnts);
                e.Graphics.DrawPolygon(Pens.Black, pnts);
            }

            // Right
            if (AcceptDropAt(dropObj, Pos.Right))
            {
                bool bInside = Contains(Pos.Right, dropPoint, out rectDropInfo);
                if (bInside)
                    nTriangleHalfHeigt++;
                // triangle for drop position
                pnts = new Point[3];
                // Tip sits 1 px inside the right edge (Right is exclusive), base to its left, so
                // the triangle points right.
                pnts[0].X = rectDropInfo.Right - 1;
                if (bInside)
                    pnts[0].X+=1;

                pnts[0].Y = rectDropInfo.Top + rectDropInfo.Height / 2;
                pnts[1].X = pnts[0].X - nTriangleHalfHeigt;
                pnts[1].Y = pnts[0].Y - nTriangleHalfHeigt;
                pnts[2].X = pnts[1].X;
                pnts[2].Y = pnts[0].Y + nTriangleHalfHeigt;
                if (Ad.IsSafetyEditor)
                    this.Adapter.ModifyTriangle(ref pnts[0], ref pnts[1], ref pnts[2], Pos.Right);

                Color c = Color.LightGray;
                if (bInside)
                {
                    c = Color.LightGreen;
                    nTriangleHalfHeigt--;
                }
                Brush brush = PaintObjects.GetBrush(c);
                e.Graphics.FillPolygon(brush, pnts);
                e.Graphics.DrawPolygon(Pens.Black, pnts);
            }

            // Up
            if (AcceptDropAt(dropObj, Pos.Up))
            {
                // smaller triangle..
                nTriangleHalfHeigt = this.AbsoluteBounds.Height / 6 + 1;
                // Up and Down markers are smaller: height 16 gives 16/6 + 1 = 3.
                bool bInside = Contains(Pos.Up, dropPoint, out rectDropInfo);
                if (bInside)
                    nTriangleHalfHeigt++;
                

                // triangle for drop position
                pnts = new Point[3];
                // Base lies 2 px above the bottom of the upper half, apex 2h higher, width 2h: the
                // triangle points up. With h 3 it is 6 wide and 6 tall.
                pnts[0].X = rectDropInfo.Left + 2;
                if (bInside)
                    pnts[0].X -= 1;
                pnts[0].Y = rectDropInfo.Bottom - 2;
                pnts[1].X = pnts[0].X + nTriangleHalfHeigt;
                pnts[1].Y = pnts[0].Y - 2* nTriangleHalfHeigt;
                pnts[2].X = pnts[1].X + nTriangleHalfHeigt;
                pnts[2].Y = pnts[0].Y;

                if (Ad.IsSafetyEditor)
                    this.Adapter.ModifyTriangle(ref pnts[0], ref pnts[1], ref pnts[2], Pos.Up);
                
                Brush brush = Brushes.LightGray;
                if (bInside)
                {
                    brush = Brushes.LightGreen;
                    nTriangleHalfHeigt--;
                }
                e.Graphics.FillPolygon(brush, pnts);
                e.Graphics.DrawPolygon(Pens.Black, pnts);
            }

            // Down
            if (AcceptDropAt(dropObj, Pos.Down))
            {
                // smaller triangle..
                nTriangleHalfHeigt = this.AbsoluteBounds.Height / 6 + 1;
                bool bInside = Contains(Pos.Down, dropPoint, out rectDropInfo);
                if (bInside)
                    nTriangleHalfHeigt++;
                
                // triangle for drop position
                pnts = new Point[3];
                // Base lies 2 px below the top of the lower half, apex 2h lower: a downward
                // triangle mirroring the Up marker.
                pnts[0].X = rectDropInfo.Left + 2;
                if (bInside)
                    pnts[0].X -= 1; 
                pnts[0].Y = rectDropInfo.Top + 2;
                pnts[1].X = pnts[0].X + nTriangleHalfHeigt;
                pnts[1].Y = pnts[0].Y + 2 * nTriangleHalfHeigt;
                pnts[2].X = pnts[1].X + nTriangleHalfHeigt;
                pnts[2].Y = pnts[0].Y;

                Brush brush = Brushes.LightGray;
                if (bInside)
                {
                    brush = Brushes.LightGreen;
                    nTriangleHalfHeigt--;
                }
                e.Graphics.FillPolygon(brush, pnts);
                e.Graphics.DrawPolygon(Pens.Black, pnts);

            }

            // Inside
            if (AcceptDropAt(dropObj, Pos.Inside))
            {
                // Rhombus half-size: height 16 gives 16/4 + 1 = 5, so it is 10 px wide and tall,
                // starting at the left edge.
                nTriangleHalfHeigt = this.AbsoluteBounds.Height / 4 + 1;
                bool bInside = Contains(Pos.Inside, dropPoint, out rectDropInfo);
                if (bInside)
                    nTriangleHalfHeigt++;
                // rhombus for drop position
                pnts = new Point[4];
                pnts[0].X = rectDropInfo.Left;
                if (bInside)
                    pnts[0].X-=1;
                pnts[0].Y = rectDropInfo.Top + rectDropInfo.Height / 2;
                pnts[1].X = pnts[0].X + nTriangleHalfHeigt;
                pnts[1].Y = pnts[0].Y - nTriangleHalfHeigt;
                pnts[2].X = pnts[1].X + nTriangleHalfHeigt;
                pnts[2].Y = pnts[0].Y;
                pnts[3].X = pnts[1].X;
                pnts[3].Y = pnts[0].Y + nTriangleHalfHeigt;

                // When Ad.IsSafetyEditor is true, the four corners go by ref to
                // Adapter.ModifyRhombus.
                if (Ad.IsSafetyEditor)
                    this.Adapter.ModifyRhombus(ref pnts[0], ref pnts[1], ref pnts[2], ref pnts[3]);
                

                Color c = Color.LightGray;
                if (bInside)
                    c = Color.LightGreen;
                Brush brush = PaintObjects.GetBrush(c);
                e.Graphics.FillPolygon(brush, pnts);
                e.Graphics.DrawPolygon(Pens.Black, pnts);
            }
        }

        public Pos HiddenInsertion
        {
            get { return Pos.None; }
            set { }
        }

        /// <summary>
        /// Splits the modifier-adjusted bounds into the area for a position and returns it in r for
        /// marker placement. Example: (100,50,21,16) gives Left (100,50,10,16), Right
        /// (110,50,10,16), Up (100,50,21,8), Down (100,58,21,8). With odd sizes the last column or
        /// row belongs to neither half.
        /// </summary>
        public virtual bool Contains(Pos position, Point p, out Rectangle r)
        {
            Rectangle rt = AbsoluteBounds;
            Rectangle modBounds = rt;
            modBounds.Offset(_rectModifier.Location);
            if (!_rectModifier.Size.IsEmpty)
                modBounds.Size = _rectModifier.Size;
            switch (position)
            {
                case Pos.Left:
                    r = new Rectangle(modBounds.X, modBounds.Y, modBounds.Width / 2, modBounds.Height);
                    break;
                case Pos.Right:
                    r = new Rectangle(modBounds.X + modBounds.Width / 2, modBounds.Y, modBounds.Width / 2, modBounds.Height);
                    break;
                case Pos.Inside:
                    r = new Rectangle(modBounds.X, modBounds.Y, modBounds.Width, modBounds.Height);
                    break;
                case Pos.Up:
                    r = new Rectangle(modBounds.X, modBounds.Y, modBounds.Width, modBounds.Height / 2);
                    break;
                case Pos.Down:
                    r = new Rectangle(modBounds.X, modBounds.Y + modBounds.Height / 2, modBounds.Width, modBounds.Height / 2);
                    break;
                default:
                    // Any other position yields an empty rectangle and no hit.
                    r = new Rectangle();
                    return false;
            }

            // When Ad.IsSafetyEditor is true, the hit test goes to Adapter.ContainsExpanded
            // instead of a plain rectangle test.
            if (Ad.IsSafetyEditor)
                return this.Adapter.ContainsExpanded(r, p, position);
            
            return r.Contains(p);
        }

        public virtual void DrawStartPoint(PaintEventArgs e, bool bHover)
        {
            // Hover enlarges the area by 2 px per side, and an unfocused non-hover cell shrinks by
            // 1.
            Rectangle r = AbsoluteBounds;
            if (bHover)
                r.Inflate(2, 2);
            else if (!Focused)
                r.Inflate(-1, -1);
            // Builds a square of the area's height, centred horizontally. Example: 40×16 unfocused
            // gives 38×14, val = (38 − 14) / 2 = 12, so a 14×14 square is shifted 12 px right.
            int val = (r.Width - r.Height) / 2;
            r.Size = new Size(r.Height, r.Height);
            r.Offset(val, 0);
            e.Graphics.FillRectangle(Brushes.Salmon, r);
        }

        public virtual void DrawPossibleEndPoint(PaintEventArgs e, bool bHover)
        {
            // Same geometry as DrawStartPoint, in light blue.
            Rectangle r = AbsoluteBounds;
            if (bHover)
                r.Inflate(2, 2);
            else if (!Focused)
                r.Inflate(-1, -1);
            int val = (r.Width - r.Height) / 2;
            r.Size = new Size(r.Height, r.Height);
            r.Offset(val, 0);
            e.Graphics.FillRectangle(Brushes.LightBlue, r);
        }

        /// <summary>
        /// Settable counterpart of OnlineValue; assigning here changes what the next paint shows.
        /// </summary>
        public INWLOnlineValue Online
        {
            get { return _online; }
            set { _online = value; }
        }

        public bool? IsBoolean
        {
            get { return _bBoolean; }
            set { _bBoolean = value; }
        }

        /// <summary>
        /// Setting it moves the drawn modifiers and the drop hit areas together, since both paint
        /// and Contains read it.
        /// </summary>
        public Rectangle ModifierRectangle
        {
            get { return _rectModifier; }
            set { _rectModifier = value; }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Base handling runs first. A left-button release on a possible end point then asks
            // the parent NWLEditor to finish the branch insertion in progress; without such a
            // parent nothing happens.
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                // finish mouse based insert when mouse up is performed on a possible end point
                if (_bPossibleEndPoint)
                {
                    NWLEditor parent = this.Control.Parent as NWLEditor;
                    if (parent != null)
                        parent.FinishBranchInsertion();
                }
            }
        }

        public bool CanBeginDrag(Point p)
        {
            // Tests the full AbsoluteBounds, ignoring the modifier rectangle.
            Rectangle r = AbsoluteBounds;
            return r.Contains(p);
        }
    }

    /// <summary>
    /// Plain connector that never takes drops. GetDropPosition therefore returns None for any
    /// object, and PaintDropPositions draws no markers.
    /// </summary>
    internal class NWLCommonConnectorCell : AbstractNWLConnectorCell
    {
        /// <summary>
        /// Uses the defaults: input direction and index 0.
        /// </summary>
        public NWLCommonConnectorCell()
            : base()
        {
        }

        /// <summary>
        /// Checks whether the specified object can be dropped on that cell 
        /// </summary>
        /// <param name="o">object to be dropped</param>
        /// <returns>true if object can be dropped else false</returns>
        public override bool AcceptDropAt(object o, Pos pos)
        {
            // no drop is allowed at generic connectors
            return false;
        }
    }
}
