using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Refactoring.SmartTags
{
    /// <summary>
    /// One long seen as its parts: m_short3 is its highest 16 bits, where a source position keeps its offset.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct IntegerUnion
    {
        [FieldOffset(0)] public long m_long;
        [FieldOffset(6)] public short m_short3;
    }
}
