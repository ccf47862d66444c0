/*
 * Turns the stored gradient settings into a GDI+ brush. The rectangle overload of
 * CreateGradientBrush picks one of three shapes from the gradient-type field: a linear blend, a
 * radial blend on a circle around a percentage-placed center, or an axial band where the second
 * color sits in the middle and the first at both ends. The point-array overload takes the bounding
 * box of a polygon, widens it by one pixel on each side and hands it to the rectangle overload.
 * Both overloads overwrite the shared rect field. Brush creation also rewrites the stored color
 * words in place.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;    
    using PELTELOR.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.Core;
    using System.Drawing;
    using System.Drawing.Drawing2D;

	[TypeGuid("{7E7E1100-647E-4841-A5DF-CA2877C34DAA}")]
	[StorageVersion("3.5.0.0")]
	public class GradientInfo : IGradientInfo
	{
        #region FlagsEnum
        private enum FillFlags : uint
        {
            /// <summary>
            /// no fill color
            /// </summary>
            Hollow      = 0x0001,
        };

        /// <summary>
        /// Matched against m_curGradientType in CreateGradientBrush; any other value creates no new
        /// brush there.
        /// </summary>
        private enum eGradientType : uint
        {
            linear = 0,
            radial = 1,
            axial  = 2
        };
	
        #endregion

        #region MemberVariables

        [DefaultDuplication(DuplicationMethod.Default)]
        private UInt32 m_curFlags;
        private UInt32 m_curColor1;
        private UInt32 m_curColor2;
        private UInt32 m_curAngle;
        private UInt32 m_curCenterX;
        private UInt32 m_curCenterY;
        private UInt32 m_curGradientType;
        private UInt32 m_curUseTwoColors;
        private UInt32 m_curBrightness;
        private UInt32 m_curColorBright;
        /// <summary>
        /// These hold the most recent brush built; m_bBrush is what CreateGradientBrush returns, so
        /// an unrecognised gradient type returns the previous brush, or null on a first call.
        /// </summary>
        private LinearGradientBrush m_LinearBrush = null;
        private PathGradientBrush   m_RadialBrush = null;
        private Brush               m_bBrush = null;

        /// <summary>
        /// Last rectangle a brush was built for; the point-array overload computes it and the
        /// rectangle overload then reads it.
        /// </summary>
        Rectangle rect;
        
        #endregion

        public GradientInfo()
		{
			
		}

        public GradientInfo (UInt32 Flags, UInt32 Color1, UInt32 Color2, UInt32 Angle, UInt32 CenterX, UInt32 CenterY, UInt32 GradientType, UInt32 UseTwoColors, UInt32 Brightness, UInt32 ColorBright)
        {
            m_curFlags = Flags;
            m_curColor1 = Color1;
            m_curColor2 = Color2;
            m_curAngle = Angle;
            m_curCenterX = CenterX;
            m_curCenterY = CenterY;
            m_curGradientType = GradientType;
            m_curUseTwoColors = UseTwoColors;
            m_curBrightness = Brightness;
            m_curColorBright = ColorBright;
        }


        /// <summary>
        /// Single-color form: UseTwoColors is 0 and the bright color copies Color2, so the
        /// two-color branches in CreateGradientBrush would give the same result; Brightness keeps
        /// its default of 0.
        /// </summary>
        public GradientInfo(UInt32 Flags, UInt32 Color1, UInt32 Color2, UInt32 Angle, UInt32 CenterX, UInt32 CenterY, UInt32 GradientType)
        {
            m_curFlags = Flags;
            m_curColor1 = Color1;
            m_curColor2 = Color2;
            m_curAngle = Angle;
            m_curCenterX = CenterX;
            m_curCenterY = CenterY;
            m_curGradientType = GradientType;
            m_curUseTwoColors = 0;
            m_curColorBright = Color2;
        }

        public UInt32 Flags 
        {
            get { return m_curFlags; }
            set { m_curFlags = value; }
        }
        public UInt32 Color1 
        {
            get { return m_curColor1; }
            set { m_curColor1 = value; }
        }
        public UInt32 Color2 
        {
            get { return m_curColor2; }
            set { m_curColor2 = value; }
        }

        public UInt32 Angle
        {
            get { return m_curAngle; }
            set { m_curAngle = value; }
        }
        public UInt32 CenterX
        {
            get { return m_curCenterX; }
            set { m_curCenterX = value; }
        }
        public UInt32 CenterY
        {
            get { return m_curCenterY; }
            set { m_curCenterY = value; }
        }
        public UInt32 GradientType
        {
            get { return m_curGradientType; }
            set { m_curGradientType = value; }
        }
        public UInt32 UseTwoColors
        {
            get { return m_curUseTwoColors; }
            set { m_curUseTwoColors = value; }
        }
        public UInt32 Brightness 
        {
            get { return m_curBrightness; }
            set { m_curBrightness = value; }
        }
        public UInt32 Color_Brightness 
        {
            get { return m_curColorBright; }
            set { m_curColorBright = value; }
        }
        /// <summary>
        /// Colors come from the three stored color words via ReadHelper.FromDWord, and the brush
        /// type comes from m_curGradientType. When UseTwoColors is nonzero, Color_Brightness takes
        /// the place of Color2.
        /// </summary>
        public Brush CreateGradientBrush(Rectangle rectangle)
        {
            rect = rectangle;
            // Compared with ==, so only a flags value of exactly 1 counts as hollow. In that case
            // the top byte of each color word is cleared, and since the fields themselves are
            // masked, later calls keep the cleared byte.
            if (m_curFlags == (int) FillFlags.Hollow)
            {
                m_curColor1 &= 0x00ffffff;
                m_curColor2 &= 0x00ffffff;
                m_curColorBright &= 0x00ffffff;
            }
            else if (!CompilerVersions.GE_V35_6)
            {
                // UInt32.MaxValue << 24 is 0xFF000000, so this sets the top byte of each color
                // word; repeating it on a later call changes nothing.
                m_curColor1 |= UInt32.MaxValue << 24;
                m_curColor2 |= UInt32.MaxValue << 24;
                m_curColorBright |= UInt32.MaxValue << 24;
            }
            Color color1 = new Color();
            color1 = ReadHelper.FromDWord(m_curColor1);
            Color color2 = new Color();
            color2 = ReadHelper.FromDWord(m_curColor2);
            Color colorBright = new Color();
            colorBright = ReadHelper.FromDWord(m_curColorBright);

            if (m_curGradientType == (uint) GradientInfo.eGradientType.linear)
            {
                if (m_curUseTwoColors == 0)
                {
                    // Angle is passed through as the GDI+ gradient angle in degrees.
                    m_LinearBrush = new LinearGradientBrush(rect, color1, color2, (float)Angle);
                    m_bBrush = m_LinearBrush;
                }
                else
                {
                    m_LinearBrush = new LinearGradientBrush(rect, color1, colorBright, (float)Angle);
                    m_bBrush = m_LinearBrush;
                }
            }
            else if (m_curGradientType == (uint) GradientInfo.eGradientType.radial)
            {
                GraphicsPath path = new GraphicsPath();
				
                PointF center = new PointF();
                // CenterX and CenterY are percentages of the rectangle: X=10, Width=200,
                // CenterX=50 gives center.X = 10 + 2 * 50 = 110.
                center.X = rect.X + (rect.Width / 100f * (float) m_curCenterX);
                center.Y = rect.Y + (rect.Height / 100f * (float) m_curCenterY);
				
                // The radius reaches the farthest corner, so the circle covers the whole
                // rectangle. For (0,0,200,100) with center (50,50), the farthest squared distance
                // is 25000 and the radius is about 158.1.
                float radius = (float)GetLongestDistanceToCorner(rect, center);
                RectangleF ellipseRect = RectangleF.FromLTRB(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius); 
				
                path.AddEllipse(ellipseRect);
                PathGradientBrush pgb = new PathGradientBrush(path);

                pgb.CenterColor = color1;
                pgb.CenterPoint = center;
                // For a path gradient, blend position 0 is the outer edge and 1 is the center, so
                // Color2 (or the bright color) lies at the edge and Color1 in the middle.
                ColorBlend cb = new ColorBlend(2);

                if (m_curUseTwoColors == 0)
                {
                    cb.Colors.SetValue(color2, 0);
                    cb.Colors.SetValue(color1, 1);
                }
                else
                {
                    cb.Colors.SetValue(colorBright, 0);
                    cb.Colors.SetValue(color1, 1);
                }

                cb.Positions.SetValue(0f, 0);
                cb.Positions.SetValue(1f, 1);
                pgb.InterpolationColors = cb;

                m_RadialBrush = pgb;
                m_bBrush = m_RadialBrush;
            }
            else if (m_curGradientType == (uint)GradientInfo.eGradientType.axial)
            {
                // The four stops place Color1 at 0 and 1.0 and the second color flat between 0.45
                // and 0.55, which makes a band across the middle of the gradient.
                ColorBlend cb = new ColorBlend(4);

                if (m_curUseTwoColors == 0)
                {
                    cb.Colors.SetValue(color1, 0);
                    cb.Colors.SetValue(color1, 3);
                    cb.Colors.SetValue(color2, 1);
                    cb.Colors.SetValue(color2, 2);
                }
                else
                {
                    cb.Colors.SetValue(color1, 0);
                    cb.Colors.SetValue(color1, 3);
                    cb.Colors.SetValue(colorBright, 1);
                    cb.Colors.SetValue(colorBright, 2);
                }
                cb.Positions.SetValue(0.0f, 0);
                cb.Positions.SetValue(0.45f, 1);
                cb.Positions.SetValue(0.55f, 2);
                cb.Positions.SetValue(1.0f, 3);

                if (m_curUseTwoColors == 0)
                {
                    // The two colors given here are replaced by InterpolationColors on the next
                    // line; only the rectangle and the angle still matter.
                    m_LinearBrush = new LinearGradientBrush(rect, color1, color2, (float)Angle);
                    m_LinearBrush.InterpolationColors = cb;
                    m_bBrush = m_LinearBrush;
                }
                else
                {
                    m_LinearBrush = new LinearGradientBrush(rect, color1, colorBright, (float)Angle);
                    m_LinearBrush.InterpolationColors = cb;
                    m_bBrush = m_LinearBrush;
                }
            }
            return m_bBrush;
        }
        /// <summary>
        /// Compares squared distances and takes a single square root at the end, since the largest
        /// squared distance also belongs to the largest distance.
        /// </summary>
        private static double GetLongestDistanceToCorner(Rectangle r, PointF center)
        {
            double[] dist = new double[4];
            dist[0] = DistanceSquare(r.Location, center);
            dist[1] = DistanceSquare(new Point(r.Right, r.Top), center);
            dist[2] = DistanceSquare(new Point(r.Right, r.Bottom), center);
            dist[3] = DistanceSquare(new Point(r.Left, r.Bottom), center);

            return Math.Sqrt(Math.Max(dist[0], Math.Max(dist[1], Math.Max(dist[2], dist[3]))));
        }

        private static double DistanceSquare(Point pt1, PointF pt2)
        {
            return ((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }
        
        /// <summary>
        /// Throws on an empty array because points[0] is read first. For (10,20), (30,5), (15,40),
        /// the box is X=10, Y=5, W=20, H=35, which becomes X=9, Y=4, W=22, H=37 after widening.
        /// </summary>
        public Brush CreateGradientBrush(Point[] points)
        {
            Point point1 = new Point();
            Point point2 = new Point();
            Point point3 = new Point();
            Point point4 = new Point();
            int iPointCount = points.Length;
            point1 = points[0];
            point2 = points[0];
            point3 = points[0];
            point4 = points[0];
            // point1 and point2 track the smallest and largest Y, point3 and point4 the smallest
            // and largest X; only those coordinates are used.
            for (int i = 1; i < iPointCount; i++)
            {
                if (point1.Y > points[i].Y)
                    point1 = points[i];
                if (point2.Y < points[i].Y)
                    point2 = points[i];
                if (point3.X > points[i].X)
                    point3 = points[i];
                if (point4.X < points[i].X)
                    point4 = points[i];
            }
            rect.Height = point2.Y - point1.Y;
            rect.Width = point4.X - point3.X;
            rect.X = point3.X;
            rect.Y = point1.Y;
            // Adding one pixel on every side keeps the polygon's outermost pixels inside the
            // gradient area.
            rect.X--;
            rect.Y--;
            rect.Height += 2;
            rect.Width += 2;
            m_bBrush = CreateGradientBrush(rect);
		    return m_bBrush;
        }
    }
}
