/*
 * Draws a list of fractions between 0 and 1 as overlapping horizontal bars in one cell. All bars
 * start at the same left edge, and each later bar is a lighter blue. A string value is handed to a
 * plain label renderer. The preferred width is fixed and the string representation is always
 * empty.
 */
using System.Drawing;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class ValueBarTreeTableViewRenderer : ITreeTableViewRenderer
  {
    /// <summary>
    /// The fixed preferred width in pixels.
    /// </summary>
    const int _preferredWidth = 150;
    /// <summary>
    /// The red and green value of the first bar. Blue is always 255.
    /// </summary>
    const int _startIntensity = 200;

    private static readonly ITreeTableViewRenderer s_bar = new ValueBarTreeTableViewRenderer();
    private static readonly LabelTreeTableViewRenderer s_label = new LabelTreeTableViewRenderer(false);
    private static readonly Brush blackBrush = new SolidBrush(Color.Black);

    #region Methods (4) 

    // Public Methods (4) 

    public virtual void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }
      object value = node.CellValues[nColumnIndex];
      // Strings bypass the bar drawing and are drawn as text by the shared label renderer.
      if (value is string)
      {
        ValueBarTreeTableViewRenderer.s_label.DrawCell(node, nColumnIndex, g);
        return;
      }
      LList<object> values = value as LList<object>;
      // A null value, a value that is not an LList of objects, or an empty list draws nothing.
      if (values == null || values.Count <= 0)
      {
        return;
      }
      Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
      int intensity = _startIntensity;
      // Integer division: 3 values give a step of 18, so the shades are 200, 218 and 236. With
      // more than 55 values the step is 0 and every bar is the same shade. The shade never goes
      // past 255.
      int decrad = 55 / values.Count;

      for (int i = 0; i < values.Count; i++)
      {
        // Entries that are neither float nor double count as 0 and are drawn as the 1-pixel
        // minimum bar.
        double value2 = 0.0;
        if (values[i] is float)
        {
          value2 = (float)values[i];
        }
        else if (values[i] is double)
        {
          value2 = (double)values[i];
        }

        if (value2 < 0.0 || value2 > 1.0)
        {
          // Skipped entries do not advance the shade, so the next bar reuses it.
          continue;
        }

        // With r.Width = 100, a value of 0.5 gives 42 pixels. Values near 0 go negative and are
        // raised to 1.
        int width = (int)(value2 * r.Width) - 8;
        if (width < 1)
        {
          width = 1;
        }

        using (Brush tb = new SolidBrush(Color.FromArgb(intensity, intensity, 255)))
        {
          // Bars are drawn in list order over one another, so a later, wider bar covers the
          // earlier ones.
          g.FillRectangle(blackBrush, r.X + 4, r.Y + 4, width + 2, r.Height - 7);
          g.FillRectangle(tb, r.X + 5, r.Y + 5, width, r.Height - 9);
        }
        intensity += decrad;
      }
    }

    public virtual Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }
      // The whole label area counts as editable.
      return node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
    }

    public virtual int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      return ValueBarTreeTableViewRenderer._preferredWidth;
    }

    public virtual string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
    {
      return string.Empty;
    }

    #endregion Methods

    public static ITreeTableViewRenderer ValueBar { get { return s_bar; } }
  }
}
