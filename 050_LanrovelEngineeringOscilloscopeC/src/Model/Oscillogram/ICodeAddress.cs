/*
 * An address form identified by a code and a sub-code.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ICodeAddress : IAddress
    {
        int Code { get; }
        int SubCode { get; }
    }
}
