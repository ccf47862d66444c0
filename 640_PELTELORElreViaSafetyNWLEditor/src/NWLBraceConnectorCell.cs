/*
 * Draws and hit-tests a narrow vertical connector that joins contacts in a network, and decides
 * which dragged objects may be dropped onto it. Painting first picks a line colour from the online
 * boolean value and its wired-OR companion. It then draws a filled or outlined rectangle when
 * doubled, or one or three centred vertical lines otherwise. GetDropPosition and
 * PaintDropPositions both ask AcceptDropAt whether the object fits the Left or Right side, and
 * Contains supplies the three-pixel strip at the left edge that serves as the hit zone for every
 * side. Drop feedback is painted in the layer above the cell, and only while the enclosing network
 * cell reports a drop object.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibraryManager;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.ToolBox;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// A connecting rectangle that is drawn aka as Brace.
    /// </summary>
    internal class NWLBraceConnectorCell : AbstractNWLConnectorCell
    {
        /// <summary>
        /// Selects the painting style: true draws a solid or outlined rectangle across the whole
        /// bounds, false draws centred vertical lines.
        /// </summary>
        private bool _bDoubled = false;
        
        public NWLBraceConnectorCell(long lItemId, bool bInput)
            : base(lItemId, bInput, 0)
        {
        }

        /// <summary>
        /// The brace is selectable only once it has a non-empty display rectangle, so zero-size
        /// braces are skipped by selection.
        /// </summary>
        public override bool UserCanSelect
        {
            get
            {
                return !this.DisplayRectangle.IsEmpty;
            }
        }

        public bool Doubled
        {
            get
            {
                return this._bDoubled;
            }
            set
            {
                this._bDoubled = value;
            }
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            // penColor only serves as the background colour of the focus rectangle further down.
            var penColor = this.Selected ? Color.FromArgb(247, 226, 234) : this.BackColor;
            var lineColor = this.ForeColor;

            var power = false;
            // Online colouring applies only to a valid boolean online value; otherwise the cell
            // keeps ForeColor and is drawn unpowered.
            var onlineValid = this.OnlineValue != null && this.OnlineValue.Valid && this.OnlineValue.Type == NWLOnlineValueType.TypeBool;
            if (onlineValid)
            {
                if (this.OnlineValue.Value.HasValue)
                {
                    power = true;
                    // A present value that the flow never reached is grey yet still counts as
                    // powered, so it is drawn three lines wide.
                    if (this.OnlineValue.FlowState == FlowControlState.FlowNotReached)
                    {
                        lineColor = Color.Gray;
                    }
                    else if (this.OnlineValue.Value == 0)
                    {
                        lineColor = Color.Black;
                    }
                    else
                    {
                        lineColor = Color.Blue;
                    }
                }
                else
                {
                    // With no value at all, the brace is drawn grey and thin.
                    power = false;
                    lineColor = Color.Gray;
                }
            }

            // A nonzero wired-OR value overrides the cell's own result: an own value of 0 (black)
            // combined with a valid wired-OR value of 1 ends up blue and powered.
            bool onlineValidWiredOr = this.OnlineValue != null && this.OnlineValue.WiredOr != null && this.OnlineValue.WiredOr.Valid && this.OnlineValue.WiredOr.Type == NWLOnlineValueType.TypeBool;
            if (onlineValidWiredOr && this.OnlineValue.WiredOr.Value.HasValue && this.OnlineValue.WiredOr.Value != 0)
            {
                power = true;
                lineColor = Color.Blue;
            }

            // The focus highlight is widened before filling. Doubled braces grow by 1px on the
            // left and 2px on the right (Inflate(1,0) plus one more pixel of width), single braces
            // by 2px on each side, and both gain one pixel at the bottom.
            if (this.Focused)
            {
                var b = PaintObjects.GetBrush(Color.FromArgb(247, 226, 234));
                Rectangle r = this.AbsoluteBounds;
                if (this._bDoubled)
                {
                    r.Inflate(1, 0);
                    ++r.Width;
                }
                else
                {
                    r.Inflate(2, 0);
                }
                ++r.Height;
                e.Graphics.FillRectangle(b, r);
                ControlPaint.DrawFocusRectangle(e.Graphics, r, lineColor, penColor);
            }
            else if (this.Control.Parent is NWLEditor && ((NWLEditor)this.Control.Parent).CellUnderMouse == this)
            {
                // The hover highlight appears only when the brace is not focused and the parent
                // editor reports this cell under the mouse; it is widened 2px on each side.
                var r = this.AbsoluteBounds;
                r.Inflate(2, 0);
                e.Graphics.FillRectangle(Brushes.LightGray, r);
            }
            
            var p = PaintObjects.GetPen(lineColor);
            // Powered single braces get three one-pixel lines, unpowered ones a single line.
            var linesNum = power ? 3 : 1;
            if (this._bDoubled)
            {
                if (power)
                {
                    Brush b = PaintObjects.GetBrush(lineColor);
                    e.Graphics.FillRectangle(b, this.AbsoluteBounds);
                }
                else
                {
                    e.Graphics.DrawRectangle(p, this.AbsoluteBounds);
                }
            }
            else
            {
                int middle = this.AbsoluteBounds.Left + this.AbsoluteBounds.Width / 2;
                for (int i = 0; i < linesNum; i++)
                {
                    // The lines are centred on middle: with Left 10 and Width 7, middle is 13 and
                    // three lines land at x = 12, 13 and 14; a single line sits at 13 because 1/2
                    // is 0.
                    e.Graphics.DrawLine(p, middle - linesNum / 2 + i, this.AbsoluteBounds.Top, middle - linesNum / 2 + i, this.AbsoluteBounds.Bottom);
                }
            }
        }

        protected override void OnPaintAboveCellLayer(PaintEventArgs e)
        {
            // The top-level parent is expected to be an NWLNetworkCell; the assert checks this
            // only in debug builds, and otherwise the DropObject access below throws.
            var mainCell = this.TopLevelParent as NWLNetworkCell;
            Debug.Assert(mainCell != null);
            if (mainCell.DropObject != null)
            {
                this.PaintDropPositions(e, mainCell.DropObject, mainCell.DropPoint);
            }
        }

        public override Pos GetDropPosition(object o, Point p)
        {
            Rectangle r;

            // Left is tested before Right. Both use the same strip from Contains, so the side that
            // AcceptDropAt allows decides the result, and Left wins when both sides accept.
            if (this.AcceptDropAt(o, Pos.Left) && this.Contains(Pos.Left, p, out r))
            {
                return Pos.Left;
            }
            
            if (this.AcceptDropAt(o, Pos.Right) && this.Contains(Pos.Right, p, out r))
            {
                return Pos.Right;
            }
            
            // On a miss, the safety editor's adapter drops its last hit point.
            if (Ad.IsSafetyEditor)
            {
                this.Adapter.ResetLastHitPoint();
            }
            return Pos.None;
        }

        public override bool AcceptDropAt(object o, Pos pos)
        {
            if (o != null)
            {
                var nwlEditor = this.Control.Parent as NWLEditor;
                // Tag must hold a boxed long item id, because the cast throws for any other type.
                // thisType tells whether this brace sits left or right of its element, and a drop
                // side is accepted only when it matches.
                var thisType = NWLElementPosition.GetPositionType((long)this.Tag);
                if (o is IToolBoxItem)
                {
                    var item = o as IToolBoxItem;
                    if (item == NWLToolBoxItem.Contact || item == NWLToolBoxItem.ContactNegated)
                    {
                        if (pos == Pos.Left && thisType == (long)NWLElementPosition.NWLPositionType.Left)
                        {
                            return true;
                        }
                        else if (pos == Pos.Right && thisType == (long)NWLElementPosition.NWLPositionType.Right)
                        {
                            return true;
                        }
                    }
                    else if (item == NWLToolBoxItem.Branch)
                    {
                        // Branches ignore the side and depend on AcceptsBranch alone.
                        return this.AcceptsBranch;
                    }
                }
                else if (o is IBoxTree)
                {
                    var tree = o as IBoxTree;
                    if (tree is IBoxTreeOperand)
                    {
                        var opTree = tree as IBoxTreeOperand;
                        // Only operands whose type name is BOOL, compared case-insensitively, may
                        // be dropped.
                        if (opTree != null && string.Compare(opTree.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (pos == Pos.Left && thisType == (long)NWLElementPosition.NWLPositionType.Left)
                            {
                                return true;
                            }
                            else if (pos == Pos.Right && thisType == (long)NWLElementPosition.NWLPositionType.Right)
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (o is IOperand)
                {
                    var operand = o as IOperand;
                    // Any operand flagged neither as jump nor as return is accepted on its
                    // matching side, without a type check.
                    if (!operand.Flags.Jump && !operand.Flags.Return)
                    {
                        if (pos == Pos.Left && thisType == (long)NWLElementPosition.NWLPositionType.Left)
                        {
                            return true;
                        }
                        else if (pos == Pos.Right && thisType == (long)NWLElementPosition.NWLPositionType.Right)
                        {
                            return true;
                        }
                    }
                }
                else if (o is string)
                {
                    IType type;
                    // Dropped text is resolved to a variable that would need declaring, and it is
                    // accepted only when such a variable is found and its type class is Bool.
                    string stVarToCreate = Common.GetVariableToDeclare(nwlEditor == null ? Guid.Empty : nwlEditor.ObjectGuid, (string)o, out type);
                    if (!string.IsNullOrEmpty(stVarToCreate) && type != null && type.Class == TypeClass.Bool)
                    {
                        if (pos == Pos.Left && thisType == (long)NWLElementPosition.NWLPositionType.Left)
                        {
                            return true;
                        }
                        else if (pos == Pos.Right && thisType == (long)NWLElementPosition.NWLPositionType.Right)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint)
        {
            Rectangle r;

            // Feedback is shown when the object fits either side.
            if (this.AcceptDropAt(dropObj, Pos.Left) || 
                this.AcceptDropAt(dropObj, Pos.Right))
            {
                int h = 3;
                // inner tells whether the pointer is over the three-pixel strip; r is that strip
                // either way, so the marker always sits at the left edge.
                bool inner = this.Contains(Pos.Inside, dropPoint, out r);
                if (inner)
                {
                    ++h;
                }

                // The four points outline a bar spanning the full height. It is 3px wide normally,
                // and when hovered it becomes 4px wide and starts one pixel further left: r.Left
                // 20 gives x 20..23, or 19..24 when hovered.
                var points = new Point[4];
                points[0].X = r.Left;
                if (inner)
                {
                    --points[0].X;
                }
                points[0].Y = this.AbsoluteBounds.Top;
                points[1].X = r.Left + h;
                points[1].Y = points[0].Y;
                points[2].X = points[1].X;
                points[2].Y = this.AbsoluteBounds.Bottom;
                points[3].X = points[0].X;
                points[3].Y = points[2].Y;

                // Light green marks the strip under the pointer, light grey a possible target
                // elsewhere.
                var b = Brushes.LightGray;
                if (inner)
                {
                    b = Brushes.LightGreen;
                }

                e.Graphics.FillPolygon(b, points);
                e.Graphics.DrawPolygon(Pens.Black, points);
            }
        }

        public override bool Contains(Pos position, Point p, out Rectangle r)
        {
            // Inside, Left and Right all map to the same three-pixel-wide strip along the left
            // edge of the bounds; any other position yields an empty rectangle and false.
            if (position == Pos.Inside || position == Pos.Left || position == Pos.Right)
            {
                int width = 3;
                r = new Rectangle(this.AbsoluteBounds.Left, this.AbsoluteBounds.Top, width, this.AbsoluteBounds.Height);
                return r.Contains(p);
            }

            r = new Rectangle();
            return false;
        }

        public override bool CanDelete
        {
            // Braces can never be deleted by the user, and the setter ignores assignments.
            get
            {
                return false;
            }
            set
            {
                // do nothing
            }
        }
    }
}
