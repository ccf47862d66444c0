/*
 * A variable address that adds AddressType, HWZone and Segment values to its offset.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IIec1131VariableAddress : IVariableAddress
    {
        int AddressType { get; }
        int HWZone { get; }
        int Segment { get; }
    }
}
