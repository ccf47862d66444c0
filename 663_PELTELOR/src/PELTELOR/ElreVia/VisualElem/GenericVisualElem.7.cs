using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ExtensionMethods = PELTELOR.ElreVia.Controls.ExtensionMethods;
using PELTELOR.ElreVia.PropertyView;
using IMessageLoggingService=PELTELOR.ElreVia.Core.IMessageLoggingService;
using PELTELOR.ElreVia.TraceConfigInterface;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.VisualElem
{
    #region gem?%
    [TypeGuid("{F86C2928-8614-4cca-824B-E819AC4D58C4}"), StorageVersion("3.3.0.0")]
    public partial class GenericVisualElem : GenericObject2, IVisualElem26, IVisualElem25, IVisualElem24, IVisualElem23, IVisualElem22, IVisualElem21, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IGenericObject, IArchivable, ICloneable, IComparable, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2, IVisualClientObject
    {
        #region gin%3_?
        #region gcl#VisualPie?

        internal partial class VisualPie : RotatableVisualElem
        {
            /// <summary>
            /// This is the state used for undo of a pie: its bounds and angles, together with the
            /// rotation state.
            /// </summary>
            private class PositionInfoPie : PositionInfoRotatable
            {
                internal Rectangle Rectangle { get; set; }

                internal int BeginAngle { get; set; }
                internal int EndAngle { get; set; }
            }

            /// <summary>
            /// These are the handle indices for a pie. NumPointsInPie is the count of them.
            /// </summary>
            private static class PieEditPoint
            {
                public const int Center = 0;
                public const int Resize = 1;
                public const int BeginAngle = 2;
                public const int EndAngle = 3;
                public const int Rotation = 4;
                public const int NumPointsInPie = 5;
            }
        }

        #endregion
        #region gcl#VisualPolygon?

        internal partial class VisualPolygon : RotatableVisualElem
        {
            /// <summary>
            /// This is one polygon point kept as the iX and iY members of a tree node. Writes go to
            /// the tree and are mirrored into an open property view item, if one exists.
            /// </summary>
            private class TreeLinkedPoint
            {
                private IVisualElemMember m_vemX;
                private IVisualElemMember m_vemY;
                private VisualPolygon _owner;

                public TreeLinkedPoint(IStructuredTypeNode parentNode, VisualPolygon owner)
                {
                    #region gis?%
                    if (owner == null)
                        throw new ArgumentNullException("owner");

                    _owner = owner;

                    FillPointByParent(parentNode);
                    #endregion
                }

                public void AssignPoint(Point ptSrc)
                {
                    #region gis?%
                    this.X = ptSrc.X;
                    this.Y = ptSrc.Y;
                    #endregion
                }

                public int X
                {
                    get
                    {
                        #region gis?%
                        return GetIntValue(m_vemX);
                        #endregion
                    }
                    set
                    {
                        #region gis?%
                        SetIntValue(m_vemX, value);
                        // The property grid is updated directly so it shows the new value without
                        // being rebuilt.
                        if (PiX != null)
                            PiX.DataObject = m_vemX.Value;
                        #endregion
                    }
                }

                public int Y
                {

                    get
                    {
                        #region gis?%
                        return GetIntValue(m_vemY);
                        #endregion
                    }
                    set
                    {
                        #region gis?%
                        SetIntValue(m_vemY, value);
                        if (PiY != null)
                            PiY.DataObject = m_vemY.Value;
                        #endregion
                    }
                }

                public IVisualElemMember MemberX { get { return m_vemX; } }
                public IVisualElemMember MemberY { get { return m_vemY; } }

                private static void SetIntValue(IVisualElemMember vem, int i)
                {
                    #region gis?%
                    TypeSafeInteger tsi = new TypeSafeInteger(vem);
                    tsi.Assign(i);
                    #endregion
                }

                private static int GetIntValue(IVisualElemMember vem)
                {
                    #region gis?%
                    TypeSafeInteger tsi = new TypeSafeInteger(vem);
                    return tsi.AsInt;
                    #endregion
                }

                private void FillPointByParent(IStructuredTypeNode parentNode)
                {
                    #region gis?%
                    // A point node may hold only basic children named iX and iY; anything else
                    // throws. Missing values default to 0.
                    foreach (ITypeNode node in parentNode)
                    {
                        IBasicTypeNode basicNode = node as IBasicTypeNode;
                        if (basicNode != null)
                        {
                            if (basicNode.Name == "iX")
                                m_vemX = _owner._owner.GetVisualElemMember(basicNode.CompletePath, true, basicNode.Value != null ? basicNode.Value : 0);
                            else if (basicNode.Name == "iY")
                                m_vemY = _owner._owner.GetVisualElemMember(basicNode.CompletePath, true, basicNode.Value != null ? basicNode.Value : 0);
                            else
                                throw new ArgumentException("Invalid Structure for Point");
                        }
                        else
                        {
                            throw new ArgumentException("Invalid Structure for Point");

                        }
                    }
                    #endregion
                }
                private IPropertyViewItem PiX { get { return GetPropertyViewItem(m_vemX.Id); } }
                private IPropertyViewItem PiY { get { return GetPropertyViewItem(m_vemY.Id); } }

                private IPropertyViewItem GetPropertyViewItem(long lId)
                {
                    #region gis?%
                    IPropertyViewNode node = _owner._owner.GetPropertyViewNode(lId);
                    if (node == null)
                        return null;

                    return node.Item;
                    #endregion
                }
            }

            #region gin$
            private partial class TreeLinkedPointList
            {
                private IDynamicArrayNode m_RootNode;
                private VisualPolygon _owner;
            }
            #endregion

            private TreeLinkedPointList _points;
            private IDynamicArrayNode _PointArrayRoot;
            private VisualPolyShape _vps;
            private static readonly System.ComponentModel.TypeConverter POINT_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point));
            private static bool s_bDelete = false;
            private bool _bLine = false;

            #region gis-DllImport("gdi32.dll")
            [DllImport("gdi32.dll")]
            private static extern IntPtr CreatePolygonRgn(Point[] lppt, int cPoints, int fnPolyFillMode);
            #endregion
            #region gis+DllImport("gdi32.dll")
            [DllImport("gdi32.dll")]
            static public extern int PtInRegion(IntPtr hRgn, int x, int y);
            #endregion
            #region gis+DllImport("gdi32.dll")
            [DllImport("gdi32.dll")]
            static public extern int DeleteObject(IntPtr hObject);
            #endregion

            protected override string VisualElemMemberAngle { get; } = "m_iAngle";

            #region gim.-VisualPolygon([*GenericVisualElem,*IVisualElemMemberList,bool,bool])
            public VisualPolygon(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, bool bUpdateCenter)
                : base(owner, memberList, bInit)
            {
                #region gis?%
                IVisualElemMember vem = null;

                // The element name decides line mode: lines store points under
                // m_StaticPositionPolygon, and polygons under m_StaticPosition.
                _bLine = owner.ElementName.Equals("Line");

                if (_bLine)
                {
                    vem = owner.GetVisualElemMember("m_StaticPositionPolygon", true);
                }
                else
                {
                    vem = owner.GetVisualElemMember("m_StaticPosition", true);
                }
                System.Diagnostics.Debug.Assert(vem != null);

                // The point array is the first dynamic-array child found under the position
                // member; the last match wins.
                foreach (ITypeNode maxNode in (ITypeNode)vem.Value)
                {
                    if (maxNode is IDynamicArrayNode)
                        _PointArrayRoot = (IDynamicArrayNode)maxNode;
                }
                System.Diagnostics.Debug.Assert(_PointArrayRoot != null);

                _points = new TreeLinkedPointList(_PointArrayRoot, this);

                // Default points are created only for a new element with an empty array. Loaded
                // elements keep their stored points.
                if (bInit && _PointArrayRoot.ChildCount == 0)
                {
                    int initCount = 5;
                    if (_bLine)
                        initCount = 2;

                    _PointArrayRoot.AddChildren(initCount);
                    _points.Invalidate(InvalidationFlags.IF_TYPENODE);

                    if (_bLine)
                    {
                        _points[0].X = 0;
                        _points[0].Y = 30;
                        _points[1].X = 150;
                        _points[1].Y = 0;
                    }
                    else
                    {
                        _points[0].X = 10;
                        _points[0].Y = 20;
                        _points[1].X = 30;
                        _points[1].Y = 10;
                        _points[2].X = 50;
                        _points[2].Y = 20;
                        _points[3].X = 40;
                        _points[3].Y = 40;
                        _points[4].X = 20;
                        _points[4].Y = 40;
                    }
                    if (bUpdateCenter)
                        CalculatePolygonCenter(ref _pCenter, _points);

                    // The property tree is rebuilt so the new point members show up.
                    _owner.CreatePropertyTree();
                }
                #endregion
            }

            #endregion

            #region gim.?Invalidate$([InvalidationFlags])
            public override void Invalidate(InvalidationFlags ifFlags)
            {
                #region gis?%
                _points.Invalidate(ifFlags);

                // Lines refresh their rectangle members each time the tree is invalidated, so they
                // stay in step with the points.
                if (_bLine)
                    AssignRectangleMembers();
                #endregion
            }
            #endregion
            #region gim$=GetSurroundRect([VisualPolygon.TreeLinkedPointList])
            private Rectangle GetSurroundRect(TreeLinkedPointList pts)
            {
                #region gis?%
                Rectangle rect = Rectangle.Empty;
                if (pts.Count > 0)
                {
                    int left = pts[0].X;
                    int right = left;
                    int top = pts[0].Y;
                    int bottom = top;
                    for (int i = 1; i < pts.Count; i++)
                    {
                        // Using else-if is correct because the starting value is a real point. A
                        // value below left can never also be above right.
                        if (pts[i].X < left)
                            left = pts[i].X;
                        else if (pts[i].X > right)
                            right = pts[i].X;

                        if (pts[i].Y < top)
                            top = pts[i].Y;
                        else if (pts[i].Y > bottom)
                            bottom = pts[i].Y;
                    }
                    rect = Rectangle.FromLTRB(left, top, right, bottom);
                }
                // The bounds are never smaller than 1×1, so a point or a straight horizontal or
                // vertical line still has a hit area and a size.
                if (rect.Width == 0)
                    rect.Width = 1;
                if (rect.Height == 0)
                    rect.Height = 1;
                return rect;
                #endregion
            }
            #endregion
            #region gim.?UpdateRectCenter$()
            public override void UpdateRectCenter()
            {
                #region gis?%
                // Lines use the base rectangle centre rather than the vertex average.
                if (_bLine)
                {
                    base.UpdateRectCenter();
                    return;
                }

                CalculatePolygonCenter(ref _pCenter, _points);
                #endregion
            }
            #endregion
            #region gim.?CalculateCenter$(*Point)
            public override void CalculateCenter(ref Point pCenter)
            {
                #region gis?%
                if (_bLine)
                {
                    base.CalculateCenter(ref pCenter);
                    return;
                }

                CalculatePolygonCenter(ref pCenter, _points);
                #endregion
            }
            #endregion
            #region gim$CalculatePolygonCenter([*Point,VisualPolygon.TreeLinkedPointList])
            /// <summary>
            /// The centre is the vertex average, worked out only when the shape is unrotated.
            /// Example: the default pentagon gives (150/5, 130/5) = (30, 26). When rotated, the
            /// existing centre is kept because it is the pivot of the rotation. Integer division
            /// truncates.
            /// </summary>
            private void CalculatePolygonCenter(ref Point pCenter, TreeLinkedPointList pts)
            {
                #region gis?%
                if (pts.Count <= 0)
                {
                    pCenter = Point.Empty;
                }
                else if (GetAngle() == 0)
                {
                    int x = pts[0].X;
                    int y = pts[0].Y;

                    for (int i = 1; i < pts.Count; i++)
                    {
                        x += pts[i].X;
                        y += pts[i].Y;
                    }

                    pCenter.X = x / pts.Count;
                    pCenter.Y = y / pts.Count;

                }

                UpdateCenterNodes();

                if (_bLine)
                    AssignRectangleMembers();
                #endregion
            }
            #endregion
            #region gim.?AssignRectangleMembers$()
            /// <summary>
            /// A line also keeps a rectangle in m_StaticPosition. X is the first point, Y is the
            /// second point's Y, and width and height are signed differences. Example: (0,30) to
            /// (150,0) gives X 0, Y 0, width 150, height 30. With one point, width and height are
            /// 0.
            /// </summary>
            private void AssignRectangleMembers()
            {
                #region gis?%
                if (_points.Count > 0)
                {
                    IVisualElemMember vemX = _owner.GetVisualElemMember("m_StaticPosition.iX", false, 0);
                    IVisualElemMember vemY = _owner.GetVisualElemMember("m_StaticPosition.iY", false, 0);
                    IVisualElemMember vemWidth = _owner.GetVisualElemMember("m_StaticPosition.iWidth", false, 0);
                    IVisualElemMember vemHeight = _owner.GetVisualElemMember("m_StaticPosition.iHeight", false, 0);

                    TypeSafeInteger tsiX = new TypeSafeInteger(vemX);
                    TypeSafeInteger tsiY = new TypeSafeInteger(vemY);
                    TypeSafeInteger tsiWidth = new TypeSafeInteger(vemWidth);
                    TypeSafeInteger tsiHeight = new TypeSafeInteger(vemHeight);

                    int x1 = _points[0].X;
                    int y1 = _points[0].Y;
                    int y2 = y1;
                    int x2 = x1;

                    if (_points.Count == 2)
                    {
                        y2 = _points[1].Y;
                        x2 = _points[1].X;
                    }

                    tsiX.Assign(x1);
                    tsiY.Assign(y2);
                    tsiWidth.Assign(x2 - x1);
                    tsiHeight.Assign(y1 - y2);
                }
                #endregion
            }
            #endregion
            #region gim$=PtInPolygon([*Point[],*Point])
            private bool PtInPolygon(Point[] pts, Point pt)
            {
                #region gis?%
                int nx;
                bool bDone = false;

                if (pts.Length == 0)
                    return false;

                int pt1X = pts[pts.Length - 1].X;
                int pt1Y = pts[pts.Length - 1].Y;
                int pt2X;
                int pt2Y;
                int lineOffHbot = pt1X;
                int nLOL = 0;
                int nLH = 0;

                for (int i = 0; i < pts.Length; i++)
                {
                    pt2X = pts[i].X;
                    pt2Y = pts[i].Y;
                    if (!bDone)
                    {
                        // A vertex on the ray's own line, at or right of pt, starts a horizontal
                        // run. The edges in that run are skipped until the path leaves the line,
                        // so a vertex touching the ray is not counted twice.
                        if (pt2Y == pt.Y && pt2X >= pt.X)
                        {
                            if (pt2X == pt.X)
                                return false;

                            bDone = true;
                        }
                        else
                        {	// test if edge crosses horizontal line
                            // PtInPolygon counts how many polygon edges cross the horizontal ray
                            // that runs right from pt; an odd count means inside. A point that
                            // lies exactly on a vertex or an edge returns false.
                            if ((pt1Y < pt.Y) == (pt.Y < pt2Y))
                            {
                                if (pt.X < Math.Min(pt1X, pt2X))
                                {	//	edge is to the "right" of point
                                    nLOL++;
                                }
                                else if (pt.X > Math.Max(pt1X, pt2X) || pt2Y == pt1Y)
                                {
                                    nLH++;
                                }
                                else if (pt.X < (nx = (pt2X - pt1X) * (pt.Y - pt1Y) / (pt2Y - pt1Y) + pt1X))
                                {
                                    nLOL++;
                                }
                                else if (nx == pt.X)
                                {
                                    return false;
                                }
                            }
                            pt1X = pt2X;
                            pt1Y = pt2Y;
                        }
                    }
                    else
                    {
                        // While on a horizontal run, pt lying between the previous X and this
                        // vertex's X means pt is on that flat segment, so the result is false.
                        if (pt2Y == pt.Y)
                        {
                            if ((lineOffHbot < pt.X) == (pt.X < pt2X) || pt2X == pt.X)
                                return false;
                        }
                        else
                        {
                            // The path leaves the horizontal run here. The edge counts as a
                            // crossing only if it ends on the other side of the ray from where the
                            // run was entered.
                            if ((pt1Y < pt.Y) == (pt.Y < pt2Y))
                                nLOL++;

                            bDone = false;
                            pt1X = pt2X;
                            pt1Y = pt2Y;
                        }
                    }
                    lineOffHbot = pt2X;
                }
                // The parity of nLOL decides the result; nLH has no effect.
                if ((nLOL & 1) > 0)
                    return true;

                return false;
                #endregion
            }
            #endregion
            #region gim.?GetPositionMembers$()
            public override IVisualElemMember[] GetPositionMembers()
            {
                #region gis?%
                // The members come back as pairs in point order: X at 2i and Y at 2i+1.
                IVisualElemMember[] vemMembers = new VisualElemMember[_points.Count * 2];

                for (int i = 0; i < _points.Count; i++)
                {
                    vemMembers[i * 2] = _points[i].MemberX;
                    vemMembers[i * 2 + 1] = _points[i].MemberY;
                }

                return vemMembers;
                #endregion
            }
            #endregion
            #region gim.?GetRect$()
            public override Rectangle GetRect()
            {
                #region gis?%
                return GetSurroundRect(_points);
                #endregion
            }
            #endregion
            #region gim.?Offset$(*int,*int)
            public override void Offset(int xOffset, int yOffset)
            {
                #region gis?%
                for (int i = 0; i < _points.Count; i++)
                {
                    _points[i].X += xOffset;
                    _points[i].Y += yOffset;
                }

                // The centre moves by the same offset, so the shape is only translated and keeps
                // its rotation pivot.
                _pCenter.X += xOffset;
                _pCenter.Y += yOffset;

                UpdateCenterNodes();

                if (_bLine)
                    AssignRectangleMembers();
                #endregion
            }
            #endregion

            #region gim.?GetModifyPoint$(*int,*Point)
            public override void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
            {
                #region gis?%
                nModifyPoint = _nModifyPoint;
                if (nModifyPoint == RotationGripIndex)
                {
                    pElemPoint = ExtensionMethods.RotatedAt(GetRotationGripPosition(GetRect(), _pCenter).Grip,
                        GetAngle(), _pCenter);
                    return;
                }
                // For lines, an index past the end is clamped to the last point. Only
                // _nModifyPoint is changed here; the nModifyPoint already returned is left alone.
                if (_nModifyPoint > _points.Count && _bLine)
                    _nModifyPoint = _points.Count - 1;

                // The centre handle is reported as the centre point itself.
                if (nModifyPoint == _points.Count)
                {
                    pElemPoint = _pCenter;
                    return;
                }
                pElemPoint = new Point(_points[_nModifyPoint].X, _points[_nModifyPoint].Y);
                #endregion
            }
            #endregion
            #region gim.?GetModifyPointInfo$(*ModifiablePoints,*Point)
            public override void GetModifyPointInfo(out ModifiablePoints modifyPoint, out Point elemPoint)
            {
                #region gis?%
                elemPoint = Point.Empty;
                modifyPoint = ModifiablePoints.None;
                #endregion
            }
            #endregion
            #region gim.?ModifyPoint$(*int,*int,*int,*Point,*ModifyPointAction)
            public override void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction)
            {
                #region gis?%
                switch (modifyPointAction)
                {
                    case ModifyPointAction.Modify:
                        // Dragging the centre index shifts only the centre. The centre is then
                        // worked out again below, which replaces it when the angle is 0.
                        if (nModifyPoint == _points.Count)
                        {
                            _pCenter += new Size(xOffset, yOffset);
                        }
                        else
                        {
                            int x = _points[nModifyPoint].X;
                            int y = _points[nModifyPoint].Y;
                            ModifyPoint(nModifyPoint, new Point(x + xOffset, y + yOffset));
                        }
                        break;
                    case ModifyPointAction.Insert:
                        InsertPoint(nModifyPoint, pElemPoint);
                        break;
                    case ModifyPointAction.Remove:
                        RemovePoint(nModifyPoint);
                        break;
                }

                CalculatePolygonCenter(ref _pCenter, _points);

                OnElementDescriptionChanged(false, false);
                #endregion
            }
            #endregion
            #region gim.?SetRect$(*int,*int,*int,*int)
            /// <summary>
            /// Only the position is applied; width and height are ignored, so the shape is never
            /// resized here.
            /// </summary>
            public override void SetRect(int x, int y, int width, int height)
            {
                #region gis?%
                Rectangle rect = GetRect();
                Offset(x - rect.X, y - rect.Y);
                #endregion
            }
            #endregion
            #region gim.?StretchElem$(*double,*double,*bool,*bool)
            /// <summary>
            /// Each coordinate is scaled about the origin and truncated to int, and the mirror
            /// flags are ignored. The centre is worked out again afterwards.
            /// </summary>
            public override void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
            {
                #region gis?%
                for (int i = 0; i < _points.Count; i++)
                {
                    _points[i].X = (int)(_points[i].X * xFactor);
                    _points[i].Y = (int)(_points[i].Y * yFactor);
                }

                CalculatePolygonCenter(ref _pCenter, _points);
                #endregion
            }
            #endregion

            #region gim.?GetModifyCursor$()
            public override Cursor GetModifyCursor()
            {
                #region gis?%
                if (IsRotationGrip(_nModifyPoint))
                    return RotationCursor;
                if (GetAngle() != 0 && _nModifyPoint == _points.Count)
                    return Cursors.No;
                return RotatedCrossCursor;
                #endregion
            }
            #endregion

            #region gim.?AddPoint$(*Point)
            private void AddPoint(Point ptoAdd)
            {
                #region gis?%
                // A line never takes more than two points.
                if (_bLine && _points.Count >= 2)
                    return;

                _PointArrayRoot.AddChild();
                _points.Invalidate(InvalidationFlags.IF_TYPENODE);
                _points[_points.Count - 1].AssignPoint(ptoAdd);

                if (_bLine)
                {
                    UpdateRectCenter();
                    AssignRectangleMembers();
                }

                _owner.CreatePropertyTree();
                #endregion
            }
            #endregion
            #region gim.?GetPoint$(*int)
            internal Point GetPoint(int iPos)
            {
                #region gis?%
                if (_points.Count > iPos)
                    return new Point(_points[iPos].X, _points[iPos].Y);

                return Point.Empty;
                #endregion
            }
            #endregion
            #region gip.?PointCount$
            public int PointCount
            {
                get
                {
                    #region gis?%
                    return _points.Count;
                    #endregion
                }
            }
            #endregion
            #region gip.?Points$
            public Point[] Points
            {
                get
                {
                    #region gis?%
                    return _points.AsPointArray();
                    #endregion
                }
            }
            #endregion

            #region gim.?RemovePoint$(*int)
            internal void RemovePoint(int nPos)
            {
                #region gis?%
                // A shape always keeps at least two points, and removal is silently ignored below
                // that. The last point's members are taken out of the member list because the
                // array shrinks from its end after the node is removed.
                if (_points.Count > 2)
                {
                    _PointArrayRoot.RemoveChild(nPos);
                    _owner.VisualElemMemberList.Remove(_points[_points.Count - 1].MemberX);
                    _owner.VisualElemMemberList.Remove(_points[_points.Count - 1].MemberY);
                    _points.Invalidate(InvalidationFlags.IF_TYPENODE);

                    // Keeps the selected handle inside range after the list has shrunk.
                    if (_nModifyPoint > _points.Count - 1 && _nModifyPoint > 0)
                        _nModifyPoint--;

                    _owner.CreatePropertyTree();
                }
                #endregion
            }
            #endregion
            #region gim.?UpdateTreeNodeValues$(*int)
            /// <summary>
            /// Moves values from index nPos onward up by one slot, working from the end so nothing
            /// is overwritten. This frees slot nPos after AddChild has added one at the end.
            /// </summary>
            private void UpdateTreeNodeValues(int nPos)
            {
                #region gis?%
                for (int i = _points.Count - 1; i >= Math.Max(1, nPos); i--)
                {
                    _points[i].X = _points[i - 1].X;
                    _points[i].Y = _points[i - 1].Y;
                }
                #endregion
            }
            #endregion
            #region gim.?InsertPoint$(*int,*Point)
            /// <summary>
            /// Lines never take inserted points.
            /// </summary>
            internal void InsertPoint(int nPos, Point ptoInsert)
            {
                #region gis?%
                if (_bLine)     // more than two points makes no sense for Lines
                    return;

                // The new child must be added and the list invalidated before shifting, or the
                // last index would not exist yet.
                _PointArrayRoot.AddChild();
                _points.Invalidate(InvalidationFlags.IF_TYPENODE);
                UpdateTreeNodeValues(nPos);
                _points[nPos].AssignPoint(ptoInsert);

                _owner.CreatePropertyTree();
                #endregion
            }
            #endregion
            #region gim.?ModifyPoint$(*int,*Point)
            internal void ModifyPoint(int nPos, Point ptoModify)
            {
                #region gis?%
                _points[nPos].AssignPoint(ptoModify);
                #endregion
            }
            #endregion

            #region gim.?HandleMouse$(*Control,*MessageType,*int,*int)
            public override bool HandleMouse(Control cControl, MessageType iMessage, int x, int y)
            {
                #region gis?%
                bool bRet = false;
                Rectangle rectElem = GetRect(true, true, true);
                Rectangle rElem = GetRect();
                x -= rectElem.X - rElem.X;
                y -= rectElem.Y - rElem.Y;
                // Return early when there are no points, or when IsClickedToModify did not pick a
                // handle (-1).
                if (_points.Count == 0 || _nModifyPoint < 0)    // nothing to modify yet
                    return true;
                // The grab offset from IsClickedToModify is added back so the handle keeps its
                // place under the cursor. The result is clamped so it never goes below 0 before
                // snapping to the grid.
                int x1 = Math.Max(x + _nXModify, 0);
                int y1 = Math.Max(y + _nYModify, 0);
                GetNextGridPoint(ref x1, ref y1);
                Point ptAddd = new Point(x1, y1);
                // Handle positions are stored unrotated, so the cursor is rotated back.
                // Rotation-grip input is left in screen orientation, because Rotate compares it
                // with the grip.
                if (!IsRotationGrip(_nModifyPoint))
                    ptAddd = ExtensionMethods.RotatedAt(ptAddd, -GetAngle(), _pCenter);
                // Moving the centre of a rotated shape is blocked here, and GetModifyCursor shows
                // Cursors.No for it. Moving the centre would change the pivot the stored points
                // depend on.
                if (GetAngle() != 0 && _nModifyPoint == _points.Count)
                    return true;

                switch (iMessage)
                {
                    case MessageType.MouseDown:
                        s_pLast = ptAddd;
                        s_bDelete = false;

                        if (_nModifyPoint == RotationGripIndex)
                        {
                            RotationGripPoints gp = GetRotationGripPosition(GetRect(), _pCenter);
                            Rotate(_pCenter, gp.Grip, ptAddd);
                        }
                        else if (_nModifyPoint >= _points.Count)
                        {
                            _pCenter = ptAddd;
                            UpdateCenterNodes();
                        }
                        else if (_nModifyPoint >= 0)
                        {
                            // Ctrl+click inserts a point before the grabbed one. Ctrl+Shift+click
                            // removes it, and s_bDelete then stops the following mouse moves from
                            // dragging a neighbour that has taken over the index.
                            if ((Control.ModifierKeys & Keys.Control) != 0)
                            {
                                System.Diagnostics.Debug.Assert(_PointArrayRoot != null);
                                if ((Control.ModifierKeys & Keys.Shift) != 0)
                                {
                                    RemovePoint(_nModifyPoint);
                                    s_bDelete = true;
                                }
                                else if (_nModifyPoint < _points.Count)
                                    InsertPoint(_nModifyPoint, ptAddd);
                            }
                            else
                                _points[_nModifyPoint].AssignPoint(ptAddd);
                        }
                        cControl.Invalidate();
                        OnElementDescriptionChanged(false, false);
                        _dsDragState = DragState.DragNever;

                        bRet = false;
                        break;
                    case MessageType.MouseMove:
                        bRet = false;

                        // s_pLast is static, so it is shared by all polygon instances. Moves that
                        // do not change the snapped position are ignored.
                        if (s_pLast.X != ptAddd.X || s_pLast.Y != ptAddd.Y)
                        {
                            if (_dsDragState == DragState.DragNever || _dsDragState == DragState.DragBegun)
                            {
                                s_pLast = ptAddd;
                                if (_nModifyPoint == RotationGripIndex)
                                {
                                    RotationGripPoints gp = GetRotationGripPosition(GetRect(), _pCenter);
                                    Rotate(_pCenter, gp.Grip, ptAddd);
                                }
                                else if (_nModifyPoint >= _points.Count)
                                {
                                    _pCenter = ptAddd;
                                    UpdateCenterNodes();
                                }
                                else if (_nModifyPoint >= 0 && !s_bDelete)
                                {
                                    _points[_nModifyPoint].AssignPoint(ptAddd);
                                    CalculatePolygonCenter(ref _pCenter, _points);
                                }
                                cControl.Invalidate();
                                OnElementDescriptionChanged(false, false);
                            }
                        }
                        break;
                    case MessageType.MouseUp:
                        if (_dsDragState == DragState.DragNever || _dsDragState == DragState.DragBegun)
                        {

                            // On mouse up after a Ctrl+Shift delete, only the delete flag is
                            // cleared, so the released position is not written into another point.
                            if (s_bDelete && (Control.ModifierKeys & Keys.Control) != 0 && (Control.ModifierKeys & Keys.Shift) != 0)
                            {
                                s_bDelete = false;
                            }
                            else if (IsRotationGrip(_nModifyPoint))
                            {
                                RotationGripPoints gp = GetRotationGripPosition(GetRect(), _pCenter);
                                Rotate(_pCenter, gp.Grip, ptAddd);
                            }
                            else if (_nModifyPoint >= _points.Count)
                            {
                                _pCenter = ptAddd;
                                UpdateCenterNodes();
                            }
                            else if (_nModifyPoint >= 0)
                            {
                                _points[_nModifyPoint].AssignPoint(ptAddd);
                            }
                            cControl.Invalidate();
                            OnElementDescriptionChanged(false, false);
                            _dsDragState = DragState.DragEnded;
                            bRet = true;
                            s_bDelete = false;
                        }
                        break;
                }
                cControl.Update();

                return bRet;
                #endregion
            }
            #endregion
            #region gim.?HandleMouseOnCreate$(*Control,*MessageType,*int,*int)
            public override bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
            {
                #region gis?%
                bool bRet = false;

                int xRounded = x;
                int yRounded = y;
                GetNextGridPoint(ref xRounded, ref yRounded);
                x = xRounded;
                y = yRounded;

                switch (mtType)
                {
                    case MessageType.MouseDown:
                        s_pLast.X = x;
                        s_pLast.Y = y;
                        AddPoint(new Point(x, y));
                        OnElementDescriptionChanged(false, false);
                        control.Invalidate();
                        bRet = false;
                        // Drawing a line ends on the second click; a polygon goes on until a
                        // double-click.
                        if (_bLine && _points.Count == 2)
                            bRet = true;
                        break;
                    case MessageType.MouseMove:
                        bRet = false;

                        if (s_pLast.X != x || s_pLast.Y != y)
                        {
                            s_pLast.X = x;
                            s_pLast.Y = y;
                            control.Invalidate();
                            bRet = false;
                        }
                        break;
                    case MessageType.Remove:
                        // This removes the point that is being placed. RemovePoint ignores the
                        // call when only two points are left.
                        RemovePoint(_points.Count - 1);
                        control.Invalidate();
                        bRet = true;
                        break;
                    case MessageType.DoubleClick:
                        // A polygon finished with a single point gets a second point 1 unit away,
                        // so that it keeps the two-point minimum RemovePoint relies on.
                        if (_points.Count == 1 && !_bLine)
                        {
                            AddPoint(new Point(_points[0].X + 1, _points[0].Y + 1));
                            OnElementDescriptionChanged(false, false);
                            control.Invalidate();
                        }
                        CalculatePolygonCenter(ref _pCenter, _points);
                        bRet = true;
                        break;
                }
                control.Update();

                return bRet;
                #endregion
            }
            #endregion

            #region gim.?IsClicked$(*int,*int)
            public override bool IsClicked(int x, int y)
            {
                #region gis?%
                Point[] pts = null;
                Point[] pts2 = null;
                Rectangle rectElem = GetRect(true, true, true);
                Rectangle rElem = GetRect();
                // The offset between the extended rectangle and the plain bounds is taken out, so
                // that x and y use the same origin as the stored points.
                x -= rectElem.X - rElem.X;
                y -= rectElem.Y - rElem.Y;
                pts = _points.AsPointArray();
                // The click is rotated back by the shape's angle about its centre. Every test
                // below then works in unrotated shape coordinates, which is how the points are
                // stored.
                Point pt = ExtensionMethods.RotatedAt(new Point(x, y), -GetAngle(), _pCenter);

                if (IsClickedIntoRotationGrip(GetRect(), pt))
                    return true;

                if (IsClickedIntoCenter(pt))
                    return true;

                if (IsOnSelectionHandle(pt.X, pt.Y))
                    return true;

                // When the shape is selected, anywhere inside its unrotated bounds counts as a
                // hit. This makes it easy to grab for dragging.
                if (_bSelected)
                    return GetRect().Contains(pt);

                // A polyline has no interior. Each segment is widened into a four-point band by
                // GetSelPos and tested on its own, so the region test below is never reached for
                // it.
                if (_vps == VisualPolyShape.POLYLINE)
                {
                    for (int i = 0; i < _points.Count - 1; i++)
                    {
                        pts2 = new Point[4];
                        int deltaX = GetSelPos();
                        int deltaY = GetSelPos();
                        // The offset signs are flipped so the band leans across the segment's
                        // direction of travel instead of along it.
                        if (pts[i].X < pts[i + 1].X)
                            deltaX = -deltaX;
                        if (pts[i].Y < pts[i + 1].Y)
                            deltaY = -deltaY;

                        pts2[0].X = pts[i].X + deltaX; pts2[0].Y = pts[i].Y;
                        pts2[1].X = pts[i + 1].X; pts2[1].Y = pts[i + 1].Y - deltaY;
                        pts2[2].X = pts[i + 1].X - deltaX; pts2[2].Y = pts[i + 1].Y;
                        pts2[3].X = pts[i].X; pts2[3].Y = pts[i].Y + deltaY;

                        bool b = PtInPolygon(pts2, pt);
                        if (b)
                            return b;
                    }
                    return false;
                }
                else if (_points.Count == 2)
                {
                    int deltaX = 2;
                    int deltaY = 2;
                    pts2 = new Point[4];

                    if ((_points[1].X < _points[0].X && _points[1].Y < _points[0].Y) || (_points[1].X > _points[0].X && _points[1].Y > _points[0].Y))
                        deltaX = -2;

                    pts2[0].X = pts[0].X + deltaX; pts2[0].Y = pts[0].Y + deltaY;
                    pts2[1].X = pts[1].X + deltaX; pts2[1].Y = pts[1].Y + deltaY;
                    pts2[2].X = pts[1].X - deltaX; pts2[2].Y = pts[1].Y - deltaY;
                    pts2[3].X = pts[0].X - deltaX; pts2[3].Y = pts[0].Y - deltaY;
                    pts = pts2;
                }
                else if (_points.Count < 2) return false;

                bool bRet = false;

                // GDI hit testing is used for filled polygons and for the thickened two-point
                // outline. The region handle is deleted right after the test so no GDI object is
                // kept. Fill mode 1 is passed through as it stands.
                IntPtr rgn2 = CreatePolygonRgn(pts, pts.Length, 1);
                bRet = PtInRegion(rgn2, pt.X, pt.Y) > 0;
                DeleteObject(rgn2);
                return bRet;
                #endregion
            }
            #endregion
            #region gim.?IsClickedToModify$(*int,*int)
            public override bool IsClickedToModify(int x, int y)
            {
                #region gis?%
                _nModifyPoint = -1;
                Rectangle rectElem = GetRect(true, true, true);
                Rectangle rElem = GetRect();
                x -= rectElem.X - rElem.X;
                y -= rectElem.Y - rElem.Y;
                Point pt = ExtensionMethods.RotatedAt(new Point(x, y), -GetAngle(), _pCenter);
                if (IsClickedIntoRotationGrip(GetRect(), pt))
                {
                    _nModifyPoint = RotationGripIndex;
                    return true;
                }
                if (IsOnSelectionHandle(pt.X, pt.Y, out _nXModify, out _nYModify, out _nModifyPoint))
                    return true;

                // The squared distance is computed in long so that large coordinates cannot
                // overflow int when squared.
                long xRelCenter = pt.X - _pCenter.X;
                long yRelCenter = pt.Y - _pCenter.Y;
                if (xRelCenter * xRelCenter + yRelCenter * yRelCenter <= GetSelWidth() * GetSelWidth())
                {
                    _nXModify = _pCenter.X - pt.X;
                    _nYModify = _pCenter.Y - pt.Y;
                    // Index _points.Count means the centre handle, and RotationGripIndex (Count+1)
                    // means the rotation grip. Real corner points are 0..Count-1. These index
                    // meanings are shared with HandleMouse, GetModifyPoint, ModifyPoint and
                    // GetModifyCursor.
                    _nModifyPoint = _points.Count;
                    return true;
                }
                _nXModify = 0;
                _nYModify = 0;
                return false;

                #endregion
            }
            #endregion
            #region gim.?PaintSelection$(*Graphics)
            public override void PaintSelection(Graphics g)
            {
                #region gis?%
                if (!_bSelected)
                    return;

                AssureSelectionPensAndBrushesSet();

                Rectangle rectElem = GetRect(true, true, true);
                Rectangle rElem = GetRect();
                int xRectElem = rectElem.X - rElem.X;
                int yRectElem = rectElem.Y - rElem.Y;
                int selNeg = GetSelNeg();
                int nSel = GetSelWidth();
                System.Drawing.Drawing2D.GraphicsState state = g.Save();

                ExtensionMethods.RotateAtTransform(g, GetAngle(), _pCenter);

                Rectangle rect = GetRect();
                PaintSelectionRect(g, rect);
                PaintElementRotationGrip(g, rect);

                // Each point handle is drawn as an inverse outline, an inner outline inset by 1,
                // and a transparent fill. This is done under the rotation transform, which is
                // undone by Restore.
                for (int i = 0; i < _points.Count; i++)
                {  

                    g.DrawRectangle(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse,
                        _points[i].X - selNeg + xRectElem, _points[i].Y - selNeg + yRectElem, nSel, nSel);

                    g.DrawRectangle(_bFirstSelected ? _penFirstSelection : _penSelection,
                        _points[i].X - selNeg + xRectElem + 1, _points[i].Y - selNeg + yRectElem + 1, nSel - 2, nSel - 2);

                    g.FillRectangle(_bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent,
                        _points[i].X - selNeg + xRectElem, _points[i].Y - selNeg + yRectElem, nSel, nSel);                   

                }

                base.PaintSelection(g);

                g.Restore(state);

                #endregion
            }
            #endregion

            /// <summary>
            /// This must stay one past the centre index (_points.Count), or the centre and the grip
            /// would share an index.
            /// </summary>
            protected override int RotationGripIndex
            {
                get
                {
                    return _points.Count + 1;
                }
            }

            #region gim.?IsOnSelectionHandle$(*int,*int)
            private bool IsOnSelectionHandle(int x, int y)
            {
                #region gis?%
                int nModifyX, nModifyY, nModifyPoint;
                return IsOnSelectionHandle(x, y, out nModifyX, out nModifyY, out nModifyPoint);
                #endregion
            }
            #endregion
            #region gim.?IsOnSelectionHandle$(*int,*int,*int,*int,*int)
            private bool IsOnSelectionHandle(int x, int y, out int nModifyX, out int nModifyY, out int nModifyPoint)
            {
                #region gis?%
                Point pt = new Point(x, y);
                Rectangle rect = Rectangle.Empty;

                nModifyX = nModifyY = 0;
                nModifyPoint = -1;

                if (!_bSelected)
                    return false;

                // The handle box runs from SelNeg before the point to SelPos after it. The first
                // hit wins, and the grab offset is returned for HandleMouse.
                for (int i = 0; i < _points.Count; i++)
                {
                    rect.X = _points[i].X - GetSelNeg();
                    rect.Y = _points[i].Y - GetSelNeg();
                    rect.Width = GetSelPos() + GetSelNeg();
                    rect.Height = GetSelPos() + GetSelNeg();
                    if (rect.Contains(pt))
                    {
                        nModifyX = _points[i].X - x;
                        nModifyY = _points[i].Y - y;
                        nModifyPoint = i;
                        return true;
                    }
                }
                return false;
                #endregion
            }
            #endregion
            #region gim.?DoCreatePositionInfoObject$()
            protected override object DoCreatePositionInfoObject()
            {
                #region gis?%
                // Position info for undo is made only for rotation; other edits return null.
                if (IsRotationGrip(_nModifyPoint))
                {
                    PositionInfoRotatable pi = new PositionInfoRotatable();
                    FillPositionInfo(pi);
                    return pi;
                }
                else
                    return null;
                #endregion
            }
            #endregion
            #region gim.?ApplyPositionInfoObject$(*object)
            internal override void ApplyPositionInfoObject(object positionInfo)
            {
                #region gis?%
                base.ApplyPositionInfoObject(positionInfo);
                OnElementDescriptionChanged(false, false);
                #endregion
            }
            #endregion
        }
        #endregion
        #endregion
    }
    #endregion

}
