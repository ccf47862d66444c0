/*
 * Typed, defaulting readers over a rendering-attribute dictionary keyed by GraphicalElement.
 * Valued attributes go through GetAttribute, which returns the stored value only when it has the
 * requested type and otherwise falls back to a per-attribute default. Flag attributes go through
 * GetFlag, which counts a key as set only when it is present with a null value. Every reader
 * accepts a null dictionary and then returns its default or false.
 */
using System.Collections.Generic;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using RenderingAttributes = PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;

namespace PELTELOR.ELREVIA.LadderEditor.Paint
{
    static class RenderingAttributesExtensions
    {
        /// <summary>
        /// Returns null when no glyph is stored or the stored object is not a Glyph, so callers can
        /// tell "no glyph" apart from any Glyph value.
        /// </summary>
        public static Glyph? Glyph(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetAttribute<Glyph?>(self, GraphicalElement.Glyph, default(Glyph?));
        }
        
        /// <summary>
        /// Each flag reader here is true only for a key stored with a null value; an absent key or
        /// any non-null value gives false.
        /// </summary>
        public static bool ModifierNegated(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.NegatedModifier);
        }
        
        public static bool ModifierSet(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.SetModifier);
        }
        
        public static bool ModifierReset(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.ResetModifier);
        }
        
        public static bool ModifierEdgeRising(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.RisingEdgeModifier);
        }
        
        public static bool ModifierEdgeFalling(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.FallingEdgeModifier);
        }
        
        public static bool OverlayWithConnection(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.OverlayWithConnection);
        }
        
        public static bool BranchWithSink(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.BranchWithSink);
        }
        
        public static bool OverlayReplace(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.OverlayReplace);
        }
        
        public static bool ContainerSelectable(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.ContainerSelectable);
        }
        
        public static bool OutCommentedNetwork(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.CommentedNetwork);
        }
        
        public static TextElementType TextElementType(
            this IDictionary<GraphicalElement, object> self)
        {
            // Defaults to Text when the attribute is missing or of another type.
            return GetAttribute(self, GraphicalElement.TextElementType, RenderingAttributes.TextElementType.Text);
        }
        
        public static TextElementHorizontalAlignment TextElementHorizonalAlignment(
            this IDictionary<GraphicalElement, object> self)
        {
            // Defaults to Left alignment when the attribute is missing or of another type.
            return GetAttribute(
                self,
                GraphicalElement.TextElementHorizontalAlignment,
                TextElementHorizontalAlignment.Left);
        }
        
        public static TextElementVerticalAlignment TextElementVerticalAlignment(
            this IDictionary<GraphicalElement, object> self)
        {
            // Defaults to the Default vertical alignment when the attribute is unset.
            return GetAttribute(
                self,
                GraphicalElement.TextElementVerticalAlignment,
                RenderingAttributes.TextElementVerticalAlignment.Default);
        }
        
        public static bool TextElementShadedBackground(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementShadedBackground);
        }
        
        public static bool TextElementReadOnly(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementReadOnly);
        }
        
        public static bool TextElementMonitoring(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementType);
        }
        
        public static bool TextElementBold(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementBold);
        }
        
        public static bool TextElementItalic(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementItalic);
        }
        
        public static bool TextElementUnderline(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.TextElementUnderline);
        }
        
        /// <summary>
        /// Colours are stored as strings; the result is null when no string value is present under
        /// the key.
        /// </summary>
        public static string ContainerBorderColor(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetAttribute<string>(self, GraphicalElement.BorderColor, null);
        }
        
        public static string ContainerBackgroundColor(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetAttribute<string>(self, GraphicalElement.BackgroundColor, null);
        }

        public static BorderEdges ContainerBorderEdges(
            this IDictionary<GraphicalElement, object> self)
        {
            // Defaults to BorderEdges.None when the attribute is unset or of another type.
            return GetAttribute(self, GraphicalElement.BorderEdges, BorderEdges.None);
        }
        
        public static bool ContainerUsesThickBorders(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.ThickBorders);
        }
        
        public static bool DebugAxes(
            this IDictionary<GraphicalElement, object> self)
        {
            return GetFlag(self, GraphicalElement.DebugAxes);
        }
        
        public static Modification Modification(
            this IDictionary<GraphicalElement, object> self)
        {
            // Defaults to Modification.None when the attribute is unset.
            return GetAttribute(self, GraphicalElement.Modification, RenderingAttributes.Modification.None);
        }

        /// <summary>
        /// Three checks must all pass in order: a non-null dictionary, a present key, and a value
        /// of type T. Because &amp;&amp; short-circuits, TryGetValue is never called on a null
        /// dictionary. Example: BorderEdges stored as a string yields BorderEdges.None, and a
        /// stored null also yields the default because null never passes "is T".
        /// </summary>
        private static T GetAttribute<T>(
            IDictionary<GraphicalElement, object> self,
            GraphicalElement key,
            T defaultValue)
        {
            object ta;
            if (
                self != null
                && self.TryGetValue(key, out ta)
                && ta is T)
            {
                var tt = (T)ta;
                return tt;
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike GetAttribute, only whether the stored value is null matters. Example: {DebugAxes:
        /// null} gives true, {DebugAxes: true} gives false, and a missing key or null dictionary
        /// gives false.
        /// </summary>
        public static bool GetFlag(
            IDictionary<GraphicalElement, object> self,
            GraphicalElement key)
        {
            object ta;
            return self != null
                   && self.TryGetValue(key, out ta)
                   && ta == null;
        }
    }
}
