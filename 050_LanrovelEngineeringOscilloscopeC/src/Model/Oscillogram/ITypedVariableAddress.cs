/*
 * A variable address that also names its data type as text.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ITypedVariableAddress : IVariableAddress
    {
        string DataType { get; }
    }
}
