/*
 * Converts font descriptions to and from a flat ArrayList form, and maps between the
 * System.Drawing FontStyle enum and the FontStyleFlags bit set. CreateArrayListFont writes five
 * entries: the name, the float size, the style flags, a zero byte and the ARGB colour as a uint.
 * CreateFontDescription reads these entries back by index after IsArrayListFontConfiguration has
 * checked the list, and it accepts integer sizes as well as float ones. FontFlagUtilities converts
 * the style bits in both directions for the two list methods.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class FontFlagUtilities
    {
        /// <summary>
        /// Each of the four known bits is tested separately, so any other set bits are dropped; an
        /// input of 0 gives Regular.
        /// </summary>
        internal static FontStyle FontStyleFromFontStyleFlags(uint uiFontStyleFlags)
        {
            FontStyle result = FontStyle.Regular;
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Bold) != 0)
            {
                result |= FontStyle.Bold;
            }
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Italic) != 0)
            {
                result |= FontStyle.Italic;
            }
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Underline) != 0)
            {
                result |= FontStyle.Underline;
            }
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Strikeout) != 0)
            {
                result |= FontStyle.Strikeout;
            }
            return result;
        }

        /// <summary>
        /// Regular has no bit of its own, so a Regular style yields the empty flag value 0.
        /// </summary>
        internal static FontStyleFlags FontStyleFlagsFromFontStyle(FontStyle style)
        {
            FontStyleFlags result = (FontStyleFlags)0;
            if ((style & FontStyle.Bold) != 0)
            {
                result |= FontStyleFlags.Bold;
            }
            if ((style & FontStyle.Italic) != 0)
            {
                result |= FontStyleFlags.Italic;
            }
            if ((style & FontStyle.Strikeout) != 0)
            {
                result |= FontStyleFlags.Strikeout;
            }
            if ((style & FontStyle.Underline) != 0)
            {
                result |= FontStyleFlags.Underline;
            }
            return result;
        }
    }

    internal static class FontArrayListHelper
    {
        /// <summary>
        /// A plain Color is returned as is; any other value is expected to be an INamedStyleColor,
        /// and its OriginalColor is returned.
        /// </summary>
        static System.Drawing.Color RetrieveExplicitFontColor(IFontDescription font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            if (font.Color is System.Drawing.Color)
            {
                return (System.Drawing.Color)font.Color;
            }
            Debug.Assert(font.Color is INamedStyleColor, "font.Color is INamedStyleColor");
            INamedStyleColor colorAsNamedStyleColor = font.Color as INamedStyleColor;
            Debug.Assert(colorAsNamedStyleColor != null, "color != null");

            return colorAsNamedStyleColor.OriginalColor;
        }

        internal static ArrayList CreateArrayListFont(IFontDescription fontDesc)
        {
			if (fontDesc == null)
			{
				throw new ArgumentNullException("fontDesc");	
			}
            // The capacity works out to 4 + 1 = 5, which matches the five items added below.
            const int iNumOfOtherElems = 4;   // no of elements of these no objects (strings)
            const int iNumOfLastElemsStyle = 1;   // no of styles at the end of the style list 
            const int iFontSizeIndex = 1;

            // Entry order is fixed at index 0 name, 1 size, 2 style flags, 3 a zero byte and 4
            // colour, because CreateFontDescription reads the entries back by these indexes.
            ArrayList alFont = new ArrayList(iNumOfOtherElems + iNumOfLastElemsStyle)
                    {
                        fontDesc.Name,
                        (float) fontDesc.Size,
                        (uint) FontFlagUtilities.FontStyleFlagsFromFontStyle(fontDesc.Style),
                        (byte) 0x0
                    };

            // ToArgb returns a signed int, and the unchecked cast keeps the bits; for example,
            // opaque red is -65536 (0xFFFF0000) and is stored as 4294901760.
            uint uiFgColor = (uint) RetrieveExplicitFontColor(fontDesc).ToArgb();
            alFont.Add(uiFgColor);

            return alFont;
        }

        /// <summary>
        /// Entry 3 is never read here, and the last two constructor arguments are fixed to empty
        /// flags and 0, so they take nothing from the list.
        /// </summary>
        internal static IFontDescription CreateFontDescription(ArrayList al)
        {
            if (!IsArrayListFontConfiguration(al))
            {
                throw new ArgumentException("No valid font description", "al");
            }
            int fontSize;
            // Math.Round rounds halves to the even neighbour by default, so a size of 10.5 becomes
            // 10 and 11.5 becomes 12.
            if (al[1] is float)
            {
                // Font size configured with V3.5.11.0
                fontSize = (int) Math.Round((float) al[1]);
            }
            else
            {
                // V3.5.10.0 used Int32
                TypeSafeInteger size = new TypeSafeInteger(al[1]);
                fontSize = size.AsInt;
            }
            TypeSafeInteger styleAsInt = new TypeSafeInteger(al[2]);
            TypeSafeInteger colorAsInt = new TypeSafeInteger(al[4]);
            return new FontDescription((string)al[0],
                                       fontSize,
                                       FontFlagUtilities.FontStyleFromFontStyleFlags(styleAsInt.AsUInt),
                                       System.Drawing.Color.FromArgb(colorAsInt.AsInt),
                                       (FontStyleFlags)0,
                                       0);
        }

        /// <summary>
        /// The list is accepted only if it is non-null, has at least three entries and holds a
        /// non-empty string at index 0. At index 1, a value that TypeSafeInteger does not treat as
        /// numeric passes only if it is a float; a numeric value must convert to a nonzero int.
        /// </summary>
        internal static bool IsArrayListFontConfiguration(ArrayList al)
        {
            if (al == null)
            {
                return false;
            }

            if (al.Count < 3)
            {
                return false;
            }

            if (string.IsNullOrEmpty(al[0] as string))
            {
                return false;
            }

            if (!TypeSafeInteger.IsNumeric(al[1]))
            {
                return (al[1] is float);
            }
            TypeSafeInteger alFontSize = new TypeSafeInteger(al[1]);
            return (alFontSize.AsInt != 0);
        }
    }
}
