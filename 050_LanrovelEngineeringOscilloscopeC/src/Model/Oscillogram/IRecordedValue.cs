/*
 * One recorded sample: a numeric value paired with an integer quality.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IRecordedValue
    {
        INumber Value { get; set; }
        int Quality { get; set; }
    }
}
