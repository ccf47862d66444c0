using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCIP.Devices;
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>
    /// Provides extension method for the asembly parameter list class.
    /// </summary>
    public static class AssemblyParameterListExtension
    {
        /// <summary>
        /// Returns the parameter with the specified bit position.
        /// </summary>
        /// <param name="paramList">The parameter list.</param>
        /// <param name="iBitPosition">The i bit position.</param>
        /// <returns>The parameter at the specified bit position.</returns>
        public static AssemblyParameterBitOffset GetParamByBitOffset(this List<AssemblyParameterBitOffset> paramList,
            int iBitPosition)
        {
            // Assumes the list is ascending by BitOffset, as CalculateBitOffsets builds it, and
            // takes the last entry starting at or before the position.
            var found = paramList.FindLast(param => param.BitOffset <= iBitPosition);
            // A position past that entry's end lies in a gap or beyond the layout. With offset 8
            // and size 4, bit 11 matches and bit 12 returns null.
            if (found != null && iBitPosition >= found.BitOffset + found.Parameter.AssemblyBitSize)
                found = null;
            return found;
        }
    }
}
