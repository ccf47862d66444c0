/*
 * Draws ladder diagram elements for printing by overriding the base painter. Each rectangle, point
 * and font taken from the layout is scaled about the window's top-left corner by one factor, so a
 * layout wider than the print window fits inside it. Interactive overlays such as selection,
 * breakpoints, modifications, monitoring text, up/down position marks and message indications
 * either have empty bodies or return false, so only the static diagram is drawn. Each shape must
 * be scaled exactly once: methods that have already scaled their rectangle call
 * base.PaintConnection, which skips this class's connection overrides that would scale the
 * coordinates a second time.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using _3S.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using static PELTELOR.ELREVIA.LadderEditor.Paint.RenderingAttributesExtensions;
using _3S.ELREVIA.LadderObjectAP;

namespace _3S.ELREVIA.LadderEditor.Printing
{
    class PrintPainter : BasePainter
    {
        

        /// <summary>
        /// Stays 1 unless the layout is wider than the window, in which case it is window width
        /// divided by layout width, for example 800 / 1000 = 0.8. Height is scaled by the same
        /// factor, so proportions are kept.
        /// </summary>
        internal float ScaleFactor { get; } = 1.0f;

        public PrintPainter(PaintVisitor visitor, Graphics g, Font font)
            : base(visitor, g, font)
        {
            if(visitor.Layout.Width > visitor.Window.Size.Width)
            ScaleFactor = visitor.Window.Size.Width / visitor.Layout.Width;
        }

        /// <summary>
        /// Scales about the window location so that corner stays fixed: x' = Lx + (x - Lx) * s.
        /// With Lx = 100, x = 300 and s = 0.5, x' becomes 200, and a width of 40 becomes 20.
        /// </summary>
        private RectangleF Scale(RectangleF rect)
        {
            var x = _visitor.Window.Location.X + (rect.X - _visitor.Window.Location.X) * ScaleFactor;
            var y = _visitor.Window.Location.Y + (rect.Y - _visitor.Window.Location.Y) * ScaleFactor;
            rect = new RectangleF(x, y, rect.Width * ScaleFactor, rect.Height * ScaleFactor);
            return rect;
        }

        /// <summary>
        /// Uses the same formula as the rectangle overload, applied to a single point.
        /// </summary>
        private PointF Scale(PointF point)
        {
            var x = _visitor.Window.Location.X + (point.X - _visitor.Window.Location.X) * ScaleFactor;
            var y = _visitor.Window.Location.Y + (point.Y - _visitor.Window.Location.Y) * ScaleFactor;
            point = new PointF(x, y);
            return point;
        }

        /// <summary>
        /// Text is always drawn at 0.45 of the layout font size, multiplied by ScaleFactor. For
        /// example, a 10 pt font at a factor of 0.8 becomes 3.6 pt.
        /// </summary>
        private const float TEXT_SCALE = 0.45f;
        /// <summary>
        /// Builds a new Font from the family and the reduced size. Other font properties passed in,
        /// such as style, are not carried over.
        /// </summary>
        private Font Scale(Font font)
        {
            return new Font(font.FontFamily, font.Size * TEXT_SCALE * ScaleFactor);
        }

        /// <summary>
        /// Returns the unscaled window, because scaling keeps its origin fixed and shrinks content
        /// to fit within its width.
        /// </summary>
        internal override RectangleF GetWindowRect() => _visitor.Window;

        /// <summary>
        /// Selection highlighting has no meaning on paper, so nothing is drawn.
        /// </summary>
        internal override void PaintConditionalSelectionOverlay(RectangleF rect, bool selectable)
        {
        }

        internal override void PaintBreakpoint(RectangleF rect, ILayoutElementBase element)
        {
        }

        /// <summary>
        /// Paints nothing here and returns false.
        /// </summary>
        internal override bool PaintEnEnoBackground(ILayoutElementBase element, Graphics g, RectangleF? rect, StringFormat stringFormat, string[] lines)
        {
            return false;
        }

        internal override bool PaintAlternativeNetworkTextPart(ILayoutElementBase element, Graphics g, RectangleF rect, StringFormat stringFormat, string[] lines)
        {
            return false;
        }

        internal override void PaintModificationOverlay(RectangleF rect, Modification modification)
        {
        }

        internal override bool PaintMonitoringText(ILayoutElementBase element, Graphics g, RectangleF? rect, StringFormat stringFormat)
        {
            return false;
        }

        internal override bool PaintStaticMonitoringLine(GraphicsPath path, Graphics g, bool isPowerRail)
        {
            return false;
        }

        internal override void PaintConditionalPositionOverlay(RectangleF rect, IDictionary<GraphicalElement, object> attributes)
        {
        }

        internal override void PaintPositionUp(RectangleF rect, ILayoutElementBase element)
        {
        }

        internal override void PaintPositionDown(RectangleF rect, ILayoutElementBase element)
        {
        }

        /// <summary>
        /// Draws a straight wire through the vertical middle of the scaled rectangle, but only when
        /// the rendering attributes ask for a connection overlay. It calls base.PaintConnection
        /// because the rectangle is already scaled.
        /// </summary>
        internal override void PaintPositionPoint(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            var y = rect.Y + rect.Height / 2.0f;
            if (element.RenderingAttributes.OverlayWithConnection())
            {
                base.PaintConnection(rect.X, rect.Right, y);
            }
        }

        /// <summary>
        /// The last position is drawn the same way as any other position point.
        /// </summary>
        internal override void PaintPositionLast(RectangleF rect, ILayoutElementBase element)
        {
            PaintPositionPoint(rect, element);
        }

        /// <summary>
        /// The contact glyph is drawn inside the scaled rectangle. Wires are then drawn at
        /// mid-height from the left edge to the glyph and from the glyph to the right edge, so the
        /// rung passes through the contact.
        /// </summary>
        internal override void PaintContact(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            Pen pen;
            Brush nameBrush;
            GetOfflineBooleanPenColors(element, out pen, out nameBrush);
            var glyphRect = PaintGlyph(GlyphPath.CreateContact, rect, pen, nameBrush, false, PaintLayer.Foreground);
            var y = rect.Y + rect.Height / 2.0f;
            base.PaintConnection(rect.X, glyphRect.X, y);
            base.PaintConnection(glyphRect.Right, rect.Right, y);
            PaintContactLikeModifiers(glyphRect, false, nameBrush, element);
        }

        /// <summary>
        /// Only a wire on the left is drawn, from the rectangle's left edge to the coil glyph,
        /// because a coil ends the rung.
        /// </summary>
        internal override void PaintCoil(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            Pen pen;
            Brush nameBrush;
            GetOfflineBooleanPenColors(element, out pen, out nameBrush);
            var glyphRect = PaintGlyph(GlyphPath.CreateCoil, rect, pen, nameBrush, false, PaintLayer.Foreground);
            var y = rect.Y + rect.Height / 2.0f;
            base.PaintConnection(rect.X, glyphRect.X, y);
            PaintContactLikeModifiers(glyphRect, false, nameBrush, element);
        }

        /// <summary>
        /// The arrow sits in a square whose side is two thirds of the rect width, aligned right and
        /// centred vertically. For a width of 30, the square is 20 wide, starts at Right - 20 and
        /// spans the centre line ±10. A wire joins the left edge to the arrow.
        /// </summary>
        internal override void PaintJump(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            var pen = _visitor.GdiObjectCache.GetPen("standarditemforeground", 1.0f);
            var brush = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);
            var size = 2.0f * rect.Width / 3.0f;
            var y = rect.Y + rect.Height / 2.0f;
            var targetRect = new RectangleF(rect.Right - size, y - size / 2.0f, size, size);
            PaintNegationJumpReturnIf(rect, element, element.RenderingAttributes.ModifierNegated());
            var glyphRect = PaintGlyph(GlyphPath.CreateRightArrow, targetRect, pen, brush, false, PaintLayer.Foreground);
            base.PaintConnection(rect.X, glyphRect.Left, y);
        }

        internal override void SchedulePaintText(ILayoutElementBase element, string[] lines, RectangleF rect)
        {
            // The rectangle is scaled before scheduling, because the deferred lambda captures it
            // and runs later.
            rect = Scale(rect);
            Layers.SchedulePaint(PaintLayer.Foreground, false, (g) =>
            {
                var stringFormat = new StringFormat
                {
                    Alignment = s_horizontalStringAlignments[element.RenderingAttributes.TextElementHorizonalAlignment()],
                    LineAlignment = s_verticalStringAlignments[element.RenderingAttributes.TextElementVerticalAlignment()],
                    FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip
                };
                // Sets a single 16-unit tab stop so tabs in text line up.
                stringFormat.SetTabStops(0, new float[] { 16.0f });
                if (element.RenderingAttributes.TextElementShadedBackground())
                {
                    var brushShaded = _visitor.GdiObjectCache.GetBrush("__textelementshadedbackground");
                    g.FillRectangle(brushShaded, rect.X, rect.Y, rect.Width, rect.Height);
                }
                var fontKey = element.RenderingAttributes.TextElementType() == TextElementType.CommentText ? "__commenttext" : "__defaulttext";
                var brush = GetBrushMaybeOverwrittenForCommentedNetwork(element, fontKey, true);
                // The margin comes from the base layout units, so it is scaled to match the
                // rectangle.
                var leftMargin = GetTextMarginToUse(stringFormat.Alignment) * ScaleFactor;
                // Each line gets an equal slice of the element's scaled height. Two lines in a
                // 40-unit element at a factor of 1 are 20 units each.
                var lineHeight = element.Height * ScaleFactor / lines.Length;
                for (int i = 0; i < lines.Length; i++)
                {
                    var line = lines[i];
                    float offset;
                    // The style lookup also returns an offset, which is added to the width of the
                    // target rectangle.
                    var font = Scale(GetFontToUseWithStyle(element, line, out offset));
                    var targetRect = new RectangleF(leftMargin + rect.X, rect.Y + i * lineHeight, rect.Width + offset, lineHeight);
                    var size = g.MeasureString(line, font);
                    // If the text is wider than its box, the box is moved left by the excess and
                    // widened, so its right edge stays put. A width of 50 with text measuring 70
                    // moves X left by 20 and sets the width to 70.
                    if(targetRect.Width < size.Width)
                    {
                        targetRect.X -= (size.Width - targetRect.Width);
                        targetRect.Width = size.Width;
                    }
                        
                    
                    g.DrawString(line, font, brush, targetRect, stringFormat);
                }
            });
        }

        /// <summary>
        /// Returns early unless the element is selectable and its path has a zero-length element
        /// path. A null element or null path also returns early, because null never equals 0.
        /// </summary>
        internal override void PaintNetworkBackgrounds(RectangleF rect, ILayoutElementBase element, bool selectable)
        {
            if (!selectable) return;
            if (element?.Path?.ElementPath.Length != 0) return;
            rect = Scale(rect);

            // Elements in a commented-out network get an opaque default background, painted later
            // in the conditional overlay layer.
            if (_visitor.IsElementPartOfOutCommentedNetwork(element))  // out commented network 
            {
                var brush = _visitor.GdiObjectCache.GetBrush("defaultbackgroundopaque");
                Layers.SchedulePaint(PaintLayer.OverlayConditional, false, (g) =>
                {
                    g.FillRectangle(brush, rect);

                });
            }
        }

        /// <summary>
        /// Scales the rectangle first, then lets the base class schedule the background.
        /// </summary>
        internal override void SchedulePaintBackground(ILayoutElementBase element, RectangleF elementRect)
        {
            base.SchedulePaintBackground(element, Scale(elementRect));
        }

        /// <summary>
        /// Scales the rectangle first, then lets the base class schedule the border.
        /// </summary>
        internal override void SchedulePaintBorder(ILayoutElementBase element, RectangleF elementRect)
        {
            base.SchedulePaintBorder(element, Scale(elementRect));
        }

        /// <summary>
        /// Uses the same geometry as PaintJump but with a left-pointing arrow glyph.
        /// </summary>
        internal override void PaintReturnStart(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            var pen = _visitor.GdiObjectCache.GetPen("standarditemforeground", 1.0f);
            var brush = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);
            var size = 2.0f * rect.Width / 3.0f;
            var y = rect.Y + rect.Height / 2.0f;
            var targetRect = new RectangleF(rect.Right - size, y - size / 2.0f, size, size);
            PaintNegationJumpReturnIf(rect, element, element.RenderingAttributes.ModifierNegated());
            var glyphRect = PaintGlyph(GlyphPath.CreateLeftArrow, targetRect, pen, brush, false, PaintLayer.Foreground);
            base.PaintConnection(rect.X, glyphRect.Left, y);
        }

        /// <summary>
        /// Scales the rectangle, then defers to the base drawing.
        /// </summary>
        internal override void PaintReturnEnd(RectangleF rect, ILayoutElementBase element)
        {
            base.PaintReturnEnd(Scale(rect), element);
        }

        /// <summary>
        /// The block image is drawn by the base class inside the scaled rectangle.
        /// </summary>
        internal override void PaintBlockImage(RectangleF rect, ILayoutElementBase element)
        {
            base.PaintBlockImage(Scale(rect), element);
        }

        internal override void SchedulePaintElementMessageIndication(ILayoutElementBase element, RectangleF rect)
        {
        }

        /// <summary>
        /// This override receives unscaled layout coordinates and scales both endpoints itself. The
        /// path is registered as not parallel-open.
        /// </summary>
        internal override void PaintConnection(float x1, float x2, float y) 
        {
            var start = Scale(new PointF(x1, y));
            var end = Scale(new PointF(x2, y));
            var path = ConnectionPath.Create(start.X, end.X, start.Y);
            base.PaintAndDisposeConnection(path, false);
            RegisterPath(path, false);
        }

        /// <summary>
        /// Both endpoints are scaled here. Power-rail paths are drawn but never registered.
        /// </summary>
        internal override void PaintConnection(PointF from, PointF to, float breakRatio, bool isParallelOpen, bool isPowerRail = false)
        {
            var path = ConnectionPath.Create(Scale(from), Scale(to), breakRatio);
            PaintAndDisposeConnection(path, isPowerRail);
            if (!isPowerRail) // Do not register path for left power rail
                RegisterPath(path, isParallelOpen);
        }

        /// <summary>
        /// Draws a wire across the full scaled width at mid-height, then draws the pin modifiers
        /// with the input flag set to true. PaintOutputConnection below does the same with the flag
        /// set to false.
        /// </summary>
        internal override void PaintInputConnection(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            var y = rect.Y + rect.Height / 2.0f;
            base.PaintConnection(rect.X, rect.Right, y);

            PaintPinModifiers(rect, element, true);
        }

        internal override void PaintOutputConnection(RectangleF rect, ILayoutElementBase element)
        {
            rect = Scale(rect);
            var y = rect.Y + rect.Height / 2.0f;
            base.PaintConnection(rect.X, rect.Right, y);

            PaintPinModifiers(rect, element, false);
        }
    }
}
