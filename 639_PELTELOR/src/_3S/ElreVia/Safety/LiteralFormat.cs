using System.Diagnostics.CodeAnalysis;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Formatinformation of safety literals
    /// </summary>
    internal enum LiteralFormat
    {
        /// <summary>
        /// Format not known
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Integer literal in decimal format
        /// </summary>
        IntDec = 1,
        /// <summary>
        /// Integer literal in hexadecimal format
        /// </summary>
        IntHex = 2,
        /// <summary>
        /// Integer literal in binary format
        /// </summary>
        IntBin = 3,
    }
}
