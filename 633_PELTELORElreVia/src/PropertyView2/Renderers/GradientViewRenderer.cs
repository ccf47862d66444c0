/*
 * Renders a GradientView cell as a small gradient swatch with a black frame, followed by the
 * value's text. It builds one of three brushes, linear, radial or axial, from the value's gradient
 * type. Colors are resolved through GetColorOrNamedColor and made opaque. The last brush is kept
 * in an instance field and disposed when replaced, so it lives between calls on the shared
 * GradientLabel instance. Drawing is clipped to the cell, and the caller's clip is restored in a
 * finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers
{
	public class GradientViewRenderer : LabelTreeTableViewRenderer
	{
		public static ITreeTableViewRenderer GradientLabel { get; } = new GradientViewRenderer();

		public GradientViewRenderer() : base(false)
		{

		}

		/// <summary>
		/// Holds the most recently built brush. If GradientType matches none of the three branches,
		/// the fill reuses whatever the previous call left here.
		/// </summary>
		Brush gradientBrush;
		static readonly Brush blackBrush = new SolidBrush(Color.Black);

    public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null) throw new ArgumentNullException("node");
      if (g == null) throw new ArgumentNullException("g");

      ITreeTableView view = node.View;
      if (view == null) throw new ArgumentException("The node is not associated with a view.");

      // A direct cast: any value that is not a GradientView throws InvalidCastException.
      GradientView objGradientView = (GradientView)node.CellValues[nColumnIndex];
      StringFormat stringFormat = _leftFormat;

      Rectangle nodeBounds = node.GetBounds(nColumnIndex, 
        CellBoundsPortion.Cell);

      Region oldClip = g.Clip;
      try 
      {
        g.IntersectClip(nodeBounds);

        using (Brush foreground = new SolidBrush(view.ForeColor)) 
        {
          // The swatch is Height wide and Height-9 tall at offset 5, and the frame is 1 pixel
          // larger on each side. For a 20-pixel cell: swatch 20x11 at (5,5), frame 22x13 at (4,4).
          Rectangle rectGradient = new Rectangle(nodeBounds.X + 5, 
            nodeBounds.Y + 5, nodeBounds.Height, nodeBounds.Height - 9);
          Rectangle rectBlackBorder = new Rectangle(rectGradient.X - 1, rectGradient.Y - 1,
            rectGradient.Width + 2, rectGradient.Height + 2);

          Color color1 = PropertyView.Utilities.GetColorOrNamedColor(objGradientView.Color_1);
          // Drops alpha so the swatch is drawn opaque.
          if (color1.A < 255)
            color1 = Color.FromArgb(color1.R, color1.G, color1.B);
          
          Color color2;
          // A UseTwoColors value of 0 takes Color_2. Any other value takes Color_Brightness as the
          // second color.
          if (objGradientView.UseTwoColors == 0)
          {
            color2 = PropertyView.Utilities.GetColorOrNamedColor(objGradientView.Color_2);
          }
          else
          {
            color2 = PropertyView.Utilities.GetColorOrNamedColor(objGradientView.Color_Brightness);
          }
                    
          if (color2.A < 255)
            color2 = Color.FromArgb(color2.R, color2.G, color2.B);

          // Linear: a single color1-to-color2 ramp across the frame rectangle at the value's
          // Angle.
          if (objGradientView.GradientType.Equals(GradientLookType.linear)) 
          {
            gradientBrush?.Dispose();
            gradientBrush = new LinearGradientBrush(rectBlackBorder, color1, color2,
              objGradientView.Angle);
          }
          // Radial: a path gradient over an ellipse enlarged beyond the frame, so the ellipse edge
          // falls outside the visible swatch.
          if (objGradientView.GradientType.Equals(GradientLookType.radial)) 
          {
            GraphicsPath gradientPath = new GraphicsPath();
            Rectangle ellipseRectangle = rectBlackBorder;

            if((rectGradient.Height < rectGradient.Width) || (rectGradient.Height > rectGradient.Width))
            {
              // Inflate grows each side by the given amount. For a 20x11 swatch this is Inflate(5,
              // 10), turning the 22x13 frame into a 32x33 ellipse box. Both branches give the same
              // result when width equals height.
              ellipseRectangle.Inflate(rectGradient.Height / 2, rectGradient.Width / 2);
            }
            else if(rectGradient.Height == rectGradient.Width)
            {
              ellipseRectangle.Inflate(rectGradient.Width / 2, rectGradient.Height / 2);
            }

            gradientPath.AddEllipse(ellipseRectangle);

            PathGradientBrush pgb = new PathGradientBrush(gradientPath);
            pgb.CenterColor = color1;
                        
            PointF center = new PointF();
            // Center.X and Center.Y are percentages of the swatch. For example, 50 on a
            // 20-pixel-wide swatch puts the center 10 pixels in from its left.
            center.X = rectGradient.X + rectGradient.Width / 100f * objGradientView.Center.X;
            center.Y = rectGradient.Y + rectGradient.Height / 100f * objGradientView.Center.Y;
            pgb.CenterPoint = center;

            // Path-gradient positions run from the boundary (0) to the center (1). The border
            // color holds up to 0.3, then blends to the center color, which fills from 0.95
            // inward.
            ColorBlend blend = new ColorBlend(4);
            blend.Colors.SetValue(color2, 0);  // border color
            blend.Colors.SetValue(color2, 1);  // border color
            blend.Colors.SetValue(color1, 2);  // center color
            blend.Colors.SetValue(color1, 3);  // center color
            blend.Positions.SetValue(0.0F, 0);
            blend.Positions.SetValue(0.3F, 1);
            blend.Positions.SetValue(0.95F, 2);
            blend.Positions.SetValue(1.0F, 3);

            pgb.InterpolationColors = blend;

            gradientBrush?.Dispose();
            gradientBrush = pgb;
          }
          // Axial: color1 at both ends and color2 in a narrow middle band from 0.45 to 0.55, along
          // the same Angle.
          if (objGradientView.GradientType.Equals(GradientLookType.axial)) 
          {
            ColorBlend blend = new ColorBlend(4);
                        
            blend.Colors.SetValue(color1, 0);  // first color
            blend.Colors.SetValue(color1, 3);  // first color
            blend.Colors.SetValue(color2, 1);  // second color
            blend.Colors.SetValue(color2, 2);  // second color
            blend.Positions.SetValue(0.0F, 0);
            blend.Positions.SetValue(0.45F, 1);
            blend.Positions.SetValue(0.55F, 2);
            blend.Positions.SetValue(1.0F, 3);

            gradientBrush?.Dispose();
            gradientBrush = new LinearGradientBrush(rectBlackBorder, color1, color2,
              objGradientView.Angle) {InterpolationColors = blend};
          }

          // The black rectangle is (Height+2)x(Height-7) at offset 4, and the gradient rectangle
          // is Height x (Height-9) at offset 5, framing it by 1 pixel.
          g.FillRectangle(blackBrush, nodeBounds.X + 4, 
            nodeBounds.Y + 4, nodeBounds.Height + 2, nodeBounds.Height - 7);
          g.FillRectangle(gradientBrush, nodeBounds.X + 5, 
            nodeBounds.Y + 5, nodeBounds.Height, nodeBounds.Height - 9);
                    
          // Move the formatted text
          nodeBounds.X += nodeBounds.Height + 9;
          // Skips past the swatch and a gap: Height+9 pixels, for example 29 for a 20-pixel cell.
          nodeBounds.Width -= nodeBounds.Height + 9;

          // Draw the text in the given rectangle
          string textToDraw = objGradientView.ToString(); 

          g.DrawString(textToDraw, view.Font,
            foreground, nodeBounds, stringFormat);
        }
      }
      finally 
      {
        g.Clip = oldClip;
      }
    }
  }
}
