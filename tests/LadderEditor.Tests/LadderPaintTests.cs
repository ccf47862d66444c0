/*
 * Tests three parts of the ladder editor's painting support: glyph paths fitted into a rectangle,
 * a scheduler that paints callbacks by layer, and lookups on an element's rendering-attribute
 * dictionary. Each test builds its input directly and checks exact results, so no host services
 * are involved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using Xunit;

namespace LadderEditor.Tests
{
   public class LadderPaintTests
   {
      [Fact]
      public void AGlyphIsScaledToTheLargestSquareThatFitsTheRectangleAndCentredInIt()
      {
         // The square's side is min(48, 24) = 24, and it is centred horizontally at x = 10 + (48 -
         // 24) / 2 = 22.
         CreateGlyphPathResult contact = GlyphPath.CreateContact(new RectangleF(10, 0, 48, 24));
         // The side is min(10, 20) = 10, and it is centred vertically at y = 0 + (20 - 10) / 2 =
         // 5.
         CreateGlyphPathResult circle = GlyphPath.CreateNegationCircle(new RectangleF(0, 0, 10, 20));

         Assert.Equal(new RectangleF(22, 0, 24, 24), contact.GlyphRect);
         // The contact's bars run from x -12..-8 and 8..12, y -10..10 in its 24 x 24 base box.
         Assert.Equal(new RectangleF(22, 2, 24, 20), contact.Path.GetBounds());
         // The contact's straight bars are expected to ask for no smoothing, while the round
         // negation circle asks for it.
         Assert.False(contact.PreferSmoothing);
         Assert.Equal(new RectangleF(0, 5, 10, 10), circle.GlyphRect);
         Assert.True(circle.PreferSmoothing);
         // Each call builds a new path object, so paths returned by separate calls are different
         // instances.
         Assert.NotSame(contact.Path, GlyphPath.CreateContact(new RectangleF(10, 0, 48, 24)).Path);
      }

      [Fact]
      public void PaintLayersPaintInLayerOrderRestoreSmoothingAndDisposeOnlyAfterAllPainted()
      {
         using (var bitmap = new Bitmap(4, 4))
         using (Graphics g = Graphics.FromImage(bitmap))
         {
            // Starting from None makes both the foreground's switch to AntiAlias and the restore
            // afterwards observable.
            g.SmoothingMode = SmoothingMode.None;
            var painted = new List<string>();
            var disposable = new Disposable(painted);
            var layers = new PaintLayers(g);
            // The disposable is scheduled before any paint callback, yet it must be disposed only
            // after all of them have run.
            layers.ScheduleDispose(disposable);
            // The callbacks are scheduled out of layer order, so the expected order below shows
            // that painting follows the layer, not the scheduling order.
            layers.SchedulePaint(PaintLayer.MessageIndication, false, gr => painted.Add("message " + gr.SmoothingMode));
            layers.SchedulePaint(PaintLayer.Foreground, true, gr => painted.Add("foreground " + gr.SmoothingMode));
            layers.SchedulePaint(PaintLayer.Shadow, false, gr => painted.Add("shadow " + gr.SmoothingMode));

            layers.Paint();

            Assert.Equal(new[] { "shadow None", "foreground AntiAlias", "message None", "disposed" }, painted);
            Assert.Equal(SmoothingMode.None, g.SmoothingMode);
         }
      }

      [Fact]
      public void AnElementsRenderingAttributesSetAFlagByAKeyWithoutValueAndGiveDefaultsForMissingOrMistypedValues()
      {
         var attributes = new Dictionary<GraphicalElement, object>
         {
            { GraphicalElement.NegatedModifier, null },
            { GraphicalElement.SetModifier, true },
            { GraphicalElement.Glyph, PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes.Glyph.Coil },
            { GraphicalElement.TextElementHorizontalAlignment, "Right" },
            { GraphicalElement.BorderEdges, BorderEdges.Left | BorderEdges.Top },
         };

         // The negation flag is read from the key being present, even though its value is null.
         Assert.True(attributes.ModifierNegated());
         // A key that carries a value, even true, does not count as the set flag.
         Assert.False(attributes.ModifierSet());
         Assert.False(attributes.ModifierReset());
         Assert.Equal(PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes.Glyph.Coil, attributes.Glyph());
         // The value is a string rather than the enum, so the default Left comes back instead of
         // Right.
         Assert.Equal(TextElementHorizontalAlignment.Left, attributes.TextElementHorizonalAlignment());
         Assert.Equal(BorderEdges.Left | BorderEdges.Top, attributes.ContainerBorderEdges());
         // No Modification key is present, so the default None is returned.
         Assert.Equal(Modification.None, attributes.Modification());
         // A null dictionary yields null instead of throwing.
         Assert.Null(((IDictionary<GraphicalElement, object>)null).Glyph());
      }

      /// <summary>
      /// Logs its disposal into the same list as the paint callbacks, so the test can check where
      /// the disposal falls in the sequence.
      /// </summary>
      private sealed class Disposable : IDisposable
      {
         private readonly List<string> _log;
         public Disposable(List<string> log) { _log = log; }
         public void Dispose() => _log.Add("disposed");
      }
   }
}
