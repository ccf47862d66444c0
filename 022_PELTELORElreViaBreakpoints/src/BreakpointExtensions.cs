/*
 * Extension methods that shorten a breakpoint's dotted Data path and format its source location.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    internal static class BreakpointExtensions
    {
        public static string GetVariableName(this IBP5 bp)
        {
            string s = bp.Data;
            string[] split = s.Split(new[] { '.' });

            // A split with one element means there was no dot, so "a.b.c" yields "c" while "abc"
            // is returned whole.
            return split.Length <= 1 ? s : split[split.Length - 1];
        }

        public static string GetLocationText(this IBP bp)
        {
            return EditorExtensions.GetLocationText(bp.ProjectHandle, bp.ObjectGuid, bp.Position);
        }
    }
}
