using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UtilitiesContrib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
  /// <summary>
  /// Handler of Zooming
  /// </summary>
  public class ZoomHandler
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ZoomHandler"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public ZoomHandler(LadderControlBase parent)
    {
      _parentControl = parent;
      // The icon is loaded from the resources of the assembly that holds WizardControl, so the
      // resource name must match that assembly.
      _zoomIcon = ResourceHelper.LoadIcon(typeof(WizardControl), "PELTELOR.ElreVia.ControlsContrib.Resources.Zoom.ico");

      // Add the automatically generated items
      DefaultZoomValues.Add("400%", 4);
      // Order matters: InitZoomContextMenu walks these entries from largest to smallest to place
      // the custom zoom entry in sorted position.
      DefaultZoomValues.Add("200%", 2);
      DefaultZoomValues.Add("150%", 1.5f);
      DefaultZoomValues.Add("100%", 1);
      DefaultZoomValues.Add("50%", 0.5f);
      DefaultZoomValues.Add("25%", 0.25f);
    }
    #endregion Constructor

    #region matrices
    internal Matrix MatrixTransformMatrix
    { get { return _canvasToControl; } }

    internal void UpdateMatrices(out bool bHasScrolled)
    {
      // Compared before the field is overwritten on the next line, so the flag reports scrolling
      // since the previous call.
      bHasScrolled = _parentControl.AutoScrollPosition != _ptOldAutoScrollPosition;
      _ptOldAutoScrollPosition = _parentControl.AutoScrollPosition;
      _canvasToControl.Reset();
      // Only a scale is applied; scroll offset is not part of these matrices. For example, at zoom
      // 2 the canvas point (10, 5) maps to control (20, 10).
      _canvasToControl.Scale(_fZoomFactor, _fZoomFactor);
      _controlToCanvas = _canvasToControl.Clone();
      // The inverse must be rebuilt after every change to the forward matrix, otherwise the
      // ToCanvas conversions use a stale zoom.
      _controlToCanvas.Invert();
    }

    /// <summary>
    /// Transforms the given point from control coordinates into canvas coordinates
    /// </summary>
    /// <param name="pointControl">coordinates in the control system</param>
    /// <returns>resulting coordinates in the canvas system</returns>
    public PointF PointFToCanvas(PointF pointControl)
    {
      PointF[] points = { pointControl };

      _controlToCanvas.TransformPoints(points);

      return points[0];
    }

    /// <summary>
    /// Transforms the given point from canvas coordinates into control coordinates
    /// </summary>
    /// <param name="pointCanvas">coordinates in the canvas system</param>
    /// <returns>resulting coordinates in the control system</returns>
    public PointF PointFToControl(PointF pointCanvas)
    {
      PointF[] points = { pointCanvas };

      _canvasToControl.TransformPoints(points);

      return points[0];
    }

    /// <summary>
    /// Transforms the given rectangle from control coordinates into canvas coordinates
    /// </summary>
    /// <param name="rectControl">coordinates in the control system</param>
    /// <returns>resulting coordinates in the canvas system</returns>
    public RectangleF RectangleFToCanvas(RectangleF rectControl)
    {
      PointF[] points = { new PointF(rectControl.Left, rectControl.Top), new PointF(rectControl.Right, rectControl.Bottom) };

      _controlToCanvas.TransformPoints(points);

      // Width and height come from the transformed corners, so they scale by the zoom factor; at
      // 0.5 a 100-wide rectangle becomes 50 wide.
      return new RectangleF(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
    }

    /// <summary>
    /// Transforms the given rectangle from canvas coordinates into control coordinates
    /// </summary>
    /// <param name="rectCanvas">coordinates in the canvas system</param>
    /// <returns>resulting coordinates in the control system</returns>
    public RectangleF RectangleFToControl(RectangleF rectCanvas)
    {
      PointF[] points = { new PointF(rectCanvas.Left, rectCanvas.Top), new PointF(rectCanvas.Right, rectCanvas.Bottom) };

      _canvasToControl.TransformPoints(points);

      return new RectangleF(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
    }

    /// <summary>
    /// Transforms the given rectangle from canvas coordinates into control coordinates
    /// </summary>
    /// <param name="rectCanvas">coordinates in the canvas system</param>
    /// <returns>resulting coordinates in the control system</returns>
    public Rectangle RectangleToControl(Rectangle rectCanvas)
    {
      Point[] points = { new Point(rectCanvas.Left, rectCanvas.Top), new Point(rectCanvas.Right, rectCanvas.Bottom) };

      // Transforming Point values rounds the scaled coordinates to integers, so results can differ
      // by a pixel from the float variant.
      _canvasToControl.TransformPoints(points);

      return  new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
    }
    #endregion matrices

    #region Public Properties

    /// <summary>
    /// Gets/sets the current zoom factor.
    /// </summary>
    public float ZoomFactor
    {
      get { return _fZoomFactor; }
      set
      {
        // Tests the incoming value, so a zero or negative value is rejected before it is stored.
        if (value <= 0)
        {
          throw new InvalidOperationException("Zoom factor must be positive.");
        }
        if (value != _fZoomFactor)
        {
          _fZoomFactor = value;
          bool hasScrolled;
          UpdateMatrices(out hasScrolled);

          // Matrices must be updated before scrolling and repainting, which read the new
          // transform.
          _parentControl.UpdateAutoScroll();

          _parentControl.Refresh();
          _parentControl.InformZoomFactorChanged(EventArgs.Empty);
        }

        // Update the zoom context Menu
        InitZoomContextMenu();
        _parentControl.UpdateSelectionFocus();
      }
    }

    /// <summary>
    /// Gets/sets the visibility of the zoom button.
    /// </summary>
    public bool ZoomButtonVisible { get; set; } = true;

    #endregion Public Properties

    #region Internal Properties

    internal static ZoomDirection GetZoomDirection(MouseEventArgs e)
    {
      if (e.Delta == 0)
      {
        return ZoomDirection.None;
      }
      if (e.Delta > 0)
      {
        return ZoomDirection.Up;
      }
      return ZoomDirection.Down;
    }

    internal void ZoomByMouseWheel(ZoomDirection zoomDirection)
    {
      // Rounding to one decimal absorbs float drift from repeated 0.1 steps; for example 0.99999
      // counts as 1.0.
      double roundedZoomFactor = Math.Round(this.ZoomFactor, 1);

      if (zoomDirection == ZoomDirection.Down)
      {
        if (roundedZoomFactor > 0.1)
        {
          this.ZoomFactor = this.ZoomFactor - 0.10f;
        }
      }
      else
      {
        if (zoomDirection == ZoomDirection.Up)
        {
          if (roundedZoomFactor < 4)
          {
            this.ZoomFactor = this.ZoomFactor + 0.10f;
          }
        }
      }

      // Steps can overshoot, for example 3.95 plus 0.1 gives 4.05, so the result is clamped to the
      // range 0.1 to 4.0.
      if (ZoomFactor > 4.0f)
      {
        ZoomFactor = 4.0f;
      }

      if (ZoomFactor < 0.10f)
      {
        ZoomFactor = 0.10f;
      }
    }

    internal Font GetZoomFont(Font originalFont)
    {
      // A tolerance is used instead of equality so a factor drifted near 1 keeps the original font
      // without allocating a new one.
      if (ZoomFactor > 1.0001 || ZoomFactor < 0.9999)
      {
        // New Font instances are returned to the caller, while the original is returned at zoom 1.
        return new Font(originalFont.FontFamily, originalFont.Size * ZoomFactor, originalFont.Style);
      }
      return originalFont;
    }

    #endregion Internal Properties

    #region Internal Methods

    // ==================================
    // Zoom Button (and associated stuff)
    // ==================================

    /// <summary>
    /// Gets the bounds of zoom button.
    /// </summary>
    internal Rectangle ZoomButtonBounds
    {
      get
      {
        // The 20-pixel square sits in the bottom-right corner and moves inward by the width of any
        // visible scroll bar.
        Rectangle rc = new Rectangle(_parentControl.Width - 20, _parentControl.Height - 20, 20, 20);
        if (_parentControl.HorizontalScroll.Visible)
        {
          rc.Offset(0, -SystemInformation.HorizontalScrollBarHeight);
        }
        if (_parentControl.VerticalScroll.Visible)
        {
          rc.Offset(-SystemInformation.VerticalScrollBarWidth, 0);
        }
        return rc;
      }
    }

    /// <summary>
    /// Gets the bounds of the value indicator (i.e. displaying the current zoom factor in percent).
    /// </summary>
    internal Rectangle ZoomValueBounds
    {
      get
      {
        if (_zoomValueWidth < 0)
        {
          // Measured once with the widest expected text and cached; later font changes do not
          // update the width.
          _zoomValueWidth = TextRenderer.MeasureText("1000 %", _parentControl.Font).Width;
        }
        return new Rectangle(ZoomButtonBounds.Left - _zoomValueWidth, ZoomButtonBounds.Top, _zoomValueWidth, ZoomButtonBounds.Height);
      }
    }

    /// <summary>
    /// Paints the zoom button.
    /// </summary>
    /// <param name="e"></param>
    internal void PaintZoomButton(PaintEventArgs e)
    {
      ControlPaint.DrawButton(e.Graphics, ZoomButtonBounds, ButtonState.Flat);
      // Centers the icon, assumed to be 16 by 16, inside the button; in a 20-pixel button it is
      // offset by 2.
      e.Graphics.DrawIcon(_zoomIcon, ZoomButtonBounds.Left + (ZoomButtonBounds.Width - 16) / 2, ZoomButtonBounds.Top + (ZoomButtonBounds.Height - 16) / 2);

      ControlPaint.DrawButton(e.Graphics, ZoomValueBounds, ButtonState.Flat);
      TextRenderer.DrawText(e.Graphics, String.Format("{0:d} %", (int)Math.Round(ZoomFactor * 100)), _parentControl.Font, ZoomValueBounds, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }

    /// <summary>
    /// Shows the zoom context menu.
    /// </summary>
    /// <param name="pointControl">The point control.</param>
    internal void ShowZoomContextMenu(Point pointControl)
    {
      // Fill the menu items
      InitZoomContextMenu();
      // Show it!
      _zoomContextMenu.Show(_parentControl, pointControl);
    }

    #endregion Internal Methods

    #region Private Methods

    /// <summary>
    /// Init the zoom context menu
    /// </summary>
    private void InitZoomContextMenu()
    {
      // Rounded to two decimals so values such as 1.5000001 still match the default entries
      // exactly.
      float? currentSelectedZoomFactor = (float)Math.Round(this._fZoomFactor, 2);
      _zoomContextMenu.Items.Clear();

      bool foundItem = false;
      foreach (KeyValuePair<string, float> kv in DefaultZoomValues)
      {
        // The first default below the current factor is where the unmatched current value fits, so
        // a checked custom entry is inserted just before it; at 1.3 it goes between 150% and 100%.
        if (currentSelectedZoomFactor != null && currentSelectedZoomFactor > kv.Value && !foundItem)
        {
          int rounded = (int)Math.Round(ZoomFactor * 100);
          CommandBarCheckBox chk = _zoomContextMenu.Items.AddCheckBox(String.Format("{0:d}%", rounded));
          chk.IsChecked = true;
          chk.Click += OnCustomZoomClick;
          
          foundItem = true;
        }
        var item = _zoomContextMenu.Items.AddCheckBox(kv.Key);
        item.Click += OnDefaultZoomClick;
        // If exact str value is there, the string has to be set as checked.
        if (currentSelectedZoomFactor == null)
        {
          int rounded = (int)Math.Round(ZoomFactor * 100);
          string exactZoomString = String.Format("{0:d}%", rounded);
          if (item.Text == exactZoomString)
          {
            item.IsChecked = true;
          }
        }
        // An exact match checks the default entry and suppresses the custom entry.
        if (currentSelectedZoomFactor != null &&  currentSelectedZoomFactor == kv.Value && !foundItem)
        {
          foundItem = true;
          item.IsChecked = true;
        }
      }

      // A factor below every default, such as 0.1, gets its custom entry appended at the end.
      if (currentSelectedZoomFactor != null && !foundItem)
      {
        int rounded = (int)Math.Round(ZoomFactor * 100);
        _zoomContextMenu.Items.AddCheckBox(String.Format("{0:d}%", rounded)).IsChecked = true;
      }

      _zoomContextMenu.Items.AddSeparator();
      _zoomContextMenu.Items.AddButton("...", OnZoomArbitrary);
    }

    /// <summary>
    /// Handles the click of the arbitrary zoom context item.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnZoomArbitrary(object sender, EventArgs e)
    {
      using (ZoomDialog dlg = new ZoomDialog())
      {
        dlg.ZoomFactor = this.ZoomFactor;
        if (dlg.ShowDialog(_parentControl) == DialogResult.OK)
        {
          this.ZoomFactor = dlg.ZoomFactor;
        }
      }
    }

    /// <summary>
    /// Handles click of the custom zoom context item.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCustomZoomClick(object sender, EventArgs e)
    {
      CommandBarCheckBox ctrl = sender as CommandBarCheckBox;
      ctrl.IsChecked = true;
    }

    /// <summary>
    /// Handles the click of the default zoom context item.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDefaultZoomClick(object sender, EventArgs e)
    {
      CommandBarCheckBox ctrl = sender as CommandBarCheckBox;
      ctrl.IsChecked = true;

      float factor;
      // Keys are the menu texts, so the item text must stay identical to the dictionary key.
      DefaultZoomValues.TryGetValue(ctrl.Text, out factor);
      ZoomFactor = factor;
    }
    #endregion Private Methods

    #region Private Fields

    private float _fZoomFactor = 1;
    private Matrix _controlToCanvas = new Matrix();
    private readonly Matrix _canvasToControl = new Matrix();
    private Point _ptOldAutoScrollPosition = new Point();

    private readonly LadderControlBase _parentControl;

    private int _zoomValueWidth = -1;

    private readonly Icon _zoomIcon;
    private readonly CommandBarContextMenu _zoomContextMenu = new CommandBarContextMenu();

    private readonly Dictionary<string, float> DefaultZoomValues = new Dictionary<string, float>();

    #endregion Private Fields
  }
}
