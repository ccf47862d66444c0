/*
 * Sets all channels of an oscillogram to zero level or scales them automatically. CleanUp ends the
 * scaler's work.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
    public interface IAutoScaler
    {
        void SetAllToZero(IOscillogram oscillogram);
        void AutoScale(IOscillogram oscillogram);
        void CleanUp();
    }
}
