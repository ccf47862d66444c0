using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;

using System.Text;



namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Implements the paint operation DrawPie used by Visualization
  /// </summary>
  [TypeGuid("{920B747F-A7AA-40F1-AD3B-107D9E53E8D3}")]
    [StorageVersion("3.5.0.0")]
    public class DrawPieCommand : RectangleCommandBase, IVisualPaintCommand2
  {
    public DrawPieCommand()
    {
    }

    public DrawPieCommand (ReadHelper rh)
    {
      // The four corner points carry the rotation, which is taken from them before they are
      // reduced to an axis-aligned rectangle plus an optional transform.
      Point[] ab = Read4PointRectangle (rh);
      // Angles and type are read as unsigned 16-bit words, in this fixed order after the points.
      m_iStartAngle = rh.ReadWord ();
      m_iSweepAngle = rh.ReadWord ();
      m_Type = (PieType)rh.ReadWord ();
      m_fAngleRad = GeometricUtils.CalculateAngleByPoints (ab);

      Rectangle = GetRotatableRectangleAndTransform (ab, m_fAngleRad, false, out _optTransform);
    }

    #region IVisualPaintCommand2 Members

    public override void Execute (Graphics g, IVisualEditorRenderer rend)
    {
      // The transform is active only inside this block. Disposing it restores the earlier graphics
      // state before the next command.
      using (Transform (g, _optTransform, rend))
      {
        Rectangle rect = TransformedRectangle (rend);

        Brush brsh = rend.VisuState.FillState;
        IVisuState3 vs = rend.VisuState as IVisuState3;

        if (vs != null && vs.CurrentGradient != null && vs.bUseGradient)
        {
          // The gradient rectangle is one pixel larger on every side. Example: rect (10,10,20,20)
          // gives (9,9,22,22).
          Rectangle rectGradient = new Rectangle (rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
          brsh = vs.CurrentGradient.CreateGradientBrush (rectGradient);
        }

        // GDI+ measures arc angles on the stretched ellipse, so the visible angles are converted
        // for the rectangle's aspect ratio first.
        AngleTransformation anglesTransformed = new AngleTransformation (rect, m_iStartAngle, m_iSweepAngle);

	      // A degenerate rectangle is drawn as a diagonal line instead of an arc or pie.
	      if (rect.Width == 0 || rect.Height == 0)
		      g.DrawLine (rend.VisuState.LineState, rect.Left, rect.Top, rect.Right, rect.Bottom);
	      else
		      switch (m_Type)
		      {
		      case PieType.Arc:
						g.DrawArc (rend.VisuState.LineState, rect, anglesTransformed.StartAngleDegrees, anglesTransformed.SweepAngleDegrees);
			      break;
		      case PieType.Pie:
			      g.FillPie (brsh, rect, anglesTransformed.StartAngleDegrees, anglesTransformed.SweepAngleDegrees);
			      g.DrawPie (rend.VisuState.LineState, rect, anglesTransformed.StartAngleDegrees, anglesTransformed.SweepAngleDegrees);
			      break;
		      default:
			      break;
		      }

	      // The gradient flag is cleared after every use, so a gradient applies only to the one
	      // shape that follows.
	      if (vs != null && vs.bUseGradient)
        {
          vs.bUseGradient = false;
        }
      }
    }

    /// <summary>
    /// The shape is built once and cached. Later changes to Rectangle or the angles do not update
    /// it.
    /// </summary>
    public IShape Shape
    {
      get
      {
        if (_shape == null)
        {
          _shape = new PieShape (Rectangle, m_iStartAngle, m_iSweepAngle);
        }
        return _shape;
      }
    }

    #endregion


    private class AngleTransformation
    {
      private readonly float _startAngle;
      private readonly float _sweepAngle;

      public AngleTransformation (Rectangle r, float startAngle, float sweepAngle)
      {
        _startAngle = TransformAngle (r, startAngle);
        // The sweep is the difference between the two converted end angles, wrapped into 0 to 360.
        // A sweep of a full turn or more is kept as given, so the whole ellipse is drawn.
        _sweepAngle = TransformAngle (r, startAngle + sweepAngle) - _startAngle;
        if (_sweepAngle < 0)
        {
          _sweepAngle += 360;
        }
        if (Math.Abs (sweepAngle) >= 360)
        {
          _sweepAngle = sweepAngle;
        }
      }

      public float StartAngleDegrees
      {
        get { return _startAngle; }
      }

      public float SweepAngleDegrees
      {
        get { return _sweepAngle; }
      }

      /// <summary>
      /// Converts a visible angle on a stretched ellipse into the parametric angle GDI+ uses. On a
      /// circle the result equals the input.
      /// </summary>
      private float TransformAngle (Rectangle r, float angleVisible)
      {
        double angleRad = (360 - angleVisible) * Math.PI / 180;
        double s = Math.Sin (angleRad);
        double c = Math.Cos (angleRad);

        // Near 90 and 270 degrees the tangent is unbounded, and a zero width would divide by zero,
        // so the angle is returned unchanged.
        if (Math.Abs (c) < 1e-7 || r.Width == 0)
            return angleVisible;

        // Atan only returns values in -90 to 90 degrees, so the branches below restore the
        // quadrant from the signs of sine and cosine.
        double alfa = Math.Atan (Math.Tan (angleRad) * r.Height / r.Width);
        if (c < 0)
          alfa += Math.PI;
        else if (s < 0 && c > 0)
          alfa += 2 * Math.PI;

        // Converting back to degrees also flips the direction again, undoing the 360 - angle flip
        // done at the start.
        return (float)((2 * Math.PI  - alfa) * 180 / Math.PI);
      }
    }
    

    /// <summary>
    /// ElreVia internal. Used for serialization.
		/// Currently arcs are not used at all but there are commands for this in download.
    /// </summary>
    protected enum PieType : ushort
    {
      // ReSharper disable UnusedMember.Local
      /// <summary>
      /// ElreVia internal. Used for serialization. Shapes are visualized as the part of the ellips which border is specified by a rectangle.
      /// </summary>
      Arc,

      /// <summary>
      /// ElreVia internal. Used for serialization. Shapes are visualized as pie (like slice of cake).
      /// </summary>
      Pie
      // ReSharper restore UnusedMember.Local
    }


    /// <summary>
    /// ElreVia internal. Implements the shape type. (arc or pie). It depends
    /// on the configuration this is serialize as ushort or represented in range of 4 ushorts (8 bytes). 
    /// </summary>
    [DefaultSerialization ("DrawPieCommandType")]
    [StorageVersion("3.5.0.0")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    protected ushort Type
    {
      get { return (ushort)m_Type; }
      set { m_Type = (PieType)value; }
    }


    /// <summary>
    /// ElreVia internal.
    /// </summary>
    [DefaultSerialization ("DrawPieCommandAngle")]
    [StorageVersion("3.5.0.0")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    protected float Angle
    {
      get { return m_fAngleRad; }
      set
      {
        // A stored NaN angle is replaced with 0 so that rotation math stays finite.
        if (Single.IsNaN (value))
        {
          value = 0.0f;
        }
        m_fAngleRad = value;
      }
    }


    /// <summary>
    /// ElreVia internal. Start angle of the pie in the ellipse space. If third dimension specified the those mapped to the ellips are mapped to this ellipse.
    /// </summary>
    [DefaultSerialization ("DrawPieCommandStartAngle")]
    [StorageVersion("3.5.0.0")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    protected int StartAngle
    {
      get { return m_iStartAngle; }
      set { m_iStartAngle = value; }
    }


    /// <summary>
    /// ElreVia internal. Sweet angle of the pie in the ellipse space. If third dimension specified the those mapped to the ellips are mapped to this ellipse.
    /// </summary>
    [DefaultSerialization ("DrawPieCommandSweepAngle")]
    [StorageVersion("3.5.0.0")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    protected int SweepAngle
    {
      get { return m_iSweepAngle; }
      set { m_iSweepAngle = value; }
    }


    /// <summary>
    /// Worker method for debugging purpose. Used for debug output.
    /// </summary>
    /// <returns>a string describing the content of the class members</returns>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder ();
      sb.AppendFormat ("DrawPieCommand:\r\n\tType: {0}, Angle: {1}, StartAngle: {2}, SweepAngle: {3}\r\n\t{4}", m_Type, m_fAngleRad, m_iStartAngle, m_iSweepAngle, base.ToString());
      return sb.ToString();
    }

    protected PieType m_Type;
    private float m_fAngleRad;
    private int m_iStartAngle;
    private int m_iSweepAngle;
    private Matrix _optTransform;
    private IShape _shape;
  }
}
