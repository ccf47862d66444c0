/*
 * Holds string constants naming the members of standard visual element structures, with the
 * font-related names grouped in a nested class; the class is abstract and carries only constants.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// compile constants for all known attribute names of the standard structure types
    /// </summary>
    public abstract class VisuElemMemberAttributes
    {
        public const string Clipping = "Clipping";
        public const string ClippingGroupBox = "ClippingGroupBox";
        public const string DrawFrame = "DrawFrame";
        public const string ScaleType = "ScaleType";
        public const string FrameReferences = "FrameReferences";
        /// <summary>
        /// The identifier and the value differ here and in the next two constants: the stored names
        /// begin with DrawFrame, and callers compare against that value, not the identifier.
        /// </summary>
        public const string FrameColorStructureNode = "DrawFrameColor";
        public const string FrameLineStyle = "DrawFrameStyle";
        public const string FrameLineWidth = "DrawFrameWidth";
        public const string DrawText = "DrawText";
        public const string TextHorizontalAlignment = "TextHorizontalAlignment";
        public const string TextVerticalAlignment = "TextVerticalAlignment";
        public const string OfflineTextProperties = "OfflineTextProperties";
        public const string PaintOffsetDirection = "PaintOffsetDirection";

        /// <summary>
        /// Font attribute names, each stored with a Font prefix.
        /// </summary>
        public static class FontAttributes
        {
            public const string Name = "FontName";
            public const string Height = "FontHeight";
            public const string Flags = "FontFlags";
            public const string Charset = "FontCharset";
            public const string Color = "FontColor";
        }
    }
}
