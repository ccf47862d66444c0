using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Implements the offline variant of the paint operation DrawPie which can be positioned and scaled.
  /// </summary>
  [TypeGuid("{D20646AC-51C8-48EA-9E72-FBDAC9C05D4D}")]
  [StorageVersion("3.5.0.0")]
  public class OfflineDrawPieCommand : DrawPieCommand, IOfflinePositionablePaintCommand
  {
    public OfflineDrawPieCommand()
    {
    }

    public OfflineDrawPieCommand (ReadHelper rh) : base (rh)
    {
    }

    #region IOfflinePositionablePaintCommand Members

    public Rectangle SurroundingRectangle
    {
      get { return Rectangle; }
    }

    public void Scale (Point ptRef, double x, double y)
    {
      Rectangle = OfflineRectCommandHelper.Scale (Rectangle, ptRef, x, y);
    }

    public void Offset (int x, int y)
    {
      Rectangle rect = Rectangle;
      rect.Offset (x, y);
      Rectangle = rect;
    }

    #endregion

    /// <summary>
    /// Worker method for debugging purpose. Used for debug output.
    /// </summary>
    /// <returns>a string describing the content of the class members</returns>
    public override string ToString()
    {
      return string.Format ("OfflineDrawPieCommand:\n\t{0}", base.ToString());
    }
  }
}
