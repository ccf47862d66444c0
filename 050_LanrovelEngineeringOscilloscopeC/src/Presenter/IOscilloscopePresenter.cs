/*
 * The presenter for the oscilloscope view. It checks whether an oscillogram is available, either
 * directly or asynchronously. It can start with an online oscillogram, stop, load an oscillogram
 * from the device, and keep a settable operating mode. IsRecordingFinished passes a bool to its
 * subscribers.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    public interface IOscilloscopePresenter : IPresenter
    {
        IOscilloscopeView OscilloscopeView { get; }
        void CheckIfOscillogramIsAvailable();
        void CheckIfOscillogramIsAvailableAsync();
        void StartOscilloscope(IOnlineOscillogram onlineOscillogram);
        void StopOscilloscope();
        void LoadOscillogramFromDevice();
        OscilloscopeMode Mode { get; set; }

        event EventHandler<bool> IsRecordingFinished;
    }
}
