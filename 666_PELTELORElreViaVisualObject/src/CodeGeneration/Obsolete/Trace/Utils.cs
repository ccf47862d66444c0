/*
 * Converts font styles into a 16-bit flag set and floating-point values into culture-independent
 * text for generated code.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    using System;
    using System.Drawing;
    using System.Globalization;

    internal static class Utils
    {
        /// <summary>
        /// Each style bit maps to one flag bit, so Bold | Italic yields 0x0003 and Regular yields
        /// 0.
        /// </summary>
        internal static UInt16 GetFontFlags(FontStyle style)
        {
            UInt16 ucFontFlags = 0;

            if ((style & FontStyle.Italic) != 0)
                ucFontFlags |= 0x0001; // TRACE_FONT_EFFECT_ITALIC

            if ((style & FontStyle.Bold) != 0)
                ucFontFlags |= 0x0002; // TRACE_FONT_EFFECT_BOLD

            if ((style & FontStyle.Underline) != 0)
                ucFontFlags |= 0x0004; // TRACE_FONT_EFFECT_UNDERLINED

            if ((style & FontStyle.Strikeout) != 0)
                ucFontFlags |= 0x0008; // TRACE_FONT_EFFECT_STRIKE_THROUGH

            return ucFontFlags;
        }

        /// <summary>
        /// Gives the same flags from the Font's own properties, e.g. a bold, underlined font yields
        /// 0x0006.
        /// </summary>
        internal static UInt16 GetFontFlags(Font font)
        {
            UInt16 ucFontFlags = 0;

            if (font.Italic)
                ucFontFlags |= 0x0001; // TRACE_FONT_EFFECT_ITALIC

            if (font.Bold)
                ucFontFlags |= 0x0002; // TRACE_FONT_EFFECT_BOLD

            if (font.Underline)
                ucFontFlags |= 0x0004; // TRACE_FONT_EFFECT_UNDERLINED

            if (font.Strikeout)
                ucFontFlags |= 0x0008; // TRACE_FONT_EFFECT_STRIKE_THROUGH

            return ucFontFlags;
        }

        internal static String FloatToIecStringLiteral(Single fValue)
        {
            // InvariantCulture keeps the decimal separator a period on any machine culture, so
            // 1.5f becomes "1.5" and not "1,5".
            return fValue.ToString(CultureInfo.InvariantCulture);
        }

        internal static String DoubleToIecStringLiteral(Double dValue)
        {
            // This works as for Single. Integral values come out without a decimal point, so 2.0
            // gives "2".
            return dValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
