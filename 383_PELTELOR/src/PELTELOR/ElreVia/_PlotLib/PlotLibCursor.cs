/*
 * Draws a movable vertical cursor over a PlotLib painting area and tests mouse hits on its handle.
 * The cursor keeps its own pixel X and is drawn as a line down the painting area, topped by a
 * small filled triangle. Captured and Selected change the line's dash style and the triangle's
 * color, and their setters repaint the plot only when the value changes. XValue maps the pixel X
 * through the plot's first axis system into an axis value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia._PlotLib;
namespace PELTELOR.ElreVia._PlotLib
{
    #region PlotLibCursor
    public class PlotLibCursor
    {
        #region Fields
        private PlotLib _pl;
        private bool _bSelected;
        private bool _bCaptured;

        private PointF[] _ptaPolygon5;
        private PointF _pointF;
        private Rectangle _rect;
        #endregion

        #region Properties
        private Pen _penLine = new Pen(Color.Black, 1);
        private SolidBrush _sbBrushArrow = new SolidBrush(Color.Black);

        static private int s_ArrowSize = 8;

        /// <summary>
        /// Pixel X of the cursor line, in the same coordinates as PaintingAreaOrigin; the
        /// constructor replaces the -1.
        /// </summary>
        private int _nXPosition = -1;
        #endregion

        #region Construction

        public PlotLibCursor(PlotLib pl)
        {
            _pl = pl;
            // The start is half of PaintingAreaSize.X without adding the origin X; for example, a
            // width of 400 gives 200.
            _nXPosition = _pl.PaintingAreaSize.X / 2;
            _ptaPolygon5 = new PointF[5];
            for (int i = 0; i < _ptaPolygon5.Length; i++)
            {
                // Point converts to PointF; Paint overwrites each of the five points before use.
                _ptaPolygon5[i] = new Point();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// True, if the position is inside the Cursor.
        /// </summary>
        /// <param name="nX">Position to compare.</param>
        /// <param name="nY">Position to compare.</param>
        /// <returns>True, if the position is inside the Cursor.</returns>
        public bool Contains(int nX, int nY)
        {
            // The hit box covers only the triangle handle: 2 * 8 = 16 pixels wide, centered on X,
            // and 6 high from the area's top. With X = 200 and origin Y = 10, that is x 192 to 207
            // and y 10 to 15, since Rectangle.Contains excludes the right and bottom edges.
            _rect.X = _nXPosition - s_ArrowSize;
            _rect.Y = _pl.PaintingAreaOrigin.Y;
            _rect.Width = 2 * s_ArrowSize;
            _rect.Height = s_ArrowSize - 2;
            
            if (_rect.Contains(nX, nY))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Paint the interface of the cursor. 
        /// </summary>
        /// <param name="e">PaintArgs to use.</param>
        public void Paint(PaintEventArgs e)
        {
            // Dotted while captured and solid otherwise, the same rule LinePen applies.
            if (_bCaptured)
            {
                _penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }
            else
            {
                _penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }
            e.Graphics.DrawLine(_penLine, _nXPosition, _pl.PaintingAreaOrigin.Y + 1, _nXPosition, _pl.PaintingAreaOrigin.Y + _pl.PaintingAreaSize.Y);

            if (Selected)
            {
                _sbBrushArrow.Color = Color.Black;
            }
            else
            {
                _sbBrushArrow.Color = Color.DarkGray;
            }
            // The points trace a downward triangle 16 wide and 8 high, with its tip at X; the last
            // point repeats the second so the top edge closes.
            _ptaPolygon5[0].X = _nXPosition;
            _ptaPolygon5[0].Y = _pl.PaintingAreaOrigin.Y + 1;
            _ptaPolygon5[1].X = _nXPosition + s_ArrowSize;
            _ptaPolygon5[1].Y = _pl.PaintingAreaOrigin.Y + 1;
            _ptaPolygon5[2].X = _nXPosition;
            _ptaPolygon5[2].Y = _pl.PaintingAreaOrigin.Y + 1 + s_ArrowSize;
            _ptaPolygon5[3].X = _nXPosition - s_ArrowSize;
            _ptaPolygon5[3].Y = _pl.PaintingAreaOrigin.Y + 1;
            _ptaPolygon5[4].X = _nXPosition + s_ArrowSize;
            _ptaPolygon5[4].Y = _pl.PaintingAreaOrigin.Y + 1;
            e.Graphics.FillPolygon(_sbBrushArrow, _ptaPolygon5);

        }
        #endregion

        #region Accessors
        public PlotLib PlotLib
        {
            get
            {
                return _pl;
            }
            set
            {
                _pl = value;
            }
        }

        /// <summary>
        /// Selected state of the cursor.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _bSelected;
            }
            set
            {
                // Invalidate only queues a repaint, and only when the state really changes.
                if (value != _bSelected)
                {
                    _bSelected = value;
                    _pl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Captured state of the cursor.
        /// </summary>
        public bool Captured
        {
            get
            {
                return _bCaptured;
            }
            set
            {
                if (value != _bCaptured)
                {
                    _bCaptured = value;
                    _pl.Invalidate();
                }
            }
        }

        public int X
        {
            get
            {
                return _nXPosition;
            }
            set
            {
                // Refresh repaints at once, even if the value is unchanged, so dragging the cursor
                // redraws on every set.
                _nXPosition = value;
                _pl.Refresh();
            }
        }

        public Pen LinePen
        {
            get
            {
                // The dash style is updated before the shared pen is returned, so callers drawing
                // with it match the captured state.
                if (_bCaptured)
                {
                    _penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                }
                else
                {
                    _penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                return _penLine;
            }
        }

        public float XValue
        {
            get
            {
                AxisSystemInterface[] asis = _pl.GetAxis();

                // Without axes the value is 0; otherwise only the first axis is used, and Y is
                // fixed at 0 because only X of the result is read.
                if (asis != null && asis.Length > 0)
                {
                    AxisSystemInterface asi = asis[0];
                    _pointF.X = _nXPosition;
                    _pointF.Y = 0;
                    return asi.RealToVirtual(_pointF, _pl).X;
                }

                return 0;
            }
        }
        #endregion
    }
    #endregion
}
