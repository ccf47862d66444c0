/*
 * A variable address made of an index and two parts, the second unsigned, each with a display
 * string; UpdateVariableAddress sets both parts together.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface ISourceAddressType
    {
        int Index { get; }
        int Address1 { get; }
        uint Address2 { get; }
        void UpdateVariableAddress(int address1, uint address2);
        string DisplayAddress1 { get; }
        string DisplayAddress2 { get; }
    }
}
