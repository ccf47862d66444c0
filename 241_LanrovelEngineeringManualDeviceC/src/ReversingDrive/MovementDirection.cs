/*
 * Defines a reversing drive's rotation direction and the event arguments that carry it; None is
 * the first member and so the default value.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive
{
    using System;

    public enum MovementDirection
    {
        None,
        Clockwise,
        CounterClockwise
    }

    public class MovementDirectionEventArgs : EventArgs
    {
        /* Construction */
        public MovementDirectionEventArgs(MovementDirection direction)
        {
            this.Direction = direction;
        }

        public MovementDirection Direction
        {
            get;
        }
    }
}
