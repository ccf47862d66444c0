/*
 * An address that adds an integer offset.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IVariableAddress : IAddress
    {
        int Offset { get; }
    }
}
