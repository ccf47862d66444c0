using Soltano.Driver.Contracts;

namespace Soltano.Protocol.Gci
{
    /// <summary>
    /// Helpers for the GCI parameter services.
    /// </summary>
    internal static class GciService
    {
        /// <summary>
        /// Data size in bytes of a parameter type in a block data slot (at most 4), 0 for a type
        /// that GCI does not carry in a slot.
        /// </summary>
        public static byte GetSizeByVt(ushort dataType)
        {
            switch ((VTTypes)dataType)
            {
                case VTTypes.VtUInt8:
                case VTTypes.VtSInt8:
                    return 1;
                case VTTypes.VtUInt16:
                case VTTypes.VtSInt16:
                case VTTypes.VtBool:
                    return 2;
                case VTTypes.VtUInt32:
                case VTTypes.VtSInt32:
                case VTTypes.VtRFloat:
                    return 4;
                default:
                    return 0;
            }
        }
    }
}
