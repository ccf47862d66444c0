/*
 * Exposes a font description's name, size, color, style flags and character set as assignment
 * values for font members addressed by dotted expressions. The description comes directly from the
 * value of a structured node's first child. When that value is not a font description,
 * StructuredTypeFontDescription rebuilds it from the node's members. GetAssignmentValue accepts a
 * font-size object or a plain string, and DetermineFontMember picks the property named by the last
 * path segment; the online flag only changes whether the name is quoted.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities
{
    public class FontParameterStructure
    {
        public FontParameterStructure(IStructuredTypeNode fontNode, Func<IFontDescription2> dependencyBagCreateFontDescription, bool bOnline = false)
        {
            var node = ((ITypeNode)fontNode).GetChild(0) as IBasicTypeNode;
            _fontDescription = node?.Value as IFontDescription;
            // If rebuilding also yields null, every property falls back to its default: empty
            // name, size 10, color 0, flags 0, style 0.
            if (_fontDescription == null)
            {
                _fontDescription = StructuredTypeFontDescription.FillFontDescription(fontNode, dependencyBagCreateFontDescription);
            }
            _bOnline = bOnline;
        }

        public FontParameterStructure(IFontDescription fontDescription, bool bOnline = false)
        {
            _fontDescription = fontDescription;
            _bOnline = bOnline;
        }

        /// <summary>
        /// Get the assignment value for the given interface assignment
        /// </summary>
        /// <param name="interfaceAssignment">the interface assignment</param>
        /// <returns>the assignment value</returns>
        public object GetAssignmentValue(object interfaceAssignment)
        {
            var aexp = interfaceAssignment as IFontSizeObject;
            if (aexp != null)
            {
                return DetermineFontMember(aexp.Expression);
            }

            var expression = interfaceAssignment as string;
            if (expression != null)
            {
                return DetermineFontMember(expression);
            }
            return null;
        }

        private object DetermineFontMember(string fontVariableExpression)
        {
            // At least one dot is required, so "font.Height" returns Size while "Height" alone
            // returns null, as does any unknown last segment.
            var splitSepressions = fontVariableExpression.Split('.');
            if (splitSepressions.Length <= 1)
            {
                return null;
            }

            if (splitSepressions.Last() == nameof(Name))
            {
                // In online mode the name is wrapped in apostrophes so it reads as a string
                // literal, e.g. Sans becomes 'Sans'.
                if (_bOnline == false)
                {
                    return Name;
                }

                return "'" + Name + "'";
            }

            if (splitSepressions.Last() == "Height")
            {
                return Size;
            }

            if (splitSepressions.Last() == nameof(Color))
            {
                return Color;
            }

            if (splitSepressions.Last() == nameof(Flags))
            {
                return Flags;
            }

            if (splitSepressions.Last() == nameof(Style))
            {
                return Style;
            }

            if (splitSepressions.Last() == nameof(CharSet))
            {
                return CharSet;
            }

            return null;
        }

        public string Name => _fontDescription?.Name ?? string.Empty;

        public long CharSet => 0;

        public int Size => _fontDescription?.Size ?? 10;

        public long Color
        {
            get
            {
                var scolor = _fontDescription?.Color as INamedStyleColor;
                if (scolor != null)
                {
                    // Casting the ARGB int to uint before widening to long keeps it non-negative:
                    // opaque red gives 0xFFFF0000 (4294901760), not -65536. A named style color
                    // reports its original color.
                    return (uint) scolor.OriginalColor.ToArgb();
                }

                if (_fontDescription?.Color is Color)
                {
                    return (uint) ((Color) _fontDescription.Color).ToArgb();
                }

                return 0;
            }
        }

        public long Flags
        {
            get
            {
                // Only a style that is exactly Italic or exactly Bold maps to 1 or 2; a combined
                // style prints as "Bold, Italic" and gives 0.
                if (_fontDescription?.Style.ToString() == "Italic")
                {
                    return 0x1;
                }

                if (_fontDescription?.Style.ToString() == "Bold")
                {
                    return 0x02;
                }

                return 0x0;
            }
        }

        /// <summary>
        /// Get the assignment value for the font style property
        /// </summary>
        public long Style => _fontDescription != null ? (long) _fontDescription.Style : 0;

        private readonly IFontDescription _fontDescription;

        private readonly bool _bOnline;
    }
}
