/*
 * Converts between System.Drawing colors, 32-bit ARGB ints and 64-bit script integers. The 64-bit
 * forms keep only the low 32 bits, so 0xFF000000 maps to the int -16777216.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities
{
    using System;
    using ScriptEngine;
    using System.Drawing;

    [HideFromScriptDocu]
    public static class ColorUtilities
    {
        public static int FromColor(this Color color)
        {
            return color.ToArgb();
        }

        public static Color FromArgb(int argb)
        {
            return Color.FromArgb(argb);
        }

        public static Color FromBigIntArgb(this Int64 bigIntArgb)
        {
            return Color.FromArgb((int)bigIntArgb);
        }

        public static int BigIntToIntArgb(Int64 bigIntArgb)
        {
            return (int)bigIntArgb;
        }
    }
}
