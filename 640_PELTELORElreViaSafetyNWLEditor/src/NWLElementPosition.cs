/*
 * Provides three cell types for a network editor. One is a placeholder network cell that prints
 * how many networks were deleted after it. One is a fixed-size, inert cell that draws an icon. The
 * third is a contact or coil cell that draws its symbol and colours its connection lines from
 * online values. It also decides which dragged objects it accepts at which positions. While the
 * top-level network cell holds a drop object, the contact cell's paint pass calls
 * PaintDropPositions. That method and GetDropPosition both rely on AcceptDropAt and on Contains,
 * which share one geometry derived from the cell height.
 */
using System;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Network cell that the user cannot select; it draws nothing except a hint with the
    /// DeletedNWsAfter count.
    /// </summary>
    internal class FakeNWLNetworkCell : NWLNetworkCell
    {
        public FakeNWLNetworkCell(long lItemId) : base(lItemId)
        {
        }

        public override bool UserCanSelect => false;

        protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
        {
            // With a count of zero or less the cell paints nothing at all.
            if (DeletedNWsAfter > 0)
            {
                string stHint = "<" + DeletedNWsAfter + " deleted>";
                // Point is a value type, so setting Y on the local copy leaves AbsoluteLocation
                // alone; the hint keeps the cell's X but is pinned to Y = 2.
                System.Drawing.Point rNWBoundingX2 = AbsoluteLocation;
                rNWBoundingX2.Y = 2;
                // The font is built from the margin settings in Options.Singleton and disposed
                // after each paint; the brush comes from the shared PaintObjects helper and is not
                // disposed here.
                using (var font = new System.Drawing.Font(Options.Singleton.MarginFont, Options.Singleton.MarginFontSize, Options.Singleton.MarginFontStyle))
                {
                    e.Graphics.DrawString(stHint, font, Safety.PaintObjects.GetBrush(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted), rNWBoundingX2);
                }
            }
        }
    }

    /// <summary>
    /// Non-movable, non-resizable, non-selectable 16x16 cell that paints Icon over its bounds; Hint
    /// and OfferAutoRepair are only stored here.
    /// </summary>
    internal class NWLInformationCell : AbstractNWLCell
    {
        private System.Drawing.Icon _icon;
        private string _stHint;
        /// <summary>
        /// OfferAutoRepair stays false until a caller sets it.
        /// </summary>
        private bool _bOfferAutorepair = false;

        public NWLInformationCell()
        {
        }

        public NWLInformationCell(long lItemId) : base(lItemId)
        {
        }

        public System.Drawing.Icon Icon
        {
            get => _icon;
            set => _icon = value;
        }

        public string Hint
        {
            get => _stHint;
            set => _stHint = value;
        }

        public bool OfferAutoRepair
        {
            get => _bOfferAutorepair;
            set => _bOfferAutorepair = value;
        }

        /// <summary>
        /// Cell-local rectangle with origin 0,0, unlike AbsoluteBounds which is used for painting.
        /// </summary>
        public override System.Drawing.Rectangle DisplayRectangle => new System.Drawing.Rectangle(0, 0, Width, Height);

        /// <summary>
        /// The preferred size is fixed at 16x16 whatever the icon's own size; DrawIcon scales the
        /// icon to AbsoluteBounds.
        /// </summary>
        public override System.Drawing.Size PreferredSize => new System.Drawing.Size(16, 16);

        public override bool UserCanMove => false;

        public override bool UserCanResize => false;

        public override bool UserCanSelect => false;

        protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);
            // Icon is passed straight to DrawIcon, so it is expected to be assigned before the
            // cell is first painted.
            e.Graphics.DrawIcon(_icon, AbsoluteBounds);
        }
    }

    /// <summary>
    /// Ladder element that is drawn either as a contact (two vertical bars) or as a coil (two
    /// bracket shapes) depending on Coil. It is a drag source around its symbol and a drop target
    /// at five positions.
    /// </summary>
    internal class NWLContactCell : AbstractNWLBasicCell, IHasOnlineValue, INWLDragCell, INWLDropCell
        , IHasRelatedMonitoringCell
    {
        /// <summary>
        /// Switches both the symbol drawing and most drop rules between coil and contact behaviour.
        /// </summary>
        private bool _bCoil;
        /// <summary>
        /// Only consulted when a Branch or LDBranch toolbox item is dropped at Pos.Right.
        /// </summary>
        private bool _bAllowSplit;
        /// <summary>
        /// When set, ordinary boxes from the toolbox or the network are refused at the left/up
        /// positions.
        /// </summary>
        private bool _bNoDropBoxes;
        /// <summary>
        /// '\0' means no modifier character is drawn inside the box.
        /// </summary>
        private char _cModifier;
        /// <summary>
        /// Bit mask of positions whose diamond is not painted; only Left and Right are checked.
        /// </summary>
        private Pos _hiddenInsertion;
        /// <summary>
        /// Null means offline drawing: no flow-control box, wider side bars and default line
        /// colours.
        /// </summary>
        private INWLOnlineValue _online;
        private NWLMonitoringTextCell _monitoringTextCell = null;

        public NWLContactCell(long nItemId) : base(nItemId)
        {
        }

        public override System.Drawing.Rectangle DisplayRectangle => new System.Drawing.Rectangle(0, 0, Width, Height);

        /// <summary>
        /// Reports the current Size, so layout keeps whatever size was assigned.
        /// </summary>
        public override System.Drawing.Size PreferredSize => Size;

        public override bool UserCanMove => false;

        public override bool UserCanResize => false;

        public override bool UserCanSelect => true;    // neccessary to offer double-click on symbol
        protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            // A selected cell uses a fixed pink background, and the outline is a darkened version
            // of that background. A transparent background falls back to ForeColor.
            System.Drawing.Color clrBack = Selected ? System.Drawing.Color.FromArgb(247, 226, 234) : BackColor;
            System.Drawing.Color clrFore =
                clrBack == System.Drawing.Color.Transparent ? ForeColor : System.Windows.Forms.ControlPaint.Dark(clrBack);
            System.Drawing.Color clrOperand = System.Drawing.Color.Transparent;
            System.Drawing.Size sz;
            System.Drawing.Brush brBack = Safety.PaintObjects.GetBrush(clrBack);
            System.Drawing.Pen penFore = Safety.PaintObjects.GetPen(clrFore);

            // Kontaktbox bestimmen
            System.Drawing.Rectangle rtNWBox = AbsoluteBounds;
            // Centres a square of side Height in the cell. For example, bounds X=10, W=60, H=20
            // give X=(10+70-20)/2=30 and W=20. Inflate(-1,-1) then gives a box from 31 with side
            // 18.
            rtNWBox.X = (rtNWBox.Left + rtNWBox.Right - rtNWBox.Height) / 2;
            rtNWBox.Width = rtNWBox.Height;
            rtNWBox.Inflate(-1, -1);
            // Three pixels larger on each side plus one on width and height, which is the same
            // rectangle the focus frame uses further down.
            System.Drawing.Rectangle rtBackground = rtNWBox;
            rtBackground.Inflate(3, 3);
            ++rtBackground.Width;
            ++rtBackground.Height;

            // Hintergrund der Kontaktbox bei Selektion in anderer Farbe
            if (Selected)
            {
                e.Graphics.FillRectangle(brBack, rtBackground);
            }

            // Flusskontrolle zeichnen
            if (_online != null)
            {
                // A state that is neither FlowNotReached nor FlowReached keeps both colours
                // Transparent, so the 4-pixel-larger flow box is drawn invisibly.
                System.Drawing.Color flowBackColor = System.Drawing.Color.Transparent;
                System.Drawing.Color flowBackGroundColor = System.Drawing.Color.Transparent;
                if (_online.FlowState == FlowControlState.FlowNotReached)
                {
                    flowBackColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.Color.LightGray);
                    flowBackGroundColor = System.Windows.Forms.ControlPaint.Dark(flowBackColor);
                }
                else if (_online.FlowState == FlowControlState.FlowReached)
                {
                    flowBackColor = (System.Drawing.Color)Attrs.FlowControlBox[Controls.Controls.StandardCellAttributes.BACK_COLOR];
                    flowBackGroundColor = (System.Drawing.Color)Attrs.FlowControlBox[Controls.Controls.StandardCellAttributes.FORE_COLOR];
                }
                System.Drawing.Rectangle flowControlRectange = rtNWBox;
                flowControlRectange.Inflate(4, 4);
                e.Graphics.FillRectangle(Safety.PaintObjects.GetBrush(flowBackColor), flowControlRectange);
                e.Graphics.DrawRectangle(Safety.PaintObjects.GetPen(flowBackGroundColor), flowControlRectange);
            }

            // Kontaktzeichnen
            int nWidthLeftRight = _online != null ? 2 : 3;
            if (_bCoil)
            {
                // Left bracket with 8 points: outer edge from Left+2 at the top, out to Left
                // between the quarter heights, back to Left+2 at the bottom. The inner edge is
                // nWidthLeftRight further right. With Top=31 and H=18 the quarter points fall at
                // Y=(31+49-9)/2=35 and (31+49+9)/2=44.
                System.Drawing.Point[] p = new System.Drawing.Point[8];
                p[0].X = rtNWBox.Left + 2;
                p[0].Y = rtNWBox.Top;
                p[1].X = rtNWBox.Left;
                p[1].Y = (rtNWBox.Top + rtNWBox.Bottom - rtNWBox.Height / 2) / 2;
                p[2].X = rtNWBox.Left;
                p[2].Y = (rtNWBox.Top + rtNWBox.Bottom + rtNWBox.Height / 2) / 2;
                p[3].X = rtNWBox.Left + 2;
                p[3].Y = rtNWBox.Bottom;
                p[4].X = rtNWBox.Left + nWidthLeftRight + 2;
                p[4].Y = rtNWBox.Bottom;
                p[5].X = rtNWBox.Left + nWidthLeftRight;
                p[5].Y = (rtNWBox.Top + rtNWBox.Bottom + rtNWBox.Height / 2) / 2;
                p[6].X = rtNWBox.Left + nWidthLeftRight;
                p[6].Y = (rtNWBox.Top + rtNWBox.Bottom - rtNWBox.Height / 2) / 2;
                p[7].X = rtNWBox.Left + nWidthLeftRight + 2;
                p[7].Y = rtNWBox.Top;
                // The left bracket is shifted one pixel outward; the mirrored right bracket is
                // shifted one pixel the other way further down.
                for (int i = 0; i < 8; ++i) p[i].X -= 1;
                e.Graphics.FillPolygon(brBack, p);
                e.Graphics.DrawPolygon(penFore, p);
                // The same array is reused for the right bracket, mirrored around rtNWBox.Right.
                p[0].X = rtNWBox.Right - 2;
                p[0].Y = rtNWBox.Top;
                p[1].X = rtNWBox.Right;
                p[1].Y = (rtNWBox.Top + rtNWBox.Bottom - rtNWBox.Height / 2) / 2;
                p[2].X = rtNWBox.Right;
                p[2].Y = (rtNWBox.Top + rtNWBox.Bottom + rtNWBox.Height / 2) / 2;
                p[3].X = rtNWBox.Right - 2;
                p[3].Y = rtNWBox.Bottom;
                p[4].X = rtNWBox.Right - nWidthLeftRight - 2;
                p[4].Y = rtNWBox.Bottom;
                p[5].X = rtNWBox.Right - nWidthLeftRight;
                p[5].Y = (rtNWBox.Top + rtNWBox.Bottom + rtNWBox.Height / 2) / 2;
                p[6].X = rtNWBox.Right - nWidthLeftRight;
                p[6].Y = (rtNWBox.Top + rtNWBox.Bottom - rtNWBox.Height / 2) / 2;
                p[7].X = rtNWBox.Right - nWidthLeftRight - 2;
                p[7].Y = rtNWBox.Top;
                for (int i = 0; i < 8; ++i) p[i].X += 1;
                e.Graphics.FillPolygon(brBack, p);
                e.Graphics.DrawPolygon(penFore, p);
            }
            else
            {
                // Contact: two bars nWidthLeftRight wide, each starting one pixel outside the box
                // edge.
                e.Graphics.FillRectangle(brBack, rtNWBox.Left - 1, rtNWBox.Top, nWidthLeftRight, rtNWBox.Height);
                e.Graphics.DrawRectangle(penFore, rtNWBox.Left - 1, rtNWBox.Top, nWidthLeftRight, rtNWBox.Height);
                e.Graphics.FillRectangle(brBack, rtNWBox.Right - nWidthLeftRight + 1, rtNWBox.Top, nWidthLeftRight, rtNWBox.Height);
                e.Graphics.DrawRectangle(penFore, rtNWBox.Right - nWidthLeftRight + 1, rtNWBox.Top, nWidthLeftRight, rtNWBox.Height);
            }

            // Fokus der Kontaktbox in anderer Farbe
            if (Focused)
            {
                // The focus frame uses the same enlarged rectangle as the selection background.
                System.Drawing.Rectangle rtFocus = rtNWBox;
                rtFocus.Inflate(3, 3);
                ++rtFocus.Width;
                ++rtFocus.Height;
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, rtFocus, clrFore, clrBack);
            }

            // Linien zeichnen
            int nMiddle = (AbsoluteBounds.Top + AbsoluteBounds.Bottom) / 2;

            // Lines default to black, or to ForeColor on a transparent background. Online values
            // below may override colour and width.
            System.Drawing.Color clrLeft = System.Drawing.Color.Black;
            System.Drawing.Color clrRight = System.Drawing.Color.Black;
            System.Drawing.Color clrSymbol = System.Drawing.Color.Black;


            // Widths rise to 3 only where a live value is known; a thick line marks a monitored
            // signal.
            int nPenWidthLeft = 1;
            int nPenWidthRight = 1;

            if (BackColor == System.Drawing.Color.Transparent)
            {
                clrLeft = ForeColor;
                clrRight = ForeColor;
                clrSymbol = ForeColor;
            }


            // Line colouring for contacts needs an NWLCalculatedOnlineValue; any other
            // INWLOnlineValue only affects coils.
            NWLCalculatedOnlineValue calcValue = _online as NWLCalculatedOnlineValue;
            if (!_bCoil && calcValue != null)
            {
                if (calcValue.Valid)
                {
                    // The right line becomes thick as soon as calcValue is valid, even when its
                    // value turns out null and the line is grey. The colour rule is:
                    // FlowNotReached gives grey, non-zero gives blue, zero gives black, null gives
                    // grey.
                    nPenWidthRight = 3;

                    // higher precedence for wiredor
                    if (calcValue.WiredOr != null && calcValue.WiredOr.Valid)
                    {
                        // When a valid WiredOr exists its value and its own FlowState decide the
                        // right line instead of the contact's own value.
                        uint? wiredOrValue = calcValue.WiredOr.Value;
                        if (wiredOrValue != null)
                        {
                            if (calcValue.WiredOr.FlowState == FlowControlState.FlowNotReached)
                                clrRight = System.Drawing.Color.Gray;
                            else if (wiredOrValue != 0)
                                clrRight = System.Drawing.Color.Blue;
                            else
                                clrRight = System.Drawing.Color.Black;
                        }
                        else
                            clrRight = System.Drawing.Color.Gray;
                    }
                    else
                    {
                        uint? value = calcValue.Value;
                        if (value != null)
                        {
                            // _online is the same object as calcValue here, so this is the
                            // contact's own flow state.
                            if (_online.FlowState == FlowControlState.FlowNotReached)
                                clrRight = System.Drawing.Color.Gray;
                            else if (value != 0)
                                clrRight = System.Drawing.Color.Blue;
                            else
                                clrRight = System.Drawing.Color.Black;
                        }
                        else
                            clrRight = System.Drawing.Color.Gray;
                    }
                }

                // The left line reflects input 0 and, unlike the right line, is thickened only
                // when the input value is non-null.
                var input = calcValue.GetInput(0);
                if (input != null && input.Valid)
                {
                    uint? inValue = input.Value;
                    if (inValue != null)
                    {
                        nPenWidthLeft = 3;
                        if (input.FlowState == FlowControlState.FlowNotReached)
                            clrLeft = System.Drawing.Color.Gray;
                        else if (inValue != 0)
                            clrLeft = System.Drawing.Color.Blue;
                        else
                            clrLeft = System.Drawing.Color.Black;
                    }
                    else
                        clrLeft = System.Drawing.Color.Gray;
                }
            }
            else if (_bCoil && _online != null && _online.Valid)
            {
                // Coils colour only the left line. A state other than NotReached, Reached or
                // Monitored thickens it but keeps the default colour.
                uint? value = _online.Value;
                if (value != null)
                {
                    nPenWidthLeft = 3;
                    if (_online.FlowState == FlowControlState.FlowNotReached)
                        clrLeft = System.Drawing.Color.Gray;
                    else if (_online.FlowState == FlowControlState.FlowReached
                        || _online.FlowState == FlowControlState.Monitored)
                    {
                        if (value != 0)
                            clrLeft = System.Drawing.Color.Blue;
                        else
                            clrLeft = System.Drawing.Color.Black;
                    }
                }
                else
                    clrLeft = System.Drawing.Color.Gray;
            }

            System.Drawing.Pen penLeft = Safety.PaintObjects.GetAnyPen(clrLeft, nPenWidthLeft);
            System.Drawing.Pen penRight = Safety.PaintObjects.GetAnyPen(clrRight, nPenWidthRight);

            // A thick coil line starts one pixel left of the bounds, otherwise one pixel inside.
            // The right line runs past the right bound by its pen width.
            e.Graphics.DrawLine(
                penLeft, AbsoluteBounds.Left + (nPenWidthLeft == 3 && _bCoil ? -1 : 1), nMiddle, rtNWBox.Left - 1, nMiddle);
            // Coils have no right connection line.
            if (!_bCoil)
            {
                e.Graphics.DrawLine(penRight, rtNWBox.Right + 1, nMiddle, AbsoluteBounds.Right + nPenWidthRight, nMiddle);
            }

            // Grafisches Modifikationszeichen zeichnen
            if (_cModifier != '\0')
            {
                // Shrinking the box by the measured size of "R" turns its centre into a top-left
                // text origin that roughly centres the glyph. For example, an 18-wide box at 31
                // with a 10-wide "R" becomes 8 wide, giving X=(31+39+1)/2=35. The text then spans
                // 35 to 45 around the box centre at 40.
                sz = e.Graphics.MeasureString("R", Font).ToSize();
                rtNWBox.Width -= sz.Width;
                rtNWBox.Height -= sz.Height;
                System.Drawing.Point ptModifier = new System.Drawing.Point((rtNWBox.Left + rtNWBox.Right + 1) / 2,
                    (rtNWBox.Top + rtNWBox.Bottom + 1) / 2);
                // The modifier brush is created per paint and disposed; clrSymbol is black unless
                // the background is transparent.
                using (System.Drawing.Brush brModifier = new System.Drawing.SolidBrush(clrSymbol))
                {
                    e.Graphics.DrawString(_cModifier.ToString(), Font, brModifier, ptModifier);
                }
            }

            // Zeichnen möglicher Insertionspositionen
            var networkCell = TopLevelParent as NWLNetworkCell;
            // The cell must sit under an NWLNetworkCell; the assert only runs in debug builds, and
            // the next line dereferences the result.
            System.Diagnostics.Debug.Assert(networkCell != null);
            // Drop hints appear only while the network cell carries a DropObject; DropPoint
            // decides which hint is highlighted.
            if (networkCell.DropObject != null)
                PaintDropPositions(e, networkCell.DropObject, networkCell.DropPoint);
        }

        public bool Coil
        {
            get => _bCoil;
            set => _bCoil = value;
        }
        public bool NoDropBoxes
        {
            get => _bNoDropBoxes;
            set => _bNoDropBoxes = value;
        }

        public char Modifier
        {
            get => _cModifier;
            set => _cModifier = value;
        }

        #region INWLDropCell Members

        /// <summary>
        /// Decides per object kind and position whether a drop is allowed. The checks run in order:
        /// null is refused, then a paste into the item's own network, then toolbox items, then
        /// box-tree sources, then operands, then text. Anything else is refused. Pos is tested as
        /// flags in some rules and by equality in others.
        /// </summary>
        public bool AcceptDropAt(object o, Pos pos)
        {
            if (o is null)
            {
                return false;
            }

            // editor stays null when the control's parent is not an NWLEditor; the text branch
            // then resolves against Guid.Empty.
            NWLEditor editor = null;
            // check if our container is not an NWLEditor
            if (((System.Windows.Forms.Control)Control).Parent is NWLEditor)
                editor = ((System.Windows.Forms.Control)Control).Parent as NWLEditor;

            // Keine Drops auf zu verschiebende Elemente in das Netzwerk, auf das es drop-ped werden soll
            if (Tag is long && o is Safety.NWLObject.INWLItem) // we're just waiting for a paste command
            {
                // Tag packs a network item id; Split extracts it, and an item is refused when its
                // Id equals that network id. The second output is unused.
                Safety.NWLElementPosition.Split((long)Tag, out long nwItemId, out long pos1NWCount);
                if (nwItemId == ((Safety.NWLObject.INWLItem)o).Id)
                    return false;
            }

            // Element aus Toolbox
            if (o is ToolBox.IToolBoxItem)
            {
                // Toolbox items that are not NWLToolBoxItem are refused outright.
                NWLToolBoxItem cell = o as NWLToolBoxItem;
                if (cell == null)
                    return false;
                // links
                if ((pos & (Pos.Left | Pos.Up)) > 0 && !Coil
                    && (cell == NWLToolBoxItem.Contact || cell == NWLToolBoxItem.ContactNegated
                    || (cell.IsBox && !_bNoDropBoxes)))
                    return true;
                // rechts
                if ((pos & (Pos.Right | Pos.Down)) > 0 && !Coil
                    && (cell == NWLToolBoxItem.ContactParallel || cell == NWLToolBoxItem.ContactParallelNegated))
                    return true;
                // oben nur bei coil
                if (pos == Pos.Up && Coil && (cell == NWLToolBoxItem.Coil
                    || cell == NWLToolBoxItem.CoilSet || cell == NWLToolBoxItem.CoilReset))
                    return true;
                // rechts - Verzweigung
                if (pos == Pos.Right && (cell == NWLToolBoxItem.Branch || cell == NWLToolBoxItem.LDBranch) && AllowSplit &&
                    !(TopLevelParent as NWLNetworkCell).IsReadOnly)
                    return true;
                // innen
                if (!Coil && pos == Pos.Inside && (cell == NWLToolBoxItem.Contact || cell == NWLToolBoxItem.ContactNegated))
                    return true;
                if (Coil && pos == Pos.Inside && (cell == NWLToolBoxItem.Coil || cell == NWLToolBoxItem.CoilReset || cell == NWLToolBoxItem.CoilSet))
                    return true;
            }
            // keine Boxquellen akzeptieren, wenn Box gerade verschoben wird
            else if (editor != null && o is Safety.NWLObject.IBoxTree && editor.DraggedCell is NWLBoxConnectorCell)
                return false;
            // Element von NWL-Netzwerkeditor
            else if (o is Safety.NWLObject.IBoxTree)
            {
                Safety.NWLObject.IBoxTree drag = o as Safety.NWLObject.IBoxTree;
                // in die Kontaktbox einen Operanden, sofern BOOL
                if (drag is Safety.NWLObject.IBoxTreeOperand)
                {
                    Safety.NWLObject.IBoxTreeOperand operand = drag as Safety.NWLObject.IBoxTreeOperand;
                    // A BOOL operand (type name compared case-insensitively) is accepted anywhere
                    // on a contact. Operands of any type are accepted at Up, and at Down on a
                    // contact.
                    if (!Coil && operand != null && string.Compare(operand.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                    if (pos == Pos.Up)
                        return true;
                    if (pos == Pos.Down && !Coil)
                        return true;
                }
                // links / rechts
                if (drag is Safety.NWLObject.IBoxTreeBox4 @box)
                {
                    // ordinary?
                    if ((pos & (Pos.Left | Pos.Up)) > 0 && @box.Ordinary && !Coil && !_bNoDropBoxes)
                        return true;
                    // transitions?
                    if ((pos & (Pos.Left | Pos.Up)) > 0 && !@box.Ordinary && !Coil)
                        return true;
                }
            }
            else if (o is Safety.NWLObject.IOperand)
            {
                Safety.NWLObject.IOperand operand = o as Safety.NWLObject.IOperand;
                // The non-short-circuit & gives the same result here because both operands are
                // plain bools.
                if (pos == Pos.Up & Coil)
                    return true;
                if (pos == Pos.Inside & Coil)
                    return true;
                // A contact accepts an operand at every position unless it is flagged Jump or
                // Return.
                if (!Coil && !operand.Flags.Jump && !operand.Flags.Return)
                    return true;
            }
            // dragged text?
            else if (o is string)
            {
                ElreVia.Core.LanguageModel.IType tie;
                // Text is accepted only if it resolves to a variable whose type class is Bool; a
                // coil then accepts it only at Up.
                string var = Common.GetVariableToDeclare(editor == null ? Guid.Empty : editor.ObjectGuid, o as string, out tie);
                if (!string.IsNullOrEmpty(var) && tie != null && tie.Class == ElreVia.Core.LanguageModel.TypeClass.Bool)
                {
                    if (Coil)
                        return pos == Pos.Up;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first position, in the order Left, Right, Up, Down, Inside, that is both
        /// accepted and hit. Order matters because hit areas overlap. With bounds 10..70 and H=20,
        /// the Left rectangle spans X 30..38, inside the contact box at 31..49, so Left wins there.
        /// </summary>
        public Pos GetDropPosition(object objectToDrop, System.Drawing.Point p)
        {
            if (objectToDrop == null)
                return Pos.None;
            if (AcceptDropAt(objectToDrop, Pos.Left) && Contains(Pos.Left, p, out System.Drawing.Rectangle rt))
                return Pos.Left;
            if (AcceptDropAt(objectToDrop, Pos.Right) && Contains(Pos.Right, p, out rt))
                return Pos.Right;
            if (AcceptDropAt(objectToDrop, Pos.Up) && Contains(Pos.Up, p, out rt))
                return Pos.Up;
            if (AcceptDropAt(objectToDrop, Pos.Down) && Contains(Pos.Down, p, out rt))
                return Pos.Down;
            if (AcceptDropAt(objectToDrop, Pos.Inside) && Contains(Pos.Inside, p, out rt))
                return Pos.Inside;
            return Pos.None;
        }

        /// <summary>
        /// Suppresses only the painted Left/Right diamonds; AcceptDropAt and GetDropPosition ignore
        /// it.
        /// </summary>
        public Pos HiddenInsertion
        {
            get => _hiddenInsertion;
            set => _hiddenInsertion = value;
        }

        public void PaintDropPositions(System.Windows.Forms.PaintEventArgs e, object dropObj, System.Drawing.Point dropPoint)
        {
            // Uses the same nWidth/nDelta formulas as Contains, so each drawn shape covers its hit
            // rectangle.
            int nWidth = AbsoluteBounds.Height / 2;
            int nDelta = nWidth / 4 + 2;
            System.Drawing.Rectangle r;
            bool bActive;
            System.Drawing.Point[] p = new System.Drawing.Point[4];

            System.Drawing.Brush brFile;
            // Raute links
            if (AcceptDropAt(dropObj, Pos.Left) && (_hiddenInsertion & Pos.Left) == 0)
            {
                // The diamond runs from r.Left at mid height to 2*nDelta further right, with
                // corners nDelta above and below. For nDelta=4 it fills the 8x8 hit box. When
                // active it grows by one (nDelta=5) and moves one pixel left, spanning 29..39.
                bActive = Contains(Pos.Left, dropPoint, out r);
                if (bActive)
                    ++nDelta;
                p[0].X = r.Left;
                if (bActive)
                    p[0].X -= 1;
                p[0].Y = (AbsoluteBounds.Top + AbsoluteBounds.Bottom) / 2;
                p[1].X = p[0].X + nDelta;
                p[1].Y = p[0].Y - nDelta;
                p[2].X = p[1].X + nDelta;
                p[2].Y = p[0].Y;
                p[3].X = p[1].X;
                p[3].Y = p[0].Y + nDelta;
                brFile = System.Drawing.Brushes.LightGray;
                if (bActive)
                {
                    brFile = System.Drawing.Brushes.LightGreen;
                    // Restores nDelta so the right diamond starts from the same base size.
                    --nDelta;
                }
                e.Graphics.FillPolygon(brFile, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }

            // Raute rechts
            if (AcceptDropAt(dropObj, Pos.Right) && (_hiddenInsertion & Pos.Right) == 0)
            {
                bActive = Contains(Pos.Right, dropPoint, out r);
                if (bActive) ++nDelta;
                p[0].X = r.Left; if (bActive) p[0].X -= 1;
                p[0].Y = (AbsoluteBounds.Top + AbsoluteBounds.Bottom) / 2;
                p[1].X = p[0].X + nDelta;
                p[1].Y = p[0].Y - nDelta;
                p[2].X = p[1].X + nDelta;
                p[2].Y = p[0].Y;
                p[3].X = p[1].X;
                p[3].Y = p[0].Y + nDelta;
                brFile = System.Drawing.Brushes.LightGray;
                if (bActive)
                {
                    brFile = System.Drawing.Brushes.LightGreen;
                    --nDelta;
                }
                e.Graphics.FillPolygon(brFile, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }


            // Triangles use nDelta one smaller, matching the Up/Down rectangles in Contains; they
            // are not subject to HiddenInsertion.
            nDelta = nWidth / 4 + 1;
            // Dreieck am oberen Rand
            if (AcceptDropAt(dropObj, Pos.Up))
            {
                bActive = Contains(Pos.Up, dropPoint, out r);
                if (bActive)
                    ++nDelta;
                // Upward triangle with its base on r.Bottom and its apex 2*nDelta higher. For
                // nDelta=3 it is 6 wide and 6 tall, exactly the hit square.
                p = new System.Drawing.Point[3];
                p[0].X = r.Left; if (bActive) p[0].X -= 1;
                p[0].Y = r.Bottom;
                p[1].X = p[0].X + nDelta;
                p[1].Y = p[0].Y - 2 * nDelta;
                p[2].X = p[1].X + nDelta;
                p[2].Y = p[0].Y;
                brFile = System.Drawing.Brushes.LightGray;
                if (bActive)
                {
                    brFile = System.Drawing.Brushes.LightGreen;
                    --nDelta;
                }
                e.Graphics.FillPolygon(brFile, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }

            // Dreieck am unteren Rand
            if (AcceptDropAt(dropObj, Pos.Down))
            {
                // Mirror of the upper triangle: its base is on r.Top and its apex points down into
                // the cell.
                bActive = Contains(Pos.Down, dropPoint, out r);
                if (bActive) ++nDelta;
                p = new System.Drawing.Point[3];
                p[0].X = r.Left; if (bActive) p[0].X -= 1;
                p[0].Y = r.Top;
                p[1].X = p[0].X + nDelta;
                p[1].Y = p[0].Y + 2 * nDelta;
                p[2].X = p[1].X + nDelta;
                p[2].Y = p[0].Y;
                brFile = System.Drawing.Brushes.LightGray;
                if (bActive)
                {
                    brFile = System.Drawing.Brushes.LightGreen;
                    --nDelta;
                }
                e.Graphics.FillPolygon(brFile, p);
                e.Graphics.DrawPolygon(System.Drawing.Pens.Black, p);
            }

            // Insert-Feld in der Kontaktbox
            if (AcceptDropAt(dropObj, Pos.Inside))
            {
                // Textsymbol in der Mitte der Zelle
                string stInsert = Safety.Strings.ReplaceShortCut;
                // The replace text is centred in the whole cell. Its frame grows by one pixel, or
                // two when active, and the text is offset by the same amount so it stays inside
                // the frame.
                System.Drawing.SizeF sz = e.Graphics.MeasureString(stInsert, Font);
                System.Drawing.Rectangle rtInsertText = new System.Drawing.Rectangle(
                    (AbsoluteBounds.Left + AbsoluteBounds.Right - (int)sz.Width) / 2,
                    (AbsoluteBounds.Bottom + AbsoluteBounds.Top - (int)sz.Height) / 2,
                    (int)sz.Width, (int)sz.Height);
                int nIncrease = 1;
                bActive = Contains(Pos.Inside, dropPoint, out r);
                brFile = System.Drawing.Brushes.LightGray;
                rtInsertText.Inflate(1, 1);
                if (bActive)
                {
                    rtInsertText.Inflate(1, 1);
                    ++nIncrease;
                    brFile = System.Drawing.Brushes.LightGreen;
                }
                e.Graphics.FillRectangle(brFile, rtInsertText);
                e.Graphics.DrawString(stInsert, Font, System.Drawing.Brushes.Black,
                    rtInsertText.Left + nIncrease, rtInsertText.Top + nIncrease);
                e.Graphics.DrawRectangle(System.Drawing.Pens.Black, rtInsertText);
            }
        }

        /// <summary>
        /// Always sets r, even when returning false, because PaintDropPositions draws from r
        /// whether or not the point is inside. Unknown positions yield an empty rectangle and false
        /// without a hit test.
        /// </summary>
        public bool Contains(Pos position, System.Drawing.Point p, out System.Drawing.Rectangle r)
        {
            int nWidth = AbsoluteBounds.Height / 2;
            int nDelta = nWidth / 4 + 2;
            switch (position)
            {
                case Pos.Left:
                    r = new System.Drawing.Rectangle(AbsoluteBounds.Left + 2 * nWidth, (AbsoluteBounds.Top + AbsoluteBounds.Bottom) / 2 - nDelta, 2 * nDelta, 2 * nDelta);
                    break;
                case Pos.Right:
                    r = new System.Drawing.Rectangle(AbsoluteBounds.Right - 2 * nWidth - nDelta, (AbsoluteBounds.Top + AbsoluteBounds.Bottom) / 2 - nDelta, 2 * nDelta, 2 * nDelta);
                    break;
                case Pos.Up:
                    nDelta = nWidth / 4 + 1;
                    // Up and Down sit at the cell's horizontal centre plus 2*nWidth (about one
                    // cell height). They use the smaller nDelta, at the top or bottom edge
                    // respectively.
                    r = new System.Drawing.Rectangle((AbsoluteBounds.Right + AbsoluteBounds.Left) / 2 + 2 * nWidth, AbsoluteBounds.Top, 2 * nDelta, 2 * nDelta);
                    break;
                case Pos.Down:
                    nDelta = nWidth / 4 + 1;
                    r = new System.Drawing.Rectangle((AbsoluteBounds.Right + AbsoluteBounds.Left) / 2 + 2 * nWidth, AbsoluteBounds.Bottom - 2 * nDelta, 2 * nDelta, 2 * nDelta);
                    break;
                case Pos.Inside:
                    // Same square as the contact box computed in OnPaintCellLayer.
                    r = AbsoluteBounds;
                    r.X = (r.Left + r.Right - r.Height) / 2;
                    r.Width = r.Height;
                    r.Inflate(-1, -1);
                    break;
                default:
                    r = new System.Drawing.Rectangle();
                    return false;
            }
            return r.Contains(p);
        }

        /// <summary>
        /// Dragging may start within the contact square enlarged by 4 pixels, the same area the
        /// flow-control box covers, which is larger than the Inside drop rectangle.
        /// </summary>
        public bool CanBeginDrag(System.Drawing.Point p)
        {
            System.Drawing.Rectangle rt = AbsoluteBounds;
            rt.X = (rt.Left + rt.Right - rt.Height) / 2;
            rt.Width = rt.Height;
            rt.Inflate(4, 4);
            return rt.Contains(p);
        }
        #endregion

        /// <summary>
        /// Read on each paint; null switches the cell to offline drawing.
        /// </summary>
        public INWLOnlineValue Online
        {
            get => _online;
            set => _online = value;
        }
        /// <summary>
        /// Enables Branch and LDBranch drops at exactly Pos.Right, provided the network is not
        /// read-only.
        /// </summary>
        public bool AllowSplit
        {
            get => _bAllowSplit;
            set => _bAllowSplit = value;
        }

        #region IHasRelatedMonitoringCell

        /// <summary>
        /// Link to a related monitoring text cell; this class only stores it.
        /// </summary>
        public NWLMonitoringTextCell MonitoringCell
        {
            get => _monitoringTextCell;
            set => _monitoringTextCell = value;
        }

        #endregion
    }
}
