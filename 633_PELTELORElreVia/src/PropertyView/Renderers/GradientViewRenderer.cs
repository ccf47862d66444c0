#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Controls;

using System.Drawing.Drawing2D;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Renderers
{
	/// <summary>
	/// A renderer for gradient view values 
	/// </summary>
	public class GradientViewRenderer : LabelTreeTableViewRenderer
	{

		// 633's tree-table view calls renderers with its interface node type.
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			DrawCell((TreeTableViewNode)node, nColumnIndex, g);
		}
		// Local members

        // The gradient is made by the class 'GradientView'
        // It's used for 'gradient property'
        // It's a common view for the visible image adapt of gradient in property view
        // The color brush is a member for this class, one instance stores and draws the 
        // gradient-image for all properties.

        private static ITreeTableViewRenderer s_GradientLabel = new GradientViewRenderer();

        /// <summary>
        /// Holds the last brush built by DrawCell; it is replaced on every draw and shared by all
        /// cells, since one instance serves every gradient property.
        /// </summary>
        private Brush gradientBrush = null;

        private static Brush blackBrush = new SolidBrush(Color.Black);

		// Constructors

		/// <summary>
		/// Public default constructor
		/// </summary>
		public GradientViewRenderer() : base(false)
		{
		}

		/// <summary>
		/// Renders the value portion of the specified cell
		/// </summary>
		/// <param name="node">The node that contains the cell</param>
		/// <param name="nColumnIndex">The zero based column index</param>
		/// <param name="g">The Graphics object to draw on</param>
		public void DrawCell(
			TreeTableViewNode node, 
			int nColumnIndex,
			Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.ViewImpl;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// The cell value must be a GradientView; any other type throws InvalidCastException
			// here.
			GradientView gradProp = (GradientView)node.CellValues[nColumnIndex];

			StringFormat stringFormat = _leftFormat;
			
			Rectangle rectCell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// clip the g object to the cell rect
			Region oldClip = g.Clip;
			try
			{
				g.IntersectClip(rectCell);
                                

				//
				// draw the gradient box 
				//
				using (Brush brush = new SolidBrush(view.ForeColor))
				{
					// The box is as wide as the cell is high and 9 pixels shorter, offset 5 pixels
					// into the cell; the black frame drawn below is one pixel larger on each side.
					Rectangle boxRect = new Rectangle(rectCell.X + 5, rectCell.Y + 5, rectCell.Height, rectCell.Height-9);
                    // The brush area is one pixel larger than the box on every side, so the
                    // gradient covers the box edges without a seam.
                    Rectangle brushRect = new Rectangle(boxRect.X - 1, boxRect.Y - 1, boxRect.Width + 2, boxRect.Height + 2);
                                

					Color color_1 = Utilities.GetColorOrNamedColor(gradProp.Color_1);
					// Alpha is dropped so the preview shows the solid colour, whatever lies behind
					// the cell.
					if(color_1.A < 255)
						color_1 = Color.FromArgb(color_1.R, color_1.G, color_1.B);
								
					// In ONECOLOR mode the second stop is Color_2; otherwise it is
					// Color_Brightness.
					Color color_2 = (gradProp.UseTwoColors == 0) ? Utilities.GetColorOrNamedColor(gradProp.Color_2) : Utilities.GetColorOrNamedColor(gradProp.Color_Brightness);
                    if (color_2.A < 255)
						color_2 = Color.FromArgb(color_2.R, color_2.G, color_2.B);

                    // If GradientType matches none of the three cases, gradientBrush keeps the
                    // brush from the previous draw, or stays null on the first draw, and
                    // FillRectangle then throws.
                    if (gradProp.GradientType.Equals(GradientLookType.linear))
                    {
                        gradientBrush?.Dispose();
                        gradientBrush = new LinearGradientBrush(brushRect, color_1, color_2, gradProp.Angle);
                    }
                    else if (gradProp.GradientType.Equals(GradientLookType.radial))
                    {
                        GraphicsPath path = new GraphicsPath();
                        Rectangle rect = brushRect;
                        
                        // Both branches inflate by half the box size; with a square box the two
                        // orders are the same.
                        if (boxRect.Height < boxRect.Width || boxRect.Height > boxRect.Width)
                        {
                            // The ellipse is grown beyond the box so its edge colour falls outside
                            // the visible area. For a 20x11 box the rect grows by 5 horizontally
                            // and 10 vertically.
                            rect.Inflate(boxRect.Height / 2, boxRect.Width / 2);
                        }
                        else if (boxRect.Height == boxRect.Width)
                        {
                            rect.Inflate(boxRect.Width / 2, boxRect.Height / 2);
                        }
                        // Ellipse-Rect.New crossing Text, so inflate the rect with half size of boxrect
                        path.AddEllipse(rect);

                        // The 'color_2' is the border color of the focused color (middle).
                        PathGradientBrush pathBrush = new PathGradientBrush(path);
                        pathBrush.CenterColor = color_1;

                        // Position in percent 
                        // Default (0.0 / 0.0), left top corner
                        PointF point = new PointF();
                        // Center is a percentage of the box, with (0,0) at the top-left corner.
                        // For example, X = 50 on a box 20 wide starting at 5 gives 5 + 10 = 15.
                        point.X = (boxRect.X + (boxRect.Width / 100f * gradProp.Center.X));
                        point.Y = (boxRect.Y + (boxRect.Height / 100f * gradProp.Center.Y));
                        pathBrush.CenterPoint = point;

                        // Per the documenation, circular gradients need 4 points.
                        // If you try it with only 3, it will be smooth on some gradient systems
                        // but not on all of them. Here is an array that works on all of them:
                        ColorBlend colorBlend = new ColorBlend(4);
                        // Positions run from the path edge (0) to the centre (1). The border
                        // colour holds up to 0.3 and reaches the centre colour at 0.95.
                        colorBlend.Colors.SetValue(color_2, 0);
                        colorBlend.Colors.SetValue(color_2, 1);
                        colorBlend.Colors.SetValue(color_1, 2);
                        colorBlend.Colors.SetValue(color_1, 3);
                        colorBlend.Positions.SetValue(0, 0);
                        colorBlend.Positions.SetValue(0.3f, 1);
                        colorBlend.Positions.SetValue(0.95f, 2);
                        colorBlend.Positions.SetValue(1, 3);
                        pathBrush.InterpolationColors = colorBlend;

                        gradientBrush?.Dispose();
                        gradientBrush = pathBrush;
                    }
                    else if (gradProp.GradientType.Equals(GradientLookType.axial))
                    {
                        // The colours mirror around the middle: color_1 at both ends and color_2
                        // across the band from 0.45 to 0.55.
                        ColorBlend colorBlend = new ColorBlend(4);
                        colorBlend.Colors.SetValue(color_1, 0);
                        colorBlend.Colors.SetValue(color_1, 3);
                        colorBlend.Colors.SetValue(color_2, 1);
                        colorBlend.Colors.SetValue(color_2, 2);
                        colorBlend.Positions.SetValue(0, 0);
                        colorBlend.Positions.SetValue(0.45f, 1);
                        colorBlend.Positions.SetValue(0.55f, 2);
                        colorBlend.Positions.SetValue(1, 3);

                        var linearBrush = new LinearGradientBrush(brushRect, color_1, color_2, gradProp.Angle);
                        linearBrush.InterpolationColors = colorBlend;

                        gradientBrush?.Dispose();
                        gradientBrush = linearBrush;
                    }
                    

					// The black frame is drawn first, so the gradient painted next leaves only a
					// one-pixel border of it visible.
					g.FillRectangle(blackBrush, rectCell.X + 4, rectCell.Y + 4, rectCell.Height + 2, rectCell.Height - 7);
                    g.FillRectangle(gradientBrush, rectCell.X + 5, rectCell.Y + 5, rectCell.Height, rectCell.Height - 9);
					// change bounds to text bounds
					// scale bounds by the height of the node plus 9 for spacing
					rectCell.X += (rectCell.Height + 9);
					// The text starts past the gradient box, the cell height plus 9 pixels from
					// the left.
					rectCell.Width -= (rectCell.Height + 9);

                    // draw the text 
                    string output = gradProp.ToString();
					g.DrawString(output, view.Font, brush, rectCell, stringFormat);
				}
			}
			finally
			{
				// The clip is restored even when drawing throws, so later cells on the same
				// Graphics are not clipped to this one.
				g.Clip = oldClip;
			}
		}

		/// <summary>
		/// Gets a ready to use renderer with the gradient rendering logic
		/// </summary>
		public static ITreeTableViewRenderer GradientLabel
		{
			get { return s_GradientLabel; }
		}
	}
}
