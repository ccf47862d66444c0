/*
 * Describes a setpoint strategy's settings and notifications: units, format, ramp limits,
 * available values and mode, plus events for setpoint and stop-method changes; ISetpointBase
 * builds on it.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using System;

    public interface ISetpointInfo
    {
        event EventHandler<SetpointValueChangedEventArgs> SetpointValueChanged;

        event EventHandler<StopMethodChangedEventArgs> StopMethodChanged;

        double[] AvailableSetpointValues
        {
            get;
        }

        /* Qualities */
        double MaxRampValue
        {
            get;
        }

        double MinRampValue
        {
            get;
        }

        /// <summary>
        /// SetpointMode is a flags enum, so Mode may combine several modes.
        /// </summary>
        SetpointMode Mode
        {
            get;
        }

        string RampUnit
        {
            get;
        }

        string SetpointFormat
        {
            get;
        }

        string SetpointUnit
        {
            get;
        }

        void GetSetpointBorders(out double min, out double max);

        string GetStopMethodDescription();
    }
}
