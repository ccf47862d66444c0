/*
 * One scanned parameter with its ID, data type, length and value as an IByteData.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanParameter
    {
        IByteData Data { get; }
        ushort DataType { get; }
        ushort Length { get; }
        long ParameterID { get; }
    }
}
