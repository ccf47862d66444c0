/*
 * Event arguments for ISetpointInfo.StopMethodChanged that give the stop method both as a raw byte
 * and as descriptive text.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint
{
    using System;

    public class StopMethodChangedEventArgs : EventArgs
    {
        public readonly string Description;
        public readonly byte RawValue;

        public StopMethodChangedEventArgs(byte rawValue, string description)
        {
            this.RawValue = rawValue;
            this.Description = description;
        }
    }
}
