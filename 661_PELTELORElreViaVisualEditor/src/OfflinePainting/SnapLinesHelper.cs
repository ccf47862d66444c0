/*
 * Drives snapping of a moved, dropped or resized visual element against the other elements in the
 * editor, with DoActivity as the single entry point. A start activity picks the element to move:
 * the first selection, a given reference element, or a zero-size copy placed at the mouse in the
 * point modes. It then reloads the SnapLinesContainer settings from OptionHelper, stores the mouse
 * position, and fills the candidate list with each admitted element's surrounding rectangle. Move
 * and check activities derive a drag direction from the stored position and ask the container to
 * detect snaps. LineElab asks the container to build guide lines, which the point modes then
 * filter and shift back onto the original element rectangle. VisualElemList must be set before a
 * start or LineElab activity, while a null container turns most steps into no-ops.
 */
namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using VisualElem;
    using VisualElemRepository;
    using OptionHelper = PELTELOR.ElreVia.VisualEditor.OptionHelper;
    using Utilities = PELTELOR.ElreVia.VisualEditor.Utilities;

    public class SnapLinesHelper : ISnapLinesHelper
    {
        #region ---Variables---

        private IVisualElemList _visualElemList;
        /// <summary>
        /// Mouse position at the last reset. GetDirection compares against it, and SnappingMove
        /// refreshes it only when the mouse actually moved.
        /// </summary>
        private int _snapPrevX;
        private int _snapPrevY;
        /// <summary>
        /// The element handed to the container as the moving one. In Edge and DragResize mode it is
        /// a Duplicate of _elemToMoveOrig. In DragDrop mode it is the reference element itself, so
        /// SetElementAsPoint resizes that instance.
        /// </summary>
        private IVisualElem _elemToMove;
        private IVisualElem _elemToMoveOrig;
        /// <summary>
        /// Mouse position when a DragResize started; GetEdge measures against it.
        /// </summary>
        private Point _originalMousePos = Point.Empty;
        private SnapLinesContainer _snContain;
        /// <summary>
        /// Current mode: None for a normal selection move, otherwise Edge, DragDrop or DragResize.
        /// </summary>
        private SnapElemAsPoint _isElemAsPoint;
        /// <summary>
        /// Set through SnappedOutDone and cleared at the end of ElabAsPoint, so it affects a single
        /// elaboration.
        /// </summary>
        private bool _justSnappedOut;
        /// <summary>
        /// Candidate elements with their surrounding rectangles. PrepareElementList rebuilds the
        /// list, and every detect and elaborate call receives it.
        /// </summary>
        private readonly List<SnapLineVisualElement> _snapLineVisualElement = new List<SnapLineVisualElement>();
        private readonly OfflineRenderer _offlineRenderer;

        #endregion ---Variables---

        #region ---Constructor---

        public SnapLinesHelper(OfflineRenderer OfflineRenderer)
        {
            this._offlineRenderer = OfflineRenderer;
            this.DirectionElemAsPoint = SnapLineApproachDirections.None;
            this.OriginalElemRect = Rectangle.Empty;
            this.OffsetElemAsPoint = Point.Empty;
        }

        #endregion ---Constructor---

        #region ---Properties---

        /// <summary>
        /// Copied into the container only when SlContainer is assigned, so a later change reaches
        /// the container only on the next assignment. The rectangle calls in this class read the
        /// value directly.
        /// </summary>
        public bool IsLineWidthExcluded { get; set; } = true;

        public IVisualElemList VisualElemList
        {
            set => _visualElemList = value;
        }

        public SnapLinesContainer SlContainer
        {
            get => _snContain;
            // The value must not be null, since the setter writes to it straight away.
            set
            {
                _snContain = value;
                _snContain.IsLineWidthExcluded = this.IsLineWidthExcluded;
            }
        }

        public Size GetTargetDisplaySize(bool defaultIfEmpty)
        {
            return _offlineRenderer.GetTargetDisplaySize(defaultIfEmpty);
        }

        public Rectangle GetCompleteSurroundingRect(object elem, bool lineWidthExcluded)
        {
            var rect = new Rectangle();
            if (elem is IVisualElem26 visuElem)
            {
                // Case 1: rotated elements or if line width is selected (always need calculation considering angle or line width)
                // Case 2: optimize speed by read simply by IVisualElem.GetRect()
                var isHtml5 = APEnvironment.VisualElementRepository.FindInstalledElement(visuElem.TypeName) is IHtml5VisualElementIdentification;
                var withAngle = visuElem.GetAngle() != 0;
                var lineWidth = visuElem.GetLineWidth();
                // Line width counts only when the caller does not exclude it and the width is over
                // one. For example, width 3 with lineWidthExcluded false gives true, while width 1
                // always gives false.
                var asLineWidth = !lineWidthExcluded && lineWidth > 1;

                // On false, the result is the zero-size rectangle GetRect produced, returned
                // without any parent offset.
                if (CheckForZeroSize(visuElem, ref rect, asLineWidth))
                {
                    // HTML5 elements take the plain GetRect path even when they are rotated or
                    // drawn with a thick line.
                    if ((withAngle || asLineWidth) && !isHtml5)
                    {
                        rect = _offlineRenderer.GetCompleteSurroundingRect(elem, lineWidthExcluded);
                    }
                    else
                    {
                        visuElem.GetRect(ref rect, true, true);
                    }

                    // The positions of all nesting parents are added. For example, an element at
                    // (10,5) inside a parent at (100,50), which sits inside one at (20,20), ends
                    // at (130,75).
                    var offX = 0;
                    var offY = 0;
                    GetParentOffset(visuElem, ref offX, ref offY);
                    rect.Offset(offX, offY);
                }
            }

            return rect;
        }

        /// <summary>
        /// Walks up the NestedElementParent chain and adds each parent's GetRect position. It stops
        /// at the first parent whose own parent is not an IVisualElem13.
        /// </summary>
        private void GetParentOffset(IVisualElem13 visuElem, ref int offX, ref int offY)
        {
            if (visuElem.NestedElementParent is IVisualElem13 parent)
            {
                var rect = new Rectangle();
                parent.GetRect(ref rect, true, true);
                offX += rect.X;
                offY += rect.Y;
                if (parent.NestedElementParent is IVisualElem13)
                {
                    GetParentOffset(parent, ref offX, ref offY);
                }
            }
        }

        /// <summary>
        /// Returns false only when line width applies and the element reports zero width and zero
        /// height. Without line width it returns true and leaves rect untouched.
        /// </summary>
        private bool CheckForZeroSize(IVisualElem26 visuElem, ref Rectangle rect, bool asLineWidth)
        {
            if (asLineWidth)
            {
                visuElem.GetRect(ref rect, true, true);
                if (rect.Width == 0 && rect.Height == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null when there is no container or it has no lines. Otherwise it returns a new wrapper
        /// holding the container's own Lines list, not a copy.
        /// </summary>
        public SnapLinesRender Render => _snContain?.Lines.Count > 0 ? new SnapLinesRender(_snContain.Lines) : null;

        /// <summary>
        /// Added to the mouse position whenever an element is placed as a point.
        /// </summary>
        public Point OffsetElemAsPoint { get; set; }

        /// <summary>
        /// RemoveNotCoherentLines and ChangeLinesPos act only when this is set. The removal step
        /// reacts only to a single side, not to combined flags.
        /// </summary>
        public SnapLineApproachDirections DirectionElemAsPoint { get; set; }

        /// <summary>
        /// ChangeLinesPos moves guide line ends back onto this rectangle; Rectangle.Empty disables
        /// that step.
        /// </summary>
        public Rectangle OriginalElemRect { get; set; }

        public List<SnapLineVisualElement> SnapLineVisualElement => _snapLineVisualElement;

        /// <summary>
        /// Pairs and both grid line flags are always on. NoPairs and ElemCenter are added unless
        /// only edges should match, and always in DragDrop mode, so a drop with SnapMatchEdgeOnly
        /// set still gets them.
        /// </summary>
        public SnapLineViewOptions SnapOptions
        {
            get
            {
                var opt = SnapLineViewOptions.Pairs | SnapLineViewOptions.GridLines | SnapLineViewOptions.GridLinesCenter;
                if (OptionHelper.SnapHighlightRectElem)
                {
                    opt |= SnapLineViewOptions.HighlightRect;
                }

                if (!OptionHelper.SnapMatchEdgeOnly || _isElemAsPoint == SnapElemAsPoint.DragDrop)
                {
                    opt |= SnapLineViewOptions.NoPairs;
                    opt |= SnapLineViewOptions.ElemCenter;
                }

                return opt;
            }
        }

        #endregion ---Properties---

        #region Public Methods

        /// <summary>
        /// While snaps are not visible, nothing happens and false is returned. Only SnapMove,
        /// SnapCheck and SnapCheck2 produce a result, and only SnapMove sets direction. Unknown
        /// activities behave like SnapReset.
        /// </summary>
        public bool DoActivity(SnapActivityType activity, Point mousePos, IVisualElem forcedRefElem, SnapLineRectEdges edge, SnapLineApproachDirections dirToForce, out SnapLineApproachDirections direction)
        {
            var ret = false;
            direction = SnapLineApproachDirections.None;
            if (Utilities.isSnapsVisible())
            {
                switch (activity)
                {
                    case SnapActivityType.SnapStart:
                        {
                            SnappingStart(mousePos);
                        }
                        break;

                    case SnapActivityType.SnapStartAsEdge:
                        {
                            SnappingStartAsPoint(mousePos);
                        }
                        break;

                    case SnapActivityType.SnapStartAsDragDrop:
                        {
                            SnappingStartAsPoint2(mousePos, forcedRefElem);
                        }
                        break;

                    case SnapActivityType.SnapStartAsDragResize:
                        {
                            SnappingStartAsPoint3(mousePos, forcedRefElem);
                        }
                        break;

                    case SnapActivityType.SnapReStartAsPoint:
                        {
                            SnappingReStartAsPoint(mousePos);
                        }
                        break;

                    case SnapActivityType.SnapReset:
                        {
                            SnappingReset(mousePos);
                        }
                        break;

                    case SnapActivityType.SnapMove:
                        {
                            ret = SnappingMove(mousePos, edge, out direction);
                        }
                        break;

                    case SnapActivityType.SnapCheck:
                        {
                            ret = SnappingCheck(mousePos, edge);
                        }
                        break;

                    case SnapActivityType.SnapCheck2:
                        {
                            ret = this.SnappingCheck2(edge, dirToForce);
                        }
                        break;

                    case SnapActivityType.LineElab:
                        {
                            ElaborateSnapLines();
                        }
                        break;
                    default:
                        {
                            SnappingReset(mousePos);
                        }
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// In the point modes, every incoming line is first tied to the original element, not to
        /// the zero-size copy. The last argument tells the container whether the mode is anything
        /// other than DragDrop.
        /// </summary>
        public void AddDistanceLines(List<ISnapLine> horiz, List<ISnapLine> vert)
        {
            if (_isElemAsPoint != SnapElemAsPoint.None)
            {
                if (horiz != null)
                {
                    foreach (ISnapLine l in horiz)
                    {
                        l.ElementReference = _elemToMoveOrig;
                    }
                }

                if (vert != null)
                {
                    foreach (ISnapLine l in vert)
                    {
                        l.ElementReference = _elemToMoveOrig;
                    }
                }
            }

            _snContain?.AddDistanceLines(horiz, vert, _isElemAsPoint != SnapElemAsPoint.DragDrop);
        }

        /// <summary>
        /// Remembering the flag makes the next ElabAsPoint build lines from the moved point instead
        /// of from the original element.
        /// </summary>
        public void SnappedOutDone(bool horiz, bool isSnappedOut)
        {
            _snContain?.SnappedOutDone(horiz);
            _justSnappedOut = isSnappedOut;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Normal move: clears point mode and takes the first selected element itself as the moving
        /// one. Candidates then go through the selection rules in CheckReferenceElem. The list
        /// stays empty while IsObjectModifyDone is false.
        /// </summary>
        private void SnappingStart(Point mousePos)
        {
            _elemToMove = null;
            _isElemAsPoint = SnapElemAsPoint.None;
            ReInitContainer();

            if (_visualElemList.SelectionCount > 0)
            {
                _elemToMove = _visualElemList.SelectedElements[0];
            }

            ResetSnappingStart(mousePos);

            PrepareElementList(_visualElemList, true);
        }

        /// <summary>
        /// Settings are reread from OptionHelper on every start, so changed options apply from the
        /// next drag on. ReInit runs after all values are assigned.
        /// </summary>
        private void ReInitContainer()
        {
            if (_snContain != null)
            {
                _snContain.GridLinesCol = OptionHelper.SnapsGridLineCol;
                _snContain.GridLinesRow = OptionHelper.SnapsGridLineRow;
                _snContain.SnappingDistance = OptionHelper.SnapsSnappingDistance;
                _snContain.SnappingBorderDistance = OptionHelper.SnapsBorderDistance;
                _snContain.SnappingElementDistance = OptionHelper.SnapsElementDistance;
                _snContain.ViewOptions = this.SnapOptions;
                _snContain.ReInit();
            }
        }

        private void ResetSnappingStart(Point mousePos)
        {
            SnappingReset(mousePos);
        }

        /// <summary>
        /// Edge mode duplicates the first selected element and reduces the copy to a point. Unlike
        /// DragResize, candidates are filtered with CheckReferenceElem, as in a normal move.
        /// </summary>
        private void SnappingStartAsPoint(Point mousePos)
        {
            _isElemAsPoint = SnapElemAsPoint.Edge;
            SnappingStartAsPointCommon(mousePos, null);
            PrepareElementList(_visualElemList, true);
        }

        /// <summary>
        /// DragDrop uses the given element directly as both the moving and the original element and
        /// places it as a point at the mouse. Candidates come from all elements, with no selection
        /// checks and no modification guard.
        /// </summary>
        private void SnappingStartAsPoint2(Point mousePos, IVisualElem refElem)
        {
            _elemToMove = _elemToMoveOrig = refElem;
            _isElemAsPoint = SnapElemAsPoint.DragDrop;

            ReInitContainer();
            SetElementAsPoint(mousePos);
            ResetSnappingStart(mousePos);

            PrepareElementList(_visualElemList, false, false);
            // When at most one candidate was found (including none), the dropped element's own
            // rectangle is appended as a reference entry with isRef true.
            if (_snapLineVisualElement.Count <= 1 && _elemToMoveOrig != null)
            {
                _snapLineVisualElement.Add(new SnapLineVisualElement(_elemToMoveOrig, GetCompleteSurroundingRect(_elemToMoveOrig, this.IsLineWidthExcluded), true));
            }
        }

        /// <summary>
        /// DragResize works like Edge mode but with an explicit reference element, which is kept
        /// out of the candidates by identity. The starting mouse position is stored for GetEdge.
        /// </summary>
        private void SnappingStartAsPoint3(Point mousePos, IVisualElem refElem)
        {
            _isElemAsPoint = SnapElemAsPoint.DragResize;
            SnappingStartAsPointCommon(mousePos, refElem);
            PrepareElementList(_visualElemList, true, false, _elemToMoveOrig);
            if (_snapLineVisualElement.Count <= 1 && _elemToMoveOrig != null)
            {
                _snapLineVisualElement.Add(new SnapLineVisualElement(_elemToMoveOrig, GetCompleteSurroundingRect(_elemToMoveOrig, this.IsLineWidthExcluded), true));
            }
            _originalMousePos = mousePos;
        }

        /// <summary>
        /// Shared start for Edge and DragResize. The original element is refElem when given, else
        /// the first selected element. With neither, _elemToMoveOrig keeps its value from any
        /// earlier start, and _elemToMove stays null only if that value is null too.
        /// </summary>
        private void SnappingStartAsPointCommon(Point mousePos, IVisualElem refElem)
        {
            _elemToMove = null;
            ReInitContainer();
            if (refElem == null)
            {
                if (_visualElemList.SelectionCount > 0)
                {
                    _elemToMoveOrig = _visualElemList.SelectedElements[0];
                }
            }
            else
            {
                _elemToMoveOrig = refElem;
            }

            if (_elemToMoveOrig != null)
            {
                // The duplicate is the one shrunk to a point, so the original element's rectangle
                // stays untouched.
                _elemToMove = _elemToMoveOrig.Duplicate();
            }

            SetElementAsPoint(mousePos);
            ResetSnappingStart(mousePos);
        }

        private void SnappingReStartAsPoint(Point mousePos)
        {
            SetElementAsPoint(mousePos);
            SnappingReset(mousePos);
        }

        /// <summary>
        /// For example, mouse (200,150) with OffsetElemAsPoint (-4,3) sets the element to a 0x0
        /// rectangle at (196,153).
        /// </summary>
        private void SetElementAsPoint(Point mousePos)
        {
            _elemToMove?.SetRect(mousePos.X + this.OffsetElemAsPoint.X, mousePos.Y + this.OffsetElemAsPoint.Y, 0, 0);
        }

        private void SnappingReset(Point mousePos)
        {
            _snapPrevX = mousePos.X;
            _snapPrevY = mousePos.Y;
        }

        /// <summary>
        /// Direction comes from the last reset position: previous (100,100) and mouse (105,98) give
        /// Right|Top. No movement gives None; then no detection runs and the stored position is
        /// kept. In the point modes, the point follows the mouse and the edge may be recomputed
        /// first.
        /// </summary>
        private bool SnappingMove(Point mousePos, SnapLineRectEdges edge, out SnapLineApproachDirections direction)
        {
            var ret = false;
            direction = GetDirection(mousePos);

            if (_isElemAsPoint != SnapElemAsPoint.None)
            {
                SetElementAsPoint(mousePos);
                edge = GetEdge(mousePos, edge);
            }

            if (direction != SnapLineApproachDirections.None)
            {
                ret = DetectSnap(edge, direction);
                if (ret)
                {
                    // In the point modes, a snap also drops the lines and the snap line of the
                    // axis the point is not approaching along.
                    if (_isElemAsPoint != SnapElemAsPoint.None)
                    {
                        RemoveNotCoherentLines(true);
                    }
                }

                SnappingReset(mousePos);
            }

            return ret;
        }

        /// <summary>
        /// Runs the same detection with the direction reversed and without a reset, so repeated
        /// checks keep measuring from the same stored position.
        /// </summary>
        private bool SnappingCheck(Point mousePos, SnapLineRectEdges edge)
        {
            var direction = GetDirection(mousePos, true);
            return DetectSnap(edge, direction);
        }

        /// <summary>
        /// Tests the requested edges in both directions along each axis, or only in dirToForce when
        /// it is set. Returns true if any pass found a snap.
        /// </summary>
        private bool SnappingCheck2(SnapLineRectEdges edge, SnapLineApproachDirections dirToForce)
        {
            var ret = false;

            if (_snContain != null)
            {
                if ((edge & SnapLineRectEdges.Left) != 0 || (edge & SnapLineRectEdges.Right) != 0)
                {
                    DetectSnapBothHorizontal(edge, dirToForce, ref ret);
                }

                if ((edge & SnapLineRectEdges.Top) != 0 || (edge & SnapLineRectEdges.Bottom) != 0)
                {
                    DetectSnapBothVertical(edge, dirToForce, ref ret);
                }
            }

            return ret;
        }

        /// <summary>
        /// Each DetectSnap call replaces ElemInSensAreaH, so the Left result is saved first and the
        /// Right result is merged in without duplicates. The container ends up with the union of
        /// both passes.
        /// </summary>
        private void DetectSnapBothHorizontal(SnapLineRectEdges edge, SnapLineApproachDirections dirToForce, ref bool ret)
        {
            var tempList = new List<SnapLineVisualElement>();

            if (dirToForce == SnapLineApproachDirections.None || dirToForce == SnapLineApproachDirections.Left)
            {
                ret |= DetectSnap(edge, SnapLineApproachDirections.Left);
                tempList.AddRange(_snContain.ElemInSensAreaH);
            }

            if (dirToForce == SnapLineApproachDirections.None || dirToForce == SnapLineApproachDirections.Right)
            {
                ret |= DetectSnap(edge, SnapLineApproachDirections.Right);

                foreach (var el in _snContain.ElemInSensAreaH)
                {
                    if (!tempList.Contains(el))
                    {
                        tempList.Add(el);
                    }
                }
            }

            _snContain.ElemInSensAreaH = tempList;
        }

        /// <summary>
        /// Vertical counterpart, using Top and Bottom and ElemInSensAreaV.
        /// </summary>
        private void DetectSnapBothVertical(SnapLineRectEdges edge, SnapLineApproachDirections dirToForce, ref bool ret)
        {
            var tempList = new List<SnapLineVisualElement>();

            if (dirToForce == SnapLineApproachDirections.None || dirToForce == SnapLineApproachDirections.Top)
            {
                ret |= DetectSnap(edge, SnapLineApproachDirections.Top);
                tempList.AddRange(_snContain.ElemInSensAreaV);
            }

            if (dirToForce == SnapLineApproachDirections.None || dirToForce == SnapLineApproachDirections.Bottom)
            {
                ret |= DetectSnap(edge, SnapLineApproachDirections.Bottom);
                foreach (var el in _snContain.ElemInSensAreaV)
                {
                    if (!tempList.Contains(el))
                    {
                        tempList.Add(el);
                    }
                }
            }

            _snContain.ElemInSensAreaV = tempList;
        }

        /// <summary>
        /// A snap counts as found when the container sets the snap line of either axis. The point
        /// flag passed on is true only for Edge and DragResize.
        /// </summary>
        private bool DetectSnap(SnapLineRectEdges edge, SnapLineApproachDirections direction)
        {
            var ret = false;

            if (_snContain != null && _elemToMove != null)
            {
                _snContain.DetectSnapping(this.SnapLineVisualElement, _elemToMove,
                                            this.SnapOptions,
                                            direction, _isElemAsPoint == SnapElemAsPoint.Edge || _isElemAsPoint == SnapElemAsPoint.DragResize,
                                            _elemToMoveOrig, edge);
                if (_snContain.SnapLineDirHorizontal != null || _snContain.SnapLineDirVertical != null)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Outside point mode, lines are built for the first selected element itself, and with no
        /// selection nothing is built. Unlike ReInitContainer, this leaves ViewOptions as they are
        /// and does not call ReInit.
        /// </summary>
        private void ElaborateSnapLines()
        {
            if (_snContain != null)
            {
                _snContain.GridLinesCol = OptionHelper.SnapsGridLineCol;
                _snContain.GridLinesRow = OptionHelper.SnapsGridLineRow;
                _snContain.SnappingDistance = OptionHelper.SnapsSnappingDistance;
                _snContain.SnappingBorderDistance = OptionHelper.SnapsBorderDistance;
                _snContain.SnappingElementDistance = OptionHelper.SnapsElementDistance;
                if (_isElemAsPoint != SnapElemAsPoint.None && _elemToMove != null)
                {
                    ElabAsPoint();
                }
                else
                {
                    if (_visualElemList.SelectionCount > 0)
                    {
                        _snContain.Elaborate(this.SnapLineVisualElement, _visualElemList.SelectedElements[0],
                                               this.SnapOptions,
                                               false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Lines are built from a clone of the moved point in DragDrop mode, when edge-only
        /// matching is off, or right after a snap-out. Otherwise they come from a clone of the
        /// original element. Only DragResize with edge-only matching and no fresh snap-out passes
        /// the original's rectangle; every other case passes Rectangle.Empty.
        /// </summary>
        private void ElabAsPoint()
        {
            var elem = _isElemAsPoint == SnapElemAsPoint.DragDrop || !OptionHelper.SnapMatchEdgeOnly || _justSnappedOut
                           ? (IVisualElem)_elemToMove?.Clone()
                           : (IVisualElem)_elemToMoveOrig?.Clone();

            var rect = Rectangle.Empty;
            if (_isElemAsPoint == SnapElemAsPoint.DragResize && OptionHelper.SnapMatchEdgeOnly && !_justSnappedOut)
            {
                _elemToMoveOrig.GetRect(ref rect, true, true);
            }

            _snContain.Elaborate(this.SnapLineVisualElement, elem, this.SnapOptions, _isElemAsPoint == SnapElemAsPoint.Edge || _isElemAsPoint == SnapElemAsPoint.DragResize, rect);
            // Order matters: off-axis lines are filtered without touching the axis snap lines, the
            // remaining ends are moved back to the original rectangle, and the snap-out flag is
            // used up last.
            RemoveNotCoherentLines(false);
            ChangeLinesPos();
            _justSnappedOut = false;
        }

        /// <summary>
        /// A Left or Right approach drops lines snapping in the vertical direction, and a Top or
        /// Bottom approach drops those snapping horizontally. With full set, the container's snap
        /// line for the other axis is cleared too. Combined flags such as Right|Top match neither
        /// test, so nothing is removed.
        /// </summary>
        private void RemoveNotCoherentLines(bool full)
        {
            if (_snContain != null)
            {
                if (DirectionElemAsPoint == SnapLineApproachDirections.Right || DirectionElemAsPoint == SnapLineApproachDirections.Left)
                {
                    RemoveNotCoherentLines_HV(true);
                    if (full && _snContain.SnapLineDirVertical != null)
                    {
                        _snContain.SnapLineDirVertical = null;
                    }
                }

                if (DirectionElemAsPoint == SnapLineApproachDirections.Bottom || DirectionElemAsPoint == SnapLineApproachDirections.Top)
                {
                    RemoveNotCoherentLines_HV(false);
                    if (full && _snContain.SnapLineDirHorizontal != null)
                    {
                        _snContain.SnapLineDirHorizontal = null;
                    }
                }
            }
        }

        /// <summary>
        /// Each removal leaves the loop and restarts the scan, so the collection is never
        /// enumerated after it changed. The loop ends once a full pass removes nothing.
        /// </summary>
        private void RemoveNotCoherentLines_HV(bool horizontal)
        {
            var removed = true;
            while (removed)
            {
                removed = false;
                foreach (var l in _snContain.Lines)
                {
                    if ((horizontal && _snContain.IsLineSnappingVerticalDir(l)) || (!horizontal && _snContain.IsLineSnappingHorizontalDir(l)))
                    {
                        _snContain.RemoveLine(l);
                        removed = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Needs both OriginalElemRect and DirectionElemAsPoint to be set; otherwise the lines stay
        /// as they are. Each line goes through the axis adjustments matching the direction and is
        /// added back through AddLine after ClearLine.
        /// </summary>
        private void ChangeLinesPos()
        {
            if (OriginalElemRect == Rectangle.Empty || this.DirectionElemAsPoint == SnapLineApproachDirections.None)
            {
                return;
            }

            var elemToMoveRect = new Rectangle();
            _elemToMove.GetRect(ref elemToMoveRect, true, true);

            var lines = _snContain.Lines;
            _snContain.ClearLine();
            foreach (var innerLine in lines)
            {
                var l = innerLine;
                if ((this.DirectionElemAsPoint & SnapLineApproachDirections.Right) != 0 || (this.DirectionElemAsPoint & SnapLineApproachDirections.Left) != 0)
                {
                    ChangeLinesPos_H(ref l, elemToMoveRect);
                }

                if ((this.DirectionElemAsPoint & SnapLineApproachDirections.Top) != 0 || (this.DirectionElemAsPoint & SnapLineApproachDirections.Bottom) != 0)
                {
                    ChangeLinesPos_V(ref l, elemToMoveRect);
                }

                _snContain.AddLine(l);
            }
        }

        /// <summary>
        /// For horizontally snapping lines, an end lying at the point's bottom moves onto the
        /// original rectangle: to its Bottom when the line runs upward from there, else to its Top.
        /// For example, point bottom 120 and line (50,120)-(50,40), with an original Top of 80 and
        /// Bottom of 130, give P1 (50,130). P2 is checked only when P1 does not match.
        /// </summary>
        private void ChangeLinesPos_H(ref ISnapLine l, Rectangle elemToMoveRect)
        {
            if (_snContain.IsLineSnappingHorizontalDir(l))
            {
                if (l.P1.Y == elemToMoveRect.Bottom)
                {
                    if (l.P2.Y < l.P1.Y)
                    {
                        l.P1 = new Point(l.P1.X, this.OriginalElemRect.Bottom);
                    }
                    else
                    {
                        l.P1 = new Point(l.P1.X, this.OriginalElemRect.Top);
                    }
                }
                else
                {
                    if (l.P2.Y == elemToMoveRect.Bottom)
                    {
                        if (l.P1.Y < l.P2.Y)
                        {
                            l.P2 = new Point(l.P2.X, this.OriginalElemRect.Bottom);
                        }
                        else
                        {
                            l.P2 = new Point(l.P2.X, this.OriginalElemRect.Top);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart on X: an end at the point's left moves to the original rectangle's
        /// Right when the line runs leftward from it, else to its Left. P2 is checked only when P1
        /// does not match.
        /// </summary>
        private void ChangeLinesPos_V(ref ISnapLine l, Rectangle elemToMoveRect)
        {
            if (_snContain.IsLineSnappingVerticalDir(l))
            {
                if (l.P1.X == elemToMoveRect.Left)
                {
                    if (l.P2.X < l.P1.X)
                    {
                        l.P1 = new Point(this.OriginalElemRect.Right, l.P1.Y);
                    }
                    else
                    {
                        l.P1 = new Point(this.OriginalElemRect.Left, l.P1.Y);
                    }
                }
                else
                {
                    if (l.P2.X == elemToMoveRect.Left)
                    {
                        if (l.P1.X < l.P2.X)
                        {
                            l.P2 = new Point(this.OriginalElemRect.Right, l.P2.Y);
                        }
                        else
                        {
                            l.P2 = new Point(this.OriginalElemRect.Left, l.P2.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each axis is compared with the stored position separately, and revert swaps the sides.
        /// For example, previous (100,100) and mouse (90,120) give Left|Bottom normally and
        /// Right|Top with revert. An unchanged coordinate adds nothing for that axis.
        /// </summary>
        private SnapLineApproachDirections GetDirection(Point mousePos, bool revert = false)
        {
            var ret = SnapLineApproachDirections.None;
            if (mousePos.X > _snapPrevX)
            {
                var x = revert ? SnapLineApproachDirections.Left : SnapLineApproachDirections.Right;
                ret |= x;
            }
            else if (mousePos.X < _snapPrevX)
            {
                var x = revert ? SnapLineApproachDirections.Right : SnapLineApproachDirections.Left;
                ret |= x;
            }

            if (mousePos.Y > _snapPrevY)
            {
                var x = revert ? SnapLineApproachDirections.Top : SnapLineApproachDirections.Bottom;
                ret |= x;
            }
            else if (mousePos.Y < _snapPrevY)
            {
                var x = revert ? SnapLineApproachDirections.Bottom : SnapLineApproachDirections.Top;
                ret |= x;
            }

            return ret;
        }

        /// <summary>
        /// Only for DragResize with edge-only matching are the edges taken from the mouse's place
        /// relative to the resize start: start (50,50) and mouse (60,40) give Right|Top, and no
        /// movement gives None. In every other case the caller's edge is kept.
        /// </summary>
        private SnapLineRectEdges GetEdge(Point mousePos, SnapLineRectEdges edge)
        {
            var ret = edge;

            if (_isElemAsPoint == SnapElemAsPoint.DragResize && OptionHelper.SnapMatchEdgeOnly)
            {
                ret = SnapLineRectEdges.None;

                if (mousePos.X < _originalMousePos.X)
                {
                    ret |= SnapLineRectEdges.Left;
                }

                if (mousePos.X > _originalMousePos.X)
                {
                    ret |= SnapLineRectEdges.Right;
                }

                if (mousePos.Y < _originalMousePos.Y)
                {
                    ret |= SnapLineRectEdges.Top;
                }

                if (mousePos.Y > _originalMousePos.Y)
                {
                    ret |= SnapLineRectEdges.Bottom;
                }
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the candidates from the element tree, nested elements included. With
        /// checkForValidObject set, the list stays empty while IsObjectModifyDone is false.
        /// Elements are excluded either by the CheckReferenceElem rules or, without them, by
        /// identity with elemRefToUse. When neither applies, every element is added.
        /// </summary>
        public void PrepareElementList(IVisualElemList visualElemList, bool checkForValidObject, bool checkForRefElem = true, IVisualElem elemRefToUse = null)
        {
            _snapLineVisualElement.Clear();
            if (checkForValidObject && !this._offlineRenderer.VisualEditor.IsObjectModifyDone)
            {
                return;
            }

            if (visualElemList != null && visualElemList.Count > 0)
            {
                // Capacity is the top-level count plus ten; nested elements can still push the
                // list past that.
                _snapLineVisualElement.Capacity = visualElemList.Count + 10;
                foreach (IVisualElem elem in GetArrayFromList(visualElemList))
                {
                    var add = true;
                    var isRef = false;
                    if (checkForRefElem)
                    {
                        CheckReferenceElem(visualElemList, elem, ref add, ref isRef);
                    }
                    else
                    {
                        if (elemRefToUse != null)
                        {
                            if (elemRefToUse == elem)
                            {
                                add = false;
                            }
                        }
                    }

                    if (add)
                    {
                        Rectangle rect = GetCompleteSurroundingRect(elem, this.IsLineWidthExcluded);
                        _snapLineVisualElement.Add(new SnapLineVisualElement(elem, rect, isRef));
                    }
                }
            }
        }

        /// <summary>
        /// Flattens depth first: each element is followed by its nested elements, recursively, so a
        /// parent always comes before its children.
        /// </summary>
        private IVisualElem[] GetArrayFromList(IVisualElemList visualElemList)
        {
            var shortList = new List<IVisualElem>(visualElemList.Count);
            foreach (IVisualElem elem in visualElemList)
            {
                AddELement(shortList, elem);
            }

            return shortList.ToArray();
        }

        private void AddELement(List<IVisualElem> elements, IVisualElem elem)
        {
            elements.Add(elem);
            if (elem is IVisualElem5 visuElem5 && visuElem5.NestedElements != null)
            {
                foreach (IVisualElem nestElem in visuElem5.NestedElements)
                {
                    AddELement(elements, nestElem);
                }
            }
        }

        /// <summary>
        /// Only selected elements implementing IVisualElem15 are considered. A selected element
        /// that is not the first-selected one is not added. The first-selected one is added with
        /// isRef set. Any other element is dropped when it is nested inside the first-selected one.
        /// </summary>
        public void CheckReferenceElem(IVisualElemList visualElemList, IVisualElem elem, ref bool add, ref bool isRef)
        {
            foreach (IVisualElem elemRef in visualElemList.SelectedElements)
            {
                if (elemRef is IVisualElem15 visuRef)
                {
                    if (!visuRef.FirstSelected && elem == elemRef) // FirstSelected: clicked element
                    {
                        add = false;
                        break;
                    }

                    if (visuRef.FirstSelected)
                    {
                        if (elem == elemRef)
                        {
                            isRef = true;
                            break;
                        }

                        CheckReferenceElemMoveToChildElement(visuRef, elem, ref add);
                    }
                }
            }
        }

        /// <summary>
        /// Climbs elem's parent chain and clears add when an ancestor has the reference's
        /// Identification. The loop runs only while the reference's NestedElements is not null, and
        /// it stops at the top of the chain or at an ancestor that is not an IVisualElem13.
        /// </summary>
        private static void CheckReferenceElemMoveToChildElement(IVisualElem15 elemRef, IVisualElem elem, ref bool add)
        {
            while (elemRef.NestedElements != null)
            {
                if (elem is IVisualElem13 visuRef)
                {
                    if (visuRef.NestedElementParent != null) // Checking if the "elem" exists in nested elements.
                    {
                        if (visuRef.NestedElementParent.Identification == elemRef.Identification)
                        {
                            add = false;
                            break;
                        }
                        else
                        {
                            elem = visuRef.NestedElementParent;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        #endregion Private Methods
    }
}
