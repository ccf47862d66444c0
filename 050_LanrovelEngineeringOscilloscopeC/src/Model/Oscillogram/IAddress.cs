/*
 * A signal source address with a numeric value, a text form and a comparison against another
 * address.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IAddress
    {
        uint Value { get; }
        string AsText();

        bool IsEqual(IAddress value);
    }
}
