/*
 * Event arguments for ITestMovement.SpeedChanged that pair whether the drive is running with its
 * speed; both are set once in the constructor.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive
{
    using System;

    public class SpeedChangedEventArgs : EventArgs
    {
        public SpeedChangedEventArgs(bool isRunning, int speed)
        {
            this.IsRunning = isRunning;
            this.Speed = speed;
        }

        public bool IsRunning
        {
            get;
        }

        public int Speed
        {
            get;
        }
    }
}
