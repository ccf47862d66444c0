using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using System.ComponentModel;
using PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem
    {
        #region VisualRectElem

        internal partial class VisualRectElem : RotatableVisualElem
        {
            #region Member Variables

            private IVisualElemMember _vemX;
            private IVisualElemMember _vemY;
            private IVisualElemMember _vemWidth;
            private IVisualElemMember _vemHeight;

            private static int s_nXStart;
            private static int s_nYStart;
            private int _iWidthDefault;
            private int _iHeightDefault;

            #endregion Member Variables

            #region const Member Variables
            private const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
            private const int DRAGGING_SYMBOL_OFFSET_X = 10;
            private const int DRAGGING_SYMBOL_OFFSET_Y = -8;
            #endregion

            public event VisualElementRectangleChangedHandler RectangleChanged;
            protected override int RotationGripIndex { get; } = 8; // the row index in the generated "Position"-category

            // The ModifyPoint 9 indicates the center point, but these values can also differ from the actual center point.
            // Thus, this property stores whether they are at the same place.
            private bool CenterIsCentered { get; set; } = true;

            #region IVisualElem methods

            #region Constructors

            public VisualRectElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
                : base(owner, memberList, bInit)
            {
                Initialize(owner, bInit, 150, 30);
            }

            public VisualRectElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, int iWidth, int iHeight)
                : base(owner, memberList, bInit)
            {
                Initialize(owner, bInit, iWidth, iHeight);
            }

            private void Initialize(GenericVisualElem owner, bool bInit, int iWidth, int iHeight)
            {
                _vemX = owner.GetVisualElemMember("m_StaticPosition.iX", true, DRAGGING_SYMBOL_OFFSET_X);
                // Both X and Y get DRAGGING_SYMBOL_OFFSET_X as their default value.
                _vemY = owner.GetVisualElemMember("m_StaticPosition.iY", true, DRAGGING_SYMBOL_OFFSET_X);
                _vemWidth = owner.GetVisualElemMember("m_StaticPosition.iWidth", true, iWidth);
                _vemHeight = owner.GetVisualElemMember("m_StaticPosition.iHeight", true, iHeight);
                _iWidthDefault = iWidth;
                _iHeightDefault = iHeight;

                // Only a freshly created element gets the default size at the origin and a center
                // at its middle, e.g. 150x30 gives center (75,15); a loaded element keeps its
                // stored rectangle and center.
                if (bInit)
                {
                    SetRect(0, 0, _iWidthDefault, _iHeightDefault, 0);
                    _pCenter = new Point(_iWidthDefault / 2, _iHeightDefault / 2);
                    UpdateCenterNodes();
                }

                Rectangle rect = GetRect();
                // The flag is derived from the stored data, so a loaded element whose center was
                // moved off the middle stays uncentered.
                CenterIsCentered = (_pCenter == new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
            }

            #endregion Constructors

            public override void Invalidate(InvalidationFlags ifFlags)
            {
            }

            public override bool IsClickedToModify(int x, int y)
            {
                // first try to find a rectangle point
                if (IsOnRectSelectionHandle(x, y, out _nXModify, out _nYModify, out _nModifyPoint))
                    return true;

                // check for click on centerpoint
                long iRadiusX = x - _pCenter.X;
                long iRadiusY = y - _pCenter.Y;
                // Compared as squares in long to avoid a square root; the click must lie within
                // half the handle width of the center, with integer halving, so width 7 gives
                // radius 3.
                if ((iRadiusX * iRadiusX + iRadiusY * iRadiusY)
                        <= (GetSelWidth() / 2 * (GetSelWidth() / 2)))
                {
                    _nXModify = _pCenter.X - x;
                    _nYModify = _pCenter.Y - y;
                    // Index 9 marks the center point, past the eight rectangle handles and the
                    // rotation grip at 8.
                    _nModifyPoint = 9;
                    return true;
                }

                return false;
            }

            // returns true if the element can be created with only one click (not really important by now)
            public override bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
            {
                bool bRetVal = false;
                int newX = x;
                int newY = y;
                // The pointer is snapped to the grid before any case, so the start corner and
                // every later size are grid-aligned.
                GetNextGridPoint(ref newX, ref newY);
                x = newX;
                y = newY;

                switch (mtType)
                {
                    case MessageType.DOWN: // save coordinates
                        s_pLast.X = _rRect.X = s_nXStart = x;
                        s_pLast.Y = _rRect.Y = s_nYStart = y;
                        // A 1x1 rectangle on press gives something visible before the first move.
                        _rRect.Width = 1;
                        _rRect.Height = 1;

                        CalculateRectCenter(ref _pCenter, _rRect);
                        SetRect(_rRect.X, _rRect.Y, _rRect.Width, _rRect.Height, 0);
                        OnElementDescriptionChanged(false, false);
                        control.Invalidate();

                        bRetVal = false;
                        break;
                    case MessageType.MOVE: // draw to temp bitmap
                        bRetVal = false;
                        if (s_pLast.X != x || s_pLast.Y != y)
                        {
                            s_pLast.X = x;
                            s_pLast.Y = y;
                            _rRect.X = s_nXStart;
                            _rRect.Y = s_nYStart;
                            _rRect.Width = x - s_nXStart;
                            // Width and height can turn negative while dragging up or left; they
                            // are normalized only on release.
                            _rRect.Height = y - s_nYStart;

                            CalculateRectCenter(ref _pCenter, _rRect);
                            SetRect(_rRect.X, _rRect.Y, _rRect.Width, _rRect.Height, 0);
                            OnElementDescriptionChanged(false, false);
                            control.Invalidate();
                        }

                        break;
                    case MessageType.UP: // set coordinates
                    case MessageType.FINAL:
                        _rRect.X = s_nXStart;
                        _rRect.Y = s_nYStart;
                        _rRect.Width = x - s_nXStart;
                        _rRect.Height = y - s_nYStart;
                        NormalizeRect(ref _rRect);
                        // A click without a drag yields a default-sized element centered on the
                        // click, e.g. click at (100,100) with 150x30 gives (25,85,150,30).
                        if (_rRect.Width == 0 && _rRect.Height == 0)
                        {
                            _rRect.X -= _iWidthDefault / 2;
                            _rRect.Y -= _iHeightDefault / 2;
                            _rRect.Width = _iWidthDefault;
                            _rRect.Height = _iHeightDefault;
                        }

                        CalculateRectCenter(ref _pCenter, _rRect);
                        SetRect(_rRect.X, _rRect.Y, _rRect.Width, _rRect.Height, 0);

                        OnElementDescriptionChanged(false, false);
                        control.Invalidate();
                        bRetVal = true;
                        break;
                }

                return bRetVal;
            }

            public override Cursor GetModifyCursor()
            {
                if (IsRotationGrip(_nModifyPoint))
                    return RotationCursor;
                else if (_nModifyPoint == 9) // Cursor cross eingebaut, wenn der Mittelpunkt verschoben werden kann.
                {
                    // The center may only be dragged while the element is unrotated; otherwise the
                    // cursor shows it is refused.
                    if (GetAngle() == 0)
                        return RotatedCrossCursor;
                    else
                        return Cursors.No;
                }
                else
                    return GetRectCursor(_nModifyPoint);
            }

            private Cursor GetRectCursor(int nPoint)
            {
                // rotate the selection-points
                switch ((RectEditPoint)((nPoint + (Math.Round((GetAngle() % 360) / 45.0))) % 8))
                {
                    case RectEditPoint.TopLeft:
                    case RectEditPoint.BottomRight:
                        return Cursors.SizeNWSE;
                    case RectEditPoint.TopRight:
                    case RectEditPoint.BottomLeft:
                        return Cursors.SizeNESW;
                    case RectEditPoint.Right:
                    case RectEditPoint.Left:
                        return Cursors.SizeWE;
                    case RectEditPoint.Top:
                    case RectEditPoint.Bottom:
                        return Cursors.SizeNS;
                    default:
                        throw new ArgumentException("Invalid Pointindex for GetRectCursor");
                }
            }

            public override IVisualElemMember[] GetPositionMembers()
            {
                IVisualElemMember[] aReturn = new VisualElemMember[4];
                aReturn[0] = _vemX;
                aReturn[1] = _vemY;
                aReturn[2] = _vemWidth;
                aReturn[3] = _vemHeight;

                return aReturn;
            }

            public override Rectangle GetRect()
            {
                TypeSafeInteger iX = new TypeSafeInteger(_vemX);
                TypeSafeInteger iY = new TypeSafeInteger(_vemY);
                TypeSafeInteger iWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger iHeight = new TypeSafeInteger(_vemHeight);

                return new Rectangle(iX.AsInt, iY.AsInt, iWidth.AsInt, iHeight.AsInt);
            }

            public override void Offset(int xOffset, int yOffset)
            {
                TypeSafeInteger iX = new TypeSafeInteger(_vemX);
                TypeSafeInteger iY = new TypeSafeInteger(_vemY);
                // The x and y property rows, when present, are updated as well, and the center
                // moves by the same offset so rotation stays about the same relative point.
                _vemX.Value = iX + xOffset;
                _vemY.Value = iY + yOffset;
                if (PiX != null)
                    PiX.DataObject = _vemX.Value;
                if (PiY != null)
                    PiY.DataObject = _vemY.Value;
                _pCenter.X += xOffset;
                _pCenter.Y += yOffset;
                UpdateCenterNodes();
            }

            public override void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
            {
                nModifyPoint = _nModifyPoint;

                Rectangle rRect = GetRect(true, true, true);
                Point ptPoint = Point.Empty;
                GetRectModifyPoint(rRect, ref ptPoint, _nModifyPoint);
                pElemPoint = ptPoint;

                // The orientation member can change with the new size; the property tree is then
                // rebuilt.
                if (WidthHeightComplexPropertyChangeListener.AdjustOrientationMember(_owner, rRect.Width, rRect.Height))
                    _owner.CreatePropertyTree();
            }

            public override void GetModifyPointInfo(out ModifiablePoints modifyPoint, out Point elemPoint)
            {
                modifyPoint = ModifiablePoints.NONE;

                GetModifyPoint(out int nModifyPoint, out elemPoint);

                switch ((RectEditPoint)nModifyPoint)
                {
                    case RectEditPoint.TopLeft:
                        modifyPoint |= ModifiablePoints.TOP_LEFT;
                        break;
                    case RectEditPoint.Top:
                        modifyPoint |= ModifiablePoints.TOP;
                        break;
                    case RectEditPoint.TopRight:
                        modifyPoint |= ModifiablePoints.TOP_RIGHT;
                        break;
                    case RectEditPoint.Right:
                        modifyPoint |= ModifiablePoints.RIGHT;
                        break;
                    case RectEditPoint.BottomRight:
                        modifyPoint |= ModifiablePoints.BOTTOM_RIGHT;
                        break;
                    case RectEditPoint.Bottom:
                        modifyPoint |= ModifiablePoints.BOTTOM;
                        break;
                    case RectEditPoint.BottomLeft:
                        modifyPoint |= ModifiablePoints.BOTTOM_LEFT;
                        break;
                    case RectEditPoint.Left:
                        modifyPoint |= ModifiablePoints.LEFT;
                        break;
                }

                // Any rotation adds CENTER, since resizing a rotated rectangle also moves its
                // center.
                if (GetAngle() != 0)
                    modifyPoint |= ModifiablePoints.CENTER;
            }

            public override void SetRect(int x, int y, int width, int height)
            {
                TypeSafeInteger iX = new TypeSafeInteger(_vemX);
                TypeSafeInteger iY = new TypeSafeInteger(_vemY);
                TypeSafeInteger iWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger iHeight = new TypeSafeInteger(_vemHeight);

                iX.Assign(x);
                iY.Assign(y);
                iWidth.Assign(width);
                iHeight.Assign(height);

                // The property rows are only refreshed when all four exist.
                if (PiX != null && PiY != null && PiWidth != null && PiHeight != null)
                {
                    PiX.DataObject = _vemX.Value;
                    PiY.DataObject = _vemY.Value;
                    PiWidth.DataObject = _vemWidth.Value;
                    PiHeight.DataObject = _vemHeight.Value;
                }

                OnElementDescriptionChanged(false, false);
            }

            public override void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
            {
                TypeSafeInteger iWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger iHeight = new TypeSafeInteger(_vemHeight);
                bool mirrorX = bForceMirrorX;
                bool mirrorY = bForceMirrorY;

                // A negative factor mirrors that axis: the origin moves left by the scaled width
                // and the width becomes positive; e.g. x 100, width 50, factor -2 gives x 0, width
                // 100.
                if (xFactor < 0.0)
                {
                    TypeSafeInteger iX = new TypeSafeInteger(_vemX);
                    double newXFactor = -1.0 * xFactor;
                    iX.Assign(iX + iWidth * xFactor);
                    _vemWidth.Value = iWidth * newXFactor;
                    mirrorX = true;
                }
                else
                    _vemWidth.Value = iWidth * xFactor;

                if (yFactor < 0.0)
                {
                    TypeSafeInteger iY = new TypeSafeInteger(_vemY);
                    double newYFactor = -1.0 * yFactor;
                    iY.Assign(iY + iHeight * yFactor);
                    _vemHeight.Value = iHeight * newYFactor;
                    mirrorY = true;
                }
                else
                    _vemHeight.Value = iHeight * yFactor;

                MirrorModifyPoint(mirrorX, mirrorY);

                // Tests the width and height read before scaling, so a value that was already 0
                // becomes 1; a size that scales down to 0 is not caught here.
                if (iHeight.AsInt == 0)
                    _vemHeight.Value = 1; // set to not null
                if (iWidth.AsInt == 0)
                    _vemWidth.Value = 1; // set to not null

                if (PiX != null && PiY != null && PiWidth != null && PiHeight != null)
                {
                    PiX.DataObject = _vemX.Value;
                    PiY.DataObject = _vemY.Value;
                    PiWidth.DataObject = _vemWidth.Value;
                    PiHeight.DataObject = _vemHeight.Value;
                }

                UpdateCenterNodes();
            }

            public override bool IsClicked(int x, int y)
            {
                if (IsOnRectSelectionHandle(x, y))
                    return true;

                // The click is rotated back by the element angle so all later tests can work on
                // the unrotated rectangle.
                Point p = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);
                Rectangle rect = GetRect(true, true, true);

                if (IsClickedIntoRotationGrip(rect, p))
                    return true;

                if (IsClickedIntoCenter(p))
                    return true;

                // check whether click into drag symbol
                if (_owner._stName.Equals("GroupBox"))
                {
                    if (IsClickedIntoDragSymbol(rect, p))
                        return true;
                }

                // The plain rectangle test comes last, after handles, the rotation grip, the
                // center and the drag symbol.
                if (rect.Contains(p))
                    return true;

                return false;
            }

            #endregion IVisualElem methods

            protected override void GetRectModifyPoint(Rectangle rect, ref Point point, int nPoint)
            {
                if (IsRotationGrip(nPoint))
                {
                    RotationGripPoints rotationGripPoints = GetRotationGripPosition(rect, _pCenter);
                    point = rotationGripPoints.Grip;
                }
                else
                    base.GetRectModifyPoint(rect, ref point, nPoint);

                // Handle positions are computed on the unrotated rectangle, then rotated about the
                // center into screen space.
                point = point.RotatedAt(GetAngle(), _pCenter);
            }

            protected override bool SetRectModifyPoint(ref Rectangle rect, ref Point point, int nPoint)
            {
                if (IsRotationGrip(nPoint))
                {
                    // x and y have been calculated OK,
                    // so we adjust the angle accordingly:
                    RotationGripPoints rotationGripPoints = GetRotationGripPosition(rect, _pCenter);
                    // A drag on the rotation grip only changes the angle; the rectangle itself is
                    // left untouched.
                    Rotate(_pCenter, rotationGripPoints.Grip, point);
                    return true; // handled here
                }
                else
                    point = point.RotatedAt(-GetAngle(), _pCenter);

                return base.SetRectModifyPoint(ref rect, ref point, nPoint);
            }

            public override void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction)
            {
                Point pNew = new Point();
                GetRectModifyPoint(GetRect(), ref pNew, nModifyPoint);
                pNew.X += xOffset;
                pNew.Y += yOffset;
                UpdateRect(pNew, nModifyPoint);
            }

            protected override void UpdateRectPosition(ref Rectangle rect, Rectangle oldRect)
            {
                // An unchanged rectangle keeps the center and position as they are.
                if (rect == oldRect)
                {
                    return;
                }

                // Ermittle die beiden Rechtecke
                short shAngle = (short)GetAngle();
                PaintRectangle prNewPaintRect = (PaintRectangle)rect;
                PaintRectangle prOldPaintRect = (PaintRectangle)oldRect;
                DrawingVector relativeElemRectCenter = new DrawingVector(-rect.Width / 2, -rect.Height / 2);

                // im nicht zentrierten Fall: Behalte den alten Mittelpunkt bei
                Point newCenter = _pCenter;

                // With the center at the middle, the anchored corner that did not move is rotated
                // into screen space and the new center is placed so that corner stays on the same
                // pixel. Odd sizes use a ceiling on the right and bottom halves, e.g. width 15
                // gives -7 left and +8 right.
                if (CenterIsCentered)
                {
                    // Anhand des gedrueckten Punktes wird der neue Mittelpunkt bestimmt. Er wird so bestimmt, dass sich
                    // der alte Rotationspunkt um den selben Winkel an den selben Pixel "weiterdreht". (Das geht natuerlich
                    // nur in Aenderungsrichtung)
                    if (prNewPaintRect.ptTopLeft == prOldPaintRect.ptTopLeft)
                    {
                        VisuPoint prTransformOldPoint = VisuRotatePointAt(((VisuPaintRect)prOldPaintRect).ptTopLeft, shAngle, (VisuPoint)_pCenter);
                        DrawingVector scaledRotRadius = relativeElemRectCenter.Rotate(shAngle);
                        newCenter = (Point)prTransformOldPoint - scaledRotRadius;
                    }
                    else if (prNewPaintRect.ptTopRight == prOldPaintRect.ptTopRight)
                    {
                        VisuPoint prTransformOldPoint = VisuRotatePointAt(((VisuPaintRect)prOldPaintRect).ptTopRight, shAngle, (VisuPoint)_pCenter);
                        DrawingVector scaledRotRadius = new DrawingVector((int)Math.Ceiling(rect.Width / 2.0), -rect.Height / 2).Rotate(shAngle);
                        newCenter = (Point)prTransformOldPoint - scaledRotRadius;
                    }
                    else if (prNewPaintRect.ptBottomRight == prOldPaintRect.ptBottomRight)
                    {
                        VisuPoint prTransformOldPoint = VisuRotatePointAt(((VisuPaintRect)prOldPaintRect).ptBottomRight, shAngle, (VisuPoint)_pCenter);
                        DrawingVector scaledRotRadius = new DrawingVector((int)Math.Ceiling(rect.Width / 2.0), (int)Math.Ceiling(rect.Height / 2.0)).Rotate(shAngle);
                        newCenter = (Point)prTransformOldPoint - scaledRotRadius;
                    }
                    else if (prNewPaintRect.ptBottomLeft == prOldPaintRect.ptBottomLeft)
                    {
                        VisuPoint prTransformOldPoint = VisuRotatePointAt(((VisuPaintRect)prOldPaintRect).ptBottomLeft, shAngle, (VisuPoint)_pCenter);
                        DrawingVector scaledRotRadius = new DrawingVector(-rect.Width / 2, (int)Math.Ceiling(rect.Height / 2.0)).Rotate(shAngle);
                        newCenter = (Point)prTransformOldPoint - scaledRotRadius;
                    }

                    // Den relativen Offset wieder addieren und schon haben wir .NET-Rechteck
                    rect.Location = newCenter + relativeElemRectCenter;
                }

                // Subtracts the move of the rectangle origin so the center stays in step with a
                // shifted rectangle.
                _pCenter = newCenter - ExtensionMethods.Subtract(rect.Location, oldRect.Location);
            }

            public override bool HandleMouse(Control control, MessageType mtType, int x, int y)
            {
                bool bRetVal = false;

                // With no handle picked, the drag has nothing to change and is reported as
                // finished.
                if (_nModifyPoint < 0)
                    return true;

                Rectangle elemRectOld = GetRect(true, true, true);
                Rectangle rectRect = GetRect();
                // Turns the pointer from the full element rectangle back into position-member
                // coordinates, then adds the grab offset; the Max clamps the result to
                // non-negative values before grid snapping.
                x -= (elemRectOld.X - rectRect.X);
                y -= (elemRectOld.Y - rectRect.Y);

                int newX = Math.Max(x + _nXModify, 0);
                int newY = Math.Max(y + _nYModify, 0);
                GetNextGridPoint(ref newX, ref newY);
                Point newPoint = new Point(newX, newY);
                switch (mtType)
                {
                    case MessageType.DOWN: // save coordinates
                        s_pLast = newPoint;
                        UpdateRect(newPoint);
                        control.Invalidate();
                        _dsDragState = DragState.Start;

                        bRetVal = false;
                        break;
                    case MessageType.MOVE: // draw to temp bitmap
                        bRetVal = false;
                        if (s_pLast.X != newPoint.X || s_pLast.Y != newPoint.Y)
                        {
                            if (_dsDragState == DragState.Start || _dsDragState == DragState.Drag)
                            {
                                s_pLast = newPoint;
                                UpdateRect(newPoint);
                                control.Invalidate();
                            }
                        }

                        break;
                    case MessageType.UP: // set coordinates
                        // A release only commits when a press started the drag, so a stray UP
                        // event does not change the element.
                        if (_dsDragState == DragState.Start || _dsDragState == DragState.Drag)
                        {
                            _dsDragState = DragState.End;
                            UpdateRect(newPoint);
                            OnElementDescriptionChanged(false, false);
                            control.Invalidate();
                            bRetVal = true;
                        }
                        else
                            bRetVal = false;
                        break;
                }

                // Forces a synchronous repaint so the drag feedback appears at once.
                control.Update();

                return bRetVal;
            }

            internal override void CenterModifiedFromOutside()
            {
                base.CenterModifiedFromOutside();

                Rectangle currentRect = GetRect();

                // Works out the centered state again after an outside change, using the same
                // integer-halving middle as the rest of the class.
                CenterIsCentered = (_pCenter == new Point(currentRect.X + currentRect.Width / 2, currentRect.Y + currentRect.Height / 2));
            }

            private void UpdateRect(Point p)
            {
                UpdateRect(p, _nModifyPoint);
            }

            private void UpdateRect(Point p, int modifyPoint)
            {
                Rectangle elemRectOld = GetRect();
                Rectangle rect = GetRect();
                int iAngle = GetAngle();

                if (!SetRectModifyPoint(ref rect, ref p, modifyPoint))
                {
                    // A false result means a non-rectangle point, in practice the center. Moving
                    // it off the middle clears CenterIsCentered, and it is only moved while
                    // unrotated.
                    if (iAngle == 0)
                    {
                        if (_pCenter != p)
                            CenterIsCentered = false;
                        _pCenter = p;
                        UpdateCenterNodes();
                    }
                }
                else
                    UpdateRectPosition(ref rect, elemRectOld);

                OnRectangleChanged(elemRectOld, rect, iAngle, GetAngle());
            }



            private void OnRectangleChanged(Rectangle rOld, Rectangle rNew, int angleOld, int angleNew)
            {
                // Going back to the exact middle makes the center count as centered again.
                if (_pCenter == new Point(rNew.X + rNew.Width / 2, rNew.Y + rNew.Height / 2))
                    CenterIsCentered = true;

                // Listeners are also told about a rotation or an off-center center even when the
                // rectangle is unchanged.
                bool bCenterModified = (angleOld != angleNew) || !CenterIsCentered;

                if (!rOld.Equals(rNew) || bCenterModified)
                {
                    RectangleChanged?.Invoke(this, new VisualElementRectangleChangedEventArgs(rOld, rNew));

                    if (RepaintDuringRectangleEdit)
                        OnElementDescriptionChanged(true, !bCenterModified && (rOld.Size == rNew.Size));
                }
            }

            private static VisuPoint VisuRotatePointAt(VisuPoint p, short angle, VisuPoint rotCenter)
            {
                VisuPoint i = default(VisuPoint);
                float g = ((float)angle / 180f) * (float)Math.PI;
                float sin = (float)Math.Sin(g);
                float cos = (float)Math.Cos(g);

                // Works in short, so coordinates outside the short range wrap around; results are
                // rounded away from zero.
                short X = (short)(p.X - rotCenter.X);
                short Y = (short)(p.Y - rotCenter.Y);
                i.X = (short)(rotCenter.X + (short)Math.Round(cos * X - sin * Y, MidpointRounding.AwayFromZero));
                i.Y = (short)(rotCenter.Y + (short)Math.Round(sin * X + cos * Y, MidpointRounding.AwayFromZero));
                return i;
            }

            #region Class-specific methods

            public override Cursor GetCursor(int x, int y, ref CursorState csState)
            {
                // Group boxes have no rotation grip, so only other elements can show the rotation
                // cursor here.
                if (!_owner._stName.Equals("GroupBox"))
                {
                    Rectangle rect = GetRect(true, true, true);
                    Point p = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);
                    if (IsClickedIntoRotationGrip(rect, p))
                        return RotationCursor;
                }
                return base.GetCursor(x, y, ref csState);
            }

            private void PaintSelectionPoint(Graphics g, int iX, int iY, int iWidth, int iHeight)
            {
                g.DrawRectangle(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, iX, iY, iWidth, iHeight);
                g.DrawRectangle(_bFirstSelected ? _penFirstSelection : _penSelection, iX + 1, iY + 1, iWidth - 2, iHeight - 2);
                g.FillRectangle(_bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent,
                                    iX, iY, iWidth, iHeight);
            }

            private void PaintElementDraggingSymbol(Graphics g, Rectangle elemRect)
            {
                Pen dragSymbolPen = new Pen(new SolidBrush(Color.DarkGray), 1);

                // draw rectangle
                g.DrawRectangle(dragSymbolPen, elemRect.X + DRAGGING_SYMBOL_OFFSET_X,
                                                elemRect.Y + DRAGGING_SYMBOL_OFFSET_Y,
                                                DRAGGING_SYMBOL_WIDTH_AND_HIGHT,
                                                DRAGGING_SYMBOL_WIDTH_AND_HIGHT);

                // draw symbol
                Icon arrowsOutIcon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ArrowsOut.ico");
                g.DrawImage(arrowsOutIcon.ToBitmap(), elemRect.X + DRAGGING_SYMBOL_OFFSET_X + 1, elemRect.Y + DRAGGING_SYMBOL_OFFSET_Y + 1);
            }

            private bool IsClickedIntoDragSymbol(Rectangle rect, Point p)
            {
                rect.Width = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                rect.Height = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                rect.X += DRAGGING_SYMBOL_OFFSET_X;
                rect.Y += DRAGGING_SYMBOL_OFFSET_Y;

                return rect.Contains(p);
            }

            private bool IsOnRectSelectionHandle(int x, int y, out int nXModify, out int nYModify, out int nModifyPoint)
            {
                nXModify = nYModify = 0;
                nModifyPoint = -1;

                if (!_bSelected)
                    return false;

                Point ptHit = new Point(x, y);
                Point ptPoint = Point.Empty;
                Rectangle elemRect = GetRect(true, true, true);
                // Tries the eight rectangle handles and the rotation grip, indexes 0 to 8, in
                // order; the first hit wins. An unselected element has no handles.
                for (int iHandle = 0; iHandle < 9; iHandle++)
                {
                    GetRectModifyPoint(elemRect, ref ptPoint, iHandle);

                    int iLen = GetSelPos() + GetSelNeg();
                    // The hit box runs from selNeg before the point to selPos after it.
                    Rectangle r = new Rectangle((int)ptPoint.X - GetSelNeg(), (int)ptPoint.Y - GetSelNeg(), iLen, iLen);
                    if (r.Contains(ptHit))
                    {
                        nXModify = ((int)ptPoint.X) - x;
                        nYModify = ((int)ptPoint.Y) - y;
                        nModifyPoint = iHandle;
                        return true;
                    }
                }
                return false;
            }

            private bool IsOnRectSelectionHandle(int x, int y)
            {
                return IsOnRectSelectionHandle(x, y, out _, out _, out _);
            }

            public override void PaintSelection(Graphics g)
            {
                if (!_bSelected)
                    return;

                AssureSelectionPensAndBrushesSet();

                _rRect = GetRect(true, true, true);
                int midY = (_rRect.Bottom + _rRect.Top) / 2;
                int midX = (_rRect.Right + _rRect.Left) / 2;
                int selNeg = GetSelNeg();
                int selSize = GetSelWidth();

                int intOffset = 1;
                //*** sharp-depth line width and offset dependency ***/
                IVisualElemMember vem = _owner.GetVisualElemMember("m_StaticElementLook.dwFrameFlags", false, 0);
                // A hollow frame has no line width to allow for, so the right and bottom handles
                // are drawn one pixel further in.
                if (vem != null && vem.Value is string && (string)vem.Value == "PS_HOLLOW")
                    intOffset = 0;
                //*** sharp-depth line width and offset dependency [end] ***/

                GraphicsState gs = g.Save();
                // Paints in unrotated coordinates under a rotation transform, restored afterwards
                // so later painting is not rotated.
                g.RotateAtTransform(GetAngle(), _pCenter);

                if (!_owner._stName.Equals("GroupBox"))
                {
                    PaintElementRotationGrip(g, _rRect);
                }

                // Rectangle
                PaintSelectionRect(g, _rRect);

                // Selctionpoints
                // tl
                PaintSelectionPoint(g, _rRect.X - selNeg, _rRect.Y - selNeg, selSize, selSize);
                // t
                PaintSelectionPoint(g, midX - selNeg, _rRect.Top - selNeg, selSize, selSize);
                // tr
                PaintSelectionPoint(g, _rRect.Right - selNeg - 1 + intOffset, _rRect.Top - selNeg, selSize, selSize);
                // r
                PaintSelectionPoint(g, _rRect.Right - selNeg - 1 + intOffset, midY - selNeg, selSize, selSize);
                // br
                PaintSelectionPoint(g, _rRect.Right - selNeg - 1 + intOffset, _rRect.Bottom - selNeg - 1 + intOffset, selSize, selSize);
                // b
                PaintSelectionPoint(g, midX - selNeg, _rRect.Bottom - selNeg - 1 + intOffset, selSize, selSize);
                // bl
                PaintSelectionPoint(g, _rRect.Left - selNeg, _rRect.Bottom - selNeg - 1 + intOffset, selSize, selSize);
                // l
                PaintSelectionPoint(g, _rRect.Left - selNeg, midY - selNeg, selSize, selSize);

                if (_owner._stName.Equals("GroupBox"))
                {
                    // draw drag symbol
                    PaintElementDraggingSymbol(g, _rRect);
                }

                base.PaintSelection(g);

                g.Restore(gs);
            }

            protected override object DoCreatePositionInfoObject()
            {
                PositionInfoRect pi = new PositionInfoRect();
                FillPositionInfo(pi);
                return pi;
            }
            #endregion
        }
        #endregion VisualRectElem
    }
}
