/*
 * Fixed Version values that other code compares library, compiler or runtime versions against with
 * the usual Version operators. They are static readonly and not const because Version is a class,
 * so each object is built once, when the class is first used, and then shared by every comparison.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The library, compiler and runtime versions the symbol configuration compares against; each
    /// name spells its version (s_version35350 is 3.5.3.50).
    /// </summary>
    internal static class Constants
    {
        internal static readonly Version s_versionZero = new Version(0, 0, 0, 0);
        internal static readonly Version s_version3201 = new Version(3, 2, 0, 1);
        internal static readonly Version s_version3220 = new Version(3, 2, 2, 0);
        internal static readonly Version s_version32230 = new Version(3, 2, 2, 30);
        internal static readonly Version s_version3300 = new Version(3, 3, 0, 0);
        internal static readonly Version s_version33010 = new Version(3, 3, 0, 10);
        internal static readonly Version s_version33020 = new Version(3, 3, 0, 20);
        internal static readonly Version s_version33120 = new Version(3, 3, 1, 20);
        internal static readonly Version s_version3420 = new Version(3, 4, 2, 0);
        internal static readonly Version s_version35350 = new Version(3, 5, 3, 50);
        internal static readonly Version s_version3550 = new Version(3, 5, 5, 0);
        internal static readonly Version s_version3560 = new Version(3, 5, 6, 0);
    }
}
