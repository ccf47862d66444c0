namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;

	using Lanrovel.Motion.Gui.GraphControl.Contracts;
	using Lanrovel.Motion.Gui.PropertyControl;

	using NLog;

	/// <summary>
	///     Tappet or Geartooth, which is similar to a square wave.
	/// </summary>
#pragma warning disable CA1724 // Reviewed. Suppression is OK here.
	public class Tappet : GraphicalObject, ITappet
#pragma warning restore CA1724
	{
		private const float MinimumBitWidthInClockPixels = 0.8f;
		private const float MinimumHeightInClockPixels = 0.01f;

		private float mHeight;
		private GraphicsPath mPath = new GraphicsPath();
		private PointF[] mPoints;

		#region Logging and tracing

		private Logger mLogger;

		#endregion Logging and tracing

		private Brush mShaftPlateForeColor;
		private Pen mOutlineColor;
		private Pen mShadowColor;

		private bool IsHorizontal
		{
			get
			{
				// True only when start and end coincide, which makes the tappet zero width; the
				// name does not describe that case.
				if (this.StartPoint.X == this.EndPoint.X)
				{
					if (this.StartPoint.Y == this.EndPoint.Y)
					{
						return true;
					}
				}
				return false;
			}
		}
		#region ITappet Members

		/// <summary>
		///     Height of the square wave.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public float Height
		{
			get
			{
				return NumericConstants.GetFloat(21);
			}
		}

		/// <summary>
		///     Property to determine wether the adjacent curve is displacement or time(velocity) based. True if time(velocity),
		///     False if displacement.
		/// </summary>
		public bool IsTimeBased { get; set; } = false;

		/// <summary>
		///     The working direction used by tappet
		/// </summary>
		public WorkingDirection WorkingDirection { get; set; }

		/// <summary>
		///     Flag to determine whether the Object is selected or not.
		/// </summary>
		public bool IsSelected { get; private set; }

		/// <summary>
		///     Flag to determine whether the left side of the displacement curve is mergeable or not.
		/// </summary>
		public bool IsLeftMergeable { get; set; }

		/// <summary>
		///     Flag to determine whether the right side of the displacement curve is mergeable or not.
		/// </summary>
		public bool IsRightMergeable { get; set; }

		/// <summary>
		///     Index indicating which of the two control point(start and end point to show mergeable
		///     symbol is selected.
		/// </summary>
		public int SelectedControlPoint { get; private set; }

		#endregion

		/// <summary>
		///     Flag to determine whether the object is drawn or not.
		/// </summary>
		public bool IsVisible { get; set; }

		/// <summary>
		///     Standard constructor to create Tappet.
		/// </summary>
		/// <param name="objectId">Id of the object.</param>
		/// <param name="horizontalAxis">Scale of the horizontal axis.</param>
		/// <param name="verticalAxis">Scale of the vertical axis.</param>
		public Tappet(UniqueId objectId, IScale horizontalAxis, IScale verticalAxis)
			: base(objectId, horizontalAxis, verticalAxis)
		{
			this.ClipAreaType = ClipAreaType.SameAsObjectArea;
			this.mOutlineColor = new Pen(Color.FromArgb(NumericConstants.GetInt(66)), NumericConstants.GetFloat(15));
			this.mShadowColor = new Pen(Color.Transparent, NumericConstants.GetFloat(18));
			this.mLogger = LogManager.GetCurrentClassLogger(typeof(Logger));
			this.mShaftPlateForeColor = new SolidBrush(Color.FromArgb(NumericConstants.GetInt(67)));
			this.IsVisible = true;
		}

		/// <summary>
		///     Start point of the Tappet.
		/// </summary>
		public PointF StartPoint
		{
			get
			{
				// Returns PointF.Empty until SetInternalPoints has run with a non-null array, so
				// callers cannot tell an unset tappet from one placed at the origin.
				return this.mPoints != null ? this.mPoints[0] : PointF.Empty;
			}
		}

		/// <summary>
		///     End point of the Tappet.
		/// </summary>
		public PointF EndPoint
		{
			get
			{
				// With four corners stored, the last entry is the lower right corner, at baseline
				// height on the second X.
				return this.mPoints != null ? this.mPoints[this.mPoints.Length - 1] : PointF.Empty;
			}
		}

		/// <summary>
		///     Area enclosing the object.
		/// </summary>
		public override RectangleF ExactBound
		{
			get
			{
				return this.mPath.GetBounds();
			}
		}

		internal float BaselineOffset
		{
			get => this.mHeight;
			set
			{
				this.mHeight = value;
				if (this.mPoints != null)
				{
					// Corners 0 and 2 carry the two X positions of the original end points, so
					// rebuilding from them moves the whole shape onto the new baseline while
					// keeping its width.
					this.SetInternalPoints(new PointF[2] { this.mPoints[0], this.mPoints[2] });
				}
			}
		}

		internal Color MergeColor { get; set; }

		/// <summary>
		///     Sets the points of the Tappet.
		/// </summary>
		/// <param name="points">An array containing the end points of the Tappet.</param>
		public override void SetInternalPoints(PointF[] points)
		{
			if (points is not null)
			{
				// Only X is taken from the caller; both Y values come from BaselineOffset and the
				// fixed wave height, so the points always form a rectangle open at the bottom: 0
				// and 3 on the baseline, 1 and 2 raised. For example, a baseline of 2 with height
				// h and end points at X 10 and 30 gives (10,2), (10,2+h), (30,2+h), (30,2). Only
				// the first two entries of points are read, and a null array leaves the previous
				// shape untouched.
				this.mPoints = new PointF[4]
				{
					new PointF(points[0].X, this.BaselineOffset),
					new PointF(points[0].X, this.BaselineOffset + NumericConstants.GetFloat(21)),
					new PointF(points[1].X, this.BaselineOffset + NumericConstants.GetFloat(21)),
					new PointF(points[1].X, this.BaselineOffset)
				};
				// The clipping area depends on the corners just set, so it has to be refreshed
				// after every change of points.
				this.UpdateClippingArea();
			}
		}

		/// <summary>
		///     Determines the boundary of the ball point object.
		/// </summary>
		protected override void CalculateArea()
		{
			// The path is rebuilt from scratch each time; without the reset, lines would pile up
			// on every recalculation.
			this.mPath.Reset();
			// Use the BoundaryInflationFactor to find the enlarged boundary
			float sofactor = BoundaryInflationFactor * this.NativeTransform.HorizontalScreenToPaperFactor;
			float sovfactor = BoundaryInflationFactor * this.NativeTransform.VerticalScreenToPaperFactor;

			Region ssobj;
			RectangleF bounds;

			// For a zero-width tappet no path lines are added, so mPath stays empty and Draw skips
			// the time-based marker and the direction arrows.
			if (this.IsHorizontal)
			{
				bounds = new RectangleF(
						this.StartPoint.X - sofactor,
						this.StartPoint.Y - sovfactor,
						sofactor * NumericConstants.GetFloat(7),
						sovfactor * NumericConstants.GetFloat(7));

				this.mLogger.Debug("SQUAREWAVE HORIZONTAL: EVERYTHING GOES WRONG! ELSE CASE!");
			}
			else
			{
				// The bottom edge between corners 3 and 0 is left out, giving an open outline of
				// two sides and a top.
				this.mPath.AddLine(this.mPoints[0], this.mPoints[1]);
				this.mPath.AddLine(this.mPoints[1], this.mPoints[2]);
				this.mPath.AddLine(this.mPoints[2], this.mPoints[3]);
				bounds = this.mPath.GetBounds();
				bounds.Inflate(sofactor, sovfactor);
				this.Bound = bounds;
			}
			// With SameAsObjectArea, which the constructor sets, the hit region is the plain
			// inflated bounding box and the widened-path branch is not used.
			if (this.ClipAreaType == ClipAreaType.UseInflatedObjectArea)
			{
				using (Pen thepen = new Pen(Color.Transparent, BoundaryInflationFactor))
				{
					var newgp = this.mPath.Clone() as GraphicsPath;
					newgp.Widen(thepen);
					ssobj = new Region(newgp);

					// As the region updating method does not do the scaling, we scale the selection area here
					// before we save it to the class.
					this.NativeTransform.TransformRegion(ssobj);
				}
			}
			else
			{
				ssobj = new Region(bounds);
			}
			// Bound is assigned here in both branches, so the horizontal case also gets its small
			// box.
			this.Bound = bounds;
			this.Region = ssobj;
		}

		/// <summary>
		///     Performs the actual releasing of managed and unmanaged resources.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.  </param>
		protected override void Dispose(bool disposing)
		{
			if (!this.Disposed)
			{
				if (disposing)
				{
					// The shared NativeTransform is released here too, so nothing may use it after
					// this object is disposed.
					this.mPath.Dispose();
					this.mOutlineColor.Dispose();
					this.mShadowColor.Dispose();
					this.mShaftPlateForeColor.Dispose();
					this.NativeTransform.Dispose();
				}
				// Clearing the path after disposal makes any later drawing or search fail straight
				// away.
				this.mPath = null;
				this.Disposed = true;
			}
		}

		/// <summary>
		///     Draws the object with the given graphics.
		/// </summary>
		/// <param name="graphics">The given graphics component.</param>
		public override void Draw(Graphics graphics, ICoordinateEncoder scalingStrategy, bool useDiscreteNativeTransform, bool isMouseOnControl, bool isReport)
		{
			if (!this.IsVisible)
			{
				return;
			}
			base.Draw(graphics, scalingStrategy, useDiscreteNativeTransform, isMouseOnControl, isReport);
			// When the discrete transform is applied to the graphics, it must be reset afterwards;
			// the finally block makes sure of that even if drawing throws.
			if (useDiscreteNativeTransform)
			{
				this.NativeTransform.ApplyToGraphics(graphics);
			}

			try
			{
				PointF point1 = scalingStrategy.EncodePoint(new PointF(this.mPoints[0].X, this.mPoints[0].Y + NumericConstants.GetFloat(22)));
				PointF point2 = scalingStrategy.EncodePoint(this.mPoints[1]);
				PointF point3 = scalingStrategy.EncodePoint(this.mPoints[2]);
				PointF point4 = scalingStrategy.EncodePoint(new PointF(this.mPoints[3].X, this.mPoints[3].Y + NumericConstants.GetFloat(22)));
				PointF p2, p3, point3a, point2a;
				// This branch and the next one draw the wave split into two pieces when the
				// encoded end lies left of the start. Each piece is offset by the unencoded width,
				// a real-coordinate distance added to screen X.
				if (point1.X > point4.X && point4.X > NumericConstants.GetFloat(5))
				{
					var widthpoints = this.mPoints[3].X - this.mPoints[0].X;
					p2 = new PointF(point1.X + widthpoints, point4.Y);
					p3 = new PointF(point1.X + widthpoints, point3.Y);
					GraphicsPath gp1 = new GraphicsPath();
					gp1.AddLine(point1, point2);
					gp1.AddLine(point2, p3);
					gp1.AddLine(p3, p2);
					graphics.FillPath(Brushes.LightGray, gp1);
					graphics.DrawPath(this.mOutlineColor, gp1);

					point2a = new PointF(point4.X - widthpoints, point4.Y);
					point3a = new PointF(point4.X - widthpoints, point3.Y);

					GraphicsPath gp = new GraphicsPath();
					gp.AddLine(point2a, point3a);
					gp.AddLine(point3a, point3);
					gp.AddLine(point3, point4);
					graphics.FillPath(this.mShaftPlateForeColor, gp);
					graphics.DrawPath(this.mOutlineColor, gp);
				}
				else if (point4.X < NumericConstants.GetFloat(5))
				{
					var widthpoints = this.mPoints[3].X - this.mPoints[0].X;
					point2a = new PointF(point4.X - widthpoints, point4.Y);
					point3a = new PointF(point4.X - widthpoints, point3.Y);
					GraphicsPath gp = new GraphicsPath();
					gp.AddLine(point2a, point3a);
					gp.AddLine(point3a, point3);
					gp.AddLine(point3, point4);
					graphics.FillPath(this.mShaftPlateForeColor, gp);
					graphics.DrawPath(this.mOutlineColor, gp);

					p2 = new PointF(point1.X + widthpoints, point4.Y);
					p3 = new PointF(point1.X + widthpoints, point3.Y);
					GraphicsPath gp1 = new GraphicsPath();
					gp1.AddLine(point1, point2);
					gp1.AddLine(point2, p3);
					gp1.AddLine(p3, p2);
					graphics.FillPath(this.mShaftPlateForeColor, gp1);
					graphics.DrawPath(this.mOutlineColor, gp1);
				}
				else
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddLine(point1, point2);
					gp.AddLine(point2, point3);
					gp.AddLine(point3, point4);
					graphics.FillPath(this.mShaftPlateForeColor, gp);
					graphics.DrawPath(this.mOutlineColor, gp);
				}
			}
			finally
			{
				if (useDiscreteNativeTransform)
				{
					graphics.ResetTransform();
				}
			}

			// To draw the point
			Pen edgepen = new Pen(this.ClockColor, NumericConstants.GetFloat(15));  //edgepen for point.
			// The marker is anchored on path point 1, the upper left corner, so it needs a
			// non-empty path, which only the non-horizontal case builds.
			if (this.IsTimeBased && (this.mPath.PointCount > 0))
			{
				var endPoint = this.NativeTransform.ConvertRealToScreen(this.mPath.PathPoints[1]);

				endPoint = new PointF(endPoint.X + NumericConstants.GetFloat(7), endPoint.Y + NumericConstants.GetFloat(7));
				var rec = NumericConstants.GetInt(18);
				var permitRecDraw = 3;

				// Draws a circle of diameter rec with four short ticks at its edges.
				RectangleF rect1 = new RectangleF(endPoint, new SizeF(rec, rec));
				graphics.DrawEllipse(edgepen, rect1);
				var locationX = endPoint.X;
				var locationY = endPoint.Y;

				PointF p1, p2;
				p1 = new PointF();
				p2 = new PointF();

				// rec is an int, so rec/2 is integer division; for an odd rec, such as 9, it gives
				// 4 and the ticks land half a pixel off centre.
				p1 = new PointF(locationX + (rec/(int)2.0), locationY + rec);
				p2 = new PointF(locationX + (rec/(int)2.0), locationY + rec - permitRecDraw);
				graphics.DrawLine(edgepen, p1, p2);

				p1 = new PointF(locationX, locationY + (rec/(int)2.0));
				p2 = new PointF(locationX + permitRecDraw, locationY + (rec/(int)2.0));
				graphics.DrawLine(edgepen, p1, p2);

				p1 = new PointF(locationX + (rec/(int)2.0), locationY);
				p2 = new PointF(locationX + (rec/(int)2.0), locationY + (rec/(int)2.0));
				graphics.DrawLine(edgepen, p1, p2);

				p1 = new PointF(locationX + rec, locationY + (rec/(int)2.0));
				p2 = new PointF(locationX + (rec/(int)2.0), locationY + (rec/(int)2.0));
				graphics.DrawLine(edgepen, p1, p2);
			}
			// Arrow half-width in pixels: each arrow is two 4 px diagonals from a tip below the
			// corner.
			var ww = 4;
			/*These lines end with key frame and presents forward direction of working */
			if ((this.WorkingDirection == WorkingDirection.Forward) || (this.WorkingDirection == WorkingDirection.Both))
			{
				if (this.mPath.PointCount > 0)
				{
					// The forward arrow sits under path point 1, the upper left corner. The
					// vertical offset grows with the screen Y of that corner, so the arrow moves
					// further down the lower the tappet sits on screen.
					var point = this.NativeTransform.ConvertRealToScreen(this.mPath.PathPoints[1]);
					var point1X = point.X;
					var point1Y = point.Y + (point.Y/NumericConstants.GetFloat(7));
					PointF pp1 = new PointF(point1X, point1Y);

					var point2X = point.X - ww;
					var point2Y = point.Y + (point.Y/NumericConstants.GetFloat(7)) + ww;
					PointF pp2 = new PointF(point2X, point2Y);
					graphics.DrawLine(edgepen, pp1, pp2);

					var point3X = point.X + ww;
					var point3Y = point.Y + (point.Y/NumericConstants.GetFloat(7)) + ww;
					PointF pp3 = new PointF(point3X, point3Y);
					graphics.DrawLine(edgepen, pp1, pp3);
				}
			}

			if ((this.WorkingDirection == WorkingDirection.Backward) || (this.WorkingDirection == WorkingDirection.Both))
			{
				if (this.mPath.PointCount > 0)
				{
					// The backward arrow uses path point 2, the upper right corner, with the same
					// geometry; with Both, the two arrows are drawn.
					var point = this.NativeTransform.ConvertRealToScreen(this.mPath.PathPoints[2]);
					var point1X = point.X;
					var point1Y = point.Y + (point.Y/NumericConstants.GetFloat(7));
					PointF pp1 = new PointF(point1X, point1Y);

					var point2X = point.X - ww;
					var point2Y = point.Y + (point.Y/NumericConstants.GetFloat(7)) + ww;
					PointF pp2 = new PointF(point2X, point2Y);
					graphics.DrawLine(edgepen, pp1, pp2);

					var point3X = point.X + ww;
					var point3Y = point.Y + (point.Y/NumericConstants.GetFloat(7)) + ww;
					PointF pp3 = new PointF(point3X, point3Y);
					graphics.DrawLine(edgepen, pp1, pp3);
				}
			}
		}

		/// <summary>
		///     Highlights the end points applicable for merging.
		/// </summary>
		/// <param name="graphics">The graphics component to draw to.</param>
		public override void HighlightControlPoints(Graphics graphics, ICoordinateEncoder scalingStrategy, bool useDiscreteNativeTransform)
		{
			if (!this.IsVisible)
			{
				return;
			}
			// The handles are not shown while the curve is still being drawn or is in the Nozzle
			// state.
			if ((this.CurveState.CurveStatus != CurveStatus.BeingDrawn) && (this.CurveState.CurveStatus != CurveStatus.Nozzle))
			{
				var controlPointsProvider = this.GetCapabilityModule<IControlPointContainer>();
				if (controlPointsProvider != null)
				{
					PointF[] realControlPoints = controlPointsProvider.ControlPoints.Where(controlPoint => controlPoint.Visible).Select(controlPoint => new PointF(controlPoint.Location.X, controlPoint.Location.Y)).ToArray();
					// The colours map to the start, intermediate and end handles, and mergeable
					// ends swap in MergeColor.
					Color[] colors = { this.StartControlPointColor, this.DisplacementCurveIntermediateControlPointsColor, this.EndControlPointColor };
					realControlPoints = scalingStrategy.EncodeControlPoints(realControlPoints).ToArray();
					if (this.IsLeftMergeable)
					{
						colors[0] = this.MergeColor;
					}
					if (this.IsRightMergeable)
					{
						colors[2] = this.MergeColor;
					}
					CurveDrawingHelper.DrawControlPointHandles(graphics, this.NativeTransform, realControlPoints, colors, this.XScale, this.YScale);
				}
			}
		}

		/// <summary>
		///     Search for index of Graphical objects on the position of mouse cursor.
		/// </summary>
		/// <param name="searchArea">end points or middle area of the DisplacementCurve.</param>
		/// <param name="paperPoint">The mouse cursor's paper point.</param>
		/// <param name="screenPoint">The mouse cursor's screen point.</param>
		/// <param name="graphics">The graphics component.</param>
		/// <param name="scalingStrategy">The scaling statrategy</param>
		/// <returns>
		///     True if mouse cursor is positioned on an object and it is set to false if mouse cursor
		///     is not positioned on any object.
		/// </returns>
		public override bool Search(SearchAreas searchArea, PointF paperPoint, PointF screenPoint, Graphics graphics, ICoordinateEncoder scalingStrategy)
		{
			if (!this.IsVisible)
			{
				return false;
			}
			var result = false;
			PointF[] points = null;
			// Middle and ControlPoints are tested together; either flag gives the same
			// bounding-box test.
			if ((searchArea & SearchAreas.Middle) == SearchAreas.Middle || (searchArea & SearchAreas.ControlPoints) == SearchAreas.ControlPoints)
			{
				// They are already scaled correctly, so the untransformed points are needed.
				PointF[] points2 = new PointF[4]
				{
					this.mPoints[0],
					this.mPoints[1],
					this.mPoints[2],
					this.mPoints[3]
				};
				// Apply and transform
				this.NativeTransform.ApplyToGraphics(graphics);
				try
				{
					// The stored points are unscaled, so encoding and then the native transform
					// give screen coordinates to compare with screenPoint.
					points = scalingStrategy.EncodeInternalPoints(points2).ToArray();
					this.NativeTransform.TransformPointArray(false, points);
				}
				finally
				{
					// Reset the transformation immediately
					graphics.ResetTransform();
				}

				// Need to find out if search point is within the range
				GraphicsPath path = new GraphicsPath();
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[3], points[2]);
				// The hit test uses the axis-aligned bounds of the three sides, so any point
				// inside the rectangle counts, not only the outline.
				result = path.GetBounds().Contains(screenPoint);
			}

			return result;
		}
	}
}
