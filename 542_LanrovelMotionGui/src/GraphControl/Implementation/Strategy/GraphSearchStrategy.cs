/*
 * Turns a curve's points into a GraphicsPath that keeps only the stretches lying within the
 * horizontal and vertical scales. Each stretch goes through the native transform before it is
 * added as connected lines. An out-of-range point splits the curve, and the point just outside
 * each end of a stretch is kept so the lines run up to the edge. Both strategy classes run the
 * same path logic and act as identity coordinate encoders; they differ only in their base class.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.Strategy
{
    /// <summary>
    /// Point search strategy
    /// </summary>
    internal class DirectSearchStrategy : PointSearchBase, ICoordinateEncoder
    {

        #region Fields

        private NativeTransform _nativeTransform;
        private IScale _horizontalScale;
        private IScale _verticalScale;

        #endregion

        #region Constructors

        public DirectSearchStrategy(NativeTransform nativeTransform, IScale horScale, IScale verScale)
        {
            _nativeTransform = nativeTransform;
            _horizontalScale = horScale;
            _verticalScale = verScale;
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Trace with A and B inside, C and D outside, E and F inside: C ends the first run, giving
        /// lines A-B-C; D is skipped; E reopens a run that starts from D, and the tail D-E-F is
        /// added after the loop. An empty array returns an empty path.
        /// </summary>
        public GraphicsPath GetSearchPath(PointF[] points)
        {
            GraphicsPath graphicsPath = new GraphicsPath();

            List<PointF> pointList = new List<PointF>();

            // This stays true while the previous point was in range; because it starts true,
            // points[i - 1] is never read when i is 0.
            bool isBeScanning = true;

            for (int i = 0; i < points.Length; i++)
            {
                PointF point = points[i];

                if (!CurveDrawingHelper.IsPointInScaleRange(_horizontalScale, _verticalScale, point, SearchPointVarients.LessOrEqualMaximum))
                {
                    if (isBeScanning)
                    {
                        isBeScanning = false;

                        // An out-of-range point at the start finds the list empty, so nothing is
                        // added for it.
                        if (pointList.Count > 0)
                        {
                            pointList.Add(point);
                            PointF[] realPoints = pointList.ToArray();

                            _nativeTransform.TransformPointArray(false, realPoints);
                            graphicsPath.AddLines(realPoints);
                        }

                        pointList.Clear();
                    }

                    continue;
                }

                if (isBeScanning == false)
                {
                    isBeScanning = true;
                    // Puts the last out-of-range point first, so the line that re-enters the range
                    // starts from it.
                    pointList.Add(points[i - 1]);
                }

                pointList.Add(point);
            }

            // Adds the final run, which the loop leaves pending when the curve ends inside the
            // range.
            if (pointList.Count > 0)
            {
                PointF[] realPoints = pointList.ToArray();

                _nativeTransform.TransformPointArray(false, realPoints);
                
                graphicsPath.AddLines(realPoints);
            }

            return graphicsPath;
        }

        public PointF EncodePoint(PointF point)
        {
            // Coordinates pass through unchanged in both directions.
            return point;
        }

        public PointF DecodePoint(PointF point)
        {
            return point;
        }

        public PointF[] EncodeControlPoints(PointF[] points)
        {
            // Returns the same array reference it receives.
            return points;
        }

        public ManagedList<PointF> EncodeInternalPoints(PointF[] points)
        {
            // Fills a new ManagedList from a LINQ copy of the input array.
            ManagedList<PointF> res = new ManagedList<PointF>();
            res.AddRange(points.ToArray());

            return res;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Path search strategy
    /// </summary>
    internal class AlternateSearchStrategy : PathSearchBase, ICoordinateEncoder
    {

        #region Fields

        private NativeTransform _nativeTransform;
        private IScale _horizontalScale;
        private IScale _verticalScale;

        #endregion

        #region Constructors

        public AlternateSearchStrategy(NativeTransform nativeTransform, IScale horScale, IScale verScale)
        {
            _nativeTransform = nativeTransform;
            _horizontalScale = horScale;
            _verticalScale = verScale;
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Uses the same run-splitting logic as DirectSearchStrategy.GetSearchPath: the first
        /// out-of-range point ends a run as its last point, and the point before a re-entry starts
        /// the next run.
        /// </summary>
        public GraphicsPath GetSearchPath(PointF[] points)
        {
            GraphicsPath graphicsPath = new GraphicsPath();

            List<PointF> pointList = new List<PointF>();

            bool isBeScanning = true;

            for (int i = 0; i < points.Length; i++)
            {
                PointF point = points[i];

                if (!CurveDrawingHelper.IsPointInScaleRange(_horizontalScale, _verticalScale, point, SearchPointVarients.LessOrEqualMaximum))
                {
                    if (isBeScanning)
                    {
                        isBeScanning = false;

                        if (pointList.Count > 0)
                        {
                            pointList.Add(point);
                            PointF[] realPoints = pointList.ToArray();

                            _nativeTransform.TransformPointArray(false, realPoints);
                            graphicsPath.AddLines(realPoints);
                        }

                        pointList.Clear();
                    }

                    continue;
                }

                if (isBeScanning == false)
                {
                    isBeScanning = true;
                    pointList.Add(points[i - 1]);
                }

                pointList.Add(point);
            }

            if (pointList.Count > 0)
            {
                PointF[] realPoints = pointList.ToArray();

                _nativeTransform.TransformPointArray(false, realPoints);
                graphicsPath.AddLines(realPoints);
            }

            return graphicsPath;
        }

        public PointF EncodePoint(PointF point)
        {
            return point;
        }

        /// <summary>
        /// Identity mapping that matches EncodePoint.
        /// </summary>
        public PointF DecodePoint(PointF point)
        {
            return point;
        }

        public PointF[] EncodeControlPoints(PointF[] points)
        {
            return points;
        }

        /// <summary>
        /// Builds a new ManagedList that holds the input points in their original order.
        /// </summary>
        public ManagedList<PointF> EncodeInternalPoints(PointF[] points)
        {
            ManagedList<PointF> res = new ManagedList<PointF>();
            res.AddRange(points.ToArray());

            return res;
        }

        #endregion

        #endregion
    }
}
