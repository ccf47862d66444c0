/*
 * Draws a straight graph segment between two paper-space points, with a vertical title and
 * optional comment beside it, and supports hit testing and control-point handles.
 * SetInternalPoints keeps only the first and last point and then asks the base class to refresh
 * the clipping area. CalculateArea turns the two points into the path, bound and region used for
 * clipping. Draw encodes the points to the screen, sometimes splits the segment into two pieces,
 * and adds the labels only when they fit. Search tests a point against the outline of a path built
 * from the same two points.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using NLog;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// The object's shape depends only on its first and last points, so any intermediate points
    /// passed in are dropped.
    /// </summary>
    internal class DisplacementLine : GraphicalObject, ILine
    {
        #region privates

        // The width a segment that is not selected is drawn with, and the share the title's
        // height is padded by.
        private const float LineWidth = 1f;
        private const float ACurveTitlePaddingFactor = 1.2f;

        /// <summary>
        /// Start and end are paper coordinates, unlike the encoded screen points used in Draw.
        /// </summary>
        private PointF _startPoint;
        private PointF _endPoint;
        /// <summary>
        /// CalculateArea rebuilds this path, and ExactBound reads it, so the path stays empty while
        /// both points coincide.
        /// </summary>
        private GraphicsPath _aPath;
        private Pen _curvePen;
        /// <summary>
        /// This pen is used only in Search, where its width of three line widths sets how close to
        /// the outline a hit must be.
        /// </summary>
        private Pen _boundaryPen;
        /// <summary>
        /// Vertical text flow is combined with the 90 degree rotation in Draw to stand the labels
        /// upright along the segment.
        /// </summary>
        private StringFormat _stringFormat;

        /// <summary>
        /// This is also true before SetInternalPoints runs, since both points then default to
        /// (0,0).
        /// </summary>
        private bool IsPointBased
        {
            get { return _startPoint.X == _endPoint.X && _startPoint.Y == _endPoint.Y; }
        }

        #endregion

        private readonly Logger Logger = LogManager.GetCurrentClassLogger(typeof(Logger));

        public DisplacementLine(UniqueId id, IScale xScale, IScale yScale)
            : base(id, xScale, yScale)
        {
            // With the Area clip type, CalculateArea uses the inflated bounding box as the region
            // instead of a widened path.
            _aPath = new GraphicsPath();
            ClipAreaType = ClipAreaType.Area;
            _curvePen = new Pen(ForeColor, LineWidth);
            _boundaryPen = new Pen(Color.Transparent, 3 * LineWidth);

            _stringFormat = new StringFormat
            {
                FormatFlags = StringFormatFlags.DirectionVertical
            };
        }

        #region Public

        public PointF StartPoint { get { return _startPoint; } }

        public PointF EndPoint { get { return _endPoint; } }

        public override RectangleF ExactBound
        {
            get { return _aPath.GetBounds(); }
        }

        /// <summary>
        /// A null array leaves the points and clipping area untouched. The array needs at least one
        /// entry, and a single entry makes start equal end, giving the point-based state.
        /// </summary>
        public override void SetInternalPoints(PointF[] aList)
        {
            if (aList == null) 
                return;
            _startPoint = aList[0];
            _endPoint = aList[aList.Length - 1];
            UpdateClippingArea();
        }

        #endregion

        protected override void CalculateArea()
        {
            _aPath.Reset();
            Region region;
            RectangleF bound;

            // The screen-space inflation is converted to paper units so the margin stays the same
            // size on screen at any zoom; for example, an inflation of 4 with a screen-to-paper
            // factor of 0.5 gives 2 paper units.
            float paperHorizontalInflation =
                BoundaryInflationFactor * NativeTransform.HorizontalScreenToPaperFactor;

            float paperVerticalInflation =
                BoundaryInflationFactor * NativeTransform.VerticalScreenToPaperFactor;

            if (IsPointBased)
            {
                // A zero-length segment gives an empty path, so the bound is a box of twice the
                // inflation centred on the point.
                bound = new RectangleF(_startPoint.X - paperHorizontalInflation,
                                       _startPoint.Y - paperVerticalInflation,
                                       paperHorizontalInflation * 2,
                                       paperVerticalInflation * 2);
                Logger.Debug("Line is in point based state!");
            }
            else
            {
                // For example, a segment from (0,0) to (10,0) with both inflations 2 gives the
                // bound (-2,-2,14,4).
                _aPath.AddLine(_startPoint, _endPoint);
                bound = _aPath.GetBounds();
                bound.Inflate(paperHorizontalInflation, paperVerticalInflation);
            }

            if (ClipAreaType == ClipAreaType.Boundary)
            {
                using (Pen boundaryPen = new Pen(Color.Transparent, BoundaryInflationFactor))
                {
                    // Widening is done on a clone so that _aPath, which ExactBound reads, keeps
                    // the bare line.
                    GraphicsPath boundaryPath = _aPath.Clone() as GraphicsPath;

                    // The widened outline is in paper space and is mapped to screen space by the
                    // native transform before it becomes the region.
                    boundaryPath.Widen(boundaryPen);
                    region = new Region(boundaryPath);
                    NativeTransform.TransformRegion(region);
                }                
            }
            else
            {
                // This uses the bound computed above for the current end points.
                region = new Region(bound);
            }

            // Bound and Region are replaced together, so they always describe the same end points.
            Bound = bound;
            Region = region;
        }

        public override void Draw(Graphics graphics, ICoordinateEncoder transformation,
                                  bool applyNativeTransformation, bool useCrispLinesMode, bool useCommentFont)
        {
            base.Draw(graphics, transformation, applyNativeTransformation, useCrispLinesMode, useCommentFont);

            if (applyNativeTransformation)
            {
                // With the paper-to-screen matrix set, the TransformPoints calls below map encoded
                // world points to page coordinates.
                NativeTransform.ApplyToGraphics(graphics);
            }

            PointF screenFrom = transformation.EncodePoint(_startPoint);
            PointF screenTo = transformation.EncodePoint(_endPoint);
            float width;

            // This anchor for the labels sits at the start's X and at the Y scale's actual
            // minimum, and it is converted to page coordinates further down.
            PointF[] arrowPoint = new PointF[1];
            arrowPoint[0] = new PointF(StartPoint.X, YScale.ActualRangeMin);
            PointF[] points = arrowPoint;

            List<PointF[]> curveList = new List<PointF[]>();

            // Here the encoded start lies right of an end with positive X, so two pieces are
            // drawn. The paper-space X difference is used as an offset on the encoded X values;
            // for example, paper X 8 to 2 gives width -6.
            if (screenFrom.X > screenTo.X && screenTo.X > 0)
            {
                width = _endPoint.X - _startPoint.X;
                PointF p1 = new PointF(screenFrom.X + width, screenTo.Y);
                PointF[] pEnds = new[] { screenFrom, p1 };

                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pEnds);
                curveList.Add(pEnds);

                PointF p2 = new PointF(screenTo.X - width, screenFrom.Y);
                PointF[] pEnd1 = new[] { p2, screenTo };
                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pEnd1);
                curveList.Add(pEnd1);
            }
            else if (screenTo.X < 0)
            {
                width = _endPoint.X - _startPoint.X;
                PointF p1 = new PointF(screenTo.X - width, screenFrom.Y);
                PointF[] pEnds = new[] { p1, screenTo };

                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pEnds);
                curveList.Add(pEnds);

                PointF p2 = new PointF(screenFrom.X + width, screenTo.Y);
                PointF[] pEnd1 = new[] { screenFrom, p2 };

                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pEnd1);
                curveList.Add(pEnd1);
            }
            else
            {
                PointF[] pEnds = new[] { screenFrom, screenTo };

                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pEnds);
                curveList.Add(pEnds);
            }

            graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points);

            if (applyNativeTransformation)
            {
                // After the reset, labels and lines are drawn directly in the page coordinates
                // computed above.
                graphics.ResetTransform();
            }

            // The horizontal extent of the last piece decides whether labels fit. For example, a
            // title 10 high is padded to 12 and is drawn only if that piece is wider than 12.
            width = Math.Abs(curveList[curveList.Count - 1][1].X - curveList[curveList.Count - 1][0].X);
            var titleSize = graphics.MeasureString(CurveType, CommentFontBold);
            SolidBrush brush = new SolidBrush(Color.FromArgb(127, 127, 127));
            SolidBrush brushLight = new SolidBrush(Color.FromArgb(173, 173, 173));

            titleSize.Height *= ACurveTitlePaddingFactor;

            if (titleSize.Height < width)
            {
                // The title is moved right of the anchor by its padded height and rotated, then
                // the transform is reset so that the comment's transform starts from identity.
                graphics.TranslateTransform(points[0].X + titleSize.Height,
                    points[0].Y);
                graphics.RotateTransform(90F);
                graphics.DrawString(CurveType, CommentFontBold, brush,
                    new PointF(0, 0), _stringFormat);
                graphics.ResetTransform();

                if (!string.IsNullOrEmpty(Comment))
                {
                    var textSize = graphics.MeasureString(Comment, CommentFont);
                    textSize.Height *= ACurveTitlePaddingFactor;
                    // The comment is placed past the title, so its padded height plus the title's
                    // must still be less than the piece width.
                    textSize.Height += titleSize.Height;

                    if (textSize.Height < width)
                    {
                        graphics.TranslateTransform(points[0].X + textSize.Height,
                            points[0].Y);
                        graphics.RotateTransform(90F);
                        graphics.DrawString(Comment, CommentFont, brushLight,
                            new PointF(0, 0), _stringFormat);
                        graphics.ResetTransform();
                    }
                }
            }

            // The pen is shared across calls, so its width is set on every draw: 2 when selected,
            // otherwise the normal line width.
            if (CurveState == Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState.CurveState.SelectedInstance)
            {
                _curvePen.Width = 2;
            }
            else
            {
                _curvePen.Width = LineWidth;
            }
            foreach (PointF[] arr in curveList)
            {
                graphics.DrawLine(_curvePen, arr[0], arr[1]);
            }
        }

        public override void HighlightControlPoints(Graphics graphics, ICoordinateEncoder transformation, bool useCommentFont)
        {
            // Handles are drawn only when the curve status is neither Full nor Tail, and only for
            // visible control points. Those points are encoded and then drawn with start,
            // intermediate and end colours.
            if (CurveState.CurveStatus != CurveStatus.Full && 
                CurveState.CurveStatus != CurveStatus.Tail)
            {
                var capabilityModule = GetCapabilityModule<IControlPointContainer>();

                if (capabilityModule != null)
                {
                    // draws 3 control points of the curve
                    PointF[] controlPoints = capabilityModule.ControlPoints.Where(point => point.Visible)
                        .Select(point => point.Location).ToArray();

                    controlPoints = transformation.EncodeControlPoints(controlPoints).ToArray();

                    CurveDrawingHelper.DrawControlPointHandles(graphics, NativeTransform, controlPoints,
                        new[] { StartControlPointColor, DisplacementCurveIntermediateControlPointsColor,
                            EndControlPointColor }, XScale, YScale);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The Disposed flag makes repeat calls do nothing. The NativeTransform from the base
            // class is disposed here along with the pens, path and string format.
            if (!Disposed)
            {
                if (disposing)
                {
                    _aPath.Dispose();
                    _curvePen.Dispose();
                    _boundaryPen.Dispose();
                    _stringFormat.Dispose();
                    NativeTransform.Dispose();
                }
                
                _aPath = null;
                Disposed = true;
            }

        }

        public override bool Search(SearchAreas searchOnArea, PointF aPoint, PointF adjustedPoint,
                                    Graphics graphics, ICoordinateEncoder transformation)
        {
            bool returnValue = false;
            GraphicsPath searchPath = new GraphicsPath();

            // Only a foreground search can hit. A search on any other area returns false.
            if ((searchOnArea & SearchAreas.ForegroundArea) == SearchAreas.ForegroundArea)
            {
                PointF[] searchPoints = new[] { StartPoint, EndPoint };

                // Change the graphics' transform into 1:1 by native transform to search object based on real coordinate
                NativeTransform.ApplyToGraphics(graphics);
                // The finally block restores an identity transform even if GetSearchPath throws,
                // so the outline test below runs on an untransformed graphics object.
                try
                {
                    searchPath = transformation.GetSearchPath(searchPoints);
                }
                finally
                {
                    // Reset the graphics' transform into 1:1.
                    graphics.ResetTransform();
                }

                // A hit means the adjusted point lies on the search path's outline as widened by
                // the three-unit transparent pen.
                returnValue = searchPath.IsOutlineVisible(adjustedPoint, _boundaryPen, graphics);
            }
            return returnValue;
        }
    }

}
