namespace PELTELOR.ElreVia.PrintEngine
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Printing;
	using System.Linq;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// The HeaderFooterPreviewControl shows a preview of a header or footer configuration.
	/// </summary>
	public class HeaderFooterPreviewControl : UserControl
	{
		#region Fields

		public HeaderFooter HeaderFooter;
		public int PreviewWidth;

		private System.ComponentModel.Container components;

		public int SelectedRow = -1;
		public int SelectedColumn = -1;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderFooterPreviewControl"/> class.
		/// </summary>
		public HeaderFooterPreviewControl()
		{
			this.InitializeComponent();

			// Force double buffering
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
		}

		#endregion

		/// <summary>
		/// Hit-tests a client point against the same cell layout OnPaint draws. Outputs -1, -1 when
		/// there is no HeaderFooter or when no cell contains the point. The first matching cell in
		/// row-major order wins.
		/// </summary>
		public void GetCellAt(int x, int y, out int nRow, out int nColumn)
		{
			nRow = -1; nColumn = -1;
			if (this.HeaderFooter == null)
				return;

			// A Graphics is needed for the DPI and the matrix. The using block releases it after
			// the hit test.
			using (Graphics g = this.CreateGraphics())
			{
				// Calculate current transformation
				Matrix matrix = CalculateMatrix(g);
				Debug.Assert(matrix != null);

				// Calculate the widths in ticks (1/10th of a mm)
				int[] widths = HeaderFooter.CalculateColumnWidths(this.PreviewWidth);

				// Enumerate all cells
				for (int i = 0; i < HeaderFooter.Rows; i++)
				{
					for (int j = 0; j < HeaderFooter.Columns; j++)
					{
						// Calculate bounds in ticks
						RectangleF bounds = HeaderFooter.CalculateBounds(i, j, widths);

						// Transform bounds to device units
						PointF[] points = new PointF[] {
							new PointF(bounds.Left, bounds.Top),
							new PointF(bounds.Right, bounds.Bottom) };
						// The matrix works in ticks, so the transformed corners are still in
						// tenths of a mm and need the DPI step below.
						matrix.TransformPoints(points);
						bounds = new RectangleF(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);

						// Transform bounds to client units
						bounds.X *= g.DpiX / 254f;
						bounds.Y *= g.DpiY / 254f;
						bounds.Width *= g.DpiX / 254f;
						bounds.Height *= g.DpiY / 254f;

						if (bounds.Contains(x, y))
						{
							nRow=i;
							nColumn=j;
							return;
						}
					}
				}
			}
		}


		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Event Handler

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// Derived classes should override this method if they have to draw on the window.
		/// </remarks>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The event must be passed to the base class
			base.OnPaint(e);

			if (this.HeaderFooter == null)
				return;

			// Calculate current transformation
			Matrix matrix = CalculateMatrix(e.Graphics);
			Debug.Assert(matrix != null);

			// Set new transformation
			e.Graphics.Transform = matrix;
			// With this page unit and scale, one world unit is one tick. The matrix, cell bounds
			// and pen widths therefore all share the layout's tick unit.
			e.Graphics.PageUnit = GraphicsUnit.Millimeter;
			e.Graphics.PageScale = 0.1f;

			// Calculate the widths in ticks (1/10th of a mm)
			int[] widths = HeaderFooter.CalculateColumnWidths(this.PreviewWidth);
			Debug.Assert(widths != null);

			// Enumerate all cells
			for (int i = 0; i < HeaderFooter.Rows; i++)
			{
				for (int j = 0; j < HeaderFooter.Columns; j++)
				{
					// Calculate bounds
					Rectangle bounds = HeaderFooter.CalculateBounds(i, j, widths);

					// Ignore spanned cells
					if (bounds == Rectangle.Empty)
						continue;

					// Draw interior
					using (Brush brush = CreateBrushForCellInterior(HeaderFooter.GetInterior(i, j)))
					{
						e.Graphics.FillRectangle(brush, bounds);
					}

					// Draw left border
					using (Pen pen = CreatePenForCellBorder(HeaderFooter.GetLeftBorder(i, j)))
					{
						// Every cell draws its left and top edges. Bottom and right edges are
						// drawn below only for the last row and column, so each shared edge is
						// drawn once.
						e.Graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
					}

					// Draw top border
					using (Pen pen = CreatePenForCellBorder(HeaderFooter.GetTopBorder(i, j)))
					{
						e.Graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
					}

					// Draw bottom border
					if (i == HeaderFooter.Rows - 1)
					{
						using (Pen pen = CreatePenForCellBorder(HeaderFooter.GetBottomBorder(i, j)))
						{
							e.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
						}
					}

					// Draw right border
					if (j == HeaderFooter.Columns - 1)
					{
						using (Pen pen = CreatePenForCellBorder(HeaderFooter.GetRightBorder(i, j)))
						{
							e.Graphics.DrawLine(pen, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
						}
					}

					// Get cell content
					ICellContent content = HeaderFooter.GetContent(i, j);
					Debug.Assert(content != null);

					// Only text and picture content is drawn. A picture cell without an image, or
					// any other content type, shows just its interior and borders.
					if (content is TextCellContent)
					{
						// Draw text
						Common.DrawText(e.Graphics,
						  HeaderFooter.GetHorizontalAlignment(i, j),
						  HeaderFooter.GetVerticalAlignment(i, j),
						  HeaderFooter.GetWrapLines(i, j),
						  HeaderFooter.GetClipText(i, j),
						  HeaderFooter.GetOrientation(i, j),
						  HeaderFooter.GetFont(i, j),
						  HeaderFooter.GetForeColor(i, j),
						  ((TextCellContent)content).Text,
						  bounds);
					}
					else if (content is PictureCellContent && ((PictureCellContent)content).Image != null)
					{
						// Draw image
						Common.DrawImage(e.Graphics,
						  HeaderFooter.GetHorizontalAlignment(i, j),
						  HeaderFooter.GetVerticalAlignment(i, j),
						  HeaderFooter.GetOrientation(i, j),
						  ((PictureCellContent)content).Image, bounds);
					}
				}
			}

			// Clamps a selection left over from a larger layout. -1 stays -1, and with no rows or
			// columns the frame is skipped.
			SelectedRow = Math.Min(SelectedRow, HeaderFooter.Rows - 1);
			SelectedColumn = Math.Min(SelectedColumn, HeaderFooter.Columns - 1);

			if (SelectedRow >= 0 && SelectedColumn >= 0)
			{
				Rectangle bounds = HeaderFooter.CalculateBounds(SelectedRow, SelectedColumn, widths);
				// The frame reaches 20 ticks (2 mm) outside the cell on each side, so its width
				// and height grow by 40.
				Rectangle marginBounds = new Rectangle(bounds.X - 20, bounds.Y - 20, bounds.Width + 40, bounds.Height + 40);

				// Drawn after all cells so that no cell content covers it.
				ControlPaint.DrawSelectionFrame(e.Graphics, true, marginBounds, bounds, this.BackColor);
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Calculates the current transformation.
		/// </summary>
		/// <param name="g">The graphics object.</param>
		/// <returns>The current transformation.</returns>
		private Matrix CalculateMatrix(Graphics g)
		{
			Debug.Assert(g != null);

			// Stays the identity matrix when there is no HeaderFooter.
			Matrix matrix = new Matrix();

			if (this.HeaderFooter != null)
			{
				// Get width in 1/10th of a mm, because columns widths are given in ticks
				float width = (this.Width * 2.54f * 100f) / g.DpiX;

				// Get height in 1/10th of a mm, because rows heights are given in ticks
				float height = (this.Height * 2.54f * 100f) / g.DpiY;

				// Calculate zoom factor for width and height
				float zoomWidth = (width - 2 * 10) / this.PreviewWidth;
				float zoomHeight = (height - 2 * 10) / this.HeaderFooter.CalculateTotalHeight();

				// Use minimum zoom factor
				float zoom = Math.Min(zoomWidth, zoomHeight);

				// Calculate offsets
				float xOffset = (width - this.PreviewWidth * zoom) / 2;
				float yOffset = (height - this.HeaderFooter.CalculateTotalHeight() * zoom) / 2;

				// Scale is prepended after Translate, so points are scaled first and the offsets
				// stay in unscaled ticks.
				matrix.Translate(xOffset, yOffset);
				matrix.Scale(zoom, zoom);
			}

			return matrix;
		}

		/// <summary>
		/// Creates a brush for a cell interior.
		/// </summary>
		/// <param name="interior">The interior.</param>
		/// <returns>The brush for the interior.</returns>
		private static Brush CreateBrushForCellInterior(ICellInterior interior)
		{
			Debug.Assert(interior != null);

			Color color = interior.Color;
			// A disabled interior still gets a brush, painted transparent, so the caller needs no
			// separate path.
			if (!interior.Draw)
				color = Color.Transparent;

			return new SolidBrush(color);
		}

		/// <summary>
		/// Creates a pen for a cell border
		/// </summary>
		/// <param name="border">The border.</param>
		/// <returns>The pen for the cell border.</returns>
		private static Pen CreatePenForCellBorder(ICellBorder border)
		{
			Debug.Assert(border != null);

			Color color = border.Color;
			if (!border.Draw)
				color = Color.Transparent;

			// Thickness is taken as points (1/72 inch) and turned into ticks: 0.5 × 254 / 72 ≈
			// 1.76 ticks, about 0.18 mm. The pen is then scaled by the zoom along with the rest of
			// the drawing.
			float width = border.Thickness * 254f / 72f;

			return new Pen(color, width);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HeaderFooterPreviewControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "HeaderFooterPreviewControl";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
