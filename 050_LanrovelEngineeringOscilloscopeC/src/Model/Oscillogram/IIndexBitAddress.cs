/*
 * An index address that also selects one bit through BitIndex.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IIndexBitAddress : IIndexAddress
    {
        int BitIndex { get; }
    }
}
