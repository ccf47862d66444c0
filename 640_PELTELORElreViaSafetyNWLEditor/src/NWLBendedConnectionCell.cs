/*
 * Draws a fixed connection line that cannot be moved, resized or selected. It runs from a short
 * stub at the top right, down the right edge to a middle level, across to the left edge, down to
 * the bottom and out along a tail stub, with an optional small arrow on the middle run. SetSize
 * supplies all geometry; the fields start at zero, so nothing visible is drawn until it is called.
 * While painting, an assigned online value picks the colour and line thickness.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Safety;
	
	/// <summary>
	/// Graphical cell for a bended connection line.
	/// </summary>
	internal class NWLBendedConnectionCell : AbstractNWLCell, IHasOnlineValue
	{
		/// <summary>
		/// Vertical offset of the middle horizontal run, measured from the cell's top edge like the
		/// other offsets.
		/// </summary>
		private int _yLevel;
		private int _xWidth;
		private int _yHeight;
		private int _xHead;
		private int _xTail;
		private INWLOnlineValue _online;
		private bool _bArrow = false;

		public NWLBendedConnectionCell() : base()
		{}

		/// <summary>
		/// Creates a new NWLBendedConnectionCell cell.
		/// </summary>
		public NWLBendedConnectionCell(long lItemId) : base(lItemId)
		{}

		/// <summary>
		/// The display rectangle.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get { return Rectangle.Empty; }
		}

		/// <summary>
		/// The preferred cell size.
		/// </summary>
		public override Size PreferredSize
		{
			get { return Size; }
		}

		/// <summary>
		/// Specifies whether this cell can be moved with the mouse.
		/// </summary>
		public override bool UserCanMove
		{
			get { return false; }
		}

		/// <summary>
		/// Specifies whether this cell can be resized.
		/// </summary>
		public override bool UserCanResize
		{
			get { return false; }
		}

		/// <summary>
		/// Specifies whether this cell can be selected.
		/// </summary>
		public override bool UserCanSelect
		{
			get { return false; }
		}

		/// <summary>
		/// Only stores the geometry; nothing here resizes or repaints the cell.
		/// </summary>
		public void SetSize(int xWidth, int xHead, int xTail, int yHeight, int yLevel)
		{
			this._xWidth = xWidth;
			this._xHead = xHead;
			this._xTail = xTail;
			this._yHeight = yHeight;
			this._yLevel = yLevel;
		}
		
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			
			// Starting colour, which the online value checks below may override.
			Color fore = Selected ? Color.Blue : ForeColor;
			Color back = BackColor;
			bool bFilledArrow = false;

			// A null value means unknown and gives a thin gray line. A known value draws thick:
			// gray when flow was not reached, black for 0 and blue otherwise when flow is reached
			// or absent. Other flow states keep the starting colour.
			if (_online != null && _online.Valid && _online.Type == NWLOnlineValueType.TypeBool)
			{
				if (_online.Value != null)
				{
					bFilledArrow = true;
					
					if (_online.FlowState == FlowControlState.FlowNotReached)
					{
						fore = Color.Gray;
					}
					else if (_online.FlowState == FlowControlState.None || _online.FlowState == FlowControlState.FlowReached)
					{
						if (_online.Value == 0)
						{ 
							fore = Color.Black;
						}
						else
						{
							fore = Color.Blue;
						}
					}
				}
				else
				{
					bFilledArrow = false;
					fore = Color.Gray;
				}
			}

			// Checked after the main value, so a nonzero wired-OR value wins and forces a thick
			// blue line.
			if (_online != null && _online.WiredOr != null && _online.WiredOr.Valid && _online.WiredOr.Type == NWLOnlineValueType.TypeBool)
			{
				if (_online.WiredOr.Value != null && _online.WiredOr.Value != 0)
				{
					bFilledArrow = true;
					fore = Color.Blue;
				}
			}

			Pen pen = PaintObjects.GetPen(fore);
			if (bFilledArrow)
			{
				pen = PaintObjects.GetThickPen(fore);
				// Mitered joins keep the thick corners square.
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
			}
	
			Brush brush = PaintObjects.GetBrush(fore);

			// Corners repeat so consecutive segments join. Example: Left=0, Top=0, width 20, head
			// 5, level 10, height 20, tail 4 traces (15,0)→(20,0)→(20,10)→(0,10)→(0,20)→(4,20).
			Point[] points = new Point[]{
			   new Point(AbsoluteBounds.Left+_xWidth-_xHead, AbsoluteBounds.Top),
			   new Point(AbsoluteBounds.Left+_xWidth, AbsoluteBounds.Top),
			   new Point(AbsoluteBounds.Left+_xWidth, AbsoluteBounds.Top),
			   new Point(AbsoluteBounds.Left+_xWidth, AbsoluteBounds.Top+_yLevel),
			   new Point(AbsoluteBounds.Left+_xWidth, AbsoluteBounds.Top+_yLevel),
			   new Point(AbsoluteBounds.Left, AbsoluteBounds.Top+_yLevel),
			   new Point(AbsoluteBounds.Left, AbsoluteBounds.Top+_yLevel),
			   new Point(AbsoluteBounds.Left, AbsoluteBounds.Top+_yHeight),
			   new Point(AbsoluteBounds.Left, AbsoluteBounds.Top+_yHeight),
			   new Point(AbsoluteBounds.Left+_xTail, AbsoluteBounds.Top+_yHeight)
						
			};
			e.Graphics.DrawLines(pen, points);

			if (_bArrow)
			{
				// Left-pointing triangle on the middle run: with width 20, the tip is at Left+8
				// and the base at Left+12, spanning the level ±4.
				points = new Point[3];
				pen = PaintObjects.GetPen(fore);
				points[0].X = AbsoluteBounds.Left + _xWidth/2-2;
				points[0].Y = AbsoluteBounds.Top + _yLevel;
				points[1].X = points[0].X + 4;
				points[1].Y = points[0].Y - 4;
				points[2].X = points[1].X;
				points[2].Y = points[0].Y + 4;
				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(pen, points);
			}
		}

		public bool Arrow
		{
			get { return _bArrow; }
			set {_bArrow = value; }
		}

		#region Properties
		
		public INWLOnlineValue Online
		{
			get { return _online; }
			set
			{
				_online = value;
			}
		}

		#endregion


	}
}
