using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Implements the Offline and Online HTML5Control command used by visualizations.
  /// </summary>
  [TypeGuid("{5F16EB68-87A5-4602-871C-15BF8611511C}")] 
  [StorageVersion("3.5.14.0")]
  public class DrawHTML5ControlCommand : RectangleCommandBase, IOfflinePositionablePaintCommand
  {

    private Bitmap offlineBitmap;

    public DrawHTML5ControlCommand()
    {}

    public DrawHTML5ControlCommand(Rectangle rectangle, Bitmap offlineBitmap = null)
    {
      Rectangle = rectangle;
      this.offlineBitmap = offlineBitmap;
    }


    #region IOfflinePositionablePaintCommand Members

    public Rectangle SurroundingRectangle
    {
      get
      {
        return this.Rectangle;
      }
    }

    #endregion


    #region IVisualPaintCommand Members

    public override void Execute(Graphics g, IVisualEditorRenderer rend)
    {
      // Without an offline bitmap nothing is drawn. The black border is drawn only together with
      // the image.
      if (this.offlineBitmap != null)
      {
        Rectangle rect = TransformedRectangle (rend);
        g.DrawImage(this.offlineBitmap, rect);

        using (Pen pen = new Pen(Color.Black))
        {
          g.DrawRectangle(pen, rect);
        }
      }
    }

    #endregion

    #region IOfflinePositionablePaintCommand Members

    public void Scale(Point ptRef, double x, double y)
    {
        Rectangle = OfflineRectCommandHelper.Scale(Rectangle, ptRef, x, y);
    }

    public void Offset(int x, int y)
    {
        // Like the pie command, this treats x and y as a shift relative to the current position.
        Rectangle = new Rectangle(Rectangle.X + x, Rectangle.Y + y, Rectangle.Width, Rectangle.Height);
    }
    #endregion

    /// <summary>
    /// Worker method to convert this object to a readable string
    /// </summary>
    /// <returns>Command text</returns>
    public override string ToString()
    {
      return string.Format("DrawHTML5ControlCommand:\n\t{0}",
        base.ToString());
    }

 }
}
