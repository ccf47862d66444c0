/*
 * Draws and positions a small options button just left of the zoom value area, and opens the
 * Ladder options page through the command manager when asked. The button's bounds are computed
 * from ZoomHandler.ZoomValueBounds, so ZoomHandler must be assigned before painting or reading the
 * bounds.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ELREVIA.LadderEditor.Indication;
using System;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
  public class ControlExtensionsHandler
  {
    /// <summary>
    /// Loaded once in the constructor from the resources and reused for every paint.
    /// </summary>
    private readonly Icon _optionIcon;

    internal ZoomHandler ZoomHandler { get; set; }

    internal MessageIndicationController MessageIndicationController { get; set; }

    internal bool OptionButtonVisible { get; set; } = true;

    public ControlExtensionsHandler()
    {
      _optionIcon = Resource.LDOptions;
    }

    #region Options-Button
    /// <summary>
    /// Opens the Ladder options page.
    /// </summary>
    internal void OpenOptionsPage()
    {
      // open options editor
      if (APEnvironment.Engine.CommandManager.GetCommand(new Guid("{3E80809E-1BBE-4f49-8667-74991E16FE82}")) is IStandardCommand cmdShowOptionEditor)
      {
        // The option editor's Guid, as a string, is the single argument that tells the command
        // which options page to show.
        cmdShowOptionEditor.ExecuteBatch(new[] { OptionEditor.Guid.ToString() });
      }
    }

    internal void PaintOptionButton(PaintEventArgs e)
    {
      ControlPaint.DrawButton(e.Graphics, OptionButtonBounds, ButtonState.Flat);
      // Centres a 16x16 icon inside the button: for bounds 20 wide and 24 high, the icon is drawn
      // 2 pixels in from the left and 4 pixels down from the top.
      e.Graphics.DrawIcon(_optionIcon, OptionButtonBounds.Left + (OptionButtonBounds.Width - 16) / 2, OptionButtonBounds.Top + (OptionButtonBounds.Height - 16) / 2);
    }

    internal Rectangle OptionButtonBounds
    {
      get
      {
        int height = this.ZoomHandler.ZoomValueBounds.Height;
        int width = 20;

        // A 20-pixel-wide strip that ends exactly at the zoom value's left edge and shares its top
        // and height.
        return new Rectangle(this.ZoomHandler.ZoomValueBounds.Left - width, this.ZoomHandler.ZoomValueBounds.Top, width, height);
      }
    }
    #endregion
  }
}
