using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The bytes of an integer in the byte order of this machine: a long, its low int, its low short and its four low bytes.</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct IntegerUnion
    {
        [FieldOffset(0)] public long m_long;
        [FieldOffset(0)] public int m_int0;
        [FieldOffset(0)] public short m_short0;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;
    }
}
