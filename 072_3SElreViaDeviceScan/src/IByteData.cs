/*
 * Exposes a scanned parameter's value both through typed read methods and as a raw byte array.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IByteData
    {
        byte ReadByte();
        short ReadInt16();
        int ReadInt32();
        long ReadInt64();
        ushort ReadUInt16();
        uint ReadUInt32();
        ulong ReadUInt64();
        string ReadString();
        byte[] Bytes { get; }
    }
}
