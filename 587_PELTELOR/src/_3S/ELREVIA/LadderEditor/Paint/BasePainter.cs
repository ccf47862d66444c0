/*
 * Queues GDI+ drawing of ladder-diagram elements onto paint layers instead of drawing at once:
 * each handler works out a path or rectangle, takes pens and brushes from the visitor's GDI object
 * cache (swapped for commented-out networks), and schedules a lambda on a layer, together with
 * disposal of any path it built. The constructor fills two dispatch tables that map glyph kinds to
 * handler methods, which callers look up per element. SetConditionalPaint must run for an element
 * before its handlers, because the position, overlay and selection handlers read the four
 * Conditional flags it sets. When inline monitoring is active, connection paths are registered
 * with the visitor, and text, breakpoint and connection drawing switch to live values. The
 * breakpoint and power-rail collections persist across calls, so the order in which networks,
 * rails and connections are painted changes the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using _3S.ELREVIA.LadderEditor.Indication;
using _3S.ELREVIA.LadderEditor.Monitoring;
using PELTELOR.ElreVia.Core.Messages;

namespace _3S.ELREVIA.LadderEditor.Paint
{
    /// <summary>
    /// Shared painter holding fonts, per-element conditional state and per-paint collections, with
    /// virtual handlers that can be overridden per glyph. Its state is meant for one paint pass on
    /// one Graphics, given to the PaintLayers it creates.
    /// </summary>
    internal class BasePainter
    {

        /*****************/
        //  fields
        /*****************/
        protected readonly PaintVisitor _visitor;
        /// <summary>
        /// Base font supplied by the caller; every other font here is derived from it in the
        /// constructor.
        /// </summary>
        protected readonly Font _font;

        /// <summary>
        /// Style variants picked per line by GetFontToUseWithStyle; a style combination that has no
        /// variant here falls back to the base font.
        /// </summary>
        protected readonly Font _fontBold;
        protected readonly Font _fontItalic;
        protected readonly Font _fontUnderlined;
        protected readonly Font _fontBoldUnderlined;
        /// <summary>
        /// Same family as the base font at MONSIZESCALEFACTOR of its size, so live values fit in
        /// the shrunken rectangle that PaintMonitoringText uses.
        /// </summary>
        protected readonly Font _monitoringFont;
        /// <summary>
        /// Italic cue font for the hint texts drawn by PaintAlternativeNetworkTextPart, also
        /// measured there to size the hint area.
        /// </summary>
        protected readonly Font _fontCueText;

        /// <summary>
        /// Used twice: for the monitoring font size and for the height of the monitoring text
        /// rectangle, e.g. a 20 px element gets a 17 px box.
        /// </summary>
        protected const float MONSIZESCALEFACTOR = 0.85F;
        protected const float CUESCALEFACTOR = 0.85F;
        /// <summary>
        /// Horizontal text inset that GetTextMarginToUse applies with a sign based on alignment;
        /// centered text gets none.
        /// </summary>
        protected const float TEXTMARGIN = 1.5F;
        /// <summary>
        /// Half side of the square marked around a powered path's end point, so a 1.0 tolerance
        /// gives a 2 x 2 square centered on that point.
        /// </summary>
        protected const float PATH_END_TOLERANCE = 1F;

        /// <summary>
        /// Pen widths in pixels: Thick for shadows and thick borders, Medium for primary selection
        /// and static monitoring lines, Thin for normal lines.
        /// </summary>
        internal const float Thick = 3F;
        internal const float Medium = 2F;
        internal const float Thin = 1F;

        /// <summary>
        /// Per-element flags set by SetConditionalPaint and read by the position glyph and overlay
        /// handlers; they describe the element most recently passed to SetConditionalPaint, not one
        /// stored here.
        /// </summary>
        internal bool ConditionalPosition;
        internal bool ConditionalHighlighted;
        internal bool ConditionalSelected;
        internal bool ConditionalPrimarySelected;

        /// <summary>
        /// Network id mapped to the highest breakpoint type painted so far for that network and the
        /// rectangle of its network-level breakpoint glyph; filled by PaintBreakpoint.
        /// </summary>
        protected readonly Dictionary<string, Tuple<int, RectangleF>> _nwBreakPointRect = new Dictionary<string, Tuple<int, RectangleF>>();
        /// <summary>
        /// Areas counted as connected straight to a power rail: rail rectangles from
        /// PaintPowerRail, plus end-point squares added by PaintStaticMonitoringLine while
        /// connection lambdas run.
        /// </summary>
        protected readonly List<RectangleF> _directPowerRailConection = new List<RectangleF>();



        /*****************/
        //  ctor
        /*****************/
        internal BasePainter(PaintVisitor visitor, Graphics g, Font font)
        {
            // The visitor supplies the window, cache, parent control and network sets that almost
            // every method reads.
            _visitor = visitor;
            // All drawing goes through these layers, so nothing here touches the Graphics directly
            // outside a scheduled lambda.
            Layers = new PaintLayers(g);
            _font = font;
            // Each Font(Font, FontStyle) call makes a new GDI font with the same family and size
            // but only the given style.
            _fontBold = new Font(_font, FontStyle.Bold);
            _fontItalic = new Font(_font, FontStyle.Italic);
            _fontUnderlined = new Font(_font, FontStyle.Underline);
            _fontBoldUnderlined = new Font(_font, FontStyle.Bold | FontStyle.Underline);
            // Size is scaled while style is left at the constructor default, so monitoring text is
            // plain even if the base font is bold.
            _monitoringFont = new Font(font.FontFamily, font.Size * MONSIZESCALEFACTOR);
            _fontCueText = new Font(font.FontFamily, font.Size * CUESCALEFACTOR, FontStyle.Italic);


            // Primary dispatch: each glyph kind maps to a handler taking the element's rectangle
            // and the element; a glyph missing from this table has no primary painter here.
            PaintPrimaryGlyph[Glyph.Coil] = PaintCoil;
            PaintPrimaryGlyph[Glyph.InputConnector] = PaintInputConnection;
            PaintPrimaryGlyph[Glyph.OutputConnector] = PaintOutputConnection;
            PaintPrimaryGlyph[Glyph.Contact] = PaintContact;
            PaintPrimaryGlyph[Glyph.Jump] = PaintJump;
            PaintPrimaryGlyph[Glyph.PowerRail] = PaintPowerRail;
            PaintPrimaryGlyph[Glyph.ReturnEnd] = PaintReturnEnd;
            PaintPrimaryGlyph[Glyph.ReturnStart] = PaintReturnStart;
            PaintPrimaryGlyph[Glyph.PositionPoint] = PaintPositionPoint;
            PaintPrimaryGlyph[Glyph.PositionLast] = PaintPositionLast;
            PaintPrimaryGlyph[Glyph.PositionUp] = PaintPositionUp;
            PaintPrimaryGlyph[Glyph.PositionDown] = PaintPositionDown;
            PaintPrimaryGlyph[Glyph.Breakpoint] = PaintBreakpoint;
            PaintPrimaryGlyph[Glyph.NetworkBookmark] = PaintNWBookmark;

            // Container dispatch for parallel branches; these handlers get the container rectangle
            // and its children instead of a single element.
            PaintContainerGlyph[Glyph.ParallelConverging] = PaintParallelClosed;
            PaintContainerGlyph[Glyph.ParallelDiverging] = PaintParallelOpen;
        }





        /*****************/
        //  properties
        /*****************/
        internal PaintLayers Layers { get; }

        /// <summary>
        /// Filled only in the constructor; overriding handlers are reached through the virtual
        /// methods, because the table stores delegates bound to this instance.
        /// </summary>
        internal Dictionary<Glyph, PaintPrimaryGlyphDelegate> PaintPrimaryGlyph { get; } =
            new Dictionary<Glyph, PaintPrimaryGlyphDelegate>();

        /// <summary>
        /// Container handlers need the whole child list, since branch lines are drawn between each
        /// child and the first child's axes.
        /// </summary>
        internal Dictionary<Glyph, Action<RectangleF, IEnumerable<ILayoutElementBase>>> PaintContainerGlyph { get; } =
            new Dictionary<Glyph, Action<RectangleF, IEnumerable<ILayoutElementBase>>>();



        /*****************/
        //  internal
        /*****************/
        protected static readonly Dictionary<TextElementHorizontalAlignment, StringAlignment> s_horizontalStringAlignments =
            new Dictionary<TextElementHorizontalAlignment, StringAlignment>()
            {
                { TextElementHorizontalAlignment.Left, StringAlignment.Near},
                { TextElementHorizontalAlignment.Center, StringAlignment.Center},
                { TextElementHorizontalAlignment.Right, StringAlignment.Far },
            };
        /// <summary>
        /// Both maps are indexed directly in SchedulePaintText, so an alignment value missing from
        /// a map would throw KeyNotFoundException there.
        /// </summary>
        protected static readonly Dictionary<TextElementVerticalAlignment, StringAlignment> s_verticalStringAlignments =
            new Dictionary<TextElementVerticalAlignment, StringAlignment>()
            {
                { TextElementVerticalAlignment.Top, StringAlignment.Near},
                { TextElementVerticalAlignment.Middle, StringAlignment.Center},
                { TextElementVerticalAlignment.Bottom, StringAlignment.Far},
            };


        // painting when monitoring is active:
        // PaintingVisitor
        // + LadderControl: Paint(), ParentControl.MonitoringRenderer?.SuspendPainting
        // + MonitoringRenderer: PaintMonitoringOverlay

        internal virtual RectangleF GetWindowRect()
        {
            // Rectangle at the origin with the window's size, in window coordinates with no zoom
            // conversion.
            return new RectangleF(new PointF(), _visitor.Window.Size);
        }

        /// <summary>
        /// Network of the current primary selection, written by SetConditionalPaint_Selection only
        /// when a primary selected element with a path exists, and read by PaintNetworkBackgrounds
        /// to shade that network.
        /// </summary>
        protected string _networkIdWithPrimarySelection = string.Empty;

        protected bool IsElementPartOfNotEqualNetwork(ILayoutElementBase element)
        {
            // A null element or an element without a path never counts as part of a not-equal
            // network.
            if(element?.Path != null && _visitor.NotEqualNetworks.Contains(element.Path.NetworkId))
            { return true; }
            return false;
        }

        protected bool IsElementPartOfAcceptedNetwork(ILayoutElementBase element)
        {
            // Same check against the accepted set; PaintNetworkBackgrounds gives this set priority
            // over the not-equal one.
            if (element?.Path != null && _visitor.AcceptedNetworks.Contains(element.Path.NetworkId))
            { return true; }
            return false;
        }

        /// <summary>
        /// Picks the font for one text line and, for bold variants, an extra width so the wider
        /// glyphs are not cut by the line rectangle.
        /// </summary>
        internal Font GetFontToUseWithStyle(ILayoutElementBase element, string currentLine, out float additionalWidth)
        {
            // gather information about requested text appearance
            bool styleBold = element.RenderingAttributes.TextElementBold();
            // Italic is read even though it can only be chosen alone; combined with bold or
            // underline it forces the plain font.
            bool styleItalic = element.RenderingAttributes.TextElementItalic();
            bool styleUnderlined = element.RenderingAttributes.TextElementUnderline();

            // overall result, if there is no style we return this and set correction length to 0
            additionalWidth = 0f;

            // A commented-out network overrides every style: its text is always italic with no
            // extra width.
            bool commented = _visitor.IsElementPartOfOutCommentedNetwork(element);
            if (commented) { return _fontItalic; }

            // now single cases
            if (styleBold && !(styleItalic || styleUnderlined)) {
                // Extra width is one pixel per character, e.g. a bold line "Start" of 5 characters
                // widens its rectangle by 5.
                additionalWidth = currentLine.Length * 1f;
                return _fontBold;
            }
            if (styleItalic && !(styleBold || styleUnderlined)) { return _fontItalic; }
            if (styleUnderlined && !(styleBold || styleItalic)) { return _fontUnderlined; }
            // Bold plus underline without italic gets the combined font and the same per-character
            // width boost as plain bold.
            if (styleBold & styleUnderlined && !styleItalic) {
                additionalWidth = currentLine.Length * 1f;
                return _fontBoldUnderlined;
            }

            // "take the mess(sage)" ignore italic setting here
            return _font;
        }


        /// <summary>
        /// For commented-out networks the given key is ignored: text gets the comment text brush,
        /// anything else the default background, which blanks fills.
        /// </summary>
        internal Brush GetBrushMaybeOverwrittenForCommentedNetwork(ILayoutElementBase element, string brushKey, bool forText)
        {
            if (_visitor.IsElementPartOfOutCommentedNetwork(element))
            {
                if (forText)
                {
                   return _visitor.GdiObjectCache.GetBrush("__commenttext");
                }
                return _visitor.GdiObjectCache.GetBrush("__defaultbackground");
            }
            return _visitor.GdiObjectCache.GetBrush(brushKey);
        }


        /// <summary>
        /// Commented-out networks draw every outline in the comment text color at the requested
        /// width, whatever key is given.
        /// </summary>
        protected Pen GetPenMaybeOverwrittenForCommentedNetwork(ILayoutElementBase element, string penKey, float lineStrength)
        {
            if (_visitor.IsElementPartOfOutCommentedNetwork(element))
            {
                return _visitor.GdiObjectCache.GetPen("__commenttext", lineStrength);
            }
            return _visitor.GdiObjectCache.GetPen(penKey, lineStrength);
        }


        /// <summary>
        /// Standard item colors used while offline and as the starting point for monitoring colors.
        /// </summary>
        protected void GetOfflineBooleanPenColors(ILayoutElementBase element, out Pen borderPen, out Brush fillBrush)
        {
            borderPen = GetPenMaybeOverwrittenForCommentedNetwork(element, "standarditemforeground", 1);
            fillBrush = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);
        }


        /// <summary>
        /// Adds live values on top of the offline colors: the border pen stays offline, and only
        /// the fill changes when a boolean value is known.
        /// </summary>
        protected virtual void GetBooleanPenColors(ILayoutElementBase element, out bool online, out Pen borderPen, out Brush fillBrush)
        {
            GetOfflineBooleanPenColors(element, out borderPen, out fillBrush);

            online = false;
            // With no inline monitoring, online stays false and the offline fill is returned
            // unchanged.
            if (_visitor.ParentControl.InlineMonitoring != null)
            {
                var watchbox = _visitor.ParentControl.InlineMonitoring?.GetWatchBox(element);
                // When there is no watch box or no boolean value, value stays null and the offline
                // fill is kept, yet online is still reported.
                bool? value = null;
                watchbox?.GetBooleanMonitoringValue(out value);
                online = true; //always process online fill, also when value cannot be determined

                // True fills with the monitoring true color, false with the default background;
                // null leaves the offline fill.
                if (value == true) { fillBrush = _visitor.GdiObjectCache.GetBrush("monitoringbooltrue"); }
                else if (value == false) { fillBrush = _visitor.GdiObjectCache.GetBrush("__defaultbackground"); }
            }
        }

        /// <summary>
        /// Near alignment shifts text right by 1.5, Far shifts it left by 1.5, Center gets 0, so
        /// text never touches the element edge it is aligned to.
        /// </summary>
        protected float GetTextMarginToUse(StringAlignment alignment)
        {
            float result = 0;
            if (alignment == StringAlignment.Near) { result = TEXTMARGIN; }
            else if (alignment == StringAlignment.Far) { result = -TEXTMARGIN; }
            return result;
        }


        /// <summary>
        /// Paths are collected only while inline monitoring exists; the visitor's lists then hold
        /// every registered connection, with parallel-open branches also in their own list.
        /// </summary>
        internal void RegisterPath(GraphicsPath path, bool isParallel)
        {
            if(_visitor.ParentControl.InlineMonitoring != null)
            {
                _visitor.PaintedPaths.Add(path);
                if (isParallel) { _visitor.ParallelPaths.Add(path); }
            }
        }


        /// <summary>
        /// Must be called before an element's glyph handlers, since they read the Conditional flags
        /// set here.
        /// </summary>
        internal void SetConditionalPaint(ILayoutElementBase element)
        {
            // Elements without a path clear all four flags so they draw no position, hover or
            // selection overlay.
            if(element.Path == null)
            {
                ConditionalPosition = false;
                ConditionalHighlighted = false;
                ConditionalSelected = false;
                ConditionalPrimarySelected = false;
                return;
            }

            // Selection runs first, so the primary-selection network id is updated before position
            // and hover are worked out.
            SetConditionalPaint_Selection(element);
            // For elements that are neither position glyphs nor overlay-replace, this leaves
            // ConditionalPosition and ConditionalHighlighted as they were.
            SetConditionalPaint_HightLightAndPosition(element);

        }


        internal void SetConditionalPaint_Selection(ILayoutElementBase element)
        {
            var selected = _visitor.ParentControl.SelectedElements();
            // Matches by path equality, so an element counts as selected when any selected element
            // has an equal path.
            ConditionalSelected = Array.Exists(selected, elem => elem.Path.Equals(element.Path));

            // ConditionalPrimarySelected is only assigned when a primary selected element with a
            // path exists.
            var primarySelected = _visitor.ParentControl.PrimarySelectedElement(out _);
            if (primarySelected?.Path != null)
            {
                ConditionalPrimarySelected = primarySelected.Path.Equals(element.Path);
                // Remembers the primary selection's network so PaintNetworkBackgrounds can shade
                // the whole network band.
                _networkIdWithPrimarySelection = primarySelected.Path.NetworkId;
            }
        }

        internal void SetConditionalPaint_HightLightAndPosition(ILayoutElementBase element)
        {
            var renderAttr = element.RenderingAttributes;

            // Only position glyphs and overlay-replace elements take part in position and hover
            // marking.
            if (HasConditionalElement(renderAttr.Glyph()) || renderAttr.OverlayReplace())
            {
                // The editor decides per path whether a position marker is shown; when it is,
                // hover only changes the highlight color.
                if (element.Path != null && _visitor.ParentControl.GetEditorStateShowPositionMarkerForPath(element.Path))
                {
                    // element holds a position and it should be shown
                    ConditionalPosition = true;

                    // Hover is decided by path equality with the parent control's hovered element.
                    if (_visitor.ParentControl.HoveredElement?.Path != null && element.Path.Equals(_visitor.ParentControl.HoveredElement.Path))
                    {
                        // element is hover element
                        ConditionalHighlighted = true;
                    }
                    else
                    {
                        // element is not hover element
                        ConditionalHighlighted = false;
                    }
                }
                else
                {
                    // element dows not show position
                    // but still maybe it is hover element - then also set position
                    if (_visitor.ParentControl.HoveredElement?.Path != null && element.Path.Equals(_visitor.ParentControl.HoveredElement.Path))
                    {
                        // Hovering alone makes the marker visible, so an unshown position still
                        // appears highlighted under the mouse.
                        ConditionalPosition = true;
                        ConditionalHighlighted = true;
                    }
                    else
                    {
                        // Neither shown nor hovered, so no marker is drawn for this element.
                        ConditionalPosition = false;
                        ConditionalHighlighted = false;
                    }
                }
            }
        }

        /// <summary>
        /// True only for the four position glyphs; a null glyph gives false.
        /// </summary>
        internal bool HasConditionalElement(Glyph? glyph)
        {
            //  C# 7.3 cannot use Glyph?.HasFlag
            if (glyph != null)
            {
                // Compared one by one because Glyph values are tested for equality, not as
                // combined flags.
                return
                    glyph == Glyph.PositionUp
                    || glyph == Glyph.PositionDown
                    || glyph == Glyph.PositionLast
                    || glyph == Glyph.PositionPoint
                    ;
            }
            else { return false; }
        }


        /**************************************/
        //         internal delegates
        /**************************************/
        internal delegate void PaintPrimaryGlyphDelegate(
            RectangleF rect,
            ILayoutElementBase element);

        /// <summary>
        /// Draws an element's text lines when the Foreground layer runs, giving the special
        /// painters the first chance to take over.
        /// </summary>
        internal virtual void SchedulePaintText(ILayoutElementBase element, string[] lines, RectangleF rect)
        {
            Layers.SchedulePaint(PaintLayer.Foreground, false, g =>
            {
                // The string format is built inside the lambda, so it reflects the element's
                // alignment at paint time.
                var stringFormat = new StringFormat
                {
                    Alignment = s_horizontalStringAlignments[
                        element.RenderingAttributes.TextElementHorizonalAlignment()],
                    LineAlignment = s_verticalStringAlignments[
                        element.RenderingAttributes.TextElementVerticalAlignment()],
                    // NoWrap is crucial to allow trailing white spaces to be correctly placed
                    // whereas NoClip is crucial to be able to see content that exceeds the box size
                    FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
                };
                // define a tab stops distance of 16 to match expected output
                stringFormat.SetTabStops(0, new float[] { 16 });

                // The shaded background is filled before any text, including monitoring or hint
                // text.
                if (element.RenderingAttributes.TextElementShadedBackground())
                {
                    var backgroundColor = _visitor.GdiObjectCache.GetBrush("__textelementshadedbackground");
                    g.FillRectangle(backgroundColor, rect.X, rect.Y, rect.Width, rect.Height);
                }                                   

                // Checked in order and short-circuited: monitoring text, then EN/ENO pin text,
                // then hint text; the first to return true suppresses the normal lines.
                if (!PaintMonitoringText(element, g, rect, stringFormat) &&
                    !PaintEnEnoBackground(element, g, rect, stringFormat, lines) &&
                    !PaintAlternativeNetworkTextPart(element, g, rect, stringFormat, lines))
                {
                    // TextElements of type Pragma, Declaration, Comment
                    string textBrushKey = element.RenderingAttributes.TextElementType() == TextElementType.Comment ?
                        "__commenttext" : "__defaulttext";
                    // Comment texts use the comment color, other texts the default color, and both
                    // are replaced for commented-out networks.
                    var textBrush = GetBrushMaybeOverwrittenForCommentedNetwork(element, textBrushKey, true);

                    var horizontalMargin = GetTextMarginToUse(stringFormat.Alignment);
                    // Each line gets an equal band of the element height, e.g. height 30 with 3
                    // lines gives bands 10 high at Y, Y + 10 and Y + 20.
                    var height = element.Height / lines.Length;
                    for (int i = 0; i < lines.Length; i++)
                    {                   
                        var line = lines[i];
                        // The font is chosen per line because the bold width boost depends on that
                        // line's length.
                        var fontToUse = GetFontToUseWithStyle(element, line, out var additionalWidth);
                        // The rectangle is widened by the bold boost and shifted by the margin;
                        // the height is the band height computed above.
                        var lineRect = new RectangleF(horizontalMargin + rect.X, rect.Y + (i * height), rect.Width + additionalWidth, height);
                        g.DrawString(line, fontToUse, textBrush, lineRect, stringFormat);
                        // Message indications are scheduled per line with the same rectangle and
                        // font, so markers line up with the drawn text.
                        SchedulePaintTextMessageIndication(element, lines, i, lineRect, fontToUse, stringFormat);
                    }
                }
            });

        }


        /// <summary>
        /// Returns -1 when the element has no path or no implementation object is available;
        /// otherwise resolves the object at the path, with its part removed, to its position id.
        /// </summary>
        internal long GetPosition(ILayoutElementBase element)
        {
            if (element?.Path == null) { return -1; }

            var ipaobj = _visitor.ParentControl.MessageIndicationController?.LadderEditor?.GetImplementationObject(false);
            if (ipaobj == null) { return -1; }

            var il = ipaobj.IdentificationModel.GetObject(element.Path.WithoutPart());
            return ipaobj.IdentificationModel.GetPositionId(il);
        }


        /// <summary>
        /// Schedules a message marker under one text line when indications exist for the element's
        /// position id.
        /// </summary>
        private void SchedulePaintTextMessageIndication(ILayoutElementBase element, string[] lines, int currentIndex, 
            RectangleF rect, Font fontToUse, StringFormat stringFormat)
        {
            // All indications whose item id equals this position id are taken.
            long pos = GetPosition(element);
            var mis = _visitor.ParentControl.MessageIndicationController?.
                GetMessageIndications(mi => mi.ItemId == pos);
            if (mis != null && mis.Any())
            {
                // Line link texts show only indications whose message has prefix "C" and number
                // 118; any other set of messages draws nothing.
                if(element != null && element.Path.Part == LadderPathPart.LineLink)
                {
                    // in a line link text only the invalid comparison operator message (C0118) is indicated
                    if (!mis.Where(p => p.Message is IMessage4 && (p.Message as IMessage4).Prefix == "C" && (p.Message as IMessage4).Number == 118).Any())
                    { return; }
                }

                // Scheduled with smoothing on the MessageIndication layer, using the same
                // controller reached through the visitor.
                Layers.SchedulePaint(PaintLayer.MessageIndication, true, g =>
                {
                    _visitor.ParentControl.MessageIndicationController.Painter.DrawMessageIndication(
                        g, rect, mis, lines, currentIndex, fontToUse, stringFormat);
                });
            }
        }

        /// <summary>
        /// Element-level version of the message marker: uses the whole element rectangle instead of
        /// one text line.
        /// </summary>
        internal virtual void SchedulePaintElementMessageIndication(ILayoutElementBase element, RectangleF rect)
        {
            long pos = GetPosition(element);
            var mis = _visitor.ParentControl.MessageIndicationController?.
                GetMessageIndications(mi => mi.ItemId == pos);
            if (mis != null && mis.Any())
            {
                Layers.SchedulePaint(PaintLayer.MessageIndication, true, g =>
                {
                    _visitor.ParentControl.MessageIndicationController.Painter.DrawElementMessageIndication(
                        g, rect, mis);
                });
            }
        }


        /// <summary>
        /// Shows an attention triangle only for a network-level coil, i.e. an empty element path
        /// with the coil part.
        /// </summary>
        internal virtual void ScheduleAnalyzationIndication(ILayoutElementBase element, RectangleF rect)
        {
            ILadderPath path = element.Path;
            if (path.ElementPath.Length == 0 && path.Part == LadderPathPart.Coil)
            {
                long pos = GetPosition(element);
                // Missing controller or editor fall back to handle -1 and an empty guid before the
                // analysis lookup.
                int ProjectHandle = _visitor.ParentControl.MessageIndicationController?.LadderEditor?.ProjectHandle ?? -1;
                Guid guid = _visitor.ParentControl.MessageIndicationController?.LadderEditor?.ObjectGuid ?? Guid.Empty;
                if (AnalysisIndicationHelper.HasAnalysisObjection(ProjectHandle, guid, pos))
                {
                    // Shifts the triangle left by a quarter of its width, e.g. 16 px wide moves 4
                    // px left, before drawing it on the PinModifiers layer.
                    rect.Offset(-rect.Width / 4, 0);
                    Pen borderPen = GetPenMaybeOverwrittenForCommentedNetwork(element, "__defaultborder", 1);
                    var fillBrush = _visitor.GdiObjectCache.GetBrush("attention");
                    PaintGlyph(GlyphPath.CreateAttentionTriangle, rect, borderPen, fillBrush, false, PaintLayer.PinModifiers);
                }
            }
        }


        /// <summary>
        /// Fills the element rectangle on the Background layer only when the layout gives a
        /// container background color key.
        /// </summary>
        internal virtual void SchedulePaintBackground(ILayoutElementBase element, RectangleF elementRect)
        {
            var renderAttr = element.RenderingAttributes;
            var colorKey = renderAttr.ContainerBackgroundColor();

            if(colorKey != null)
            {
                Layers.SchedulePaint(PaintLayer.Background, false, g =>
                {
                    // The brush is looked up when the layer runs, and commented-out networks
                    // replace it with the default background.
                    var brush = GetBrushMaybeOverwrittenForCommentedNetwork(element, colorKey, false);
                    g.FillRectangle(brush, elementRect);
                });
            }
        }

        /// <summary>
        /// Draws chosen border edges as separate lines so any subset of the four sides can be
        /// shown.
        /// </summary>
        internal virtual void SchedulePaintBorder(ILayoutElementBase element, RectangleF elementRect)
        {
            var renderAttr = element.RenderingAttributes;

            var borderEdges = renderAttr.ContainerBorderEdges();
            var colorKey = renderAttr.ContainerBorderColor();
            var thick = renderAttr.ContainerUsesThickBorders();

            // empty text placeholder elements don't have margins and sit
            // in the top part of the other element of the network
            if (element is IEmptyTextPlaceholderElement)
            {
                // Shrinks 2 px at top and bottom, e.g. Y 10, height 20 becomes Y 12, height 16,
                // and uses the placeholder color whatever the layout color was.
                elementRect = RectangleF.Inflate(elementRect, 0, -2);
                colorKey = "__emptyplaceholderbackground";
            }

            // Nothing is drawn with no edges or no color key; a placeholder element always has a
            // key after the block above.
            if(borderEdges != BorderEdges.None && colorKey != null)
            {
                Layers.SchedulePaint(PaintLayer.Foreground, false, g =>
                {
                    // Thick borders use 3 px, all others 1 px.
                    float strength = thick ? Thick : Thin;
                    var pen = GetPenMaybeOverwrittenForCommentedNetwork(element, colorKey, strength);

                    // Tests one edge bit of the mask and draws that side only if it is set.
                    void PaintIf(BorderEdges mask, Action action)
                    {
                        if ((borderEdges & mask) != 0) { action(); }
                    }
                    PaintIf(BorderEdges.Top, () =>
                        g.DrawLine(pen, elementRect.X, elementRect.Y, elementRect.Right, elementRect.Y));
                    PaintIf(BorderEdges.Bottom, () =>
                        g.DrawLine(pen, elementRect.X, elementRect.Bottom, elementRect.Right, elementRect.Bottom));
                    PaintIf(BorderEdges.Left, () =>
                        g.DrawLine(pen, elementRect.X, elementRect.Y, elementRect.X, elementRect.Bottom));
                    PaintIf(BorderEdges.Right, () =>
                        g.DrawLine(pen, elementRect.Right, elementRect.Y, elementRect.Right, elementRect.Bottom));

                });
            }
        }


        //
        // Monitoring
        internal virtual void ScheduleLatePaint(GraphicsPath path, bool isParallel)
        {
            // schedule text
            // retrieve the text according to the path in the layout
            MonitoringPaintParams watchParams;
            // A watch line exists only with inline monitoring for a path it knows; otherwise
            // nothing is scheduled or disposed here.
            var wl = _visitor.ParentControl.InlineMonitoring?.GetExpWatchLine(path, isParallel);
            if (wl != null)
            {
                // Live line colors at 2 px for true and false values.
                watchParams = new MonitoringPaintParams
                {
                    BoolTruePen = _visitor.GdiObjectCache.GetPen("monitoringbooltrue", 2),
                    BoolFalsePen = _visitor.GdiObjectCache.GetPen("monitoringboolfalse", 2),
                };
                Layers.SchedulePaint(PaintLayer.Foreground, true, g =>
                {
                    wl.PaintMonitoringLine(g, watchParams);
                });
                // Disposal is scheduled after the monitoring paint of the same path.
                Layers.ScheduleDispose(path);
                return;
            }
        }



        // 
        // PainterBase
        internal virtual void PaintContact(RectangleF rect, ILayoutElementBase element)
        {
            // Draws the offline contact glyph first; its returned inner rectangle sets where the
            // two connection stubs end.
            GetOfflineBooleanPenColors(element, out var borderPen, out var fillBrush);
            var smallRect = PaintGlyph(GlyphPath.CreateContact, rect, borderPen, fillBrush);
            var centerY = rect.Y + rect.Height / 2;
            // Stubs at mid-height run from the left edge to the glyph and from the glyph to the
            // right edge.
            PaintConnection(rect.X, smallRect.X, centerY);
            PaintConnection(smallRect.Right, rect.Right, centerY);

            // Live colors are taken separately so modifiers and inner fill can show the monitored
            // value.
            GetBooleanPenColors(element, out var online, out var borderPenMon, out var fillBrushMon);
            PaintContactLikeModifiers(smallRect, online, fillBrushMon, element);
        }


        /// <summary>
        /// Same as a contact, but with only the left stub, since the coil is drawn without a
        /// connection on its right.
        /// </summary>
        internal virtual void PaintCoil(RectangleF rect, ILayoutElementBase element)
        {
            GetOfflineBooleanPenColors(element, out var borderPen, out var fillBrush);
            var smallRect = PaintGlyph(GlyphPath.CreateCoil, rect, borderPen, fillBrush);
            var centerY = rect.Y + rect.Height / 2;
            PaintConnection(rect.X, smallRect.X, centerY);

            GetBooleanPenColors(element, out var online, out var borderPenMon, out var fillBrushMon);
            PaintContactLikeModifiers(smallRect, online, fillBrushMon, element);
        }

        /// <summary>
        /// Breakpoints are shown only with inline monitoring.
        /// </summary>
        internal virtual void PaintBreakpoint(RectangleF rect, ILayoutElementBase element)
        {
            if (_visitor.ParentControl.InlineMonitoring == null)
            {
                return;
            }

            // A network-level breakpoint draws nothing itself; it records its rectangle with type
            // 0 so element breakpoints of that network can also mark it.
            if(element.Path.ElementPath.Length == 0)
            {
                _nwBreakPointRect[element.Path.NetworkId] = new Tuple<int, RectangleF>(0, rect); 
                return;
            }


            int bptype;
            // The image and type come from the breakpoint manager; no image means no breakpoint is
            // drawn for the element.
            var bpImage = _visitor.ParentControl.InlineMonitoring.Breakpoints.BPImageForElement(element.Path, out bptype);
            if (bpImage != null)
            {
                Tuple<int, RectangleF> tup;
                Layers.SchedulePaint(PaintLayer.MonitoringBackground, false, g =>
                {
                    g.DrawImage(bpImage, Rectangle.Round(rect));
                });
                // The network rectangle is found only if the network-level element was painted
                // before this element in the same pass.
                _nwBreakPointRect.TryGetValue(element.Path.NetworkId, out tup);
                if(tup != null)
                {
                    // Keeps the highest type seen: with stored 0 and an element type of 2 both
                    // rectangles show the image and 2 is stored; a later element of type 1 draws
                    // only at itself.
                    if (tup.Item1 <= bptype)
                    {
                        _nwBreakPointRect[element.Path.NetworkId] = new Tuple<int, RectangleF>(bptype, tup.Item2);

                        Layers.SchedulePaint(PaintLayer.MonitoringBackground, false, g =>
                        {
                            g.DrawImage(bpImage, Rectangle.Round(tup.Item2));
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The bookmark icon is drawn only when the editor state shows bookmarks for the path.
        /// </summary>
        internal virtual void PaintNWBookmark(RectangleF rect, ILayoutElementBase element)
        {
            if (_visitor.ParentControl.GetEditorStateShowBookmarksForPath(element.Path))
            {
                Layers.SchedulePaint(PaintLayer.OverlayConditional, false, g =>
                {
                    // using a rect with -2 height (1 on top 1 on bottom) ensures the symmetry of the image
                    g.DrawIcon(Resource.BookmarkSmall, Rectangle.Inflate(Rectangle.Round(rect), -2, -1));
                });
                
            }
        }

        /// <summary>
        /// Input pin: connection across the full width, modifiers aligned to the right end.
        /// </summary>
        internal virtual void PaintInputConnection(RectangleF rect, ILayoutElementBase element)
        {
            float connectionY = rect.Y + rect.Height / 2;
            PaintConnection(rect.X, rect.Right, connectionY);
            PaintPinModifiers(rect, element, true);
        }

        /// <summary>
        /// Output pin: same connection, modifiers aligned to the left end.
        /// </summary>
        internal virtual void PaintOutputConnection(RectangleF rect, ILayoutElementBase element)
        {
            float connectionY = rect.Y + rect.Height / 2;
            PaintConnection(rect.X, rect.Right, connectionY);
            PaintPinModifiers(rect, element, false);
        }

        /// <summary>
        /// Jump: a right arrow two thirds of the width at the right end, e.g. 24 px wide gives a 16
        /// px arrow starting at Right minus 16.
        /// </summary>
        internal virtual void PaintJump(RectangleF rect, ILayoutElementBase element)
        {
            Pen pen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush background = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);
          
            float arrowSize = 2 * rect.Width / 3;
            float centerY = rect.Y + rect.Height / 2;
            var arrowRect = new RectangleF(rect.Right - arrowSize, centerY - arrowSize / 2, arrowSize, arrowSize);

            // The negation circle is scheduled before the arrow, at the left edge.
            PaintNegationJumpReturnIf(rect, element, element.RenderingAttributes.ModifierNegated());


            var smallRect = PaintGlyph(GlyphPath.CreateRightArrow, arrowRect, pen, background);
            // The connection runs from the left edge to the arrow glyph's left side, so it stops
            // where the arrow starts.
            PaintConnection(rect.X, smallRect.Left, centerY);
        }

        /// <summary>
        /// Return end: the arrow is at the left edge and no connection or negation is drawn.
        /// </summary>
        internal virtual void PaintReturnEnd(RectangleF rect, ILayoutElementBase element)
        {
            Pen pen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush background = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);

            float arrowSize = 2 * rect.Width / 3;
            float centerY = rect.Y + rect.Height / 2;
            var arrowRect = new RectangleF(rect.X, centerY - arrowSize / 2, arrowSize, arrowSize);

            PaintGlyph(GlyphPath.CreateRightArrow, arrowRect, pen, background);
        }

        /// <summary>
        /// Return start: a left-pointing arrow placed at the right end like a jump, with optional
        /// negation and a leading connection.
        /// </summary>
        internal virtual void PaintReturnStart(RectangleF rect, ILayoutElementBase element)
        {
            Pen pen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush background = GetBrushMaybeOverwrittenForCommentedNetwork(element, "standarditembackground", false);

            float arrowSize = 2 * rect.Width / 3;
            float centerY = rect.Y + rect.Height / 2;
            var arrowRect = new RectangleF(rect.Right - arrowSize, centerY - arrowSize / 2, arrowSize, arrowSize);

            PaintNegationJumpReturnIf(rect, element, element.RenderingAttributes.ModifierNegated());
            var smallRect = PaintGlyph(GlyphPath.CreateLeftArrow, arrowRect, pen, background);
            PaintConnection(rect.X, smallRect.Left, centerY);
        }

        /// <summary>
        /// Children must not be empty, since First throws InvalidOperationException on an empty
        /// sequence.
        /// </summary>
        internal virtual void PaintParallelClosed(RectangleF rect, IEnumerable<ILayoutElementBase> children)
        {
            var firstChild = children.First();

            foreach (var child in children)
            {
                // Each branch runs from the child's right end to the container's right edge at the
                // first child's right axis, joining all branches at one height.
                PaintParallelBranchToRightAxis(rect, firstChild, child);
            }

            // Repaint the first (parallel open) for better resolution of overlapping issue
            // for further description, check PaintParallelOpen()
            PaintParallelOpen(rect, children);
        }

        /// <summary>
        /// Child coordinates are relative to the container rectangle, so the container origin is
        /// added to each.
        /// </summary>
        internal virtual void PaintParallelBranchToRightAxis(RectangleF rect, ILayoutElementBase firstChild, ILayoutElementBase child)
        {
            float x1 = rect.X + child.X + child.Width;
            float y1 = rect.Y + child.Y + child.RightAxis;
            float x2 = rect.Right;
            float y2 = rect.Y + firstChild.Y + firstChild.RightAxis;
            // Break ratio 0.5 places the vertical segment halfway along the branch.
            PaintConnection(new PointF(x1, y1), new PointF(x2, y2), 1 / 2f, false);
        }

        /// <summary>
        /// Mirror of the right-axis branch: from the container's left edge at the first child's
        /// left axis to the child's left edge at its own axis. The rectangle is returned unchanged.
        /// </summary>
        internal virtual RectangleF PaintParallelBranchFromLeftAxis(RectangleF rect, ILayoutElementBase firstChild, ILayoutElementBase child)
        {
            float x1 = rect.X;
            float y1 = rect.Y + firstChild.Y + firstChild.LeftAxis;
            float x2 = rect.X + child.X;
            float y2 = rect.Y + child.Y + child.LeftAxis;
            PaintConnection(new PointF(x1, y1), new PointF(x2, y2), 1 / 2f, true);
            return rect;
        }

        /// <summary>
        /// Also called by PaintParallelClosed after its branches, so these lines are scheduled
        /// after the closing lines.
        /// </summary>
        internal virtual void PaintParallelOpen(RectangleF rect, IEnumerable<ILayoutElementBase> children)
        {
            var firstChild = children.First();

            foreach (var child in children)
            {
                // Only the first child is examined; every branch inside this block ends with
                // break.
                if (child == firstChild) // first branch must continue until the right axis
                {
                    // The first child must be a container whose first item is also a container;
                    // otherwise no right-axis line is drawn.
                    if (!(firstChild is IContainerElement firstArrangement)) { break; }
                    if (!(firstArrangement?.First() is IContainerElement secondArrangement)) { break; }

                    // The right-axis line is drawn only if the inner container's last element has
                    // an overlay with connection and the first branch has no sink.
                    var lastElement = secondArrangement.Last();
                    if (lastElement == null || 
                        !lastElement.RenderingAttributes.OverlayWithConnection() ||
                        firstChild.RenderingAttributes.BranchWithSink()) { break; }

                    PaintParallelBranchToRightAxis(rect, firstChild, child);
                    break;
                }
            }

            foreach (var child in children)
            {
                // Every child, the first included, gets a branch from the left axis.
                rect = PaintParallelBranchFromLeftAxis(rect, firstChild, child);
            }
        }

        /// <summary>
        /// The rail is a vertical line at the right edge, drawn as a power rail so it is not
        /// registered for monitoring.
        /// </summary>
        internal virtual void PaintPowerRail(RectangleF rect, ILayoutElementBase element)
        {
            var point1 = new PointF(rect.Right, rect.Y);
            var point2 = new PointF(rect.Right, rect.Bottom);
            PaintConnection(point1, point2, 0f, false, true);


            // Widened and heightened by 2 so points exactly on Right, where the line is drawn,
            // fall inside, since RectangleF.Contains excludes the right and bottom edges.
            var newRect = new RectangleF(rect.X, rect.Y, rect.Width + 2, rect.Height + 2);
            _directPowerRailConection.Add(newRect);
        }


        #region modifiers
        /// <summary>
        /// Stacks modifier glyphs in the middle third of a contact or coil, adds overlays, then the
        /// live inner fill.
        /// </summary>
        internal virtual void PaintContactLikeModifiers(RectangleF rect, bool online, Brush onlineFillBrush, ILayoutElementBase element)
        {
            // Modifiers are collected as actions first because their vertical start depends on how
            // many there are.
            var attributes = element.RenderingAttributes;

            // keep a list of methods to call later
            // these are the paint functions for the modifiers
            var paintActions = new List<Action>();

            // some navigation pointers
            var smallRect = new RectangleF(
                rect.X + (rect.Width / 3),
                0, // set properly later
                rect.Width / 3,
                rect.Width / 3);

            // Inverted when online with any fill other than the cached default background brush,
            // so modifiers are drawn in background color over a colored fill.
            bool needsToBeInverted = online && (onlineFillBrush != _visitor.GdiObjectCache.GetBrush("__defaultbackground"));

            // The lambdas capture smallRect as a variable, so they see its Y set below and the
            // offsets added between calls.
            void AddHelper(bool condition, Func<RectangleF, CreateGlyphPathResult> createFunc, float penWidth)
            {
                if (condition)
                {
                    paintActions.Add(() =>
                    {
                        var penKey = needsToBeInverted ? "__defaultbackground" : "standarditemforeground";
                        var pen = GetPenMaybeOverwrittenForCommentedNetwork(element, penKey, penWidth);
                        // PaintGlyph builds the path at once from the current smallRect, so each
                        // action uses the position it has when called.
                        PaintGlyph(createFunc, smallRect, pen, null, false, PaintLayer.Foreground);
                    });
                }
            }

            // generate the paint functions
            AddHelper(attributes.ModifierNegated(), GlyphPath.CreateNegationSlash, 2);
            // Order here is the top-to-bottom order of the stack: negation, rising, falling, set,
            // reset.
            AddHelper(attributes.ModifierEdgeRising(), GlyphPath.CreateRisingEdge, 2);
            AddHelper(attributes.ModifierEdgeFalling(), GlyphPath.CreateFallingEdge, 2);
            AddHelper(attributes.ModifierSet(), GlyphPath.CreateSet, 1);
            AddHelper(attributes.ModifierReset(), GlyphPath.CreateReset, 1);

            // optionally paint overlays
            PaintConditionalPositionOverlay(rect, attributes);
            // Overlays are scheduled before the modifiers; their layers, not this order, decide
            // what lies on top.
            PaintConditionalSelectionOverlay(rect, true);

            // set the vertical start point so that it is vertically centered inside the contact
            smallRect.Y = rect.Y + (rect.Height / 2) - (smallRect.Height / 2) - ((paintActions.Count - 1) * smallRect.Height / 2);

            // now paint them and go over one line each
            foreach (var action in paintActions)
            {
                action();
                // Each next modifier goes one square plus 2 px lower.
                smallRect.Offset(0f, smallRect.Height + 2);
            }
            
            // Commented-out networks get no live fill even while online.
            if (online && !_visitor.IsElementPartOfOutCommentedNetwork(element)) 
            { 
                PaintContactLikeInnerMonitoring(rect, onlineFillBrush); 
            }
        }


        /// <summary>
        /// Fills the contact's inner area on the MonitoringBackground layer, 1 px wider on each
        /// side.
        /// </summary>
        internal virtual void PaintContactLikeInnerMonitoring(RectangleF rect, Brush onlineFillBrush)
        {
            Layers.SchedulePaint(PaintLayer.MonitoringBackground, false, g =>
            {
                g.FillRectangle(onlineFillBrush,
                    new RectangleF(rect.X - 1, rect.Y, rect.Width + 2, rect.Height));
            });
        }


        /// <summary>
        /// Places modifier glyphs at one end of a pin, moving inward from that end.
        /// </summary>
        internal virtual void PaintPinModifiers(RectangleF rect, ILayoutElementBase element, bool alignRight)
        {
            var attributes = element.RenderingAttributes;

            // keep a list of methods to call later
            // these are the paint functions for the modifiers
            var paintActions = new List<Action>();

            // The square side is half the height minus 2, e.g. height 20 gives 8, centered at Y +
            // 6.
            float centerY = rect.Y + rect.Height / 2;
            float extent = rect.Height / 2 - 2;
            RectangleF smallRect;

            // set the horizontal start point
            if(alignRight) { smallRect = new RectangleF(rect.Right - (rect.Height / 2), centerY - extent / 2, extent, extent); }
            else {smallRect = new RectangleF(rect.X, centerY - extent / 2, extent, extent); }

            // paint the negation circle now, increase the start position after painting
            if (attributes.ModifierNegated())
            {
                // The negation circle is drawn at once, and following modifiers start 8 px further
                // in.
                PaintNegationCircle(rect, element, alignRight);
                smallRect.Offset(alignRight ? -8 : 8, 0);
            }


            // Pin modifiers fill their square with the default background first and go on the
            // PinModifiers layer.
            void AddHelper(bool condition, Func<RectangleF, CreateGlyphPathResult> createFunc, float penWidth)
            {
                if (condition) {
                    paintActions.Add(() =>
                    {
                        var pen = GetPenMaybeOverwrittenForCommentedNetwork(element, "standarditemforeground", penWidth);
                        PaintGlyph(createFunc, smallRect, pen, null, true, PaintLayer.PinModifiers);
                    });
                }
            }

            // generate the paint functions
            AddHelper(attributes.ModifierEdgeRising(), GlyphPath.CreateRisingEdge, 2);
            // Negation is not in this list because it was handled above with a circle.
            AddHelper(attributes.ModifierEdgeFalling(), GlyphPath.CreateFallingEdge, 2);
            AddHelper(attributes.ModifierSet(), GlyphPath.CreateSet, 1);
            AddHelper(attributes.ModifierReset(), GlyphPath.CreateReset, 1);

            // now paint them and go over one line each
            foreach (var action in paintActions)
            {
                // Actions run in list order, each using smallRect as it is now.
                action();
                // shift the painting position by one further
                // also needed for correct message indication of variables
                smallRect.Offset(
                    alignRight ? -smallRect.Width - 2 : smallRect.Width + 2,
                    0);
            }
        }


        /// <summary>
        /// A 6 x 6 circle centered vertically, 0.5 px inside the chosen edge.
        /// </summary>
        internal virtual void PaintNegationCircle(RectangleF rect, ILayoutElementBase element, bool alignRight)
        {
            var negationCircleRect = alignRight ?
                new RectangleF(rect.Right - 6 - 0.5f, rect.Y + (rect.Height / 2) - 3, 6, 6) :
                new RectangleF(rect.X + 0.5f, rect.Y + (rect.Height / 2) - 3, 6, 6);
            // The fill is never swapped for commented networks; only the outline pen is.
            var pen = GetPenMaybeOverwrittenForCommentedNetwork(element, "__defaultborder", 1);
            var fillBrush = _visitor.GdiObjectCache.GetBrush("__defaultbackground");
            PaintGlyph(GlyphPath.CreateNegationCircle, negationCircleRect, pen, fillBrush, false, PaintLayer.PinModifiers);
        }

        /// <summary>
        /// Draws a negation circle at the left edge when the condition holds; with the offset below
        /// its left side ends up at X minus 1.5.
        /// </summary>
        internal virtual void PaintNegationJumpReturnIf(RectangleF rect, ILayoutElementBase element, bool condition)
        {
            if (!condition) { return; }

            var negationCircleRect = new RectangleF(rect.Location, rect.Size);
            negationCircleRect.Offset(-2, 0); // this gets subtracted again in the paint method

            PaintNegationCircle(negationCircleRect, element, false);
        }
        #endregion

        #region connections
        /// <summary>
        /// Horizontal connection: scheduled, then registered so monitoring knows the path.
        /// </summary>
        internal virtual void PaintConnection(float x1, float x2, float y)
        {
            var path = ConnectionPath.Create(x1, x2, y);
            PaintAndDisposeConnection(path, false);
            RegisterPath(path, false);

        }

        /// <summary>
        /// Power rail paths are painted but not registered, so monitoring line lookups never see
        /// them.
        /// </summary>
        internal virtual void PaintConnection(PointF from, PointF to, float breakRatio, bool isParallelOpen, bool isPowerRail = false)
        {
            var path = ConnectionPath.Create(from, to, breakRatio);
            PaintAndDisposeConnection(path, isPowerRail);
            if(isPowerRail == false) { RegisterPath(path, isParallelOpen); }
        }

        /// <summary>
        /// Each connection gets a thick shadow and a thin line, both smoothed, then disposal of the
        /// shared path.
        /// </summary>
        internal virtual void PaintAndDisposeConnection(GraphicsPath path, bool isPowerRail)
        {
            // shadow layer
            Layers.SchedulePaint(PaintLayer.Shadow, true, g =>
            {
                var pen = _visitor.GdiObjectCache.GetPen("connectionshadow", Thick);
                g.DrawPath(pen, path);
            });

            // foreground layer
            Layers.SchedulePaint(PaintLayer.Foreground, true, g =>
            {
                // The live static line replaces the normal line for rails and powered paths while
                // monitoring.
                if (!PaintStaticMonitoringLine(path, g, isPowerRail))
                {
                    var pen = _visitor.GdiObjectCache.GetPen("connectionline", Thin);
                    g.DrawPath(pen, path);
                }
            });

            // finally, schedule dispose
            Layers.ScheduleDispose(path);
        }
        #endregion

        #region position


        /// <summary>
        /// The glyph shows only while the position is marked or the element is primary selected;
        /// the connection depends only on the overlay attribute.
        /// </summary>
        internal virtual void PaintPositionPoint(RectangleF rect, ILayoutElementBase element)
        {
            Pen borderPen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush fillBrush = ConditionalHighlighted ?
                _visitor.GdiObjectCache.GetBrush("positionbackgroundhighlighted") : 
                _visitor.GdiObjectCache.GetBrush("positionbackground");
            float centerY = rect.Y + rect.Height / 2;
            if (ConditionalPosition || ConditionalPrimarySelected)
            {
                PaintGlyph(GlyphPath.CreatePositionPointGlyph, rect, borderPen, fillBrush, false, PaintLayer.OverlayConditional);
            }
            if (element.RenderingAttributes.OverlayWithConnection()) {
                PaintConnection(rect.X, rect.Right, centerY); }
        }

        /// <summary>
        /// The circle is half the height and centered, e.g. height 20 gives a 10 x 10 circle around
        /// the center.
        /// </summary>
        internal virtual void PaintPositionLast(RectangleF rect, ILayoutElementBase element)
        {
            Pen borderPen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush fillBrush = ConditionalHighlighted ?
                _visitor.GdiObjectCache.GetBrush("positionbackgroundhighlighted") :
                _visitor.GdiObjectCache.GetBrush("positionbackground");
            float extent = rect.Height / 2;
            float centerY = rect.Y + rect.Height / 2;
            var circleRect = new RectangleF(
                rect.Left + rect.Width / 2 - extent / 2,
                centerY - extent / 2,
                extent,
                extent);
            if (ConditionalPosition || ConditionalPrimarySelected)
            {
                PaintGlyph(GlyphPath.CreatePositionLastGlyph, circleRect, borderPen, fillBrush, false, PaintLayer.OverlayConditional);
            }
            if (element.RenderingAttributes.OverlayWithConnection()) 
            { 
                PaintConnection(rect.X, rect.Right, centerY); 
            }
        }

        /// <summary>
        /// Nothing is drawn unless the position is marked or the element is primary selected.
        /// </summary>
        internal virtual void PaintPositionUp(RectangleF rect, ILayoutElementBase element)
        {
            if (!ConditionalPosition && !ConditionalPrimarySelected) { return; }

            Pen borderPen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush fillBrush = ConditionalHighlighted ?
                _visitor.GdiObjectCache.GetBrush("positionbackgroundhighlighted") :
                _visitor.GdiObjectCache.GetBrush("positionbackground");
            PaintGlyph(GlyphPath.CreatePositionUpGlyph, rect, borderPen, fillBrush, false, PaintLayer.OverlayConditional);
        }

        /// <summary>
        /// Same rule as PaintPositionUp with the downward glyph.
        /// </summary>
        internal virtual void PaintPositionDown(RectangleF rect, ILayoutElementBase element)
        {
            if (!ConditionalPosition && !ConditionalPrimarySelected) { return; }

            Pen borderPen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush fillBrush = ConditionalHighlighted ?
                _visitor.GdiObjectCache.GetBrush("positionbackgroundhighlighted") :
                _visitor.GdiObjectCache.GetBrush("positionbackground");
            PaintGlyph(GlyphPath.CreatePositionDownGlyph, rect, borderPen, fillBrush, false, PaintLayer.OverlayConditional);
        }
        #endregion

        #region helpers
        /// <summary>
        /// Builds the glyph path at once and returns its glyph rectangle right away, so callers can
        /// place connections before anything is drawn.
        /// </summary>
        internal RectangleF PaintGlyph(Func<RectangleF, CreateGlyphPathResult> createFunc, RectangleF rect, Pen penOrNull, Brush brushOrNull,
            bool fillBackground = false, PaintLayer layer = PaintLayer.Foreground)
        {
            var cgpr = createFunc(rect);
            // Smoothing follows the glyph result's preference.
            Layers.SchedulePaint(layer, cgpr.PreferSmoothing, g =>
            {
                // Order inside: background rectangle, then path fill, then outline; a null pen or
                // brush skips its step.
                if(fillBackground)
                {
                    var brush = _visitor.GdiObjectCache.GetBrush("__defaultbackground");
                    g.FillRectangle(brush, rect);
                }
                if(brushOrNull != null)
                {
                    g.FillPath(brushOrNull, cgpr.Path);
                }
                if (penOrNull != null)
                {
                    g.DrawPath(penOrNull, cgpr.Path);
                }
            });
            // Disposal is scheduled right after the paint, on the same layers object.
            Layers.ScheduleDispose(cgpr.Path);
            return cgpr.GlyphRect;
        }

        /// <summary>
        /// Only jump and return glyphs get an overlay; for them rect must have a value, since Value
        /// throws on a null rect.
        /// </summary>
        internal virtual void PaintJumpAndReturnOverlay(IPlainElement element, RectangleF? rect, Glyph? glyph)
        {
            //  only jump and return overlays conditional elements
            if (glyph == Glyph.Jump || glyph == Glyph.ReturnStart || glyph == Glyph.ReturnEnd)
            {
                PaintConditionalPositionOverlay(rect.Value, element.RenderingAttributes);
            }
        }

        /// <summary>
        /// Draws a filled, outlined rectangle over the element only when the position is marked and
        /// the layout asks to replace it with an overlay.
        /// </summary>
        internal virtual void PaintConditionalPositionOverlay(RectangleF rect, IDictionary<GraphicalElement, object> attributes)
        {
            if (!ConditionalPosition || !attributes.OverlayReplace()) { return; }

            Pen borderPen = _visitor.GdiObjectCache.GetPen("standarditemforeground", Thin);
            Brush fillBrush = ConditionalHighlighted ?
                _visitor.GdiObjectCache.GetBrush("positionbackgroundhighlighted") :
                _visitor.GdiObjectCache.GetBrush("positionbackground");

            Layers.SchedulePaint(PaintLayer.OverlayConditional, false, g =>
            {
                g.FillRectangle(fillBrush, rect);
                var overlayPath = new GraphicsPath();
                overlayPath.AddRectangle(rect);
                g.DrawPath(borderPen, overlayPath);
            });
        }

        /// <summary>
        /// Returns when not selectable, or when neither selected nor primary selected, since
        /// &amp;&amp; binds tighter than ||.
        /// </summary>
        internal virtual void PaintConditionalSelectionOverlay(RectangleF rect, bool selectable)
        {
            if (!ConditionalSelected && !ConditionalPrimarySelected || !selectable) { return; }

            // Selected elements get a fill on the SelectionConditional layer.
            if (ConditionalSelected)
            {
                var fillBrush = _visitor.GdiObjectCache.GetBrush("selectionbackground");
                Layers.SchedulePaint(PaintLayer.SelectionConditional, false, g =>
                {
                    g.FillRectangle(fillBrush, rect);
                });
            }

            // The primary selection also gets a Medium outline on the OverlayConditional layer, on
            // top of any fill.
            if (ConditionalPrimarySelected)
            {
                var borderPen = _visitor.GdiObjectCache.GetPen("selectionprimaryforeground", Medium);
                Layers.SchedulePaint(PaintLayer.OverlayConditional, false, g =>
                {
                    var overlayPath = new GraphicsPath();
                    overlayPath.AddRectangle(rect);
                    g.DrawPath(borderPen, overlayPath);
                });
            }
        }

        /// <summary>
        /// Each plain and Modified pair shares one color; None and any other value draw nothing.
        /// </summary>
        internal virtual void PaintModificationOverlay(RectangleF rect, Modification modification)
        {
            Brush fillBrush;
            if (modification == Modification.None) { return; }
            else if (modification == Modification.Changed ||
                modification == Modification.ChangedModified) { fillBrush = _visitor.GdiObjectCache.GetBrush("mod_changed_foregnd"); }
            else if (modification == Modification.Added ||
                modification == Modification.AddedModified) { fillBrush = _visitor.GdiObjectCache.GetBrush("mod_added_foregnd"); }
            else if (modification == Modification.Deleted ||
                modification == Modification.DeletedModified) { fillBrush = _visitor.GdiObjectCache.GetBrush("mod_deleted_foregnd"); }
            else { return; }

            // Shrinks then shifts, e.g. (0, 0, 20, 20) becomes (1, 2, 18, 16) and then (3, 2, 18,
            // 16).
            rect.Inflate(-1, -2);
            rect.Offset(2, 0);
            Layers.SchedulePaint(PaintLayer.Foreground, false, g =>
            {
                g.FillRectangle(fillBrush, rect);
            });
        }

        /// <summary>
        /// Network-wide band behind a network, drawn only for network-level elements.
        /// </summary>
        internal virtual void PaintNetworkBackgrounds(RectangleF rect, ILayoutElementBase element, bool selectable)
        {

            if (!selectable) { return; }
            // A null element or path compares false with 0, so such elements return here too.
            if (!(element?.Path?.ElementPath.Length == 0)) { return; }

            bool elemAcceptedNW = IsElementPartOfAcceptedNetwork(element);
            bool elemNotEqualNW = IsElementPartOfNotEqualNetwork(element);

            // draw the selected or compared or accepted network
            // AcceptedNetwork has Priority
            if(_networkIdWithPrimarySelection == element.Path.NetworkId || elemNotEqualNW || elemAcceptedNW)
            {
                RectangleF windowNetworkRect;
                if(_visitor.ParentControl.ZoomHandler != null)
                {
                    // With zoom, the window is converted to canvas coordinates so the band spans
                    // the visible width at any zoom.
                    var winRect = _visitor.ParentControl.ZoomHandler.RectangleFToCanvas(
                        new RectangleF(0, 0, _visitor.Window.Size.Width, _visitor.Window.Size.Height));
                    // Only the band's horizontal extent comes from the window; its height and Y
                    // come from the network rectangle.
                    windowNetworkRect = new RectangleF(winRect.X, rect.Y, winRect.Width, rect.Height);
                }
                else
                {
                    windowNetworkRect = new RectangleF(0, rect.Y, _visitor.Window.Size.Width, rect.Height);
                }
                
                // Not-equal overrides the active-network color, and accepted overrides both.
                var fillBrush = elemNotEqualNW ? _visitor.GdiObjectCache.GetBrush("mod_notequal_bck") : _visitor.GdiObjectCache.GetBrush("activenetwork");
                if (elemAcceptedNW) { fillBrush = _visitor.GdiObjectCache.GetBrush("mod_accepted_bck"); }

                Layers.SchedulePaint(PaintLayer.Shadow, false, g =>
                {
                    g.FillRectangle(fillBrush, windowNetworkRect);
                });
            }

            // draw the overlap if the network is commented out
            if (_visitor.IsElementPartOfOutCommentedNetwork(element))
            {
                // Commented-out networks get a covering fill over the network rectangle, whatever
                // band was drawn.
                var overlayBrush = _visitor.GdiObjectCache.GetBrush("defaultbackgroundopaque");
                Layers.SchedulePaint(PaintLayer.OverlayConditional, false, g =>
                {
                    g.FillRectangle(overlayBrush, rect);
                });
            }

        }

        /// <summary>
        /// Returns true to stop normal text drawing; false lets SchedulePaintText try the next
        /// painter.
        /// </summary>
        internal virtual bool PaintMonitoringText(ILayoutElementBase element, Graphics g, RectangleF? rect, StringFormat stringFormat)
        {
            if (_visitor.ParentControl.InlineMonitoring == null)
            {
                return false;
            }

            // Only monitoring text elements are handled; others return false here.
            string textKey = element.RenderingAttributes.TextElementType() == TextElementType.Monitoring ? "monitoringforeground" : string.Empty;
            if (textKey == string.Empty)
            {
                return false;
            }

            // Monitoring is inactive in commented part
            if (_visitor.IsElementPartOfOutCommentedNetwork(element))
            {
                // Monitoring text in a commented-out network draws nothing, yet returns true so
                // the normal text is not drawn either.
                return true;
            }

            var wb = _visitor.ParentControl.InlineMonitoring?.GetWatchBox(element);
            var  monitoringParams = new MonitoringPaintParams
            {
                MonitoringFont = _monitoringFont,
                StringFormat = stringFormat,
                TextBrush = _visitor.GdiObjectCache.GetBrush(textKey),
                BackgroundBrush = _visitor.GdiObjectCache.GetBrush("monitoringbackground"),
                BackgroundBrushDark = _visitor.GdiObjectCache.GetBrush("monitoringbackgrounddark"),
                BoolTrueBrush = _visitor.GdiObjectCache.GetBrush("monitoringbooltrue"),
                BoolFalseBrush = _visitor.GdiObjectCache.GetBrush("monitoringboolfalse"),
            };
            // With no rectangle or watch box nothing is drawn, but true is still returned.
            if (rect != null)
            {
                // The box keeps its width and is 0.85 of the height, e.g. 20 becomes 17.
                var myRect = new RectangleF(rect.Value.X, rect.Value.Y, rect.Value.Width, rect.Value.Height * MONSIZESCALEFACTOR);
                wb?.Paint(g, myRect, monitoringParams);
            }
          
            return true;
        }

        /// <summary>
        /// Handled only when monitoring is on, an expression watch box exists and the lines form an
        /// EN/ENO text pin; then the watch box's own result is returned.
        /// </summary>
        internal virtual bool PaintEnEnoBackground(ILayoutElementBase element, Graphics g, RectangleF? rect, StringFormat stringFormat, string[] lines)
        {
            if (_visitor.ParentControl.InlineMonitoring == null)
            {
                return false;
            }

            var wb = _visitor.ParentControl.InlineMonitoring?.GetExpWatchBox(element);
            if (wb == null || !Common.IsEnEnoTextPin(lines, element.Path, out var enenoname))
            {
                return false;
            }

            var monitorParams = new MonitoringPaintParams
            {
                MonitoringFont = _font,
                StringFormat = stringFormat,
                TextBrush = _visitor.GdiObjectCache.GetBrush("__defaulttext"),
                BoolTrueBrush = _visitor.GdiObjectCache.GetBrush("monitoringbooltrue"),
            };

            // The watch box decides whether it drew, so false lets normal text drawing go on.
            return wb.PaintEnEno(g, rect, monitorParams, enenoname);
        }

        internal virtual bool PaintAlternativeNetworkTextPart(ILayoutElementBase element, Graphics g, RectangleF rect, StringFormat stringFormat, string[] lines)
        {
            // this occurs only in this special case
            // when lines is not too small but exactly length 0
            if(lines == null || lines.Length != 0) { return false; } 

            // Hints are not shown while inline monitoring is active.
            if (_visitor.ParentControl.InlineMonitoring != null)
            {
                return false;
            }

            bool highlightArea = false;
            string text = "";
            // Prelude, line link and network label parts each get their own hint; other parts get
            // none.
            if(element.Path.Part == LadderPathPart.Prelude)
            {
                text = Resource.NetworkEditHint_AddComment;
                highlightArea = true;
            }
            else if (element.Path.Part == LadderPathPart.LineLink)
            {
                text = Resource.NetworkEditHint_AddLabel;
                highlightArea = true;
            }
            else if (element.Path.Part == LadderPathPart.NetworkLabel)
            {
                text = Resource.NetworkEditHint_AddTitle;
                highlightArea = true;
            }

            // element is clicked or hovered over
            bool isHovered = false;
            if (element.Path.Equals(_visitor.ParentControl.HoveredElement?.Path)) { isHovered = true; }
            // element is selected and in edit mode
            bool isSelected = false;
            if (element.Path.Equals(_visitor.ParentControl.PrimarySelectedElement(out var _)?.Path)) { isSelected = true; }

            // Shown only when hovered or primary selected; otherwise false is returned and the
            // empty text draws nothing.
            if (isHovered || isSelected)
            {
                if (highlightArea)
                {


                    // find out a reasonable width
                    var s = g.MeasureString(text, _fontCueText, -1, StringFormat.GenericDefault);
                    // Width is 1.15 times the measured cue text, e.g. 100 becomes 115, and below
                    // it is never narrower than the element rectangle.
                    float width = (float)(s.Width * 1.15);


                    var backgroundBrush = _visitor.GdiObjectCache.GetBrush("defaulttextsemiopaque");

                    var horizontalMargin = GetTextMarginToUse(stringFormat.Alignment);
                    var lineRect = new RectangleF(horizontalMargin + rect.X, rect.Y, Math.Max(width, rect.Width), element.Height);
                    // Drawn with a semi-opaque brush in the cue font, and true stops further text
                    // drawing.
                    g.DrawString(text, _fontCueText, backgroundBrush, lineRect, stringFormat);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws connections that carry rail power in the live true color; false lets the normal
        /// line be drawn.
        /// </summary>
        internal virtual bool PaintStaticMonitoringLine(GraphicsPath path, Graphics g, bool isPowerRail)
        {
            if (_visitor.ParentControl.InlineMonitoring == null || path == null || g == null)
            {
                return false;
            }

            // paint differently when outputs connect directly to the power rail
            var pathStart = path.PathPoints[0];
            // Runs inside the Foreground lambda, so it sees rail areas and end squares recorded by
            // connections drawn before it.
            var isDirectlyConnected = _directPowerRailConection.Exists(area => area.Contains(pathStart));
            if (isDirectlyConnected)
            {
                // path end is marked for special power rail connections
                var pathEnd = path.PathPoints[path.PathPoints.Length - 1];
                // Marks a square around the end, e.g. end (50, 10) gives (49, 9, 2, 2), so a
                // connection starting there also counts as powered.
                _directPowerRailConection.Add(new RectangleF(
                    pathEnd.X - PATH_END_TOLERANCE, 
                    pathEnd.Y - PATH_END_TOLERANCE, 
                    PATH_END_TOLERANCE * 2, 
                    PATH_END_TOLERANCE * 2));
            }

            // paint the static line
            if (isPowerRail || isDirectlyConnected)
            {
                // Rails and powered connections get a Medium line and return true.
                var pen = _visitor.GdiObjectCache.GetPen("monitoringbooltrue", Medium);
                g.DrawPath(pen, path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the editor's image for a block, chosen by path and whether the network is
        /// commented out.
        /// </summary>
        internal virtual void PaintBlockImage(RectangleF rect, ILayoutElementBase element)
        {
            bool commented = _visitor.IsElementPartOfOutCommentedNetwork(element);
            var backImg = _visitor.ParentControl.GetBlockImage(element.Path, commented);
            // No image means nothing is scheduled for this element.
            if (backImg != null)
            {
                Layers.SchedulePaint(PaintLayer.Foreground, false, g =>
                {
                    g.DrawImage(backImg, Rectangle.Round(rect));
                });
            }
             
        }

        #endregion
    }
}
