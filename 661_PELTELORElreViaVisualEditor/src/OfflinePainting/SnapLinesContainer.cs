/*
 * Finds snap lines between a selected reference element and other elements, grid positions and
 * screen-border strips, and works out how far the reference must move to snap. Elaborate creates
 * every line where edges, centers or grid positions already match exactly. DetectSnapping searches
 * a window of SnappingDistance pixels in the approach direction and keeps the closest candidates.
 * It then shifts the reference rectangle by that distance and reruns the same exact-match
 * elaboration to build the lines at the snapped position. Results go to _lines, the per-direction
 * snap lines and offsets, and the distance-line lists. Much of this state lives in shared fields
 * such as _snappingDistToUse and _optionsToUse, so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    /// <summary>
    /// Elaborates and works with snap lines
    /// </summary>
    public class SnapLinesContainer
    {
        #region private_members
        /// <summary>
        /// MIN_GRID_Y and MIN_GRID_X are the smallest row height and column width, in pixels, that
        /// still produce grid lines. Rows need at least 3 pixels, while columns need more than 3.
        /// </summary>
        private readonly int MIN_GRID_Y = 3;
        private readonly int MIN_GRID_X = 3;
        /// <summary>
        /// A single distance line that falls within half of ROTATION_GRIP_DIAMETER (5 px) of the
        /// reference center is split into two lines, 20 px above and 20 px below it.
        /// ROTATION_GRIP_OFFSET widens the BorderDist limit for BottomTop lines in the vertical
        /// split check.
        /// </summary>
        private readonly int ROTATION_GRIP_DIAMETER = 10;
        private readonly int ROTATION_GRIP_OFFSET = 24;
        private readonly int MIN_DIST_LINE = 10;
        private readonly int MIN_DIST_TO_BORDER = 8;
        private readonly int MIN_DIST_LIZE_SIZE = 10;
        /// <summary>
        /// Because this is false, a tie between an edge alignment and a distance-to-border
        /// candidate drops the border candidates, so exact alignment wins.
        /// </summary>
        private readonly bool PRIORITY_DIST = false;
        // lines
        private List<SnapLine> _lines = new List<SnapLine>();
        // other stuff
        private int _gridLinesRow = 2;
        private int _gridLinesCol = 2;
        private int _snappingDist = 0;
        private int _snappingBordDist = 0;
        private int _snappingElementDist = 0;
        /// <summary>
        /// _snappingDistToUse is the working distance read by detection, by rectangle inflation and
        /// by CreateLine, which stamps it into each line's BorderDist. Several methods swap in
        /// another value and restore it afterwards, so any new code that changes it must put the
        /// old value back.
        /// </summary>
        private int _snappingDistToUse = 0;
        /// <summary>
        /// _screenRects holds the four border strips. The grid lists hold zero-width column
        /// rectangles and zero-height row rectangles. ReInit fills all three, and only detection
        /// reads the grid lists.
        /// </summary>
        private List<Rectangle> _screenRects = new List<Rectangle>();
        private List<Rectangle> _gridLineColRects = new List<Rectangle>();
        private List<Rectangle> _gridLineRowRects = new List<Rectangle>();
        /// <summary>
        /// These lists hold the elements that reached a distance check in the last detection pass
        /// for each direction. ElemInSensAreaH and ElemInSensAreaV expose copies of them.
        /// </summary>
        private List<SnapLineVisualElement> _elemAll_H = new List<SnapLineVisualElement>();
        private List<SnapLineVisualElement> _elemAll_V = new List<SnapLineVisualElement>();
        /// <summary>
        /// These raw distance-line candidates survive between DetectSnapping calls. The ReElab
        /// methods rebuild the public DistanceLines lists from them on every call. SnappedOutDone
        /// clears them, and so does a snap to a plain alignment line.
        /// </summary>
        private List<ISnapLine> _distLinesHor = new List<ISnapLine>();
        private List<ISnapLine> _distLinesVer = new List<ISnapLine>();

        // Private members for elaboration
        private ISnapLinesHelper _itfHelper = null;
        /// <summary>
        /// _elemToUse holds the candidates that share the current smallest distance. _elemAll holds
        /// every element that reached a distance check. Both lists are recreated at the start of
        /// each direction pass.
        /// </summary>
        private List<ElemSnapped> _elemToUse = null;
        private List<SnapLineVisualElement> _elemAll = null;
        /// <summary>
        /// _elemRefRect is the reference element's current rectangle. _elemRefRectSnap is the same
        /// rectangle shifted by SnappingDistance toward the approach side, and the two together
        /// bound the search window for each edge.
        /// </summary>
        private Rectangle _elemRefRectSnap = Rectangle.Empty;
        private Rectangle _elemRefRect = Rectangle.Empty;
        /// <summary>
        /// This rectangle belongs to the separate point element passed to DetectSnapping. When the
        /// reference is a point, overlap tests use it instead of the reference rectangle. It is
        /// Empty when no such element was given.
        /// </summary>
        private Rectangle _origRectElemIsPoint = Rectangle.Empty;
        /// <summary>
        /// _optionsToUse holds the options for the current detection or elaboration step. It is set
        /// at DetectSnapping start and overwritten by every ElaborateSingle call.
        /// </summary>
        private SnapLineViewOptions _optionsToUse;
        /// <summary>
        /// _edge holds the edge flags from DetectSnapping. IsEdgeOk reads them to limit which
        /// same-edge alignments a point reference may use.
        /// </summary>
        private SnapLineRectEdges _edge;
        private int _offsetDirHor = 0;
        private int _offsetDirVer = 0;
        private bool _elemrefIsPoint = false;
        /// <summary>
        /// Width and height come from the fallback size query when the first query returns Empty.
        /// _visuSize keeps the first answer, which may be Empty.
        /// </summary>
        private readonly int _visuWidth;
        private readonly int _visuHeight;
        private readonly Size _visuSize;
        /// <summary>
        /// Normal means element edges and centers. DistToBorder means inflated element rectangles
        /// and border strips, which become distance-line candidates. Grid means grid positions.
        /// DoAllEdges and DoCenterEdge apply option filters only to Normal.
        /// </summary>
        private enum TypeOfSnap { Normal, DistToBorder, Grid };
        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Helper">Helping interface to get elements rectangles</param>
        public SnapLinesContainer(ISnapLinesHelper Helper)
        {
            // The helper is used right away, so it must not be null.
            _itfHelper = Helper;
            SnapLineDirVertical = null;
            SnapLineDirHorizontal = null;

            Size size;
            // The first query (false) is stored in _visuSize. Only when it is Empty is a second
            // query (true) made, and that result sets width and height. In that case
            // SetScreenRects builds no border strips, while grid lines still use the fallback
            // size.
            _visuSize = size = _itfHelper.GetTargetDisplaySize(false);
            if (_visuSize == Size.Empty)
                size = _itfHelper.GetTargetDisplaySize(true);
            _visuWidth = size.Width;
            _visuHeight = size.Height;

            // other stuff
            ReInit();
        }
        #endregion

        #region ReInit members
        /// <summary>
        /// ReInit values
        /// </summary>
        public void ReInit()
        {
            // Rebuilds the cached rectangles from the current settings. Call it after changing
            // SnappingBorderDistance, GridLinesRow or GridLinesCol, because detection reads only
            // these caches. Elaborate recomputes grid positions itself but takes its border strips
            // from the cache.
            _snappingDistToUse = this.SnappingElementDistance;
            this.SetScreenRects();
            this.SetGridLineColRects();
            this.SetGridLineRowRects();
        }
        #endregion

        #region public members
        /// <summary>
        /// Get all lines
        /// <para>Return empty when no line</para>
        /// </summary>
        public List<ISnapLine> Lines
        {
            get
            {
                // Each call returns a new list, so callers can change it without touching _lines.
                // The SnapLine objects inside are shared, not copied.
                List<ISnapLine> linesToReturn = new List<ISnapLine>();
                linesToReturn.AddRange(_lines);
                return linesToReturn;
            }
        }
        /// <summary>
        /// Return all elements in the snapping area for the horizontal direction
        /// </summary>
        public List<SnapLineVisualElement> ElemInSensAreaH
        {
            get
            {
                // Returns a fresh list on each call. It is refilled at the end of each horizontal
                // detection pass.
                List<SnapLineVisualElement> visualElemToReturn = new List<SnapLineVisualElement>();
                visualElemToReturn.AddRange(_elemAll_H);
                return visualElemToReturn;
            }
            set
            {
                // The setter replaces the contents of the internal list rather than the list
                // object, so earlier getter results are unaffected.
                _elemAll_H.Clear();
                _elemAll_H.AddRange(value);
            }
        }
        /// <summary>
        /// Return all elements in the snapping area for the vertical direction
        /// </summary>
        public List<SnapLineVisualElement> ElemInSensAreaV
        {
            get
            {
                // Returns a fresh list on each call. It is refilled at the end of each vertical
                // detection pass.
                List<SnapLineVisualElement> visualElemToReturn = new List<SnapLineVisualElement>();
                visualElemToReturn.AddRange(_elemAll_V);
                return visualElemToReturn;
            }
            set
            {
                // The setter replaces the contents of the internal list rather than the list
                // object.
                _elemAll_V.Clear();
                _elemAll_V.AddRange(value);
            }
        }
        /// <summary>
        /// Set number of rows for grid lines;
        /// 2 is default
        /// </summary>
        public int GridLinesRow
        {
            get
            {
                return _gridLinesRow;
            }
            set
            {
                // A negative value falls back to 2. The values 0 and 1 are stored, but any value
                // below 2 produces no row grid lines. Detection only sees the change after ReInit.
                _gridLinesRow = value >= 0 ? value : 2;
            }
        }
        /// <summary>
        /// Set number of columns for grid lines;
        /// 2 is default
        /// </summary>
        public int GridLinesCol
        {
            get
            {
                return _gridLinesCol;
            }
            set
            {
                // A negative value falls back to 2. Any value below 2 produces no column grid
                // lines. Detection only sees the change after ReInit.
                _gridLinesCol = value >= 0 ? value : 2;
            }
        }
        /// <summary>
        /// Set snapping distance in pixel from elemRef;
        /// 0 is default = no line
        /// </summary>
        public int SnappingDistance
        {
            get
            {
                return _snappingDist;
            }
            set
            {
                // A negative value becomes 0. While this is 0, DetectSnapping returns right after
                // its resets, so both offsets stay 0.
                _snappingDist = value >= 0 ? value : 0;
            }
        }
        /// <summary>
        /// Set snapping distance in pixel from screen dimension;
        /// 0 is default, means no consider of border
        /// </summary>
        public int SnappingBorderDistance
        {
            get
            {
                return _snappingBordDist;
            }
            set
            {
                // A negative value becomes 0. A value of 0 leaves _screenRects empty after ReInit,
                // which disables border snapping and border elaboration.
                _snappingBordDist = value >= 0 ? value : 0;
            }
        }
        /// <summary>
        /// Set snapping distance in pixel from element;
        /// 0 is default = is deactivated and no line for distance will be shown
        /// </summary>
        public int SnappingElementDistance
        {
            get
            {
                return _snappingElementDist;
            }
            set
            {
                // ReInit, Elaborate and DetectSnapping copy this into _snappingDistToUse. A value
                // of 0 skips the inflated-rectangle checks that produce distance lines.
                _snappingElementDist = value >= 0 ? value : 0;
            }
        }
        /// <summary>
        /// Get the x-offset
        /// </summary>
        /// <returns>negative for move to left, positive for move to right</returns>
        public int OffsetDirHorizontal
        {
            get
            {
                // This is set from the signed minimum distance, and only when a horizontal line is
                // accepted. It resets to 0 at the start of each DetectSnapping. Example: the
                // reference left edge is at 200, an element's right edge is at 190, the approach
                // is from the left and the distance is 15, giving -10.
                return _offsetDirHor;
            }
        }
        /// <summary>
        /// Get the y-offset
        /// </summary>
        /// <returns>negative for move to top, positive for move to bottom</returns>
        public int OffsetDirVertical
        {
            get
            {
                // Holds the signed vertical minimum distance: positive for a bottom approach,
                // negative for a top approach. It resets to 0 on each DetectSnapping.
                return _offsetDirVer;
            }
        }
        /// <summary>
        /// Get/Set horizontal snap line
        /// </summary>
        public SnapLine SnapLineDirHorizontal { get; set; }
        /// <summary>
        /// Get/Set vertical snap line
        /// </summary>
        public SnapLine SnapLineDirVertical { get; set; }
        /// <summary>
        /// Get/Set distance lines for horizontal direction
        /// </summary>
        public List<ISnapLine> DistanceLinesHorizontal { get; set; } = new List<ISnapLine>();
        /// <summary>
        /// Get/Set distance lines for vertical direction
        /// </summary>
        public List<ISnapLine> DistanceLinesVertical { get; set; } = new List<ISnapLine>();
        /// <summary>
        /// Get/Set snap line options
        /// </summary>
        public SnapLineViewOptions ViewOptions { get; set; }
        /// <summary>
        /// Get/Set if the width of an element shall be taken into account to determine the element's dimensions
        /// </summary>
        public bool IsLineWidthExcluded { get; set; } = true;
        /// <summary>
        /// Clear all lines
        /// </summary>
        public void ClearLine()
        {
            // Clears only _lines. The per-direction snap lines and distance lists stay until
            // SnappedOutDone is called.
            _lines.Clear();
        }
        /// <summary>
        /// Removes a snap line
        /// </summary>
        /// <param name="line">Line to remove</param>
        public void RemoveLine(ISnapLine line)
        {
            // The argument is cast to SnapLine, and lookup and removal use the list's equality for
            // SnapLine.
            SnapLine lineTmp = line as SnapLine;
            if (_lines.Contains(lineTmp))
                _lines.Remove(lineTmp);
        }
        /// <summary>
        /// Adds a snap line
        /// </summary>
        /// <param name="line">Line to add</param>
        public void AddLine(ISnapLine line)
        {
            SnapLine lineTmp = line as SnapLine;
            // The line is added only when Contains does not already find an equal one, so repeated
            // adds leave a single entry.
            if (!_lines.Contains(lineTmp))
                _lines.Add(lineTmp);
        }
        /// <summary>
        /// After a snapp out ( or mouse up ), this method must be called
        /// </summary>
        /// <param name="horiz">If true, reset horizontal lines, reset vertical lines if false</param>
        public void SnappedOutDone(bool horiz)
        {
            // Clears the public and internal distance lists for one direction. The offsets are
            // left alone here; the next DetectSnapping resets them.
            if (horiz)
            {
                SnapLineDirHorizontal = null;
                DistanceLinesHorizontal.Clear();
                _distLinesHor.Clear();
            }
            else
            {
                SnapLineDirVertical = null;
                DistanceLinesVertical.Clear();
                _distLinesVer.Clear();
            }
        }
        /// <summary>
        /// Checks if line is a horizonzal one
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool IsLineSnappingHorizontalDir(ISnapLine line)
        {
            // Lines of the listed types fix an x position. The line builders draw each of them as
            // a vertical segment at one shared x (RightRight, for example, at the reference's
            // right edge), so they constrain left and right movement.
            return line.LineType == SnapLineType.RightRight ||
                line.LineType == SnapLineType.LeftLeft ||
                line.LineType == SnapLineType.LeftRight ||
                line.LineType == SnapLineType.RightLeft ||
                line.LineType == SnapLineType.CenterVer ||
                line.LineType == SnapLineType.GridCenterVer ||
                line.LineType == SnapLineType.GridLeft ||
                line.LineType == SnapLineType.GridRight;
        }
        /// <summary>
        /// Checks if line is a vertical one
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool IsLineSnappingVerticalDir(ISnapLine line)
        {
            // Lines of the listed types fix a y position. Each is drawn as a horizontal segment at
            // one shared y, so it constrains up and down movement.
            return line.LineType == SnapLineType.TopTop ||
                line.LineType == SnapLineType.BottomBottom ||
                line.LineType == SnapLineType.TopBottom ||
                line.LineType == SnapLineType.BottomTop ||
                line.LineType == SnapLineType.CenterHor ||
                line.LineType == SnapLineType.GridCenterHor ||
                line.LineType == SnapLineType.GridTop ||
                line.LineType == SnapLineType.GridBottom;
        }
        /// <summary>
        /// Checks if multiple elements are in snapping area
        /// </summary>
        /// <param name="horiz">If true => horizontal, else vertical are checked</param>
        /// <returns></returns>
        public bool IsMoreInSnappingArea(bool horiz)
        {
            // The counts come from the last detection pass for that direction. More than one means
            // several elements reached the snap window.
            if (horiz)
                return _elemAll_H.Count > 1;
            else
                return _elemAll_V.Count > 1;
        }
        /// <summary>
        /// Add distance information of a lines
        /// </summary>
        /// <param name="horiz">Distance lines for horizontal direction as input. No distance lines for horizontal direction if null</param>
        /// <param name="vert">Distance lines for vertical direction as input. No distance lines for vertical direction if null</param>
        /// <param name="doubleLine">True: Add a double distance line, if only one is detected</param>
        public void AddDistanceLines(List<ISnapLine> horiz, List<ISnapLine> vert, bool doubleLine = true)
        {
            // Each list is handled on its own, and a null list skips that direction.
            if (horiz != null)
                AddDistanceLines_H(horiz, doubleLine);
            if (vert != null)
                AddDistanceLines_V(vert, doubleLine);

        }
        #region help_AddDistanceLines_H
        /// <summary>
        /// Only RightLeft and LeftRight lines with a reference element produce measurement lines.
        /// The element rectangle comes from the helper or from the collapsed default rectangle. The
        /// full list count is passed on, so a split into two lines is only considered when the list
        /// holds exactly one line.
        /// </summary>
        private void AddDistanceLines_H(List<ISnapLine> linesToAdd, bool doubleLine)
        {
            foreach (ISnapLine line in linesToAdd)
            {
                if (line.ElementReference == null)
                    continue;

                if (line.LineType == SnapLineType.RightLeft || line.LineType == SnapLineType.LeftRight)
                {
                    Rectangle rectElemref = _itfHelper.GetCompleteSurroundingRect(line.ElementReference, IsLineWidthExcluded);
                    Rectangle rectElem = GetElementRect_H(line);

                    // GetYPos_H chooses a y in the middle of the vertical span the two rectangles
                    // share.
                    int posY = GetYPos_H(rectElemref, rectElem);
                    if (posY != -1)
                        AddDistanceSingleLine_H(posY, rectElemref, rectElem, linesToAdd.Count, line, doubleLine);
                }
            }
        }
        /// <summary>
        /// Draws a horizontal segment between the element's facing edge and l.P1.X, the reference
        /// edge where the snap line lies. Example for RightLeft: element right edge at 100,
        /// reference left edge at 110, Y = 150. The segment runs from (100,150) to (110,150), its
        /// length is 10, and it gets the short type.
        /// </summary>
        private void AddDistanceSingleLine_H(int Y, Rectangle rectElemref, Rectangle rectElem, int count, ISnapLine l, bool doubleLine)
        {
            Point P1;
            Point P2;
            int YSecond = -1;
            // The non-short-circuit & still evaluates both operands. A second line is only tried
            // for a single input line with doubleLine set, and CheckIfAddSecondLine_H may also
            // move Y.
            if (count == 1 & doubleLine)
                YSecond = CheckIfAddSecondLine_H(ref Y, rectElemref);

            if (l.LineType == SnapLineType.RightLeft)
            {
                if (YSecond != -1)
                {
                    P1 = new Point(rectElem.Right, YSecond);
                    P2 = new Point(l.P1.X, YSecond);
                    CreateLine(P1, P2, CheckSizeDistToBorderLine_H(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
                }
                P1 = new Point(rectElem.Right, Y);
                P2 = new Point(l.P1.X, Y);
            }
            else
            {
                if (YSecond != -1)
                {
                    P1 = new Point(l.P1.X, YSecond);
                    P2 = new Point(rectElem.Left, YSecond);
                    CreateLine(P1, P2, CheckSizeDistToBorderLine_H(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
                }
                P1 = new Point(l.P1.X, Y);
                P2 = new Point(rectElem.Left, Y);
            }
            CreateLine(P1, P2, CheckSizeDistToBorderLine_H(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
        }
        /// <summary>
        /// A horizontal length of 10 px or less, including zero, gives DistToBorderShort.
        /// </summary>
        private SnapLineType CheckSizeDistToBorderLine_H(Point p1, Point p2)
        {
            if (Math.Abs(p1.X - p2.X) <= MIN_DIST_LIZE_SIZE)
                return SnapLineType.DistToBorderShort;
            return SnapLineType.DistToBorder;
        }
        /// <summary>
        /// An element-less line, such as one from a border strip, uses its default rectangle
        /// collapsed to one edge. For RightLeft, width 0 makes Right equal the original Left. For
        /// LeftRight, X moves to the original Right. Example: left strip (0,0,20,600) with
        /// RightLeft collapses to x = 0, so the segment reaches the screen edge.
        /// </summary>
        private Rectangle GetElementRect_H(ISnapLine line)
        {
            Rectangle rectElem;
            if (line.Element != null)
                rectElem = _itfHelper.GetCompleteSurroundingRect(line.Element, IsLineWidthExcluded);
            else
            {
                rectElem = line.RectangleElementDefault;
                if (line.LineType == SnapLineType.RightLeft)
                    rectElem.Width = 0;
                else
                    rectElem.X = rectElem.Right;
            }
            return rectElem;
        }
        /// <summary>
        /// When the reference spans the element vertically, the result is the element's center.
        /// When the element spans the reference, it is the reference's center. Otherwise it is the
        /// midpoint between facing edges: element 100..200 and reference 150..300 give 175.
        /// Disjoint spans give the midpoint of the gap: element 0..50 and reference 100..200 give
        /// 75.
        /// </summary>
        private int GetYPos_H(Rectangle rectElemref, Rectangle rectElem)
        {
            int Y = -1;
            if (rectElemref.Bottom >= rectElem.Bottom && rectElemref.Top <= rectElem.Top)
                Y = rectElem.Top + (rectElem.Bottom - rectElem.Top) / 2;
            else if (rectElemref.Bottom <= rectElem.Bottom && rectElemref.Top >= rectElem.Top)
                Y = rectElemref.Top + (rectElemref.Bottom - rectElemref.Top) / 2;
            else if (rectElemref.Bottom >= rectElem.Bottom)
                Y = rectElem.Bottom - (rectElem.Bottom - rectElemref.Top) / 2;
            else if (rectElemref.Top <= rectElem.Top)
                Y = rectElem.Top + (rectElemref.Bottom - rectElem.Top) / 2;
            return Y;
        }
        /// <summary>
        /// Applies only while _snappingDistToUse is at most 10. If Y lies within 5 px of the
        /// reference center, YSecond = Y + 20, capped at Bottom - 8, and Y moves to Y - 20, floored
        /// at Top + 8. Example: reference 100..200 with Y = 150 gives lines at 130 and 170.
        /// </summary>
        private int CheckIfAddSecondLine_H(ref int Y, Rectangle rectElemref)
        {
            int YSecond = -1;
            if (_snappingDistToUse <= MIN_DIST_LINE)
            {
                if (Math.Abs(rectElemref.Y + rectElemref.Height / 2 - Y) < ROTATION_GRIP_DIAMETER / 2)
                {
                    YSecond = Y + (ROTATION_GRIP_DIAMETER * 2);
                    if (YSecond > rectElemref.Bottom - MIN_DIST_TO_BORDER)
                        YSecond = rectElemref.Bottom - MIN_DIST_TO_BORDER;

                    Y = Y - (ROTATION_GRIP_DIAMETER * 2);
                    if (Y < (rectElemref.Top + MIN_DIST_TO_BORDER))
                        Y = (rectElemref.Top + MIN_DIST_TO_BORDER);
                }
            }
            return YSecond;
        }
        #endregion
        #region help_AddDistanceLines_V
        /// <summary>
        /// The vertical counterpart uses BottomTop and TopBottom lines, and the segment x comes
        /// from the horizontal overlap of the two rectangles.
        /// </summary>
        private void AddDistanceLines_V(List<ISnapLine> linesToAdd, bool doubleLine)
        {
            foreach (ISnapLine line in linesToAdd)
            {
                if (line.ElementReference == null)
                    continue;

                if (line.LineType == SnapLineType.BottomTop || line.LineType == SnapLineType.TopBottom)
                {
                    Rectangle rectElemref = _itfHelper.GetCompleteSurroundingRect(line.ElementReference, IsLineWidthExcluded);
                    Rectangle rectElem = GetElementRect_V(line);
                    int posX = GetXPos_V(rectElemref, rectElem);
                    if (posX != -1)
                        AddDistanceSingleLine_V(posX, rectElemref, rectElem, linesToAdd.Count, line, doubleLine);
                }
            }
        }
        /// <summary>
        /// Draws a vertical segment between the element's facing edge and l.P1.Y. Example for
        /// BottomTop: element bottom at 300, reference top at 320, X = 50. The segment runs from
        /// (50,300) to (50,320), and its length of 20 gives DistToBorder.
        /// </summary>
        private void AddDistanceSingleLine_V(int X, Rectangle rectElemref, Rectangle rectElem, int count, ISnapLine l, bool doubleLine)
        {
            Point P1;
            Point P2;
            int XSecond = -1;
            if (count == 1 & doubleLine)
                XSecond = CheckIfAddSecondLine_V(ref X, rectElemref, l);

            if (l.LineType == SnapLineType.BottomTop)
            {
                if (XSecond != -1)
                {
                    P1 = new Point(XSecond, rectElem.Bottom);
                    P2 = new Point(XSecond, l.P1.Y);
                    CreateLine(P1, P2, CheckSizeDistToBorderLine_V(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
                }
                P1 = new Point(X, rectElem.Bottom);
                P2 = new Point(X, l.P1.Y);
            }
            else
            {
                if (XSecond != -1)
                {
                    P1 = new Point(XSecond, l.P1.Y);
                    P2 = new Point(XSecond, rectElem.Top);
                    CreateLine(P1, P2, CheckSizeDistToBorderLine_V(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
                }
                P1 = new Point(X, l.P1.Y);
                P2 = new Point(X, rectElem.Top);
            }
            CreateLine(P1, P2, CheckSizeDistToBorderLine_V(P1, P2), l.Element, l.ElementReference, Rectangle.Empty);
        }
        /// <summary>
        /// A vertical length of 10 px or less gives DistToBorderShort.
        /// </summary>
        private SnapLineType CheckSizeDistToBorderLine_V(Point p1, Point p2)
        {
            if (Math.Abs(p1.Y - p2.Y) <= MIN_DIST_LIZE_SIZE)
                return SnapLineType.DistToBorderShort;
            return SnapLineType.DistToBorder;
        }
        /// <summary>
        /// For BottomTop, height 0 makes Bottom equal the original Top. For TopBottom, Y moves to
        /// the original Bottom, so the default rectangle collapses to one edge.
        /// </summary>
        private Rectangle GetElementRect_V(ISnapLine line)
        {
            Rectangle rectElem;
            if (line.Element != null)
                rectElem = _itfHelper.GetCompleteSurroundingRect(line.Element, IsLineWidthExcluded);
            else
            {
                rectElem = line.RectangleElementDefault;
                if (line.LineType == SnapLineType.BottomTop)
                    rectElem.Height = 0;
                else
                    rectElem.Y = rectElem.Bottom;
            }
            return rectElem;
        }
        /// <summary>
        /// Mirrors GetYPos_H on the x axis. Example: element 100..200 and reference 150..300 give X
        /// = 175, the middle of the shared span 150..200.
        /// </summary>
        private int GetXPos_V(Rectangle rectElemref, Rectangle rectElem)
        {
            int X = -1;
            if (rectElemref.Right >= rectElem.Right && rectElemref.Left <= rectElem.Left)
                X = rectElem.Left + (rectElem.Right - rectElem.Left) / 2;
            else if (rectElemref.Right <= rectElem.Right && rectElemref.Left >= rectElem.Left)
                X = rectElemref.Left + (rectElemref.Right - rectElemref.Left) / 2;
            else if (rectElemref.Right >= rectElem.Right)
                X = rectElem.Right - (rectElem.Right - rectElemref.Left) / 2;
            else if (rectElemref.Left <= rectElem.Left)
                X = rectElem.Left + (rectElemref.Right - rectElem.Left) / 2;
            return X;
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the split applies to BottomTop lines with
        /// BorderDist up to 29 (24 + 5), or to any line with BorderDist up to 10. This test reads
        /// the line's BorderDist, while the horizontal version reads _snappingDistToUse.
        /// </summary>
        private int CheckIfAddSecondLine_V(ref int X, Rectangle rectElemref, ISnapLine l)
        {
            int XSecond = -1;
            if (l.LineType == SnapLineType.BottomTop &&
                l.BorderDist <= ROTATION_GRIP_OFFSET + ROTATION_GRIP_DIAMETER / 2 ||
                l.BorderDist <= MIN_DIST_LINE)
            {
                if (Math.Abs(rectElemref.X + rectElemref.Width / 2 - X) < ROTATION_GRIP_DIAMETER / 2)
                {
                    XSecond = X + (ROTATION_GRIP_DIAMETER * 2);
                    if (XSecond > rectElemref.Right - MIN_DIST_TO_BORDER)
                        XSecond = rectElemref.Right - MIN_DIST_TO_BORDER;

                    X = X - (ROTATION_GRIP_DIAMETER * 2);
                    if (X < (rectElemref.Left + MIN_DIST_TO_BORDER))
                        X = (rectElemref.Left + MIN_DIST_TO_BORDER);
                }
            }
            return XSecond;
        }
        #endregion
        #region help_Elaborate
        /// <summary>
        /// Elaborate all snap lines will a pair based detection
        /// </summary>
        /// <param name="visualElemList">List with all elements to proof</param>
        /// <param name="refElement">Selected element</param>
        /// <param name="options">Snap line detection options</param>
        /// <param name="elemrefIsPoint">ElemRef is a single IVisuPoint</param>
        /// <param name="forceToUse">Null if not existing, else a valid detect rectangle</param>
        public void Elaborate(List<SnapLineVisualElement> visualElemList,
            IVisualElem refElement, SnapLineViewOptions options, bool elemrefIsPoint = false, Rectangle? forceToUse = null)
        {
            // first reset all
            _lines.Clear();
            // A point reference drops the element-center and grid-center options. Each flag is
            // subtracted only after checking that it is set, so -= clears just that bit.
            if (elemrefIsPoint)
            {
                if ((options & SnapLineViewOptions.ElemCenter) != 0)
                    options -= SnapLineViewOptions.ElemCenter;
                if ((options & SnapLineViewOptions.GridLinesCenter) != 0)
                    options -= SnapLineViewOptions.GridLinesCenter;
            }

            // The distance is reloaded from the property on every call, because earlier steps may
            // have left a different value in the shared field.
            _snappingDistToUse = this.SnappingElementDistance;
            DoElaborate(visualElemList, refElement, options, forceToUse);
        }
        #endregion
        #region help_DetectSnapping
        /// <summary>
        /// Resets state, returns early if SnappingDistance is not positive, runs horizontal and
        /// then vertical detection, and finally rebuilds the distance lists. The vertical pass runs
        /// after the horizontal pass may already have replaced _lines and _optionsToUse.
        /// </summary>
        public void DetectSnapping(List<SnapLineVisualElement> visualElemList,
                                  IVisualElem refElem,
                                  SnapLineViewOptions options,
            SnapLineApproachDirections direction,
                                  bool elemrefIsPoint,
                                  IVisualElem refElemIsPoint,
                                  SnapLineRectEdges edge)
        {
            // first reset all
            _offsetDirHor = 0;
            _offsetDirVer = 0;
            _elemrefIsPoint = elemrefIsPoint;
            _snappingDistToUse = this.SnappingElementDistance;
            _optionsToUse = options;
            _edge = edge;

            // The early return comes after the resets, so the offsets read 0. The snap lines and
            // distance lists from earlier calls are kept.
            if (this.SnappingDistance <= 0)
            {
                return;
            }

            _origRectElemIsPoint = Rectangle.Empty;
            // This rectangle is filled only for a point reference with a non-null point element.
            // Otherwise it stays Empty, and the consumers fall back to the reference rectangle.
            if (_elemrefIsPoint && refElemIsPoint != null)
                refElemIsPoint.GetRect(ref _origRectElemIsPoint, true, true);

            // A direction with no flags runs both axes with zero-width windows, so only exact
            // matches (distance 0) qualify.
            if ((direction & SnapLineApproachDirections.Left) != 0 ||
                (direction & SnapLineApproachDirections.Right) != 0 ||
                (int)direction == 0)
                DetectSnappingLine_Hor(visualElemList, refElem, direction);
            if ((direction & SnapLineApproachDirections.Bottom) != 0 ||
                (direction & SnapLineApproachDirections.Top) != 0 ||
                (int)direction == 0)
                DetectSnappingLine_Ver(visualElemList, refElem, direction);

            // These rebuilds run even when detection found nothing. Distance candidates kept from
            // an earlier pass are therefore rechecked against the reference's current rectangle.
            ReElabDistanceLinesHorizontal(refElem);
            ReElabDistanceLinesVertical(refElem);
        }
        /// <summary>
        /// Keeps only the stored candidates whose element still overlaps the reference vertically.
        /// If the only stored line fails and is also the current horizontal snap line (same
        /// object), that snap line is cleared.
        /// </summary>
        private void ReElabDistanceLinesHorizontal(IVisualElem refElem)
        {
            DistanceLinesHorizontal.Clear();
            if (_distLinesHor.Count > 0)
            {
                Rectangle rectElemref = GetRectElemref(refElem);
                foreach (ISnapLine line in _distLinesHor)
                {
                    ISnapLine lineTmp = ExtractDistlines_H(rectElemref, line);
                    if (lineTmp != null)
                        DistanceLinesHorizontal.Add(lineTmp);
                    else if (SnapLineDirHorizontal == line && _distLinesHor.Count == 1)
                        SnapLineDirHorizontal = null;
                }
            }
        }
        /// <summary>
        /// Keeps only the stored candidates that still overlap the reference horizontally. If the
        /// only stored line fails and is also the current vertical snap line, that snap line is
        /// cleared.
        /// </summary>
        private void ReElabDistanceLinesVertical(IVisualElem refElem)
        {
            DistanceLinesVertical.Clear();
            if (_distLinesVer.Count > 0)
            {
                Rectangle rectElemref = GetRectElemref(refElem);
                foreach (ISnapLine line in _distLinesVer)
                {
                    ISnapLine lineTmp = ExtractDistlines_V(rectElemref, line);
                    if (lineTmp != null)
                        DistanceLinesVertical.Add(lineTmp);
                    else if (SnapLineDirVertical == line && _distLinesVer.Count == 1)
                        SnapLineDirVertical = null;
                }
            }
        }
        /// <summary>
        /// A point reference uses the rectangle captured at the start of DetectSnapping when there
        /// is one. Otherwise the helper supplies the reference element's rectangle.
        /// </summary>
        private Rectangle GetRectElemref(IVisualElem refElem)
        {
            if (_elemrefIsPoint && _origRectElemIsPoint != Rectangle.Empty)
                return _origRectElemIsPoint;
            return _itfHelper.GetCompleteSurroundingRect(refElem, IsLineWidthExcluded);
        }
        /// <summary>
        /// Detect snapping in horizontal direction
        /// <para>Only half snapping area</para>
        /// </summary>
        /// <param name="visualElemList">List with all elements to proof</param>
        /// <param name="refElem">Selected element</param>
        /// <param name="direction">Directions to speciy approach directions</param>
        private void DetectSnappingLine_Hor(List<SnapLineVisualElement> visualElemList,
            IVisualElem refElem, SnapLineApproachDirections direction)
        {
            // Scans elements, grid columns and border strips for the smallest horizontal move
            // inside the window, then builds lines at the moved position. The large starting value
            // is replaced by the first qualifying candidate. If nothing qualifies, _elemToUse
            // stays empty, the line-building steps do nothing, and ElemInSensAreaH becomes empty.
            _elemToUse = new List<ElemSnapped>(10);
            _elemAll = new List<SnapLineVisualElement>(10);
            _elemRefRect = _itfHelper.GetCompleteSurroundingRect(refElem, IsLineWidthExcluded);
            _elemRefRectSnap = Rectangle.Empty;
            Rectangle rect;
            int minDist = 999999;

            bool left = GetRefRectBasedOnDir_H(direction);
            // If the list holds only the reference element, grid and border checks still run for
            // it, so a lone element can snap to the grid and the screen.
            bool onlyOneElem = visualElemList.Count == 1;

            foreach (SnapLineVisualElement slVisualElem in visualElemList)
            {
                rect = slVisualElem.ElemRect;
                if (!slVisualElem.IsRefElement)
                {
                    // Edges and centers are checked as Normal. Then the element rectangle is
                    // inflated by the element distance and checked as DistToBorder, which finds
                    // positions exactly that far from the element.
                    minDist = DetectSnapRect_LR(ref rect, minDist, slVisualElem, TypeOfSnap.Normal, left);
                    minDist = DetectSnapRect_LR_Center(ref rect, minDist, slVisualElem, TypeOfSnap.Normal, left);
                    // also proof under distance
                    if (_snappingDistToUse > 0)
                    {
                        Rectangle inflate = GetInflateRectangle(rect, _snappingDistToUse);
                        minDist = DetectSnapRect_LR(ref inflate, minDist, slVisualElem, TypeOfSnap.DistToBorder, left);
                    }
                }
                bool doit = slVisualElem.IsRefElement && onlyOneElem;
                // Grid and border checks sit inside the loop, so they repeat once per qualifying
                // element. The repeats tie with the stored minimum rather than lowering it.
                if (!slVisualElem.IsRefElement || doit)
                    minDist = DetectSnappingLineGrid_Hor(slVisualElem, minDist, left);

                // the non grid screen items
                if (!slVisualElem.IsRefElement || doit)
                    minDist = DetectSnappingLineScreen_Hor(minDist, left);
            } // foreach

            // Diffs are non-negative magnitudes, and the sign is added here. Example: a diff of 10
            // with a left approach becomes -10, a move to the left.
            minDist = left ? -minDist : minDist;
            ElabDetectedSnappingLine(refElem, minDist);
            CheckIfSnappingLine_Hor(minDist);
            _elemAll_H.Clear();
            _elemAll_H.AddRange(_elemAll);
        }
        /// <summary>
        /// Every cached column position is tested for edges and centers. The iterated element is
        /// passed along, so a grid hit is recorded against that element.
        /// </summary>
        private int DetectSnappingLineGrid_Hor(SnapLineVisualElement slVisualElem, int minDist, bool left)
        {
            int tmp = minDist;
            foreach (Rectangle r in _gridLineColRects)
            {
                Rectangle rectShow = r;
                tmp = DetectSnapRect_LR(ref rectShow, tmp, slVisualElem, TypeOfSnap.Grid, left);
                tmp = DetectSnapRect_LR_Center(ref rectShow, tmp, slVisualElem, TypeOfSnap.Grid, left);
            }
            return tmp;
        }
        /// <summary>
        /// Switches to SnappingBorderDistance so that border candidates record it as their
        /// BorderDist, and restores the previous value before returning.
        /// </summary>
        private int DetectSnappingLineScreen_Hor(int minDist, bool left)
        {
            int tmp = minDist;
            int snap = _snappingDistToUse;
            _snappingDistToUse = this.SnappingBorderDistance;
            foreach (Rectangle r in _screenRects)
            {
                Rectangle rectShow = r;
                tmp = DetectSnapRect_LR(ref rectShow, tmp, null, TypeOfSnap.DistToBorder, left);
            }
            _snappingDistToUse = snap;
            return tmp;
        }
        /// <summary>
        /// Shifts the reference rectangle by minus or plus SnappingDistance. The flags are checked
        /// in order: Left, Right, then none. A later match replaces the rectangle, and left stays
        /// true once the Left flag is found.
        /// </summary>
        private bool GetRefRectBasedOnDir_H(SnapLineApproachDirections direction)
        {
            bool left = false;
            if ((direction & SnapLineApproachDirections.Left) != 0)
            {
                _elemRefRectSnap = GetOffsetRectangle(_elemRefRect, -this.SnappingDistance);
                left = true;
            }
            if ((direction & SnapLineApproachDirections.Right) != 0)
                _elemRefRectSnap = GetOffsetRectangle(_elemRefRect, this.SnappingDistance);
            if ((int)direction == 0)
                _elemRefRectSnap = _elemRefRect;
            return left;

        }
        /// <summary>
        /// Detect snapping in vertical direction
        /// <para>Only half snapping area</para>
        /// </summary>
        /// <param name="visualElemList">List with all elements to proof</param>
        /// <param name="refElem">Selected element</param>
        /// <param name="direction">Directions to specify approach directions</param>
        private void DetectSnappingLine_Ver(List<SnapLineVisualElement> visualElemList,
            IVisualElem refElem, SnapLineApproachDirections direction)
        {
            // Runs the vertical pass on rows and on top and bottom edges, using the same candidate
            // collection as the horizontal pass.
            _elemToUse = new List<ElemSnapped>(10);
            _elemAll = new List<SnapLineVisualElement>(10);
            _elemRefRect = _itfHelper.GetCompleteSurroundingRect(refElem, IsLineWidthExcluded);
            _elemRefRectSnap = Rectangle.Empty;
            Rectangle rect;
            int minDist = 999999;

            bool bottom = GetRefRectBasedOnDir_V(direction);
            // A lone reference element still gets grid-row and border checks.
            bool onlyOneElem = visualElemList.Count == 1;

            foreach (SnapLineVisualElement slVisualElem in visualElemList)
            {
                rect = slVisualElem.ElemRect;
                if (!slVisualElem.IsRefElement)
                {
                    // Edges and centers are checked as Normal, and the inflated rectangle is
                    // checked as DistToBorder.
                    minDist = DetectSnapRect_BT(ref rect, minDist, slVisualElem, TypeOfSnap.Normal, bottom);
                    minDist = DetectSnapRect_BT_Center(ref rect, minDist, slVisualElem, TypeOfSnap.Normal, bottom);
                    // also proof under distance
                    if (_snappingDistToUse > 0)
                    {
                        Rectangle inflate = GetInflateRectangle(rect, _snappingDistToUse);
                        minDist = DetectSnapRect_BT(ref inflate, minDist, slVisualElem, TypeOfSnap.DistToBorder, bottom);
                    }
                }
                bool doit = slVisualElem.IsRefElement && onlyOneElem;
                if (!slVisualElem.IsRefElement || doit)
                    minDist = DetectSnappingLineGrid_Ver(slVisualElem, minDist, bottom);

                // the non grid screen items
                if (!slVisualElem.IsRefElement || doit)
                    minDist = DetectSnappingLineScreen_Ver(minDist, bottom);
            } // foreach

            // A bottom approach keeps the positive diff and a top approach negates it. Example: a
            // diff of 5 from the top gives an offset of -5.
            minDist = bottom ? minDist : -minDist;
            ElabDetectedSnappingLine(refElem, minDist);
            CheckIfSnappingLine_Ver(minDist);
            _elemAll_V.Clear();
            _elemAll_V.AddRange(_elemAll);
        }

        /// <summary>
        /// Every cached row position is tested for top and bottom edges and for centers, with the
        /// hit recorded against the iterated element.
        /// </summary>
        private int DetectSnappingLineGrid_Ver(SnapLineVisualElement slVisualElem, int minDist, bool bottom)
        {
            int tmp = minDist;
            foreach (Rectangle r in _gridLineRowRects)
            {
                Rectangle rectShow = r;
                tmp = DetectSnapRect_BT(ref rectShow, tmp, slVisualElem, TypeOfSnap.Grid, bottom);
                tmp = DetectSnapRect_BT_Center(ref rectShow, tmp, slVisualElem, TypeOfSnap.Grid, bottom);
            }
            return tmp;
        }
        /// <summary>
        /// Switches to the border distance for the strip checks and restores the previous value
        /// afterwards.
        /// </summary>
        private int DetectSnappingLineScreen_Ver(int minDist, bool bottom)
        {
            int tmp = minDist;
            int snap = _snappingDistToUse;
            _snappingDistToUse = this.SnappingBorderDistance;
            foreach (Rectangle r in _screenRects)
            {
                Rectangle rectShow = r;
                tmp = DetectSnapRect_BT(ref rectShow, tmp, null, TypeOfSnap.DistToBorder, bottom); ;
            }
            _snappingDistToUse = snap;
            return tmp;
        }
        /// <summary>
        /// The bottom flag shifts the rectangle by +SnappingDistance and the top flag by the
        /// negative amount. With no flags the window has zero width.
        /// </summary>
        private bool GetRefRectBasedOnDir_V(SnapLineApproachDirections direction)
        {
            bool bottom = false;
            if ((direction & SnapLineApproachDirections.Bottom) != 0)
            {
                _elemRefRectSnap = GetOffsetRectangle(_elemRefRect, this.SnappingDistance);
                bottom = true;
            }
            if ((direction & SnapLineApproachDirections.Top) != 0)
                _elemRefRectSnap = GetOffsetRectangle(_elemRefRect, -this.SnappingDistance);
            if ((int)direction == 0)
                _elemRefRectSnap = _elemRefRect;
            return bottom;
        }
        /// <summary>
        /// With no candidates, _lines is left unchanged. Otherwise _lines is cleared and rebuilt by
        /// exact-match elaboration against the reference rectangle shifted by the signed minimum.
        /// Example: reference left edge 200 with minDist -10 gives 190, which matches an element's
        /// right edge at 190.
        /// </summary>
        private void ElabDetectedSnappingLine(IVisualElem refElem, int minDist)
        {
            if (_elemToUse.Count <= 0)
                return;

            // create now the right line
            _lines.Clear();
            Rectangle rect;
            Rectangle refRect = GetOffsetRectangle(_elemRefRect, minDist);
            foreach (ElemSnapped elem in _elemToUse)
            {
                IVisualElem foundElem;
                GetElabSnappingLine(elem, out foundElem, out rect);
                // The candidate's BorderDist temporarily becomes the working distance, so
                // CreateLine stamps it on the new lines. The previous value is restored
                // afterwards.
                int snap = _snappingDistToUse;
                _snappingDistToUse = elem.BorderDist;
                // A border candidate's rectangle is inflated, so it is elaborated with NoPairs
                // only, which checks touching edges. Other candidates use the ViewOptions
                // property, not the options passed to DetectSnapping.
                ElaborateSingle(ref rect, ref refRect, foundElem, refElem,
                    elem.IsBorderDistLine ? SnapLineViewOptions.NoPairs : this.ViewOptions, false, elem.IsBorderDistLine);
                // Screen candidates have no element. Their strip rectangle is stored as the
                // default rectangle on element-less lines, for later use by distance-line
                // extraction.
                if (foundElem == null)
                    SetDefaultRectangle(rect);
                _snappingDistToUse = snap;
            }
        }
        /// <summary>
        /// An element candidate uses its element rectangle, inflated by its BorderDist when it is a
        /// border candidate. A screen candidate uses the stored strip copy.
        /// </summary>
        private void GetElabSnappingLine(ElemSnapped elemSnapped, out IVisualElem elem, out Rectangle elemRect)
        {
            elem = null;
            if (elemSnapped.SLVisualElem != null)
            {
                elem = elemSnapped.SLVisualElem.Element;
                elemRect = elemSnapped.SLVisualElem.ElemRect;
                if (elemSnapped.IsBorderDistLine)
                    elemRect = GetInflateRectangle(elemRect, elemSnapped.BorderDist);
            }
            else
            {
                elemRect = elemSnapped.ScreenRect;
            }
        }
        /// <summary>
        /// Takes the first horizontal-direction line in _lines. An alignment line is accepted
        /// directly and clears the distance candidates. A distance line is accepted only when
        /// ExtractDistlines finds a RightLeft or LeftRight line that overlaps the reference
        /// vertically. Otherwise the offset stays 0 and the earlier snap line is kept.
        /// </summary>
        private void CheckIfSnappingLine_Hor(int minDist)
        {
            if (_elemToUse.Count > 0)
            {
                SnapLine line = CheckSnappedLine(true);
                if (line != null)
                {
                    if (!line.IsBorderDistLine)
                    {
                        this.SnapLineDirHorizontal = line;
                        _offsetDirHor = minDist;
                        _distLinesHor.Clear(); // no distance lines for this rule
                    }
                    else
                    {
                        ExtractDistlines(true);
                        if (_distLinesHor.Count > 0)
                        {
                            this.SnapLineDirHorizontal = line;
                            _offsetDirHor = minDist;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works like the horizontal version, except that in the distance case the first extracted
        /// distance line becomes the vertical snap line. That may not be the line CheckSnappedLine
        /// returned.
        /// </summary>
        private void CheckIfSnappingLine_Ver(int minDist)
        {
            if (_elemToUse.Count > 0)
            {
                SnapLine line = CheckSnappedLine(false);
                if (line != null)
                {
                    if (!line.IsBorderDistLine)
                    {
                        this.SnapLineDirVertical = line;
                        _offsetDirVer = minDist;
                        _distLinesVer.Clear(); // no distance lines for this rule
                    }
                    else
                    {
                        ExtractDistlines(false);
                        if (_distLinesVer.Count > 0)
                        {
                            this.SnapLineDirVertical = (SnapLine)_distLinesVer[0];
                            _offsetDirVer = minDist;
                        }
                    }
                }
            }
        }
        #region detection_help_LR
        /// <summary>
        /// Detect snap rectangle for left and right alignment with center recognition
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <param name="left">Detect snapping to left</param>
        /// <returns></returns>
        private int DetectSnapRect_LR_Center(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap, bool left)
        {
            // Runs only when DoCenterEdge allows it and the reference is not a point. Centers are
            // computed in float and truncated, so Left 10 with Width 25 gives 22. For a left
            // approach, the element center must lie between the shifted and current reference
            // centers.
            int retValue = minDist;
            if (DoCenterEdge(typeOfSnap) && !_elemrefIsPoint)
            {
                int diff;
                int centerSel = (int)((float)elemRect.Left + (float)elemRect.Width / 2.0);
                int centerRef = (int)((float)_elemRefRect.Left + (float)_elemRefRect.Width / 2.0);
                int centerRefSL = (int)((float)_elemRefRectSnap.Left + (float)_elemRefRectSnap.Width / 2.0);
                if (left)
                {
                    if (centerSel >= centerRefSL && centerSel <= centerRef)
                    {
                        diff = centerRef - centerSel;
                        retValue = DetectSnapRect_CheckDist(diff, retValue, slVisualElem, false, ref elemRect);
                    }
                }
                else
                {
                    if (centerSel >= centerRef && centerSel <= centerRefSL)
                    {
                        diff = centerSel - centerRef;
                        retValue = DetectSnapRect_CheckDist(diff, retValue, slVisualElem, false, ref elemRect);
                    }
                }
            }
            return retValue;
        }
        /// <summary>
        /// Detect snap rectangle for left and right alignment; multiple procedures are checked
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <param name="left">Detect snapping to left</param>
        /// <returns></returns>
        private int DetectSnapRect_LR(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap, bool left)
        {
            // Dispatches to the left-approach or right-approach checks. Each applies the edge
            // pairings and returns the updated minimum.
            return left ? DetectSnapRect_L(ref elemRect, minDist, slVisualElem, typeOfSnap) :
                DetectSnapRect_R(ref elemRect, minDist, slVisualElem, typeOfSnap);
        }
        #endregion
        #region detection_help_L
        /// <summary>
        /// Detect snap rectangle for left alignment; multiple procedures are checked
        /// <para>Check the edges like L-L, R-L, ...</para>
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <returns></returns>
        private int DetectSnapRect_L(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        { // right to left
            // For a left approach, each pairing uses the window from the shifted edge up to the
            // reference edge, and diff = reference edge - element edge. Example: reference left
            // 200, distance 15, element right 190 lies in 185..200, so RL gives diff 10. The
            // opposite-edge pairings RL and LR need checkFour.
            int retValue = minDist;
            bool checkFour = DoAllEdges(typeOfSnap);
            if (checkFour && elemRect.Right >= _elemRefRectSnap.Left && elemRect.Right <= _elemRefRect.Left)
                retValue = DetectSnapRect_L_RL(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // left to left
            if (elemRect.Left >= _elemRefRectSnap.Left && elemRect.Left <= _elemRefRect.Left)
                retValue = DetectSnapRect_L_LL(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // right to right
            if (elemRect.Right >= _elemRefRectSnap.Right && elemRect.Right <= _elemRefRect.Right)
                retValue = DetectSnapRect_L_RR(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // left to right
            if (checkFour && elemRect.Left >= _elemRefRectSnap.Right && elemRect.Left <= _elemRefRect.Right)
                retValue = DetectSnapRect_L_LR(retValue, ref elemRect, slVisualElem, typeOfSnap);
            return retValue;
        }
        /// <summary>
        /// Opposite-edge pairings apply IsDistToBorderOk_LR for every snap type.
        /// </summary>
        private int DetectSnapRect_L_RL(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // right to left
            if (IsDistToBorderOk_LR(ref elemRect))
            {
                int tmp = _elemRefRect.Left - elemRect.Right;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// Same-edge pairing: DistToBorder needs the overlap test, Normal needs an allowed Left
        /// edge, and Grid is unrestricted.
        /// </summary>
        private int DetectSnapRect_L_LL(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_LR(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Left);
            if (doit)
            {
                int tmp = _elemRefRect.Left - elemRect.Left;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// Same rules as the left-left pairing, with the Right edge flag and diff = reference right
        /// - element right.
        /// </summary>
        private int DetectSnapRect_L_RR(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_LR(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Right);
            if (doit)
            {
                int tmp = _elemRefRect.Right - elemRect.Right;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = reference right - element left, gated only by the vertical overlap rule for point
        /// references.
        /// </summary>
        private int DetectSnapRect_L_LR(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // left to right
            if (IsDistToBorderOk_LR(ref elemRect))
            {
                int tmp = _elemRefRect.Right - elemRect.Left;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        #endregion
        #region detection_help_R
        /// <summary>
        /// Detect snap rectangle for right alignment; multiple procedures are checked
        /// <para>Check the edges like L-L, R-L, ...</para>
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <returns></returns>
        private int DetectSnapRect_R(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // right to right
            int retValue = minDist;
            // For a right approach, the windows run from the reference edge up to the edge shifted
            // by +SnappingDistance, and diff = element edge - reference edge. Example: reference
            // right 300, distance 15, element left 310 gives LR diff 10.
            bool checkFour = DoAllEdges(typeOfSnap);
            if (elemRect.Right >= _elemRefRect.Right && elemRect.Right <= _elemRefRectSnap.Right)
                retValue = DetectSnapRect_R_RR(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // left to right
            if (checkFour && elemRect.Left >= _elemRefRect.Right && elemRect.Left <= _elemRefRectSnap.Right)
                retValue = DetectSnapRect_R_LR(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // right to left
            if (checkFour && elemRect.Right >= _elemRefRect.Left && elemRect.Right <= _elemRefRectSnap.Left)
                retValue = DetectSnapRect_R_RL(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // left to left
            if (elemRect.Left >= _elemRefRect.Left && elemRect.Left <= _elemRefRectSnap.Left)
                retValue = DetectSnapRect_R_LL(retValue, ref elemRect, slVisualElem, typeOfSnap);
            return retValue;
        }
        /// <summary>
        /// Right-right pairing: Normal requires the Right edge flag, and DistToBorder requires the
        /// overlap rule.
        /// </summary>
        private int DetectSnapRect_R_RR(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_LR(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Right);
            if (doit)
            {
                int tmp = elemRect.Right - _elemRefRect.Right;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = element left - reference right, gated by the overlap rule for point references.
        /// </summary>
        private int DetectSnapRect_R_LR(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            if (IsDistToBorderOk_LR(ref elemRect))
            {
                int tmp = elemRect.Left - _elemRefRect.Right;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = element right - reference left, gated by the overlap rule.
        /// </summary>
        private int DetectSnapRect_R_RL(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // right to left
            if (IsDistToBorderOk_LR(ref elemRect))
            {
                int tmp = elemRect.Right - _elemRefRect.Left;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// Left-left pairing: Normal requires the Left edge flag, and diff = element left -
        /// reference left.
        /// </summary>
        private int DetectSnapRect_R_LL(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // left to left
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_LR(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Left);
            if (doit)
            {
                int tmp = elemRect.Left - _elemRefRect.Left;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        #endregion
        /// <summary>
        /// Normal snaps check opposite-edge pairings only when NoPairs is in _optionsToUse. Grid
        /// and DistToBorder always check all four pairings.
        /// </summary>
        private bool DoAllEdges(TypeOfSnap typeOfSnap)
        {
            bool ret = true;
            if (typeOfSnap == TypeOfSnap.Normal)
                if ((_optionsToUse & SnapLineViewOptions.NoPairs) == 0)
                    ret = false;
            return ret;
        }
        /// <summary>
        /// Normal snaps check centers only with ElemCenter set. Grid always passes, while
        /// DistToBorder is never passed to the center checks.
        /// </summary>
        private bool DoCenterEdge(TypeOfSnap typeOfSnap)
        {
            bool ret = true;
            if (typeOfSnap == TypeOfSnap.Normal)
                if ((_optionsToUse & SnapLineViewOptions.ElemCenter) == 0)
                    ret = false;
            return ret;
        }
        /// <summary>
        /// This only restricts point references when NoPairs is off. The candidate must overlap
        /// vertically, inclusive, with the point's rectangle or else the reference rectangle. In
        /// all other cases it returns true.
        /// </summary>
        private bool IsDistToBorderOk_LR(ref Rectangle elemRect)
        {
            bool ret = true;
            if (_elemrefIsPoint && (_optionsToUse & SnapLineViewOptions.NoPairs) == 0)
            {
                Rectangle EdgeRect;
                if (_origRectElemIsPoint != Rectangle.Empty)
                    EdgeRect = _origRectElemIsPoint;
                else
                    EdgeRect = _elemRefRect;
                ret = IsEdgeContained_H(EdgeRect, elemRect);
            }
            return ret;
        }
        /// <summary>
        /// Check if edge is valid
        /// </summary>
        /// <param name="mustMatch">Match true for this edge</param>
        /// <returns>True if valid, false if invalid</returns>
        private bool IsEdgeOk(SnapLineRectEdges mustMatch)
        {
            // For a point reference with NoPairs off, every bit of mustMatch must be present in
            // _edge. Otherwise any edge is allowed.
            bool ret = true;
            if (_elemrefIsPoint && (_optionsToUse & SnapLineViewOptions.NoPairs) == 0 && (_edge & mustMatch) != mustMatch)
                ret = false;
            return ret;
        }
        /// <summary>
        /// Detect snap rectangle for top and bottom alignment with center detection
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <param name="bottom">Detect snapping to bottom</param>
        /// <returns></returns>
        private int DetectSnapRect_BT_Center(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap, bool bottom)
        {
            // The center is Bottom - Height / 2, computed in float and truncated. Example: Top 10
            // and Height 25 give 35 - 12.5 = 22.5, then 22. For a bottom approach, the element
            // center must lie between the current and shifted reference centers.
            int retValue = minDist;
            if (DoCenterEdge(typeOfSnap) && !_elemrefIsPoint)
            {
                int diff;
                int centerSel = (int)((float)elemRect.Bottom - (float)elemRect.Height / 2.0);
                int centerRef = (int)((float)_elemRefRect.Bottom - (float)_elemRefRect.Height / 2.0);
                int centerRefSL = (int)((float)_elemRefRectSnap.Bottom - (float)_elemRefRectSnap.Height / 2.0);
                if (bottom)
                {
                    if (centerSel >= centerRef && centerSel <= centerRefSL)
                    {
                        diff = centerSel - centerRef;
                        retValue = DetectSnapRect_CheckDist(diff, retValue, slVisualElem, false, ref elemRect);
                    }
                }
                else
                {
                    if (centerSel >= centerRefSL && centerSel <= centerRef)
                    {
                        diff = centerRef - centerSel;
                        retValue = DetectSnapRect_CheckDist(diff, retValue, slVisualElem, false, ref elemRect);
                    }
                }
            }
            return retValue;
        }
        /// <summary>
        /// Detect snap rectangle for top and bottom alignment; multiple procedures are checked
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <param name="bottom">Detect snapping to bottom</param>
        /// <returns></returns>
        private int DetectSnapRect_BT(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap, bool bottom)
        {
            // Dispatches to the bottom-approach or top-approach edge checks, returning the updated
            // minimum.
            return bottom ? DetectSnapRect_B(ref elemRect, minDist, slVisualElem, typeOfSnap) :
                DetectSnapRect_T(ref elemRect, minDist, slVisualElem, typeOfSnap);
        }
        #region detection_help_B
        /// <summary>
        /// Detect snap rectangle for bottom alignment; multiple procedures are checked
        /// <para>Check the edges like T-T, B-T, ...</para>
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <returns></returns>
        private int DetectSnapRect_B(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // top to top
            int retValue = minDist;
            // For a bottom approach, the windows run from the reference edge to the edge shifted
            // by +SnappingDistance, and diff = element edge - reference edge. Example: reference
            // bottom 400, distance 15, element top 405 gives TB diff 5.
            bool checkFour = DoAllEdges(typeOfSnap);
            if (elemRect.Top >= _elemRefRect.Top && elemRect.Top <= _elemRefRectSnap.Top)
                retValue = DetectSnapRect_B_TT(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // bottom to top
            if (checkFour && elemRect.Bottom >= _elemRefRect.Top && elemRect.Bottom <= _elemRefRectSnap.Top)
                retValue = DetectSnapRect_B_BT(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // top to bottom
            if (checkFour && elemRect.Top >= _elemRefRect.Bottom && elemRect.Top <= _elemRefRectSnap.Bottom)
                retValue = DetectSnapRect_B_TB(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // bottom to bottom
            if (elemRect.Bottom >= _elemRefRect.Bottom && elemRect.Bottom <= _elemRefRectSnap.Bottom)
                retValue = DetectSnapRect_B_BB(retValue, ref elemRect, slVisualElem, typeOfSnap);
            return retValue;
        }
        /// <summary>
        /// Top-top pairing: Normal requires the Top edge flag, and DistToBorder requires the
        /// horizontal overlap rule.
        /// </summary>
        private int DetectSnapRect_B_TT(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // top to top
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_BT(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Top);
            if (doit)
            {
                int tmp = elemRect.Top - _elemRefRect.Top;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = element bottom - reference top, gated by the horizontal overlap rule for point
        /// references.
        /// </summary>
        private int DetectSnapRect_B_BT(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // bottom to top
            if (IsDistToBorderOk_BT(ref elemRect))
            {
                int tmp = elemRect.Bottom - _elemRefRect.Top;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = element top - reference bottom, gated by the same overlap rule.
        /// </summary>
        private int DetectSnapRect_B_TB(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // top to bottom
            if (IsDistToBorderOk_BT(ref elemRect))
            {
                int tmp = elemRect.Top - _elemRefRect.Bottom;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// Bottom-bottom pairing: Normal requires the Bottom edge flag, and diff = element bottom -
        /// reference bottom.
        /// </summary>
        private int DetectSnapRect_B_BB(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // bottom to bottom
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_BT(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Bottom);
            if (doit)
            {
                int tmp = elemRect.Bottom - _elemRefRect.Bottom;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        #endregion
        #region detection_help_T
        /// <summary>
        /// Detect snap rectangle for top alignment; multiple procedures are checked
        /// <para>Check the edges like T-T, B-T, ...</para>
        /// </summary>
        /// <param name="elemRect">rectangle of the based element</param>
        /// <param name="minDist">Minimum distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="typeOfSnap">Snap procedure</param>
        /// <returns></returns>
        private int DetectSnapRect_T(ref Rectangle elemRect, int minDist, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            int retValue = minDist;
            // For a top approach, the windows run from the edge shifted by -SnappingDistance up to
            // the reference edge, and diff = reference edge - element edge.
            bool checkFour = DoAllEdges(typeOfSnap);
            // top to bottom
            if (checkFour && elemRect.Top >= _elemRefRectSnap.Bottom && elemRect.Top <= _elemRefRect.Bottom)
                retValue = DetectSnapRect_T_TB(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // bottom to bottom
            if (elemRect.Bottom >= _elemRefRectSnap.Bottom && elemRect.Bottom <= _elemRefRect.Bottom)
                retValue = DetectSnapRect_T_BB(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // top to top
            if (elemRect.Top >= _elemRefRectSnap.Top && elemRect.Top <= _elemRefRect.Top)
                retValue = DetectSnapRect_T_TT(retValue, ref elemRect, slVisualElem, typeOfSnap);
            // bottom to top
            if (checkFour && elemRect.Bottom >= _elemRefRectSnap.Top && elemRect.Bottom <= _elemRefRect.Top)
                retValue = DetectSnapRect_T_BT(retValue, ref elemRect, slVisualElem, typeOfSnap);
            return retValue;
        }
        /// <summary>
        /// Top-top for a top approach: diff = reference top - element top, gated by the Top edge
        /// flag for Normal snaps.
        /// </summary>
        private int DetectSnapRect_T_TT(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // top to top
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_BT(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Top);
            if (doit)
            {
                int tmp = _elemRefRect.Top - elemRect.Top;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = reference top - element bottom, gated by the horizontal overlap rule.
        /// </summary>
        private int DetectSnapRect_T_BT(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // bottom to top
            if (IsDistToBorderOk_BT(ref elemRect))
            {
                int tmp = _elemRefRect.Top - elemRect.Bottom;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// diff = reference bottom - element top, gated by the horizontal overlap rule.
        /// </summary>
        private int DetectSnapRect_T_TB(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // top to bottom
            if (IsDistToBorderOk_BT(ref elemRect))
            {
                int tmp = _elemRefRect.Bottom - elemRect.Top;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        /// <summary>
        /// Bottom-bottom for a top approach: diff = reference bottom - element bottom, gated by the
        /// Bottom edge flag for Normal snaps.
        /// </summary>
        private int DetectSnapRect_T_BB(int retValue, ref Rectangle elemRect, SnapLineVisualElement slVisualElem, TypeOfSnap typeOfSnap)
        {
            // bottom to bottom
            bool doit = true;
            if (typeOfSnap == TypeOfSnap.DistToBorder)
                doit = IsDistToBorderOk_BT(ref elemRect);
            else if (typeOfSnap == TypeOfSnap.Normal)
                doit = IsEdgeOk(SnapLineRectEdges.Bottom);
            if (doit)
            {
                int tmp = _elemRefRect.Bottom - elemRect.Bottom;
                retValue = DetectSnapRect_CheckDist(tmp, retValue, slVisualElem, typeOfSnap == TypeOfSnap.DistToBorder, ref elemRect);
            }
            return retValue;
        }
        #endregion
        /// <summary>
        /// Horizontal counterpart of IsDistToBorderOk_LR. A point reference without NoPairs needs
        /// an inclusive x-span overlap with the point's rectangle or the reference rectangle.
        /// </summary>
        private bool IsDistToBorderOk_BT(ref Rectangle elemRect)
        {
            bool ret = true;
            if (_elemrefIsPoint && (_optionsToUse & SnapLineViewOptions.NoPairs) == 0)
            {
                Rectangle EdgeRect;
                if (_origRectElemIsPoint != Rectangle.Empty)
                    EdgeRect = _origRectElemIsPoint;
                else
                    EdgeRect = _elemRefRect;
                ret = IsEdgeContained_V(EdgeRect, elemRect);
            }
            return ret;
        }
        /// <summary>
        /// Proof if rect is smaller than the actual detected rect
        /// </summary>
        /// <param name="diff">Actual proof distance</param>
        /// <param name="minDist">Minimum detected distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="distToBord">Detection with a distance to the border of the snap rect of elemRef</param>
        /// <param name="elemRect">elem rect to check; surrounding rect is for distances checked</param>
        /// <returns></returns>
        private int DetectSnapRect_CheckDist(int diff, int minDist, SnapLineVisualElement slVisualElem, bool distToBord, ref Rectangle elemRect)
        {
            // DistToBorder candidates go to the border rule. Normal and Grid candidates go to the
            // alignment rule, which also records elements in _elemAll.
            int retValue = minDist;
            if (distToBord)
                DetectSnapRect_CheckDistToBord(diff, ref retValue, slVisualElem, ref elemRect);
            else
                DetectSnapRect_CheckDistToNormal(diff, ref retValue, slVisualElem);
            return retValue;
        }
        /// <summary>
        /// Proof if rect is smaller than the actual detected rect
        /// <para>This is for distance to border</para>
        /// </summary>
        /// <param name="diff">Actual proof distance</param>
        /// <param name="retValue">Minimum detected distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        /// <param name="elemRect">elem rect to check; surrounding rect is for distances checked</param>
        private void DetectSnapRect_CheckDistToBord(int diff, ref int retValue, SnapLineVisualElement slVisualElem, ref Rectangle elemRect)
        {
            // A smaller diff clears the candidates and sets the new minimum. An equal diff
            // appends, so several border candidates can share one minimum. BorderDist records the
            // working distance, which is the element or border distance. These candidates are not
            // added to _elemAll.
            if (diff <= retValue)
            {
                if (diff < retValue)
                {
                    _elemToUse.Clear();
                    retValue = diff;
                }
                ElemSnapped elemSnapped = new ElemSnapped(slVisualElem, true, _snappingDistToUse);
                if (slVisualElem == null)
                {
                    // only for screen
                    elemSnapped.ScreenRect = new Rectangle(elemRect.X, elemRect.Y, elemRect.Width, elemRect.Height);
                }
                _elemToUse.Add(elemSnapped);
            }
        }
        /// <summary>
        /// Proof if rect is smaller than the actual detected rect
        /// <para>This is for distance to elechent</para>
        /// </summary>
        /// <param name="diff">Actual proof distance</param>
        /// <param name="retValue">Minimum detected distance</param>
        /// <param name="slVisualElem">Element used to determine the surrounding rectangle or null when rectangle just only for drawing</param>
        private void DetectSnapRect_CheckDistToNormal(int diff, ref int retValue, SnapLineVisualElement slVisualElem)
        {
            // A strictly smaller diff replaces all candidates with this one. On a tie, border
            // candidates are removed, and this one is added only if the list is then empty. A tie
            // with an existing alignment candidate therefore keeps the earlier one. Example: a
            // border candidate at 10 plus an edge at 10 leaves only the edge.
            if (diff <= retValue)
            {
                if (diff < retValue)
                {
                    _elemToUse.Clear();
                    retValue = diff;
                    _elemToUse.Add(new ElemSnapped(slVisualElem, false, _snappingDistToUse));
                }
                // if two at exactly the same place? --> delete border elements
                else if (!PRIORITY_DIST)
                {
                    DetectSnapRect_CheckDistToNormal_Remove();
                    if (_elemToUse.Count <= 0)
                    {
                        retValue = diff;
                        _elemToUse.Add(new ElemSnapped(slVisualElem, false, _snappingDistToUse));
                    }
                }
            }
            // The element is recorded for every call that reaches here, whether or not it became
            // the minimum.
            AddToAllList(slVisualElem);
        }
        private void DetectSnapRect_CheckDistToNormal_Remove()
        {
            // Removes one border candidate per pass and restarts the foreach, because removing
            // from a List during enumeration makes its enumerator throw.
            bool doit = true;
            while (doit)
            {
                doit = false;
                foreach (ElemSnapped eh in _elemToUse)
                {
                    if (eh.IsBorderDistLine)
                    {
                        _elemToUse.Remove(eh);
                        doit = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The Contains check keeps each element only once.
        /// </summary>
        private void AddToAllList(SnapLineVisualElement slVisualElem)
        {
            if (!_elemAll.Contains(slVisualElem))
                _elemAll.Add(slVisualElem);
        }
        #endregion
        #region help_Elaborate
        /// <summary>
        /// Do elaborate lines
        /// </summary>
        /// <param name="visualElemList">List with all elements to proof</param>
        /// <param name="refElement">Selected element</param>
        /// <param name="options">Snap line detection options</param>
        /// <param name="forceToUse">Null if not existing, else a valid detect rectangle</param>
        private void DoElaborate(List<SnapLineVisualElement> visualElemList, IVisualElem refElement, SnapLineViewOptions options, Rectangle? forceToUse = null)
        {
            // A null or empty list, or a null reference element, returns at once, and _lines stays
            // cleared.
            if (visualElemList == null || visualElemList.Count <= 0 || refElement == null)
                return;

            bool onlyOne = visualElemList.Count == 1;
            Rectangle elemRefRect = _itfHelper.GetCompleteSurroundingRect(refElement, IsLineWidthExcluded);
            // A non-empty forced rectangle replaces the reference rectangle for every comparison.
            if (forceToUse != null && forceToUse != Rectangle.Empty)
                elemRefRect = forceToUse.Value;

            Rectangle rect;
            foreach (SnapLineVisualElement slVisualElem in visualElemList)
            {
                // determine surrounding rectangle of iVisuElement
                IVisualElem elem = slVisualElem.Element;
                rect = slVisualElem.ElemRect;

                // The reference element is skipped unless it is the only entry. In that lone case
                // only grid-based lines can appear.
                if (!slVisualElem.IsRefElement || onlyOne)
                {
                    ElaborateSingle(ref rect, ref elemRefRect, elem, refElement, options, onlyOne, false);
                    // also proof under distance
                    if (_snappingDistToUse > 0)
                    {
                        // The element is inflated by the element distance, so touching edges mean
                        // the gap equals that distance. Example: element right edge 100 and
                        // distance 10 give an inflated right edge of 110, and a reference left
                        // edge at 110 yields a border-distance RightLeft line.
                        Rectangle inflate = GetInflateRectangle(rect, _snappingDistToUse);
                        ElaborateSingle(ref inflate, ref elemRefRect, elem, refElement, SnapLineViewOptions.NoPairs, onlyOne, true);
                    }
                }
            }
            // Border strips are handled after all elements, with the border distance.
            ElaborateScreenRect(refElement, ref elemRefRect, onlyOne);
        }
        /// <summary>
        /// Elaborate for the screen rect
        /// </summary>
        /// <param name="refElement">referenced element</param>
        /// <param name="elemRefRect">reference rectangle</param>
        /// <param name="alone">Only one element selected</param>
        private void ElaborateScreenRect(IVisualElem refElement, ref Rectangle elemRefRect, bool alone)
        {
            // the non grid screen items
            int margin = _snappingDistToUse;
            // The border distance is swapped in so that strip lines carry it as BorderDist. The
            // previous value is restored after the loop.
            _snappingDistToUse = this.SnappingBorderDistance;
            foreach (var r in _screenRects)
            {
                Rectangle rectShow = r;
                ElaborateSingle(ref rectShow, ref elemRefRect, null, refElement, SnapLineViewOptions.NoPairs, alone, true);
                // After each strip, element-less lines without a default rectangle receive this
                // strip, so each strip's lines keep their own rectangle.
                SetDefaultRectangle(r);
            }
            _snappingDistToUse = margin;
        }
        /// <summary>
        /// Only lines with no element and an Empty default rectangle are touched, so the first
        /// rectangle assigned stays.
        /// </summary>
        private void SetDefaultRectangle(Rectangle rect)
        {
            foreach (ISnapLine line in _lines)
            {
                if (line.Element == null && line.RectangleElementDefault == Rectangle.Empty)
                    line.RectangleElementDefault = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
        /// <summary>
        /// Grows the rectangle by size on every side, then keeps it inside the display. Setting X
        /// or Y keeps the width or height, so the rectangle slides. The right and bottom checks
        /// then trim it to end at the display edge. Example: (5,5,20,20) with size 10 gives
        /// (-5,-5,40,40), then (0,0,40,40).
        /// </summary>
        private Rectangle GetInflateRectangle(Rectangle elemRect, int size)
        {
            Rectangle rectTmp = elemRect;
            rectTmp.Inflate(new Size(size, size));
            if (rectTmp.X < 0)
                rectTmp.X = 0;
            if (rectTmp.Y < 0)
                rectTmp.Y = 0;
            if (rectTmp.Right > _visuWidth)
                rectTmp.Width = _visuWidth - rectTmp.X;
            if (rectTmp.Bottom > _visuHeight)
                rectTmp.Height = _visuHeight - rectTmp.Y;
            return rectTmp;
        }
        /// <summary>
        /// Moves X and Y by the same amount. Example: (100,50,…) with size -15 gives (85,35,…).
        /// </summary>
        private Rectangle GetOffsetRectangle(Rectangle elemRect, int size)
        {
            Rectangle rectTmp = elemRect;
            rectTmp.Offset(new Point(size, size));
            return rectTmp;
        }
        /// <summary>
        /// Returns the first line in _lines order that matches the requested direction, or null if
        /// none does.
        /// </summary>
        private SnapLine CheckSnappedLine(bool horizontal)
        {
            SnapLine foundLine = null;
            foreach (SnapLine line in _lines)
            {
                if (horizontal)
                {
                    if (!IsLineSnappingHorizontalDir(line))
                        continue;
                    // only one line can exist
                    foundLine = line;
                    break;
                }
                // only one line can exist
                if (IsLineSnappingVerticalDir(line))
                {
                    foundLine = line;
                    break;
                }
            }

            return foundLine;
        }
        /// <summary>
        /// Builds a duplicate-free list of distance lines against the reference rectangle captured
        /// at detection time, or the point rectangle. The stored list is replaced with a new object
        /// instead of being cleared.
        /// </summary>
        private void ExtractDistlines(bool horizontal)
        {
            List<ISnapLine> distLines = new List<ISnapLine>(_lines.Count);
            Rectangle rectElemref = _elemRefRect;
            if (_elemrefIsPoint && _origRectElemIsPoint != Rectangle.Empty)
                rectElemref = _origRectElemIsPoint;
            foreach (ISnapLine line in _lines)
            {
                ISnapLine lineTmp;
                if (horizontal)
                    lineTmp = ExtractDistlines_H(rectElemref, line);
                else
                    lineTmp = ExtractDistlines_V(rectElemref, line);

                if (lineTmp != null && !distLines.Contains(lineTmp))
                    distLines.Add(lineTmp);
            }

            if (horizontal)
                _distLinesHor = distLines;
            else
                _distLinesVer = distLines;
        }
        /// <summary>
        /// Only RightLeft and LeftRight lines qualify. A line is returned when its element
        /// rectangle, or its default rectangle, overlaps the reference vertically.
        /// </summary>
        private ISnapLine ExtractDistlines_H(Rectangle rectElemref, ISnapLine line)
        {
            ISnapLine retLine = null;
            if (line.LineType == SnapLineType.RightLeft || line.LineType == SnapLineType.LeftRight)
            {
                Rectangle rectElem;
                if (line.Element != null)
                    rectElem = _itfHelper.GetCompleteSurroundingRect(line.Element, IsLineWidthExcluded);
                else
                    rectElem = line.RectangleElementDefault;

                if (IsEdgeContained_H(rectElemref, rectElem))
                    retLine = line;
            }
            return retLine;
        }
        /// <summary>
        /// Inclusive overlap test on y spans: true when an endpoint of either span lies inside the
        /// other. Example: reference 0..10 and element 10..20 give true because touching counts;
        /// 0..10 and 11..20 give false.
        /// </summary>
        private bool IsEdgeContained_H(Rectangle rectElemref, Rectangle rectElem)
        {
            bool isContained = false;
            if (rectElemref.Top >= rectElem.Top && rectElemref.Top <= rectElem.Bottom || rectElemref.Bottom >= rectElem.Top && rectElemref.Bottom <= rectElem.Bottom)
                isContained = true;
            if (rectElem.Top >= rectElemref.Top && rectElem.Top <= rectElemref.Bottom || rectElem.Bottom >= rectElemref.Top && rectElem.Bottom <= rectElemref.Bottom)
                isContained = true;
            return isContained;
        }
        /// <summary>
        /// Only BottomTop and TopBottom lines qualify. A line is returned when its rectangle
        /// overlaps the reference horizontally.
        /// </summary>
        private ISnapLine ExtractDistlines_V(Rectangle rectElemref, ISnapLine line)
        {
            ISnapLine retLine = null;
            if (line.LineType == SnapLineType.BottomTop || line.LineType == SnapLineType.TopBottom)
            {
                Rectangle rectElem;
                if (line.Element != null)
                    rectElem = _itfHelper.GetCompleteSurroundingRect(line.Element, IsLineWidthExcluded);
                else
                    rectElem = line.RectangleElementDefault;

                if (IsEdgeContained_V(rectElemref, rectElem))
                    retLine = line;
            }
            return retLine;
        }
        /// <summary>
        /// Inclusive overlap test on x spans, built the same way as the y-span version.
        /// </summary>
        private bool IsEdgeContained_V(Rectangle rectElemref, Rectangle rectElem)
        {
            bool isContained = false;
            if (rectElemref.Left >= rectElem.Left && rectElemref.Left <= rectElem.Right || rectElemref.Right >= rectElem.Left && rectElemref.Right <= rectElem.Right)
                isContained = true;
            if (rectElem.Left >= rectElemref.Left && rectElem.Left <= rectElemref.Right || rectElem.Right >= rectElemref.Left && rectElem.Right <= rectElemref.Right)
                isContained = true;
            return isContained;
        }
        #endregion
        #endregion

        #region Grid lines
        /// <summary>
        /// The strips run along the left, right, top and bottom display edges. Example: 800x600
        /// with distance 20 gives (0,0,20,600), (780,0,20,600), (0,0,800,20) and (0,580,800,20).
        /// </summary>
        private void SetScreenRects()
        {
            _screenRects.Clear();
            if (this.SnappingBorderDistance > 0 && _visuSize != Size.Empty)
            {
                _screenRects.Add(new Rectangle(0, 0, this.SnappingBorderDistance, _visuSize.Height));
                _screenRects.Add(new Rectangle(_visuSize.Width - this.SnappingBorderDistance, 0, this.SnappingBorderDistance, _visuSize.Height));
                _screenRects.Add(new Rectangle(0, 0, _visuSize.Width, this.SnappingBorderDistance));
                _screenRects.Add(new Rectangle(0, _visuSize.Height - this.SnappingBorderDistance, _visuSize.Width, this.SnappingBorderDistance));
            }
        }
        private void SetGridLineColRects()
        {
            _gridLineColRects.Clear();
            // Example: width 800 with 4 columns gives column width 200 and rectangles at x 200,
            // 400 and 600. The loop stops before 800, so there is no line at the right edge.
            if (this.GridLinesCol >= 2 && _visuWidth != -1 && _visuHeight != -1)
            {
                int colWidth = _visuWidth / this.GridLinesCol;
                if (colWidth > MIN_GRID_X)
                {
                    int progX = colWidth;
                    do
                    {
                        _gridLineColRects.Add(new Rectangle(progX, 0, 0, _visuHeight));
                        progX += colWidth;
                    }
                    while (progX < _visuWidth);
                }
            }
        }
        private void SetGridLineRowRects()
        {
            _gridLineRowRects.Clear();
            // Example: height 600 with 2 rows gives a single row rectangle at y 300. The row
            // height must be at least 3.
            if (this.GridLinesRow >= 2 && _visuWidth != -1 && _visuHeight != -1)
            {
                int rowHeight = _visuHeight / this.GridLinesRow;
                if (rowHeight >= MIN_GRID_Y)
                {
                    int progY = rowHeight;
                    do
                    {
                        _gridLineRowRects.Add(new Rectangle(0, progY, _visuWidth, 0));
                        progY += rowHeight;
                    }
                    while (progY < _visuHeight);
                }
            }
        }
        #endregion

        #region help_DoElaborate
        /// <summary>
        /// Elaborate a single element with reference element based on options
        /// </summary>
        /// <param name="rect">Element rectangle</param>
        /// <param name="refRect">Referenced element rectangle</param>
        /// <param name="elem">Element to elaborate</param>
        /// <param name="elemRef">Empty or newly moved element to detect</param>
        /// <param name="options">Options how to detect</param>
        /// <param name="alone">Only one element will be elaborated</param>
        /// <param name="borderDist">Elaborate elements for distance to border</param>
        private void ElaborateSingle(ref Rectangle rect, ref Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef, SnapLineViewOptions options, bool alone, bool borderDist)
        {
            // The options are stored in _optionsToUse and stay set after return, where later
            // detection checks and CreateLine read them. When alone, pair and touching-edge checks
            // are skipped, leaving grid and grid-center lines.
            _optionsToUse = options;

            ElaboratePairs(ref rect, ref refRect, elem, elemRef, alone);

            if (!alone)
            {
                ElaborateNoPairs(ref rect, ref refRect, elem, elemRef, borderDist);
                ElaborateElemCenter(ref rect, ref refRect, elem, elemRef);
            }

            ElaborateElemScreenCenter(ref refRect, elem, elemRef);
        }
        /// <summary>
        /// Elaborate element with reference element for pairs
        /// </summary>
        private void ElaboratePairs(ref Rectangle rect, ref Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef, bool alone)
        {
            // Pairs
            if ((_optionsToUse & SnapLineViewOptions.Pairs) != 0 && !alone)
            {
                // Pairs need exact equality. Example: both tops at 40 give a TopTop line drawn at
                // y 40 across both rectangles.
                if (rect.Top == refRect.Top)
                    LineTopTop(ref rect, ref refRect, elem, elemRef, SnapLineType.TopTop);

                if (rect.Bottom == refRect.Bottom)
                    LineBottomBottom(ref rect, ref refRect, elem, elemRef, SnapLineType.BottomBottom);

                if (rect.Right == refRect.Right)
                    LineRightRight(ref rect, ref refRect, elem, elemRef, SnapLineType.RightRight);

                if (rect.Left == refRect.Left)
                    LineLeftLeft(ref rect, ref refRect, elem, elemRef, SnapLineType.LeftLeft);
            }

            // GridLines for the screen
            if ((_optionsToUse & SnapLineViewOptions.GridLines) != 0)
            {
                // Grid-line checks run whenever the GridLines option is set, including for a lone
                // element.
                ElaborateLineGridRow(ref refRect, elem, elemRef, ElaborateLineGridRowTB);
                ElaborateLineGridCol(ref refRect, elem, elemRef, ElaborateLineGridColLR);
            }
        }
        /// <summary>
        /// Elaborate column grid lines
        /// </summary>
        private void ElaborateLineGridColLR(Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef, int progX)
        {
            // A grid x equal to the reference right edge gives GridRight, and one equal to the
            // left edge gives GridLeft. The grid rectangle starts at y 0, so the line runs from 0
            // to the larger of the display height and the reference bottom.
            if (_visuWidth != -1 && _visuHeight != -1)
            {
                Rectangle rectGrid;
                if (progX == refRect.Right)
                {
                    rectGrid = new Rectangle(0, 0, progX, _visuHeight);
                    LineRightRight(ref rectGrid, ref refRect, elem, elemRef, SnapLineType.GridRight);
                }
                if (progX == refRect.Left)
                {
                    rectGrid = new Rectangle(progX, 0, _visuWidth, _visuHeight);
                    LineLeftLeft(ref rectGrid, ref refRect, elem, elemRef, SnapLineType.GridLeft);
                }
            }
        }
        /// <summary>
        /// Elaborate row grid lines
        /// </summary>
        private void ElaborateLineGridRowTB(
            Rectangle refRect, IVisualElem elem, IVisualElem elemRef, int progY)
        {
            // A grid y equal to the reference top gives GridTop, and one equal to the bottom gives
            // GridBottom. The line spans from x 0 to the larger of the display width and the
            // reference right edge.
            if (_visuWidth != -1 && _visuHeight != -1)
            {
                Rectangle rectGrid;
                if (progY == refRect.Top)
                {
                    rectGrid = new Rectangle(0, progY, _visuWidth, _visuHeight);
                    LineTopTop(ref rectGrid, ref refRect, elem, elemRef, SnapLineType.GridTop);
                }
                if (progY == refRect.Bottom)
                {
                    rectGrid = new Rectangle(0, progY, _visuWidth, _visuHeight);
                    LineBottomBottom(ref rectGrid, ref refRect, elem, elemRef, SnapLineType.GridBottom);
                }
            }
        }
        /// <summary>
        /// Elaborate all column lines with given procedure
        /// </summary>
        private void ElaborateLineGridCol(ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, Action<Rectangle, IVisualElem, IVisualElem, int> elabMethod)
        {
            // Positions are recomputed from the current GridLinesCol on each call, with the same
            // spacing as SetGridLineColRects but without needing ReInit.
            if (this.GridLinesCol >= 2 && _visuWidth != -1 && _visuHeight != -1)
            {
                int colWidth = _visuWidth / this.GridLinesCol;
                if (colWidth > MIN_GRID_X)
                {
                    int progX = colWidth;
                    do
                    {
                        elabMethod(refRect, elem, elemRef, progX);
                        progX += colWidth;
                    }
                    while (progX < _visuWidth);
                }
            }
        }
        /// <summary>
        /// Elaborate all row lines with given procedure
        /// </summary>
        private void ElaborateLineGridRow(ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, Action<Rectangle, IVisualElem, IVisualElem, int> elabMethod)
        {
            // Row positions are recomputed from the current GridLinesRow, with the same spacing as
            // SetGridLineRowRects.
            if (this.GridLinesRow >= 2 && _visuWidth != -1 && _visuHeight != -1)
            {
                int rowHeight = _visuHeight / this.GridLinesRow;
                if (rowHeight >= MIN_GRID_Y)
                {
                    int progY = rowHeight;
                    do
                    {
                        elabMethod(refRect, elem, elemRef, progY);
                        progY += rowHeight;
                    }
                    while (progY < _visuHeight);
                }
            }
        }
        /// <summary>
        /// Elaborate element with reference element for no pairs
        /// </summary>
        private void ElaborateNoPairs(ref Rectangle rect, ref Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef, bool borderDist)
        {
            // NoPairs
            if ((_optionsToUse & SnapLineViewOptions.NoPairs) != 0)
            {
                // Touching opposite edges create lines. When the rectangle is an inflated one, the
                // line is marked as a distance-to-border line.
                if (rect.Top == refRect.Bottom)
                    SetAsBorderDist(LineTopBottom(ref rect, ref refRect, elem, elemRef), borderDist);

                if (rect.Bottom == refRect.Top)
                    SetAsBorderDist(LineBottomTop(ref rect, ref refRect, elem, elemRef), borderDist);

                if (rect.Left == refRect.Right)
                    SetAsBorderDist(LineLeftRight(ref rect, ref refRect, elem, elemRef), borderDist);

                if (rect.Right == refRect.Left)
                    SetAsBorderDist(LineRightLeft(ref rect, ref refRect, elem, elemRef), borderDist);
            }
        }
        /// <summary>
        /// This only ever sets the flag to true; a false argument leaves it unchanged.
        /// </summary>
        private void SetAsBorderDist(SnapLine line, bool borderDist)
        {
            if (borderDist)
                line.IsBorderDistLine = borderDist;
        }
        /// <summary>
        /// Elaborate element with reference element for element center
        /// </summary>
        private void ElaborateElemCenter(ref Rectangle rect, ref Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef)
        {
            // Element center lines
            if ((_optionsToUse & SnapLineViewOptions.ElemCenter) != 0)
            {
                // Centers use integer division. Example: Top 10 with Height 20 gives 20, and Top
                // 15 with Height 11 gives 20, so a CenterHor line is created.
                if (rect.Top + (rect.Height / 2) == refRect.Top + (refRect.Height / 2))
                    LineElemCenterHor(ref rect, ref refRect, elem, elemRef);

                if (rect.Left + rect.Width / 2 == refRect.Left + refRect.Width / 2)
                    LineElemCenterVer(ref rect, ref refRect, elem, elemRef);
            }
        }
        /// <summary>
        /// Elaborate element with reference element for element screen center
        /// </summary>
        private void ElaborateElemScreenCenter(ref Rectangle refRect,
            IVisualElem elem, IVisualElem elemRef)
        {
            // GridLine detection for the height of the screen
            if ((_optionsToUse & SnapLineViewOptions.GridLines) != 0 &&
                (_optionsToUse & SnapLineViewOptions.GridLinesCenter) != 0)
            {
                // Both GridLines and GridLinesCenter must be set.
                ElaborateLineGridRow(ref refRect, elem, elemRef, ElaborateLineGridRowCenter);
                ElaborateLineGridCol(ref refRect, elem, elemRef, ElaborateLineGridColCenter);
            }
        }
        /// <summary>
        /// Height grid center lines
        /// </summary>
        private void ElaborateLineGridRowCenter(Rectangle refRect, IVisualElem elem, IVisualElem elemRef, int progY)
        {
            // A grid row that equals the reference vertical center, computed with integer
            // division, gives a full-width GridCenterHor line.
            if (_visuWidth != -1 && _visuHeight != -1 &&
                progY == refRect.Top + refRect.Height / 2)
                LineElemScreenCenterHor(elem, elemRef, progY);
        }
        /// <summary>
        /// Width grid center lines
        /// </summary>
        private void ElaborateLineGridColCenter(Rectangle refRect, IVisualElem elem, IVisualElem elemRef, int progX)
        {
            // A grid column that equals the reference horizontal center gives a full-height
            // GridCenterVer line.
            if (_visuWidth != -1 && _visuHeight != -1 && progX == refRect.Left + refRect.Width / 2)
                LineElemScreenCenterVer(elem, elemRef, progX);
        }
        #endregion
        #region core_DoElaborate
        /// <summary>
        /// Element lines for TopTop
        /// </summary>
        private void LineTopTop(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, SnapLineType lineType)
        {
            // The line lies at the reference top and spans the union of both rectangles
            // horizontally.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left, refRect.Top);
            Point P2 = new Point(unionRect.Right, refRect.Top);
            CreateLine(P1, P2, lineType, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for BottomBottom
        /// </summary>
        private void LineBottomBottom(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, SnapLineType lineType)
        {
            // The line lies at the reference bottom and spans the union horizontally.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left, refRect.Bottom);
            Point P2 = new Point(unionRect.Right, refRect.Bottom);
            CreateLine(P1, P2, lineType, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for RightRight
        /// </summary>
        private void LineRightRight(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, SnapLineType lineType)
        {
            // The line lies at the reference right edge and spans the union vertically.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(refRect.Right, unionRect.Top);
            Point P2 = new Point(refRect.Right, unionRect.Bottom);
            CreateLine(P1, P2, lineType, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for LeftLeft
        /// </summary>
        private void LineLeftLeft(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef, SnapLineType lineType)
        {
            // The line lies at the reference left edge and spans the union vertically.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(refRect.Left, unionRect.Top);
            Point P2 = new Point(refRect.Left, unionRect.Bottom);
            CreateLine(P1, P2, lineType, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for TopBottom
        /// </summary>
        private SnapLine LineTopBottom(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // Drawn at the reference bottom, where the element's top touches it. The line is
            // returned so the caller can mark it as a distance line.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left, refRect.Bottom);
            Point P2 = new Point(unionRect.Right, refRect.Bottom);
            return CreateLine(P1, P2, SnapLineType.TopBottom, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for BottomTop
        /// </summary>
        private SnapLine LineBottomTop(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // Drawn at the reference top, where the element's bottom touches it. Its P1.Y is the y
            // that AddDistanceSingleLine_V later measures to.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left, refRect.Top);
            Point P2 = new Point(unionRect.Right, refRect.Top);
            return CreateLine(P1, P2, SnapLineType.BottomTop, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for LeftRight
        /// </summary>
        private SnapLine LineLeftRight(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // Drawn at the reference right edge. This x becomes the P1.X that
            // AddDistanceSingleLine_H measures from.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(refRect.Right, unionRect.Top);
            Point P2 = new Point(refRect.Right, unionRect.Bottom);
            return CreateLine(P1, P2, SnapLineType.LeftRight, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for RightLeft
        /// </summary>
        private SnapLine LineRightLeft(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // Drawn at the reference left edge, where the element's right edge touches it.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(refRect.Left, unionRect.Top);
            Point P2 = new Point(refRect.Left, unionRect.Bottom);
            return CreateLine(P1, P2, SnapLineType.RightLeft, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for element center Hor
        /// </summary>
        private void LineElemCenterHor(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // The line lies at the vertical center of the union rectangle, not at the center of
            // either input rectangle.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left, unionRect.Top + unionRect.Height / 2);
            Point P2 = new Point(unionRect.Right, unionRect.Top + unionRect.Height / 2);
            CreateLine(P1, P2, SnapLineType.CenterHor, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for element center Ver
        /// </summary>
        private void LineElemCenterVer(ref Rectangle rect, ref Rectangle refRect, IVisualElem elem, IVisualElem elemRef)
        {
            // The line lies at the horizontal center of the union rectangle and spans its full
            // height.
            Rectangle unionRect = Rectangle.Union(rect, refRect);
            Point P1 = new Point(unionRect.Left + unionRect.Width / 2, unionRect.Top);
            Point P2 = new Point(unionRect.Left + unionRect.Width / 2, unionRect.Bottom);
            CreateLine(P1, P2, SnapLineType.CenterVer, elem, elemRef, rect);
        }
        /// <summary>
        /// Element lines for element screen center Hor
        /// </summary>
        private void LineElemScreenCenterHor(IVisualElem elem, IVisualElem elemRef, int Y)
        {
            // Spans the full display width at the matched grid row.
            Point P1 = new Point(0, Y);
            Point P2 = new Point(_visuWidth, Y);
            CreateLine(P1, P2, SnapLineType.GridCenterHor, elem, elemRef, Rectangle.Empty);
        }
        /// <summary>
        /// Element lines for element screen cente Ver
        /// </summary>
        private void LineElemScreenCenterVer(IVisualElem elem, IVisualElem elemRef, int X)
        {
            // Spans the full display height at the matched grid column.
            Point P1 = new Point(X, 0);
            Point P2 = new Point(X, _visuHeight);
            CreateLine(P1, P2, SnapLineType.GridCenterVer, elem, elemRef, Rectangle.Empty);
        }
        /// <summary>
        /// Dynamic create a snap line
        /// </summary>
        /// <param name="P1">Start point</param>
        /// <param name="P2">End point</param>
        /// <param name="lineType">Line type</param>
        /// <param name="elem">Based element for this line</param>
        /// <param name="elemRef">Element reference for this line</param>
        /// <param name="rectElem">surrounding rectangle of the based element</param>
        private SnapLine CreateLine(Point P1, Point P2, SnapLineType lineType, IVisualElem elem, IVisualElem elemRef, Rectangle rectElem)
        {
            // The highlight rectangle is stored only with the HighlightRect option and an
            // element-relative type. BorderDist records the current working distance. The line is
            // added only if Contains finds no equal one, but the new instance is returned either
            // way.
            SnapLine line = new SnapLine(P1, P2);
            line.LineType = lineType;
            line.Element = elem;
            line.RectangleElementDefault = Rectangle.Empty;
            if ((_optionsToUse & SnapLineViewOptions.HighlightRect) != 0 && IsLineForHighlightRect(line))
                line.RectangleElement = rectElem;
            else
                line.RectangleElement = Rectangle.Empty;
            line.ElementReference = elemRef;
            line.BorderDist = _snappingDistToUse;
            if (!_lines.Contains(line))
                _lines.Add(line);
            return line;
        }
        /// <summary>
        /// Grid types are not listed, so grid lines never carry a highlight rectangle.
        /// </summary>
        private bool IsLineForHighlightRect(ISnapLine line)
        {
            return line.LineType == SnapLineType.TopTop ||
                line.LineType == SnapLineType.BottomBottom ||
                line.LineType == SnapLineType.RightRight ||
                line.LineType == SnapLineType.LeftLeft ||
                line.LineType == SnapLineType.TopBottom ||
                line.LineType == SnapLineType.BottomTop ||
                line.LineType == SnapLineType.LeftRight ||
                line.LineType == SnapLineType.RightLeft ||
                line.LineType == SnapLineType.RotCenterHor ||
                line.LineType == SnapLineType.RotCenterVer ||
                line.LineType == SnapLineType.CenterHor ||
                line.LineType == SnapLineType.CenterVer;
        }
        #endregion
        #region help_class
        /// <summary>
        /// Help for detection lines
        /// </summary>
        private class ElemSnapped
        {
            /// <summary>
            /// Records one detection candidate. SLVisualElem is null for a border strip, ScreenRect
            /// stays Empty unless it is set, and BorderDist captures the distance in effect when
            /// the candidate was found.
            /// </summary>
            public ElemSnapped(SnapLineVisualElement slVisualElem, bool isBorderDistLine, int snappingDist)
            {
                SLVisualElem = slVisualElem;
                IsBorderDistLine = isBorderDistLine;
                ScreenRect = Rectangle.Empty;
                BorderDist = snappingDist;
            }
            public SnapLineVisualElement SLVisualElem { get; set; }
            public bool IsBorderDistLine { get; set; }
            public int BorderDist { get; set; }
            public Rectangle ScreenRect { get; set; }
        }
        #endregion
    }
}
