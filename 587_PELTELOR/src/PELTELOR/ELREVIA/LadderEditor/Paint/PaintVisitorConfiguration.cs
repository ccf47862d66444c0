/*
 * Carries everything the PaintVisitor constructor reads: data model, layout, Graphics, font,
 * window, parent control, culling flag and paint context. Culling defaults to on and the context
 * to Editor, and the setters are private, so values are fixed at construction.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderEditor.Monitoring;
using PELTELOR.ELREVIA.LadderEditor.Printing;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;

namespace PELTELOR.ELREVIA.LadderEditor.Paint
{
  internal struct PaintVisitorConfiguration
  {
    internal PaintVisitorConfiguration(LadderDataModel dataModel, ILayoutElementBase layout, Graphics g, Font font, RectangleF window, LadderControlBase parentControl, bool visitOnlyVisibleElements = true, EPaintContext context = EPaintContext.Editor)
    {
      DataModel = dataModel;
      Layout = layout;
      Graphics = g;
      Font = font;
      Window = window;
      ParentControl = parentControl;
      // False makes the visitor walk and schedule painting even for elements outside Window.
      VisitOnlyVisibleElements = visitOnlyVisibleElements;
      // Chooses the painter: Print gets PrintPainter, Editor and PaintBuffer get BasePainter.
      PaintContext = context;
    }

    internal LadderDataModel DataModel { get; private set; }
    internal ILayoutElementBase Layout { get; private set; }
    internal Graphics Graphics { get; private set; }
    internal Font Font { get; private set; }
    internal RectangleF Window { get; private set; }
    internal LadderControlBase ParentControl { get; private set; }
    internal bool VisitOnlyVisibleElements { get; private set; }
    internal EPaintContext PaintContext { get; private set; }
  }
}
