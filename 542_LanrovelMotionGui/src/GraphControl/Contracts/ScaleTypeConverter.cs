/*
 * Converts ScaleType to and from the strings "X" and "Y"; for those two values ToString and Parse
 * undo each other.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
	public static class ScaleTypeConverter
    {
		public static string ToString(ScaleType val)
        {
            switch (val)
            {
                case ScaleType.X:
                    return "X";
                case ScaleType.Y:
                    return "Y";
                default:
                    // Any other enum value throws; this exception constructor takes its single
                    // string as the parameter name.
                    throw new ArgumentOutOfRangeException("val not known!");
            }
        }

        public static ScaleType Parse(string token)
        {
            // Matching is exact and case-sensitive, so "x", " X" or null all reach the default
            // branch and throw.
            switch (token)
            {
                case "X":
                    return ScaleType.X;
                case "Y":
                    return ScaleType.Y;
                default:
                    throw new ArgumentOutOfRangeException("Unknown enumeration value in file system!");
            }
        }
    }
}
