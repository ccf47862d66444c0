/*
 * Derives a rotation angle in radians from the four corner points of a shape, with an integer and
 * a floating-point variant. Both measure the first edge, from point 0 to point 1, and differ only
 * in how they handle a horizontal first edge.
 */
using System;
using System.Diagnostics;
using System.Drawing;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public static class GeometricUtils
    {
        public static float CalculateAngleByPoints(Point[] points)
        {
            Debug.Assert(points != null, "points != null");
            Debug.Assert(points.Length == 4, "points.Length == 4");

            double rad;

            // Example: the edge (0,0) to (10,10) gives Atan2(10,10) = π/4. If that edge is
            // horizontal, edge 1 to 2 is used and a quarter turn is subtracted, so (5,0) to (10,5)
            // gives π/4 − π/2 = −π/4.
            if (points[0].Y != points[1].Y)
                rad = Math.Atan2((double)points[1].Y - (double)points[0].Y, (double)points[1].X - (double)points[0].X); //physical
            else
                if (points[1].X != points[2].X)
                    rad = Math.Atan2((double)points[2].Y - (double)points[1].Y, (double)points[2].X - (double)points[1].X) - (Math.PI / 2); //physical
                else
                    if (points[0].X > points[1].X && points[1].Y > points[2].Y)
                        return (float)Math.PI;
                    else
                        return 0;

            return (float)rad;
        }

        public static float CalculateAngleByPoints(PointF[] points)
        {
            Debug.Assert(points != null, "points != null");
            Debug.Assert(points.Length == 4, "points.Length == 4");

            // A horizontal first edge with point 0 above point 3 gives 0. Any other horizontal
            // edge reaches Atan2, which returns π when point 1 lies left of point 0.
            if ((SameF(points[0].Y, points[1].Y) == true) && points[0].Y < points[3].Y)
                return 0;
            else
                return (float)Math.Atan2((double)points[1].Y - (double)points[0].Y, (double)points[1].X - (double)points[0].X); //physical
        }

        /// <summary>
        /// Uses an absolute tolerance of 1e-6, whatever the size of the values.
        /// </summary>
        private static Boolean SameF(float a, float b)
        {
            float c; 
            c = a - b;
            return (Math.Abs(c) < 0.000001);
        }

    }
}
