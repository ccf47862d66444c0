using System;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// This class holds the strings for the IDs of the VisuElem
    /// For reasons of better access they have been structured into groups
    /// of differening kind
    /// Certain groups have sub-groups that are grouped themselves for better overview
    /// </summary>
    public abstract class VisuElemMemberAttributes
    {
        /// <summary>
        /// This group contains clipping type for elements that need clipping - at this point just combobox
        /// </summary>
        public const string Clipping = "Clipping";

        /// <summary>
        /// For Frame-Elements: draw a frame y/n
        /// </summary>
        public const string DrawFrame = "DrawFrame";

        /// <summary>
        /// For Frame-Elements: scaleType 
        /// 0=None, 1=All, 2=No Bars, 3=Fixed Bars
        /// </summary>
        public const string ScaleType = "ScaleType";

        /// <summary>
        /// This group contains attributes that apply to the FRAME only
        /// </summary>
        public const string FrameReferences = "FrameReferences";
        /// <summary>
        /// The constant names differ from their string values, so lookups must use the string
        /// values such as "DrawFrameColor".
        /// </summary>
        public const string FrameColorStructureNode = "DrawFrameColor";
        public const string FrameLineStyle = "DrawFrameStyle";
        public const string FrameLineWidth = "DrawFrameWidth";



        /// <summary>
        /// applies to various elements where text can be drawn - frame elements, numeric display, graphical cursor,...?
        /// </summary>
        public const string DrawText = "DrawText";


        public const string TextHorizontalAlignment = "TextHorizontalAlignment";
        public const string TextVerticalAlignment = "TextVerticalAlignment";
        public const string OfflineTextProperties = "OfflineTextProperties";

        /// <summary>
        /// Used in Graphical Frame Elements
        /// </summary>
        public const string PaintOffsetDirection = "PaintOffsetDirection";
        public const string ContentSwipingType = "ContentSwipingType";
        public const string ShowSwipingPreview = "ShowSwipingPreview";


        /// <summary>
        /// This group contains the subgroup with the strings of fontattributes for referencing the FONT
        /// in detail - these are used by non-VisualElemMember-Members that
        /// have fonts (and a variable font height) Those Items have a
        /// dependency on the font visom list subelements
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
