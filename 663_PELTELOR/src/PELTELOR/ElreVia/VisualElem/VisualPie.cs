/*
 * Implements an editable pie element. Its bounding box is kept in position members and its start
 * and end angles in angle members. A point array mirrors these values as the center, the box
 * corner, the begin and end points on the ellipse, and the rotation grip. Mouse handlers,
 * stretching, offsets, duplication and position-info objects each change the members and then
 * rebuild the points, while Invalidate rebuilds them from the members alone. Mouse coordinates are
 * first moved into the surround rectangle and, except for the rotation grip, un-rotated around the
 * center. Property-view items are refreshed when they exist, and OnElementDescriptionChanged is
 * raised.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.EngineWin;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem
	{
		#region Pie

		internal partial class VisualPie : GenericVisualElem.RotatableVisualElem
		{
			/// <summary>
			/// Binds the pie to its owner's members, with defaults of angles 0 and 1, a 150×150 box
			/// at the origin and a center at 75,75. The point array is built here only when bInit
			/// is set. Otherwise m_nPoints stays 0 until the first creation click in
			/// HandleMouseOnCreate.
			/// </summary>
			public VisualPie(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, bool bUpdateCenter)
				: base(owner, memberList, bInit)
			{
				// Zero marks the pie as not yet laid out: HandleMouseOnCreate initializes only
				// while this is 0, and loops over points do nothing.
				m_nPoints = 0;

				this._vemBeginAngle = owner.GetVisualElemMember("m_AngleBegin", true, (object)0);
				this._vemEndAngle = owner.GetVisualElemMember("m_AngleEnd", true, (object)1);
				this.m_bCircleOnly = owner.GetVisualElemMember("m_ShowOnlyLine", true, (object)false);

				this._vemX = _owner.GetVisualElemMember("m_StaticPosition.iX", false, (object)0);
				this._vemY = _owner.GetVisualElemMember("m_StaticPosition.iY", false, (object)0);
				this._vemWidth = _owner.GetVisualElemMember("m_StaticPosition.iWidth", false, (object)150);
				this._vemHeight = _owner.GetVisualElemMember("m_StaticPosition.iHeight", false, (object)150);
				this._vemCenterX = _owner.GetVisualElemMember("m_StaticCenter.iX", false, (object)75);
				this._vemCenterY = _owner.GetVisualElemMember("m_StaticCenter.iY", false, (object)75);
                new TypeSafeInteger(this._vemBeginAngle);
                new TypeSafeInteger(this._vemEndAngle);
				if (bInit)
				{
					// 75,75 is the center of the default 150×150 box at the origin, so the points
					// agree with the default members read above.
					Initialize(new Point(75, 75));
					this.UpdateCenterNodes();
				}
			}

            /// <summary>
            /// Slot 4 of m_PointArray holds the rotation grip, so this index and that slot must
            /// stay in step.
            /// </summary>
            protected override int RotationGripIndex { get; } = 4;

			/// <summary>
			/// Reports the array length, which is 5 even before Initialize sets m_nPoints.
			/// </summary>
			public int PointCount { get { return m_PointArray.Length; } }

			/// <summary>
			/// Slot layout: 0 center, 1 bottom-right corner of the box, 2 begin-angle point, 3
			/// end-angle point, 4 rotation grip. A modify index equal to m_nPoints (5) means the
			/// separate center node held in _pCenter.
			/// </summary>
			private Point[] m_PointArray = new Point[5];
			public Point[] Points { get { return m_PointArray; } }

			public override void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction )
			{
				Point p = Point.Empty;
				GetRectModifyPoint(GetRect(), ref p, nModifyPoint);
				p.X += xOffset;
				p.Y += yOffset;
			}

			/// <summary>
			/// Lays out a fresh 150×150 pie centered on pCenter and fills all five slots.
			/// </summary>
			private void Initialize(Point pCenter)
			{
                TypeSafeInteger beginAngle = new TypeSafeInteger(_vemBeginAngle);
                TypeSafeInteger endAngle = new TypeSafeInteger(_vemEndAngle);

				_pCenter = pCenter;
				m_rRect = new Rectangle(pCenter.X - 75, pCenter.Y - 75, 150, 150);
				// SetRect has to run before GetPointOnCircle, because that method takes its radii
				// from GetRect, which reads these members.
				SetRect(pCenter.X - 75, pCenter.Y - 75, 150, 150);
				m_PointArray[0] = _pCenter;
				m_PointArray[1] = new Point(m_rRect.Right, m_rRect.Bottom);
				m_PointArray[2] = GetPointOnCircle((short)beginAngle.AsInt, m_PointArray[0]);
				m_PointArray[3] = GetPointOnCircle((short)endAngle.AsInt, m_PointArray[0]);
				m_PointArray[4] = GetRotationGripPosition(m_rRect, _pCenter).Grip;
				// From here on, loops and hit tests cover all five slots, including the grip.
				m_nPoints = 5;
			}

			/// <summary>
			/// Rebuilds the center, corner and angle points from the members, after the members
			/// were changed from outside. Other flags are ignored, and the grip slot is left as it
			/// is.
			/// </summary>
			public override void Invalidate(InvalidationFlags ifFlags)
			{
				if (ifFlags == InvalidationFlags.IF_ELEMMEMBER)
				{
                    TypeSafeInteger x = new TypeSafeInteger(this._vemX);
                    TypeSafeInteger y = new TypeSafeInteger(this._vemY);
                    TypeSafeInteger height = new TypeSafeInteger(this._vemHeight);
                    TypeSafeInteger width = new TypeSafeInteger(this._vemWidth);
                    TypeSafeInteger beginAngle = new TypeSafeInteger(this._vemBeginAngle);
                    TypeSafeInteger endAngle = new TypeSafeInteger(this._vemEndAngle);
                    // Integer halving: with x 10 and width 151, the center X is 10 + 75 = 85.
                    _pCenter.X = x.AsInt + width.AsInt / 2;
                    _pCenter.Y = y.AsInt + height.AsInt / 2;
                    m_PointArray[0] = this._pCenter;
                    m_PointArray[1].X = x.AsInt + width.AsInt;
                    m_PointArray[1].Y = y.AsInt + height.AsInt;
                    m_PointArray[2] = GetPointOnCircle((short)beginAngle.AsInt, this._pCenter);
                    m_PointArray[3] = GetPointOnCircle((short)endAngle.AsInt, this._pCenter);
					this.UpdateCenterNodes();
				}
			}

			/// <summary>
			/// Moves the members, every laid-out point and the center by the same offset, so the
			/// points stay consistent with the box without a rebuild.
			/// </summary>
			public override void Offset(int xOffset, int yOffset)
			{
				TypeSafeInteger x = new TypeSafeInteger(this._vemX);
				TypeSafeInteger y = new TypeSafeInteger(this._vemY);

				this._vemX.Value = x + xOffset;
				this._vemY.Value = y + yOffset;

				// A property item can be missing, so each one is updated only when it exists.
				if (this.PiX != null)
					this.PiX.DataObject = this._vemX.Value;
				if (this.PiY != null)
					this.PiY.DataObject = this._vemY.Value;

				for (int i = 0; i < this.m_nPoints; ++i)
				{
					this.m_PointArray[i].X += xOffset;
					this.m_PointArray[i].Y += yOffset;
				}
				_pCenter.X += xOffset;
				_pCenter.Y += yOffset;
				this.UpdateCenterNodes();
			}

			/// <summary>
			/// An index equal to m_nPoints stands for the center node set by IsClickedToModify,
			/// which is reported as _pCenter rather than read from the array.
			/// </summary>
			public override void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
			{
				nModifyPoint = this._nModifyPoint;
				if (nModifyPoint == this.m_nPoints)
					pElemPoint = this._pCenter;
				else
					pElemPoint = new Point(this.m_PointArray[this._nModifyPoint].X, this.m_PointArray[this._nModifyPoint].Y);
			}

			public override void GetModifyPointInfo(out ModifiablePoints modifyPoint, out Point elemPoint)
			{
				elemPoint = Point.Empty;
				modifyPoint = ModifiablePoints.None;
			}

			/// <summary>
			/// Mirrors the corner (slot 1) around the center (slot 0) into a box. For example,
			/// center 75,75 with corner 150,150 gives 0,0,150,150. Abs makes a corner above or left
			/// of the center give the same box.
			/// </summary>
			private Rectangle CalculatePieSurroundRect()
			{
				Rectangle rect = new Rectangle();
				if (m_PointArray == null)
					return rect;

				rect.X = m_PointArray[0].X - Math.Abs(m_PointArray[0].X - m_PointArray[1].X);
				rect.Y = m_PointArray[0].Y - Math.Abs(m_PointArray[0].Y - m_PointArray[1].Y);
				rect.Height = 2 * Math.Abs(m_PointArray[0].Y - m_PointArray[1].Y);
				rect.Width = 2 * Math.Abs(m_PointArray[0].X - m_PointArray[1].X);
				return rect;
			}

			/// <summary>
			/// Returns the x, y, width and height members, in that order.
			/// </summary>
			public override IVisualElemMember[] GetPositionMembers()
			{
				IVisualElemMember[] members = new VisualElemMember[4];
				members[0] = _vemX;
				members[1] = _vemY;
				members[2] = _vemWidth;
				members[3] = _vemHeight;
				return members;
			}

			/// <summary>
			/// Builds the box from the position members, not from the point array.
			/// </summary>
			public override Rectangle GetRect()
			{
                TypeSafeInteger x = new TypeSafeInteger(_vemX);
                TypeSafeInteger y = new TypeSafeInteger(_vemY);
                TypeSafeInteger width = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger height = new TypeSafeInteger(_vemHeight);

                return new Rectangle(x.AsInt, y.AsInt, width.AsInt, height.AsInt);
			}

			/// <summary>
			/// Writes all four members through the wrappers. The property view is refreshed only
			/// when all four items exist, but the description change is always raised.
			/// </summary>
			public override void SetRect(int x, int y, int width, int height)
			{
                TypeSafeInteger tsX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsY = new TypeSafeInteger(_vemY);
                TypeSafeInteger tsWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsHeight = new TypeSafeInteger(_vemHeight);
                
                tsX.Assign(x);
                tsY.Assign(y);
                tsWidth.Assign(width);
                tsHeight.Assign(height);

				if (this.PiX != null && this.PiY != null && this.PiWidth != null && this.PiHeight != null)
				{
					this.PiX.DataObject = this._vemX.Value;
					this.PiY.DataObject = this._vemY.Value;
					this.PiWidth.DataObject = this._vemWidth.Value;
					this.PiHeight.DataObject = this._vemHeight.Value;
				}

				OnElementDescriptionChanged(false, false);
			}

			/// <summary>
			/// Writes the members directly, then rebuilds the center, corner and angle points the
			/// same way Invalidate does, and also refreshes the center nodes.
			/// </summary>
			public void SetRectAfterDuplication(int x, int y, int width, int height)
			{
				this._vemX.Value = x;
				this._vemY.Value = y;
				this._vemWidth.Value = width;
				this._vemHeight.Value = height;

				TypeSafeInteger objX = new TypeSafeInteger(_vemX);
				TypeSafeInteger objY = new TypeSafeInteger(_vemY);
				TypeSafeInteger objHeight = new TypeSafeInteger(_vemHeight);
				TypeSafeInteger objWidth = new TypeSafeInteger(_vemWidth);
				TypeSafeInteger beginAngle = new TypeSafeInteger(_vemBeginAngle);
				TypeSafeInteger endAngle = new TypeSafeInteger(_vemEndAngle);

                this._pCenter.X = objX.AsInt + objWidth.AsInt / 2;
                this._pCenter.Y = objY.AsInt + objHeight.AsInt / 2;
                m_PointArray[0] = this._pCenter;
                m_PointArray[1].X = objX.AsInt + objWidth.AsInt;
                m_PointArray[1].Y = objY.AsInt + objHeight.AsInt; 
				m_PointArray[2] = GetPointOnCircle((short)beginAngle.AsInt, this._pCenter);
				m_PointArray[3] = GetPointOnCircle((short)endAngle.AsInt, this._pCenter);
				UpdateCenterNodes();
				OnElementDescriptionChanged(false, false);
			}

			/// <summary>
			/// Pushes all six member values to the property view, but only when every one of the
			/// six items exists. The description change is raised either way.
			/// </summary>
			private void UpdateTreeValues()
			{
				if (this.PiX != null && this.PiY != null && this.PiWidth != null && this.PiHeight != null
					&& this.PiBegin != null && this.PiEnd != null)
				{
					this.PiX.DataObject = this._vemX.Value;
					this.PiY.DataObject = this._vemY.Value;
					this.PiWidth.DataObject = this._vemWidth.Value;
					this.PiHeight.DataObject = this._vemHeight.Value;
					this.PiBegin.DataObject = this._vemBeginAngle.Value;
					this.PiEnd.DataObject = this._vemEndAngle.Value;
				}
				OnElementDescriptionChanged(false, false);
			}

			/// <summary>
			/// A negative factor moves the position by width times factor, which shifts the left or
			/// top edge. The size is then scaled by the absolute factor and mirroring is requested.
			/// </summary>
			public override void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
			{
                TypeSafeInteger width = new TypeSafeInteger(this._vemWidth);
                TypeSafeInteger height = new TypeSafeInteger(this._vemHeight);

				bool bMirrorX = bForceMirrorX;
				bool bMirrorY = bForceMirrorY;

				if (xFactor < 0)
				{
					TypeSafeInteger xPos = new TypeSafeInteger(this._vemX);
					double factor = -1 * xFactor;
					xPos.Assign(xPos + width * xFactor);
					this._vemWidth.Value = width * factor;
					bMirrorX = true;
				}
				else
				{
					// For example, a width of 100 with a factor of 1.5 stores 150.
					this._vemWidth.Value = width * xFactor;
				}

				if (yFactor < 0)
				{
					TypeSafeInteger yPos = new TypeSafeInteger(this._vemY);
					double factor = -1 * yFactor;
					yPos.Assign(yPos + height * yFactor);
					this._vemHeight.Value = height * factor;
					bMirrorY = true;
				}
				else
				{
					this._vemHeight.Value = height * yFactor;
				}

				MirrorModifyPoint(bMirrorX, bMirrorY);

				// Keeps a collapsed side at a minimum size of 1.
				if (height.AsInt == 0)
					this._vemHeight.Value = 1;
				if (width.AsInt == 0)
					this._vemWidth.Value = 1;

				if (this.PiX != null && this.PiY != null && this.PiWidth != null && this.PiHeight != null)
				{
					this.PiX.DataObject = this._vemX.Value;
					this.PiY.DataObject = this._vemY.Value;
					this.PiWidth.DataObject = this._vemWidth.Value;
					this.PiHeight.DataObject = this._vemHeight.Value;
				}

				// Scales the absolute coordinates of each point about the origin. For example,
				// point 100,50 with factors 2 and 1 becomes 200,50. The box and center are then
				// taken again from slots 0 and 1.
				for (int i = 0; i < m_nPoints; i++)
				{
					this.m_PointArray[i].X = (int)(this.m_PointArray[i].X * xFactor);
					this.m_PointArray[i].Y = (int)(this.m_PointArray[i].Y * yFactor);
				}
				m_rRect = CalculatePieSurroundRect();
				_pCenter.X = m_PointArray[0].X;
				_pCenter.Y = m_PointArray[0].Y;
				OnElementDescriptionChanged(false, false);
			}

			/// <summary>
			/// When the element is rotated, the center slot (0) and the center node (5) show a "no"
			/// cursor, matching HandleMouse, which refuses to move them.
			/// </summary>
			public override Cursor GetModifyCursor ()
			{
                if (IsRotationGrip(_nModifyPoint))
                    return RotatableVisualElem.RotationCursor;

                if (this.GetAngle() != 0)
				    if (_nModifyPoint == 0 || _nModifyPoint == 5)
						    return Cursors.No;
				return VisualElem.RotatedCrossCursor;
			}

			/// <summary>
			/// Indexes at or beyond m_nPoints, including every index before layout, give
			/// Point.Empty.
			/// </summary>
			internal Point GetPoint(int iPos)
			{
				if (m_nPoints > iPos)
					return new  Point(m_PointArray[iPos].X, m_PointArray[iPos].Y);
				return Point.Empty;
			}

			/// <summary>
			/// Degrees run counterclockwise from the positive X axis, with Y subtracted because
			/// screen Y grows downward. The radii are the integer halves of the current box. With a
			/// 150×150 box centered at 75,75, angle 0 gives 150,75 and angle 90 gives 75,0. It also
			/// overwrites m_rRect as a side effect.
			/// </summary>
			internal Point GetPointOnCircle (short nAngle, Point pCenter)
			{
				m_rRect = GetRect();
				double xRadius = m_rRect.Width / 2;
				double yRadius = m_rRect.Height / 2;

				double fAngle = nAngle*Math.PI/180;

				return new Point { X = Round(pCenter.X + xRadius * Math.Cos(fAngle)), Y = Round(pCenter.Y - yRadius * Math.Sin(fAngle)) };
			}

			private bool DeletePoint(int nPoint)
			{
					return true;			
			}

			/// <summary>
			/// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
			/// </summary>
			internal int Round (double val)
			{
				if (val > 0)
					return (int)(val + 0.5);
				return (int)(val - 0.5);
			}

			/// <summary>
			/// Edits the handle chosen by IsClickedToModify. The cursor is moved by the offset
			/// between element and surround rectangles, then by the grab offset in _nXModify and
			/// _nYModify so the handle does not jump to the cursor. It is clamped to zero or more,
			/// snapped to the grid and, except for the grip, un-rotated around the center. Returns
			/// true only when the drag ends or no edit is possible.
			/// </summary>
			public override bool HandleMouse(Control cControl, MessageType iMessage, int x, int y)
			{
				bool bRes = false;
				Rectangle elemRect = GetRect(true, true, true);
				Rectangle surroundRect = GetRect();
				x -= elemRect.X - surroundRect.X;
				y -= elemRect.Y - surroundRect.Y;

				if (m_nPoints == 0 || _nModifyPoint < 0 || m_PointArray == null)
					return true;
                // When rotated, center edits are refused here, matching the "no" cursor.
                if ((_nModifyPoint == 0 || _nModifyPoint == 5) && GetAngle() != 0)
						return true;

				int Temp1 = Math.Max(x + _nXModify, 0);
				int Temp2 = Math.Max(y + _nYModify, 0);

				GetNextGridPoint(ref Temp1, ref Temp2);

                Point pNew = new Point(Temp1, Temp2);

                if (!IsRotationGrip(_nModifyPoint))
                {
                    pNew = pNew.RotatedAt(-GetAngle(), _pCenter);
                }

                TypeSafeInteger beginAngle = new TypeSafeInteger(_vemBeginAngle);
                TypeSafeInteger endAngle = new TypeSafeInteger(_vemEndAngle);

				switch (iMessage)
				{
					case MessageType.MSG_DOWN:
						// Remembers the position so MSG_MOVE can skip events that do not move the
						// cursor.
						s_pLast = pNew;
						s_bDelete = false;
						// The center node (index m_nPoints) moves only _pCenter on press.
						if (_nModifyPoint >= m_nPoints)
						{
							_pCenter = pNew;
							UpdateCenterNodes();
						}
						else if (IsRotationGrip(_nModifyPoint))
						{
                            RotationGripPoints gripPoints = GetRotationGripPosition(this.CalculatePieSurroundRect(), this._pCenter);
                            Rotate(_pCenter, gripPoints.Grip, pNew);
                        }
						else if (_nModifyPoint >= 0)
						{
							m_PointArray[_nModifyPoint] = new Point(pNew.X, pNew.Y);
						}
						cControl.Invalidate();
						OnElementDescriptionChanged(false, false);

						_dsDragState = DragState.UNDEFINED;
						bRes = false;
						break;

					// Runs only when the snapped point changed and no drag has finished. A
					// center-node drag is turned into a drag of slot 0, so the whole pie moves
					// with it.
					case MessageType.MSG_MOVE:
						bRes = false;
						if (s_pLast.X != pNew.X || s_pLast.Y != pNew.Y)
						{
							if (_dsDragState == DragState.UNDEFINED || _dsDragState == DragState.DRAGGING_IN_PROGRESS)
							{
								s_pLast = pNew;
								if (_nModifyPoint >= m_nPoints)
									_nModifyPoint = 0;
								else if (_nModifyPoint >= 0 && !s_bDelete)
								{
                                    if (IsRotationGrip(_nModifyPoint))
                                    {
                                        RotationGripPoints gripPoints = GetRotationGripPosition(this.CalculatePieSurroundRect(), this._pCenter);
                                        Rotate(_pCenter, gripPoints.Grip, pNew);
                                    }
                                    // The center, corner and grip slots change the box. The box is
                                    // rebuilt from slots 0 and 1, written to the members, and the
                                    // angle points are placed again on the new ellipse using the
                                    // stored angles.
                                    if (_nModifyPoint != 2 && _nModifyPoint != 3)
                                    {
                                        m_PointArray[_nModifyPoint] = new Point(pNew.X, pNew.Y);
                                        Point p = new Point();
                                        m_rRect = CalculatePieSurroundRect();

                                        _vemX.Value = m_rRect.X;
                                        _vemY.Value = m_rRect.Y;
                                        _vemWidth.Value = m_rRect.Width;
                                        _vemHeight.Value = m_rRect.Height;

                                        p.X = m_PointArray[0].X;
                                        p.Y = m_PointArray[0].Y;
                                        UpdateCenterNodes();
                                        m_PointArray[2] = GetPointOnCircle((short)beginAngle.AsInt, p);
                                        m_PointArray[3] = GetPointOnCircle((short)endAngle.AsInt, p);
                                    }
                                    else
                                    {
                                        // Dragging slot 2 or 3 turns the cursor into an angle,
                                        // with the Y offset scaled by width over height to undo
                                        // the ellipse's stretch. Zero values are replaced by tiny
                                        // ones to avoid dividing by zero. For example, with a
                                        // 150×150 pie centered at 75,75, dragging to 75,0 gives
                                        // about 0 plus 90, so 90 degrees, and dragging to 75,150
                                        // gives 270.
                                        Point p = new Point();
                                        m_rRect = CalculatePieSurroundRect();
                                        p.X = m_PointArray[0].X;
                                        p.Y = m_PointArray[0].Y;
                                        int height = (m_rRect.Bottom - m_rRect.Top);
                                        if (height == 0)
                                            height = 1;
                                        int width = (m_rRect.Right - m_rRect.Left);
                                        double iTan = (p.Y - pNew.Y) * width / height;
                                        if (iTan == 0)
                                            iTan = 0.00001;

                                        double tmpTan = (p.X - pNew.X) / iTan;
                                        if (tmpTan == 0)
                                            tmpTan = 0.00001;

                                        // The arctangent in radians is converted to degrees, then
                                        // truncated toward zero by the cast to short.
                                        short iAngle = (short)(360 * Math.Atan(tmpTan) / (2 * Math.PI));
                                        if (p.Y - pNew.Y < 0)
                                            iAngle = (short)(iAngle + 270);
                                        else
                                            iAngle = (short)(iAngle + 90);

                                        if (_nModifyPoint == 2)
                                            _vemBeginAngle.Value = iAngle;
                                        else
                                            _vemEndAngle.Value = iAngle;
                                        // Snaps the dragged handle back onto the ellipse at the
                                        // computed angle.
                                        m_PointArray[_nModifyPoint] = GetPointOnCircle((short)iAngle, p);

                                    }

                                    _pCenter.X = m_PointArray[0].X;
                                    _pCenter.Y = m_PointArray[0].Y;
									UpdateCenterNodes();
									UpdateTreeValues();
								}
								cControl.Invalidate();
								OnElementDescriptionChanged(false, false);
							}
						}
						break;

					// Repeats the MOVE update one last time at the release point, then clears the
					// modify index, marks the drag DONE and returns true.
					case MessageType.MSG_UP:
						if (_dsDragState == DragState.UNDEFINED || _dsDragState == DragState.DRAGGING_IN_PROGRESS)
						{
							if (_nModifyPoint != 2 && _nModifyPoint != 3)
							{
								if (_nModifyPoint >= m_nPoints)
									_nModifyPoint = 0;
								m_PointArray[_nModifyPoint] = new Point(pNew.X, pNew.Y);
								Point p = new Point();
								m_rRect = CalculatePieSurroundRect();

								_vemX.Value = m_rRect.X;
								_vemY.Value = m_rRect.Y;
								_vemWidth.Value = m_rRect.Width;
								_vemHeight.Value = m_rRect.Height;

								p.X = m_PointArray[0].X;
								p.Y = m_PointArray[0].Y;
								m_PointArray[2] = GetPointOnCircle((short)beginAngle.AsInt, p);
								m_PointArray[3] = GetPointOnCircle((short)endAngle.AsInt, p);
							}
							else
							{
								Point p = new Point();
								m_rRect = CalculatePieSurroundRect();
								p.X = m_PointArray[0].X;
								p.Y = m_PointArray[0].Y;
								// Uses the same angle formula as MSG_MOVE, but without the guards
								// against zero.
								short iAngle = (short)(360 * Math.Atan((p.X - pNew.X) / ((double)(p.Y - pNew.Y) * (double)(m_rRect.Right - m_rRect.Left) / (m_rRect.Bottom - m_rRect.Top))) / (2 * Math.PI));
								if (p.Y - pNew.Y < 0)
									iAngle = (short)(iAngle + 270);
								else
									iAngle = (short)(iAngle + 90);

								if (_nModifyPoint == 2)
									_vemBeginAngle.Value = iAngle;
								else
									_vemEndAngle.Value = iAngle;
								m_PointArray[_nModifyPoint] = GetPointOnCircle(iAngle, p);
							}

							this._nModifyPoint = -1;
							_pCenter.X = m_PointArray[0].X;
							_pCenter.Y = m_PointArray[0].Y;
							UpdateTreeValues();
							UpdateCenterNodes();
							cControl.Invalidate();
							OnElementDescriptionChanged(false, false);

							_dsDragState = DragState.DONE;
							bRes = true;
							s_bDelete = false;
						}
						break;
				}
				// Forces the invalidated area to repaint immediately.
				cControl.Update();
				return bRes;
			}

			/// <summary>
			/// Builds a new pie by dragging. The press sets the center (only if not yet laid out),
			/// and moving sets the corner, which resizes the box mirrored around the center. The
			/// angle points are set to 0 and 359 degrees. Release, right click and Escape end the
			/// creation by returning true.
			/// </summary>
			public override bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
			{
				bool bRes = false;

				GetNextGridPoint(ref x, ref y);
				switch (mtType)
				{
					case MessageType.MSG_DOWN:
						if (m_nPoints <= 0)
						{
							s_pLast.X = x;
							s_pLast.Y = y;

							Initialize(new Point(x, y));
							bRes = false;
						}
						break;

					case MessageType.MSG_MOVE:
						bRes = false;
						if (s_pLast.X != x || s_pLast.Y != y)
						{
							s_pLast.X = x;
							s_pLast.Y = y;

							m_PointArray[1].X = x;
							m_PointArray[1].Y = y;
							m_PointArray[2] = GetPointOnCircle(0, m_PointArray[0]);
							m_PointArray[3] = GetPointOnCircle(360 - 1, m_PointArray[0]);
							m_rRect = CalculatePieSurroundRect();
							SetRect(m_rRect.X, m_rRect.Y, m_rRect.Width, m_rRect.Height);
							OnElementDescriptionChanged(false, false);

							control.Invalidate();
							bRes = false;
						}
						break;

					case MessageType.MSG_UP:
						UpdateCenterNodes();
						OnElementDescriptionChanged(false, false);
						control.Invalidate();
						bRes = true;
						break;

					case MessageType.MSG_RIGHT:
						DeletePoint(m_nPoints - 1);
						control.Invalidate();
						bRes = true;
						break;

					case MessageType.MSG_ESC:
						bRes = true;
						break;
				}
				control.Update();
				return bRes;
			}

			/// <summary>
			/// Hit order: rotation grip, then center, then the whole box while selected, then the
			/// ellipse. The point is un-rotated first so these tests work in the unrotated frame.
			/// </summary>
			public override bool IsClicked(int x, int y)
			{
				Rectangle elemRect = GetRect(true, true, true);
				Rectangle surroundRect = GetRect();
				x -= elemRect.X - surroundRect.X;
				y -= elemRect.Y - surroundRect.Y;
				m_rRect = CalculatePieSurroundRect();

                Point p = (new Point(x, y)).RotatedAt(-GetAngle(), _pCenter);
                if (IsClickedIntoRotationGrip(this.CalculatePieSurroundRect(), p))
                    return true;

                if (this.IsClickedIntoCenter(p))
                    return true;

                if (_bSelected)
				{
                    return this.GetRect().Contains(p);
				}

				// Scales the Y offset by width over height, so the ellipse test becomes a circle
				// test of radius half the width. For example, in box 0,0,200,100, the point 100,90
				// gives lX 0, lY 80 and lRX 100, so 6400 ≤ 10000 and it is a hit.
				if (m_rRect.Bottom - m_rRect.Top != 0)
				{
					long lX = p.X - (m_rRect.Right + m_rRect.Left) / 2;
					long lY = p.Y - (m_rRect.Top + m_rRect.Bottom) / 2;
					long lRX = (m_rRect.Right - m_rRect.Left) / 2;
					lY = lY * (m_rRect.Right - m_rRect.Left) / (m_rRect.Bottom - m_rRect.Top);
					return ((lX * lX + lY * lY) <= (lRX * lRX));
				}
				else
					return m_rRect.Contains(p);
			}

			/// <summary>
			/// Picks the handle a later HandleMouse will edit and stores the offset from click to
			/// handle. Order: grip (index 4), then selection handles, then the center node within
			/// the selection width (index m_nPoints). A miss leaves the index at -1 and clears the
			/// offsets.
			/// </summary>
			public override bool IsClickedToModify(int x, int y)
			{
                _nModifyPoint = -1;
                Rectangle elemRect = GetRect(true, true, true);
				Rectangle surroundRect = GetRect();
				x -= elemRect.X - surroundRect.X;
				y -= elemRect.Y - surroundRect.Y;

				Point p = (new Point(x, y)).RotatedAt(-GetAngle(), _pCenter);

                if (IsClickedIntoRotationGrip(this.CalculatePieSurroundRect(), p))
                {
                    _nModifyPoint = RotationGripIndex;
                    return true;
                }

				if (IsOnSelectionHandle(p.X, p.Y, out _nXModify, out _nYModify, out _nModifyPoint))
					return true;

				long lX = p.X - _pCenter.X;
				long lY = p.Y - _pCenter.Y;
				if ((lX * lX + lY * lY) <= GetSelWidth() * GetSelWidth())
				{
					_nXModify = _pCenter.X - p.X;
					_nYModify = _pCenter.Y - p.Y;
					_nModifyPoint = m_nPoints;
					return true;
				}

				_nXModify = 0;
				_nYModify = 0;
				return false;
			}

			/// <summary>
			/// Paints only while selected. The graphics state is saved and the drawing rotated
			/// around the center so the frame matches the rotated pie. Restoring the state keeps
			/// the rotation from reaching later painting.
			/// </summary>
			public override void PaintSelection (System.Drawing.Graphics g)
			{
				if (!_bSelected)
					return;
				AssureSelectionPensAndBrushesSet();

				Rectangle elemRect = GetRect(true, true, true);
				Rectangle surroundRect = GetRect();
				int xOffset = elemRect.X - surroundRect.X;
				int yOffset = elemRect.Y - surroundRect.Y;
				int nSelNeg = GetSelNeg();
				int nSelWidth = GetSelWidth();

				System.Drawing.Drawing2D.GraphicsState graphicsState = g.Save();//save current position

                g.RotateAtTransform(GetAngle(), _pCenter);
                Rectangle rect = GetRect();

                // WORKAROUND: The selection gets blurred sometimes.
                rect = WorkaroundForFENVAVEL_55042(rect);

                this.PaintSelectionRect(g, rect);
                this.PaintElementRotationGrip(g, rect);

                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, 1);
                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, 2);
                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, 3);

                base.PaintSelection(g);
                g.Restore(graphicsState);
			}

            /// <summary>
            /// Grows the rectangle by one pixel to the left and top, with width and height each 1
            /// larger, so the right and bottom edges stay where they were.
            /// </summary>
            private static Rectangle WorkaroundForFENVAVEL_55042(Rectangle rect)
            {
                return new Rectangle(rect.Left - 1, rect.Top - 1, rect.Width + 1, rect.Height + 1);
            }

			/// <summary>
			/// Draws an outer square with the inverse pen, an inner square inset by one pixel with
			/// the normal pen, and then a transparent fill. The first-selected element uses the
			/// first-selection pens and brush.
			/// </summary>
			private void PaintEditPoint (System.Drawing.Graphics g, int xOffset, int yOffset, int nSelNeg, int nSelWidth, int iPoint)
			{
				g.DrawRectangle(this._bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, m_PointArray[iPoint].X - nSelNeg + xOffset, m_PointArray[iPoint].Y - nSelNeg + yOffset, nSelWidth, nSelWidth);
				g.DrawRectangle(this._bFirstSelected ? _penFirstSelection : _penSelection, m_PointArray[iPoint].X - nSelNeg + xOffset + 1, m_PointArray[iPoint].Y - nSelNeg + yOffset + 1, nSelWidth - 2, nSelWidth - 2);
				g.FillRectangle(this._bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent, m_PointArray[iPoint].X - nSelNeg + xOffset, m_PointArray[iPoint].Y - nSelNeg + yOffset, nSelWidth, nSelWidth);
			}

			#region position infooo
			/// <summary>
			/// Creates a PositionInfoPie and fills it with the base data plus the box and both
			/// angles.
			/// </summary>
			protected override object DoCreatePositionInfoObject()
			{
				PositionInfoPie info = new PositionInfoPie();
				FillPositionInfo(info);
				return info;
			}

			protected override void FillPositionInfo(object positionInfo)
			{
				base.FillPositionInfo(positionInfo);
				PositionInfoPie pInfo = (PositionInfoPie)positionInfo;

                TypeSafeInteger objX = new TypeSafeInteger(_vemX);
                TypeSafeInteger objY = new TypeSafeInteger(_vemY);
                TypeSafeInteger width = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger height = new TypeSafeInteger(_vemHeight);
                TypeSafeInteger beginAngle = new TypeSafeInteger(_vemBeginAngle);
                TypeSafeInteger endAngle = new TypeSafeInteger(_vemEndAngle);

                pInfo.Rectangle = new Rectangle(objX.AsInt, objY.AsInt, width.AsInt, height.AsInt);
                pInfo.BeginAngle = beginAngle.AsInt;
                pInfo.EndAngle = endAngle.AsInt;

			}

			/// <summary>
			/// The members are written first, and Invalidate then rebuilds the point array from
			/// them, so this order matters.
			/// </summary>
			internal override void ApplyPositionInfoObject(object positionInfo)
			{
				base.ApplyPositionInfoObject(positionInfo);
				PositionInfoPie info = (PositionInfoPie)positionInfo;
				SetRect(info.Rectangle.X, info.Rectangle.Y, info.Rectangle.Width, info.Rectangle.Height);
				SetBeginEndAngles(info.BeginAngle, info.EndAngle);
				Invalidate(InvalidationFlags.IF_ELEMMEMBER);
			}

			/// <summary>
			/// Assigns both angles through the wrappers, refreshes whichever property items exist
			/// and raises the description change.
			/// </summary>
			private void SetBeginEndAngles(int beginAngle, int endAngle)
			{
				TypeSafeInteger objBeginAngle = new TypeSafeInteger(_vemBeginAngle);
				TypeSafeInteger objEndAngle = new TypeSafeInteger(_vemEndAngle);

				objBeginAngle.Assign(beginAngle);
				objEndAngle.Assign(endAngle);
				
				if (this.PiBegin != null)
					this.PiBegin.DataObject = this._vemBeginAngle.Value;
				if (this.PiEnd != null)
					this.PiEnd.DataObject = this._vemEndAngle.Value;
				OnElementDescriptionChanged(false, false);
			}

			/// <summary>
			/// Hit test that discards the handle index and offsets.
			/// </summary>
			private bool IsOnSelectionHandle(int x, int y)
			{
				int deltaX, deltaY, point;
				return IsOnSelectionHandle(x, y, out deltaX, out deltaY, out point);
			}
			/// <summary>
			/// Only answers while selected. Slots are tested in order and the first hit wins. Each
			/// marker square starts GetSelNeg before the point and is GetSelPos plus GetSelNeg
			/// wide. The returned offsets are the handle minus the click.
			/// </summary>
			private bool IsOnSelectionHandle(int x, int y, out int nModifyX, out int nModifyY, out int nModifyPoint)
			{
				Point p = new Point(x, y);
				Rectangle rMarker = new Rectangle ();
				nModifyX = nModifyY = 0;
				nModifyPoint = -1;

				if (!_bSelected)
					return false;

				for (int i = 0; i < this.m_nPoints; ++i)
				{
					rMarker.X = m_PointArray[i].X - GetSelNeg();
					rMarker.Y = m_PointArray[i].Y - GetSelNeg();
					rMarker.Width = GetSelPos() + GetSelNeg();
					rMarker.Height = GetSelPos() + GetSelNeg();

					if (rMarker.Contains(p))
					{
						nModifyX = m_PointArray[i].X - x;
						nModifyY = m_PointArray[i].Y - y;
						nModifyPoint = i;
						return true;
					}
				}
				return false;
			}
			#endregion

			#region VisualPie Members
			/// <summary>
			/// Each of these properties looks up the property-view item for one member. The item
			/// can be null, so callers check before writing DataObject.
			/// </summary>
			private IPropertyViewItem PiX
			{
				get
				{
					return GetPropertyViewItem(this._vemX);
				}
			}

			private IPropertyViewItem PiY
			{
				get
				{
					return GetPropertyViewItem(this._vemY);
				}
			}

			private IPropertyViewItem PiWidth
			{
				get
				{
					return GetPropertyViewItem(this._vemWidth);
				}
			}

			private IPropertyViewItem PiHeight
			{
				get
				{
					return GetPropertyViewItem(this._vemHeight);
				}
			}

			private IPropertyViewItem PiBegin
			{
				get
				{
					return GetPropertyViewItem(this._vemBeginAngle);
				}
			}

			private IPropertyViewItem PiEnd
			{
				get
				{
					return GetPropertyViewItem(this._vemEndAngle);
				}
			}
			#endregion
		}
		#endregion
	}
}
