using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ELREVIA.LadderEditor.Printing
{
  /// <summary>
  /// Provides a higher level printing object that prints a control to a graphics object, which can be used to produce
  /// both physical and WYSIWYG print outputs.
  /// </summary>
  public class Printer : IPrintPainterEx
  {
    #region Constructors

    /// <param name="impl">The implementation of the LD</param>
    /// <param name="control">The underlying ladder control of the LD Editor</param>
    /// <param name="layout">The layout to be printed, or null for the control's current layout</param>
    public Printer(ILadderImplementationObject impl, LadderControl control, ILayoutElementBase layout)
    {
      _impl = impl;
      _control = control;
      _layout = layout ?? control.CurrentLayout;
    }

    #endregion Constructors

    #region IPrintPainterEx Members

    /// <summary>
    /// Called once per page; returns true while more of the layout remains to be printed.
    /// </summary>
    public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
    {
      float offsetX, offsetY;

      // On the first page the zoom is forced to 1 and the previous value kept, so pages are laid
      // out at unscaled size; it is restored after the last page.
      if (_pageCount == 0)
      {
        if (_control.ZoomHandler != null)
        {
          _oldZoomFactor = _control.ZoomHandler.ZoomFactor;
          _control.ZoomHandler.ZoomFactor = 1.0f;
        }
        _scrollPosY = 0; //horz. and vert. printing offsets are reset.
      }

      offsetX = 0; //offset is zero since header/tagline seems to take extra space in left hand side of page!

      //printing takes place in the region specified by the ThisPageRect property of the ctx object.
      offsetY = ctx.FullPageRect.Height - ctx.ThisPageRect.Height;

      var scene = new Rectangle(ctx.FullPageRect.X + (int)offsetX, ctx.FullPageRect.Y + (int)offsetY,
        ctx.FullPageRect.Width, ctx.FullPageRect.Height - (int)offsetY);

      //move the scene up by the height already printed
      scene.Y = (int)(scene.Y - Math.Round(_scrollPosY, MidpointRounding.AwayFromZero));
      nConsumedHeight = 0;

      using (var vis = new PaintVisitor(new PaintVisitorConfiguration(_impl.DataModel, _layout, ctx.Graphics,
        _control.Font, scene, _control, visitOnlyVisibleElements: false, context: EPaintContext.Print)))
      {
        _layout.Accept(vis);

        if (_painter == null)
        {
          // The painter is taken from the first page only and its ScaleFactor is reused to compare
          // the printed height against the layout height.
          _painter = (PrintPainter)vis.Painter;
        }

        nConsumedHeight = (int)Math.Round(vis.Layout.Height);
      }

      ++_pageCount;
      _scrollPosY += scene.Height;
      // The layout height is scaled by the painter, so the comparison is in the same units as the
      // accumulated scene heights.
      var morePages = _scrollPosY < _layout.Height * _painter.ScaleFactor;

      if (!morePages && _control.ZoomHandler != null)
      {
        _control.ZoomHandler.ZoomFactor = _oldZoomFactor;
      }

      return morePages;
    }

    #endregion IPrintPainterEx Members

    #region Fields

    private readonly LadderControl _control;

    /// <summary>
    /// Contains all information attributable to the LD implementation
    /// </summary>
    private readonly ILadderImplementationObject _impl;

    private readonly ILayoutElementBase _layout;
    private PrintPainter _painter;
    private int _pageCount;
    private float _scrollPosY;
    private float _oldZoomFactor = -1f;

    #endregion Fields
  }
}
