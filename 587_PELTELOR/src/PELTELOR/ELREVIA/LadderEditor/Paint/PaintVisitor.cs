/*
 * Walks a ladder layout tree as a visitor and hands each element to a painter, turning
 * element-relative positions into absolute rectangles by keeping a stack of parent origins. Every
 * Visit method goes through CommonVisit, which tests visibility against the window, activates or
 * suspends monitoring watch lines, schedules message indications, background and border, and
 * recurses into children before the element-specific glyph, text or connection painting runs.
 * While walking, it collects network ids into sets (out-commented, accepted, not equal, visible)
 * that stay readable afterwards. Dispose paints the painter's layers and then releases the GDI
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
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
  internal sealed class PaintVisitor : ILayoutElementVisitor, IDisposable
  {
    private readonly LadderDataModel _dataModel;
    internal RectangleF Window { get; }
    internal GdiObjectCache GdiObjectCache { get; }
    internal LadderControlBase ParentControl { get; }
    internal ILayoutElementBase Layout { get; }
    internal BasePainter Painter { get; }
    private readonly bool _visitOnlyVisibleElements;
    /// <summary>
    /// Origins of the enclosing containers; the bottom entry is the window location pushed by the
    /// constructor, and VisitChildren pushes and pops one entry per container.
    /// </summary>
    private readonly Stack<PointF> _positionStack = new Stack<PointF>();
    internal HashSet<string> OutCommentedNetworks { get; } = new HashSet<string>();
    internal HashSet<string> NotEqualNetworks { get; } = new HashSet<string>();
    internal HashSet<string> AcceptedNetworks { get; } = new HashSet<string>();

    internal HashSet<string> CurrentlyVisibleNetworks { get; } = new HashSet<string>();

    /// <summary>
    /// Looked up by the GdiObjectCache callback built in the constructor; a key missing here makes
    /// that callback return null. Derived entries are added by InitDependantColorPalette.
    /// </summary>
    private readonly Dictionary<string, Color> _colorPalette = new Dictionary<string, Color>
    {
      // theme colors
      {"__defaultborder", Color.Black},
      {"__defaulttext", Color.Black},
      {"__defaultbackground", Color.White},
      {"__textelementshadedbackground", Color.LightGray},
      {"__commenttext", Color.Teal},
      {"networkseparator", Color.LightGray},
      {"symbolareaseparator", Color.FromArgb(0,128,128)},
      {"standarditembackground", Color.FromArgb(226, 234, 247)},
      {"connectionshadow", Color.FromArgb(240, 240, 240)},
      {"connectionline", Color.Black},
      {"positionbackground", Color.FromArgb(128, Color.LightGray)},
      {"positionbackgroundhighlighted", Color.FromArgb(192, Color.DarkGray)},
      {"selectionbackground", Color.FromArgb(247, 226, 234)},
      {"selectionprimaryforeground", Color.FromArgb(123, 34, 68)},
      {"activenetwork", Color.LightYellow},
      { "monitoringforeground", Color.DarkGray },
      { "monitoringbackground", Color.PeachPuff },
      { "monitoringbackgrounddark", ControlPaint.Dark(Color.PeachPuff) },
      { "monitoringbooltrue", Color.Blue },
      { "monitoringboolfalse", Color.Black },
      {"monitoringbptransparent", Color.Transparent},
      // modification colors
      { "mod_changed_foregnd", Color.Crimson},
      { "mod_added_foregnd", Color.LimeGreen},
      { "mod_deleted_foregnd", Color.DodgerBlue },
      { "mod_accepted_bck", Color.Gold},
      { "mod_notequal_bck", Color.LightGray},
      { "attention", Color.Orange} // Exlamation mark e.g.
    };

    /// <summary>
    /// Builds the configuration from scroll position and window size and uses the parent's current
    /// layout, so visibility culling and the Editor context take their defaults.
    /// </summary>
    public PaintVisitor(LadderDataModel dataModel, Graphics g, Font font, PointF scrollPosition, SizeF windowSize, LadderControlBase parentControl)
      : this(new PaintVisitorConfiguration(dataModel, parentControl.CurrentLayout, g, font, new RectangleF(scrollPosition, windowSize), parentControl))
    {
    }

    public List<GraphicsPath> PaintedPaths = new List<GraphicsPath>();
    public List<GraphicsPath> ParallelPaths = new List<GraphicsPath>();

    public PaintVisitor(PaintVisitorConfiguration config)
    {
      _dataModel = config.DataModel;
      _visitOnlyVisibleElements = config.VisitOnlyVisibleElements;

      // Pushed first so that GetAbsoluteRect always has an origin to Peek, even for the outermost
      // element.
      _positionStack.Push(config.Window.Location);
      Window = config.Window;
      // Field initializers run before this body, so the base colors the derived entries read
      // already exist; a second call would fail because Add rejects existing keys.
      InitDependantColorPalette();
      GdiObjectCache = new GdiObjectCache(colorKey => _colorPalette.TryGetValue(colorKey, out Color test) ? (Color?)test : null);
      ParentControl = config.ParentControl;
      Layout = config.Layout;

      // PaintBuffer and Editor share BasePainter, Print gets PrintPainter.
      switch (config.PaintContext)
      {
        case EPaintContext.PaintBuffer:
        case EPaintContext.Editor:
          Painter = new BasePainter(this, config.Graphics, config.Font);
          break;
        case EPaintContext.Print:
          Painter = new PrintPainter(this, config.Graphics, config.Font);
          break;
        default:
          break;
      }
    }

    private void InitDependantColorPalette()
    {
      // For example, the default white background becomes white with alpha 192.
      _colorPalette.Add("defaultbackgroundopaque", Color.FromArgb(192, _colorPalette["__defaultbackground"]));
      _colorPalette.Add("standarditemforeground", ControlPaint.Dark(_colorPalette["standarditembackground"]));
      _colorPalette.Add("defaulttextsemiopaque", Color.FromArgb(64, _colorPalette["__defaulttext"]));
      _colorPalette.Add("__emptyplaceholderbackground", Color.FromArgb(128, _colorPalette["__textelementshadedbackground"]));
    }

    public void Dispose()
    {
      // Work queued by the Schedule calls during the walk reaches the Graphics here, so output
      // appears only once the visitor is disposed; the cache is released afterwards.
      Painter.Layers.Paint();
      GdiObjectCache.Dispose();
    }

    /// <summary>
    /// Marks a path as handled the last time it is painted.
    /// </summary>
    /// <param name="path">The path that should be scheduled for late painting.</param>
    /// <param name="isParallel">True if this path is a parallel connection.</param>
    internal void ScheduleLatePaint(GraphicsPath path, bool isParallel)
    {
      Painter.ScheduleLatePaint(path, isParallel);
    }
    #region Visiting Functions

    // At each location we have one top function (Visit(XXX) which calls
    // the CommonVisit Method to set up the size and position variables,
    // and then calls a layer-specific function to deal with the element.

    public void Visit(IConnectionElement element)
    {
      var elementRect = CommonVisit(element);
      if (elementRect == null)
        return;

      // The rightmost leaf edge, relative to the element, becomes the common x where all leaf
      // lines end.
      var maxX = 0f;
      for (var i = 0; i < element.Leaves.Length; i++)
      {
        var leaf = element.Leaves[i];
        maxX = Math.Max(leaf.X + leaf.Width, maxX);
      }

      for (var i = 0; i < element.Leaves.Length; i++)
      {
        var leaf = element.Leaves[i];

        // Each leaf gets a horizontal line from its right edge at its right axis height out to
        // maxX.
        var leafRight = new PointF(elementRect.Value.X + leaf.X + leaf.Width,
           elementRect.Value.Y + leaf.Y + leaf.RightAxis);
        var startRight = new PointF(elementRect.Value.X + maxX,
          elementRect.Value.Y + leaf.Y + leaf.RightAxis);

        Painter.PaintConnection(leafRight, startRight, 0f, false, false);

        var startLoc = new PointF(startRight.X, startRight.Y);
        // The i-th leaf connects to the i-th left socket of the root, so Root.LeftSocketOffsets
        // needs at least as many entries as Leaves.
        var rootLeft = new PointF(elementRect.Value.X + element.Root.X,
          elementRect.Value.Y + element.Root.Y + element.Root.LeftSocketOffsets[i]);
        float property;
        // With 4 leaves, leaf 1 ending above its root socket gets (4-1)/4 = 0.75, and ending at or
        // below it gets 1/4 = 0.25.
        if (startLoc.Y < rootLeft.Y)
          property = (float)(element.Leaves.Length - i) / (float)element.Leaves.Length;
        else
          property = (float)i / element.Leaves.Length;

        Painter.PaintConnection(startLoc, rootLeft, property, false, false);
      }
    }

    public void Visit(IContainerElement element)
    {
      // A null Path gives a null comparison and so false; only containers with an empty element
      // path count as network roots.
      var isNetworkRoot = element.Path?.ElementPath.Length == 0;
      if (isNetworkRoot)
      {
        // Recorded before CommonVisit, so networks outside the window are collected as well.
        if (element.RenderingAttributes.OutCommentedNetwork())
        {
          OutCommentedNetworks.Add(element.Path.NetworkId);
        }
        // Accepted is checked first, so an accepted network never lands in NotEqualNetworks.
        if (element.RenderingAttributes.Modification() == Modification.Accepted)
        {
          AcceptedNetworks.Add(element.Path.NetworkId);
        }
        else if (element.RenderingAttributes.Modification() != Modification.None && element.RenderingAttributes.Modification() != 0)
        {
          NotEqualNetworks.Add(element.Path.NetworkId);
        }
      }
      var elementRect = CommonVisit(element);
      if (elementRect == null)
        return;
      // Only networks that CommonVisit did not cull count as visible.
      if (isNetworkRoot)
      {
        CurrentlyVisibleNetworks.Add(element.Path.NetworkId);
      }

      var mGlyph = element.RenderingAttributes.Glyph();
      Painter.SetConditionalPaint(element);
      if (mGlyph != null)
        Painter.PaintContainerGlyph[mGlyph.Value](elementRect.Value, element);
      Painter.PaintModificationOverlay(elementRect.Value, element.RenderingAttributes.Modification());
      var sel = element.RenderingAttributes.ContainerSelectable();
      Painter.PaintNetworkBackgrounds(elementRect.Value, element, sel);
      // sel is passed to both calls, so backgrounds and the selection overlay follow the
      // container's selectability.
      Painter.PaintConditionalSelectionOverlay(elementRect.Value, sel);
    }

    public void Visit(IPlainElement element)
    {
      var elementRect = CommonVisit(element);
      if (elementRect == null)
        return;

      var glyph = element.RenderingAttributes.Glyph();
      Painter.SetConditionalPaint(element);

      // Don't paint a selection box around block boxes;
      // they have their own selection method.
      var isBlockBoxElement = false;

      // Plain elements without a glyph get a position overlay only when OverlayReplace is set.
      if (glyph != null)
      {
        // jump/returnoverlay container (jump levels)
        isBlockBoxElement = glyph == Glyph.Open || glyph == Glyph.Close;

        Painter.PaintPrimaryGlyph[glyph.Value](elementRect.Value, element);
        Painter.PaintJumpAndReturnOverlay(element, elementRect, glyph);
        // Message glyphs additionally schedule their message indication on the element rectangle.
        if (glyph == Glyph.Message)
          Painter.SchedulePaintElementMessageIndication(element, elementRect.Value);
      }
      else if (element.RenderingAttributes.OverlayReplace())
        Painter.PaintConditionalPositionOverlay(elementRect.Value, element.RenderingAttributes);

      // Block Icon, this may paint over Annotations but the best solution is to avoid Annotations on Blocks altogether
      if (element.RenderingAttributes.ContainsKey(GraphicalElement.Image))
        Painter.PaintBlockImage(elementRect.Value, element);

      // Open and Close glyphs skip this overlay; every other plain element gets it
      // unconditionally.
      if (!isBlockBoxElement)
        Painter.PaintConditionalSelectionOverlay(elementRect.Value, true);
    }

    public void Visit(ISocketElement element)
    {
      CommonVisit(element);
    }
    public void Visit(IStaticTextElement element)
    {
      VisitTextElement(element, element.Lines);
    }

    public void Visit(IDynamicTextElement element)
    {
      // Dynamic text is read from the data model on every paint and treated as one line.
      var content = element.GetContent(_dataModel);
      var lines = new[] { content };

      VisitTextElement(element, lines);
    }
    private void VisitTextElement(ILayoutElementBase element, string[] lines)
    {
      var elementRect = CommonVisit(element);
      // A null rect means the element was culled as outside the window.
      if (elementRect == null)
      {
        // Empty elements are not painted. But it is necessary to check whether
        // this is a monitored element. If so, the monitoring must be suspended:
        var watchBox = ParentControl.InlineMonitoring?.GetOperandWatchBox(element);
        watchBox?.OnlineVarRef?.SuspendMonitoring();
        return;
      }
      Painter.SetConditionalPaint(element);

      Painter.SchedulePaintText(element, lines, elementRect.Value);

      Painter.PaintConditionalPositionOverlay(elementRect.Value, element.RenderingAttributes);
      Painter.PaintConditionalSelectionOverlay(elementRect.Value, true);
    }
    #endregion

    internal string[] GetCurrentlyVisibleNetworks()
    {
      return CurrentlyVisibleNetworks.ToArray();
    }

    internal bool IsElementPartOfOutCommentedNetwork(ILayoutElementBase element)
    {
      if (element?.Path != null && OutCommentedNetworks.Contains(element.Path.NetworkId))
        return true;
      return false;
    }

    /// <summary>
    /// absolute is the layout-space rectangle handed to painters and returned; rect is only its
    /// zoomed control-space form used for the window test.
    /// </summary>
    private RectangleF? CommonVisit<T>(T element) where T : ILayoutElementBase
    {
      // check whether we can visit the element at all
      var absolute = GetAbsoluteRect(element);

      RectangleF rect;
      var window = Painter.GetWindowRect();
      if (ParentControl.ZoomHandler != null)
        rect = ParentControl.ZoomHandler.RectangleFToControl(absolute);
      else
        rect = absolute;

      var wb = ParentControl.InlineMonitoring?.GetExpWatchLineStart(element.Path);
      // The watch line is looked up by element path before the visibility test, so culled elements
      // can still suspend it.
      if (!rect.IntersectsWith(window))
      {
        CommonVisit_MaybeSuspendLineWatch(wb);
        // When culling is off, an off-window element is suspended here and then activated again
        // below, and its children are still walked.
        if (_visitOnlyVisibleElements)
          return null;
      }

      // ok - element is visible. Continue:

      CommonVisit_MaybeRegisterLineWatch(element, absolute, wb);

      CommonVisit_MaybeAddMessageIndications(element, absolute);

      Painter.SchedulePaintBackground(element, absolute);
      Painter.SchedulePaintBorder(element, absolute);

      // Children are visited before this returns, so their scheduled work is queued before the
      // caller's glyph and overlay calls for the parent.
      VisitChildren(element, absolute);

      return absolute;
    }

    private void CommonVisit_MaybeRegisterLineWatch<T>(T element, RectangleF elementRect, WatchLine wb)
      where T: ILayoutElementBase
    {
      if (wb == null)
        return;

      // For boolean logic operators, only the "negating" part should be visible
      var elementAbsRect = elementRect;
      // Only for Glyph.Open is the watch area reduced to the right half: X=100, width 40 becomes
      // X=120, width 20.
      var isNegatingPartOfLogicOp = element.RenderingAttributes.Glyph() == Glyph.Open;
      if (isNegatingPartOfLogicOp)
        elementAbsRect = new RectangleF(elementRect.X + elementRect.Width / 2, elementRect.Y,
          elementRect.Width / 2, elementRect.Height);

      // This will activate monitoring or not (could be empty line)
      wb.Activate(elementAbsRect, isNegatingPartOfLogicOp);
    }

    private void CommonVisit_MaybeSuspendLineWatch(WatchLine wb)
    {
      wb?.Suspend(false);
    }

    private void CommonVisit_MaybeAddMessageIndications(ILayoutElementBase element, RectangleF elementRect)
    {
      // Skipped only when the parent is a LadderControl whose editor is online; other control
      // types always continue.
      var control = ParentControl as LadderControl;
      if (control != null && control.LadderEditor.IsOnline)
        return;

      // schedule exclamation mark indication, if attached to a network or an empty text placeholder
      if ((element is IEmptyTextPlaceholderElement && element.Path.Part == LadderPathPart.Identifier) ||
          (element is IContainerElement && element.RenderingAttributes.ContainerSelectable()))
      {
        Painter.SchedulePaintElementMessageIndication(element, elementRect);
        return;
      }
      // schedule ladder symbol quickinfo
      if (element is IDynamicTextElement && element.Path.Part == LadderPathPart.VarIdentifier)
        Painter.ScheduleAnalyzationIndication(element, elementRect);
    }

    private RectangleF GetAbsoluteRect(ILayoutElementBase element)
    {
      // With a parent origin of (50,20) and an element at (5,8), the absolute rectangle starts at
      // (55,28) with the element's own size.
      var outerPosition = _positionStack.Peek();
      return new RectangleF(outerPosition.X + element.X,
        outerPosition.Y + element.Y,
        element.Width,
        element.Height);
    }

    private void VisitChildren(ILayoutElementBase element, RectangleF elementRect)
    {
      // Any element that enumerates child elements is treated as a container, regardless of its
      // visit type.
      var container = element as IEnumerable<ILayoutElementBase>;
      if (container != null)
      {
        // Children are positioned relative to this element, and the pop restores the parent origin
        // for the following siblings.
        _positionStack.Push(new PointF(elementRect.X, elementRect.Y));
        foreach (var leaf in container)
          leaf.Accept(this);
        _positionStack.Pop();
      }
    }
  }
}
