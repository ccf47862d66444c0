/*
 * Draws a half-transparent box of caption, value and unit rows beside a point on the graph, and
 * hit-tests the box outline. UpdateLayout measures the rows with the given Graphics and sizes the
 * box in screen units. It then converts that size to paper units and places the top-left corner
 * beside the point, moving it to the other side near the axis limits. CalculateArea builds the
 * rectangle path, the inflated bound and the clip region from that corner and size. Draw fills and
 * outlines the path, then writes the text at screen positions. Without tooltip data no area is
 * built and nothing is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation.Strategy;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal class ToolTipGraphic : GraphicalObject
    {
        #region Fields

        #region Private

        private PointF _pointBeforeMoving;

        private PointF _pointAfterMoving;

        private GraphicsPath _areaInternal;

        private ToolTipData[] _toolTipData;

        private PointF _leftTopPoint;

        private SizeF _sizeParameter;

        private Font _toolTipCaptionFont;

        private const string SeparatingCharacter = ":";

        /// <summary>
        /// Alpha for the background fill is 128 out of 255, so the fill is about half opaque.
        /// </summary>
        private const int Alpha = 128;

        private Color _tooltipBackColor = SystemColors.Info;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolTipGraphic"/> class.
        /// </summary>
        /// <param name="internalId">The internal id.</param>
        /// <param name="horizontalScale">The horizontal scale.</param>
        /// <param name="verticalScale">The vertical scale.</param>
        public ToolTipGraphic(UniqueId internalId, IScale horizontalScale, IScale verticalScale) : base(internalId, horizontalScale, verticalScale)
        {
            // With Bound, CalculateArea clips to the inflated rectangle rather than to a widened
            // outline.
            ClipAreaType = ClipAreaType.Bound;

            var fontNames = new[] { "Segoe UI", "Arial", "Verdana" };

            // Tries the names in order and keeps the first font created; the loop stops as soon as
            // the field is not null.
            foreach (var fontName in fontNames)
            {
                // ReSharper disable once UseObjectOrCollectionInitializer
                _toolTipCaptionFont = new Font(fontName, 8.25f);

                if (_toolTipCaptionFont != null)
                {
                    break;
                }
            }
        }

        #endregion

        #region Properties

        #region Internal

        internal ToolTipData[] ToolTipItems
        {
            get
            {
                return _toolTipData;
            }

            set
            {
                _toolTipData = value;
            }
        }

        #endregion

        #region Base

        /// <summary>
        /// Reads the rectangle path, so CalculateArea must have built one first.
        /// </summary>
        public override RectangleF ExactBound
        {
            get
            {
                return _areaInternal.GetBounds();
            }
        }

        #endregion

        #region Private

        private bool IsPointFVisible
        {
            get
            {
                return (!(_pointBeforeMoving.X == _pointAfterMoving.X && _pointBeforeMoving.Y == _pointAfterMoving.Y));
            }
        }

        #endregion

        #endregion

        #region Methods
        #region Virtual

        /// <summary>
        /// A tool tip stands at one point: the first given point becomes its top-left corner.
        /// </summary>
        public override void SetInternalPoints(PointF[] points)
        {
            if (points != null && points.Length > 0)
            {
                _leftTopPoint = points[0];
                // The area is built only if tooltip data is already set, because CalculateArea
                // returns early otherwise.
                CalculateArea();
            }
        }

        protected override void CalculateArea()
        {
            // The inflation margin is converted from screen to paper units, with one value for
            // each axis.
            float add = BoundaryInflationFactor * NativeTransform.HorizontalScreenToPaperFactor;
            float addv = BoundaryInflationFactor * NativeTransform.VerticalScreenToPaperFactor;

            if (_toolTipData == null || _toolTipData.Length == 0)
            {
                return;
            }

            _areaInternal = new GraphicsPath();

            // _sizeParameter is measured in screen units; for example, 120 by 40 with factors 0.5
            // and 0.25 becomes 60 by 10 paper units.
            SizeF sizeParameterPaper = new SizeF(_sizeParameter.Width * NativeTransform.HorizontalScreenToPaperFactor,
                                                 _sizeParameter.Height * NativeTransform.VerticalScreenToPaperFactor);
            _areaInternal.AddRectangle(new RectangleF(_leftTopPoint, sizeParameterPaper));


            RectangleF bounds = _areaInternal.GetBounds();

            bounds.Inflate(add, addv);

            Bound = bounds;

            Region area;

            // Outline clipping widens the path with a pen as wide as the inflation margin and maps
            // the region through the native transform; the Bound type uses the inflated rectangle
            // unchanged.
            if (ClipAreaType == ClipAreaType.Outline)
            {
                Pen clipPen = new Pen(Color.Transparent, BoundaryInflationFactor);
                GraphicsPath clipPath = _areaInternal.Clone() as GraphicsPath;

                clipPath.Widen(clipPen);

                area = new Region(clipPath);

                NativeTransform.TransformRegion(area);
            }
            else
            {
                area = new Region(Bound);
            }

            Bound = bounds;
            Region = area;
        }

        #region Public

        public override void Draw(
            Graphics graphics,
            ICoordinateEncoder transformation,
            bool isBeFiltered,
            bool isBeMarked,
            bool isPrintable)
        {
            // The base drawing runs first, and the text hint saved next is restored in the finally
            // block, even on the early returns below.
            base.Draw(graphics, transformation, isBeFiltered, isBeMarked, isPrintable);
            TextRenderingHint currentMode = graphics.TextRenderingHint;

            try
            {
                graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                if ((_areaInternal == null) || (ToolTipItems == null || ToolTipItems.Length == 0))
                {
                    return;
                }

                // A bound taller than 650 units skips drawing.
                if (Bound.Height > 650)
                {
                    return;
                }

                // The path is in paper units, so the native transform is applied while filling and
                // outlining, then reset so the text can be placed at screen positions.
                if (isBeFiltered)
                {
                    NativeTransform.ApplyToGraphics(graphics);
                }

                graphics.FillPath(
                    new SolidBrush(
                        Color.FromArgb(
                            Alpha,
                            _tooltipBackColor.R,
                            _tooltipBackColor.G,
                            _tooltipBackColor.B)),
                    _areaInternal);

                graphics.DrawPath(new Pen(ForeColor, 2), _areaInternal);

                if (isBeFiltered)
                {
                    graphics.ResetTransform();
                }

                // Puts the shared caption font on every row before measuring, as UpdateLayout
                // does.
                if (_toolTipCaptionFont != null)
                {
                    _toolTipData.ToList().ForEach(x => x.CaptionFont = _toolTipCaptionFont);
                }

                PointF point = NativeTransform.ConvertRealToScreen(_leftTopPoint);

                // The row height comes from the first row's fonts and is used for every row.
                var height = Math.Max(
                    _toolTipData[0].CaptionFont.Height,
                    Math.Max(_toolTipData[0].ValueFont.Height, _toolTipData[0].UnitFont.Height));

                // maxWidth is the widest caption plus colon plus value, which marks the column
                // where values end and units begin.
                float maxWidth = _toolTipData.Max(
                    x => graphics.MeasureString(x.Caption + SeparatingCharacter, x.CaptionFont).Width + graphics.MeasureString(x.Value, x.ValueFont).Width);

                // Text starts the row height times the row count above the corner. With 3 rows of
                // height 15, the first row is 45 screen units above it and each later row is 15
                // lower.
                point = new PointF(point.X, point.Y - (height * _toolTipData.Length));
                foreach (var toolTipData in _toolTipData)
                {
                    PointF p1 = new PointF(point.X, point.Y);
                    graphics.DrawString(toolTipData.Caption, toolTipData.CaptionFont, new SolidBrush(toolTipData.CaptionForeColor), p1);

                    var textWidth = graphics.MeasureString(" ", toolTipData.CaptionFont).Width;

                    PointF p2 = new PointF(p1.X + textWidth + textWidth, p1.Y);
                    graphics.DrawString(
                        " ",
                        toolTipData.CaptionFont,
                        new SolidBrush(toolTipData.CaptionForeColor),
                        p2);

                    var valueLength = graphics.MeasureString(toolTipData.Value + " ", toolTipData.ValueFont).Width;

                    // Right-aligns the value: with maxWidth 100, space width 3 and value width 40,
                    // the value starts at X + 63 and the unit at X + 103, so units line up.
                    PointF p3 = new PointF(p1.X + maxWidth - valueLength + textWidth, p1.Y);
                    graphics.DrawString(toolTipData.Value, toolTipData.ValueFont, new SolidBrush(toolTipData.ValueForeColor), p3);

                    PointF p4 = new PointF(p1.X + maxWidth + textWidth, p1.Y);
                    graphics.DrawString(toolTipData.Unit, toolTipData.UnitFont, new SolidBrush(toolTipData.UnitForeColor), p4);

                    point = new PointF(point.X, point.Y + height);
                }
            }
            finally
            {
                graphics.TextRenderingHint = currentMode;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            // Runs only once. The area path, caption font and native transform are released only
            // when isDisposing is true.
            if (!Disposed)
            {
                if (isDisposing)
                {
                    if (_areaInternal != null)
                    {
                        _areaInternal.Dispose();
                    }

                    _toolTipCaptionFont.Dispose();
                    NativeTransform.Dispose();
                }

                _areaInternal = null;

                Disposed = true;
            }
        }

        public override bool Search(
            SearchAreas searchAreas,
            PointF point,
            PointF lastPoint,
            Graphics graphics,
            ICoordinateEncoder transformation)
        {
            bool res = false;

            // Without the Internal flag, the result stays false.
            if (((int)searchAreas & (int)SearchAreas.Internal) == (int)SearchAreas.Internal)
            {
                Pen searchPen = new Pen(Color.Red, 15);
                // The 15-wide pen is scaled by the screen-to-paper factors, so its tolerance stays
                // at 15 screen units around the outline in paper space.
                searchPen.ScaleTransform(NativeTransform.HorizontalScreenToPaperFactor, NativeTransform.VerticalScreenToPaperFactor, MatrixOrder.Append);

                NativeTransform.ApplyToGraphics(graphics);
                // Tests whether the point is close to the box edge, not whether it lies inside the
                // fill.
                res = _areaInternal.IsOutlineVisible(point, searchPen, graphics);
                graphics.ResetTransform();
            }

            return res;
        }

        #endregion

        #endregion

        #endregion

        #region Public

        /// <summary>
        /// Calculates the area.
        /// </summary>
        public void UpdateLayout(
            Graphics graphics,
            PointF point,
            ToolTipData[] toolTipData,
            IScale verticalAxis)
        {
            // A disposed tooltip ignores layout requests.
            if (Disposed)
            {
                return;
            }

            TextRenderingHint currentMode = graphics.TextRenderingHint;

            try
            {
                VerticalAxis = verticalAxis;

                if (_toolTipCaptionFont != null)
                {
                    // Sets the caption font on the caller's own items, so later measuring and
                    // drawing use the same font.
                    toolTipData.ToList().ForEach(x => x.CaptionFont = _toolTipCaptionFont);
                }

                // Starts at 5 by 5 as padding. The width takes the widest row and the heights add
                // up per row, so two rows of height 14 give 33.
                _sizeParameter = new SizeF(5, 5);
                var maxUnitWidth = toolTipData.Max(t => graphics.MeasureString(t.Unit + " ", t.UnitFont).Width);

                foreach (ToolTipData td in toolTipData)
                {
                    SizeF sizeName = graphics.MeasureString(td.Caption + "  ", td.CaptionFont);
                    SizeF sizeValue = graphics.MeasureString(td.Value + "  ", td.ValueFont);

                    var spaceSize = graphics.MeasureString("  ", td.CaptionFont).Width;

                    // A row's width is the caption with two spaces, a two-space gap, the value
                    // with two spaces and the widest unit, so the units fit one column.
                    float width = sizeName.Width + spaceSize + sizeValue.Width + maxUnitWidth;
                    if (width > _sizeParameter.Width)
                    {
                        _sizeParameter.Width = width;
                    }

                    _sizeParameter.Height += Math.Max(td.CaptionFont.Height, td.ValueFont.Height);
                }

                SizeF sizeParameterPaper = new SizeF(
                    _sizeParameter.Width * NativeTransform.HorizontalScreenToPaperFactor,
                    _sizeParameter.Height * NativeTransform.VerticalScreenToPaperFactor);

                // The corner starts at the point's X and at the point's Y minus the box height,
                // both in paper units.
                _leftTopPoint = new PointF(point.X, point.Y - sizeParameterPaper.Height);

                // If the box would pass the horizontal maximum, it moves to the other side of the
                // point and one minimum-resolution step further. Otherwise it shifts right by that
                // step. Both axes are cast to GraphScale for these offsets.
                if (HorizontalAxis.ActualRangeMax < _leftTopPoint.X + sizeParameterPaper.Width)
                {
                    _leftTopPoint = new PointF(_leftTopPoint.X - sizeParameterPaper.Width, _leftTopPoint.Y);
                    _leftTopPoint = new PointF(_leftTopPoint.X - ((HorizontalAxis) as GraphScale).MinResolution, _leftTopPoint.Y);
                }
                else
                {
                    _leftTopPoint = new PointF(_leftTopPoint.X + ((HorizontalAxis) as GraphScale).MinResolution, _leftTopPoint.Y);
                }

                var vertHeight1 = ((VerticalAxis) as GraphScale).GetScaleIncrement(0);

                // Example: point Y is 50 and box height is 3, so the corner Y is 47. If
                // ActualRangeMin is 45, then 47 - 3 = 44 falls below it, so the corner Y becomes
                // 50 plus one scale increment. Otherwise it becomes 47 minus one increment.
                if (VerticalAxis.ActualRangeMin > _leftTopPoint.Y - sizeParameterPaper.Height)
                {
                    _leftTopPoint = new PointF(_leftTopPoint.X, _leftTopPoint.Y + sizeParameterPaper.Height);
                    _leftTopPoint = new PointF(_leftTopPoint.X, _leftTopPoint.Y + vertHeight1);
                }
                else
                {
                    _leftTopPoint = new PointF(_leftTopPoint.X, _leftTopPoint.Y - vertHeight1);
                }

                // The data is stored last, after all measuring, so CalculateArea and Draw see the
                // rows this layout was sized for.
                _toolTipData = toolTipData;

                UpdateClippingArea();
            }
            finally
            {
                graphics.TextRenderingHint = currentMode;
            }
        }

        #endregion
    }
}
