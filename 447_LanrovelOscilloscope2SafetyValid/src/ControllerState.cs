using System;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// The motor activation's view of the test movement, a reversing drive: its direction, where the movement stands
    /// (out, at the turning point, back, home again), the strategy's borders of revolutions and speed, and the values
    /// the user set.
    /// </summary>
    internal class ControllerState
    {
        public MovementDirection CurrentDirection { get; private set; }

        public MovementState StateOfMovement { get; private set; }

        public Single? MaxRevolutions { get; set; }

        public Single? MinRevolutions { get; set; }

        public Int32? MaxSpeed { get; set; }

        public Int32? MinSpeed { get; set; }

        public Int32 GuiRevolutions { get; private set; }

        public Int32 GuiSpeed { get; private set; }

        public void SetGuiRevolutions(Int32 revolutions) => GuiRevolutions = revolutions;

        public void SetGuiSpeed(Int32 speed) => GuiSpeed = speed;

        public void ResetState()
        {
            StateOfMovement = MovementState.Stopped;
            CurrentDirection = MovementDirection.None;
        }

        /// <summary>
        /// Takes the motor's direction now: turning clockwise is the way out, counter-clockwise the way back; standing
        /// after the way out is the turning point, after the way back home. Tells what changed.
        /// </summary>
        public StateChangeFlags Update(MovementDirection direction)
        {
            MovementState movement = direction == MovementDirection.Clockwise ? MovementState.MovingOut
                : direction == MovementDirection.CounterClockwise ? MovementState.MovingBack
                : StateOfMovement == MovementState.MovingOut ? MovementState.TurningPoint
                : StateOfMovement == MovementState.MovingBack ? MovementState.TurningPointHome
                : StateOfMovement;

            StateChangeFlags flags = StateChangeFlags.None;
            if (movement != StateOfMovement)
            {
                StateOfMovement = movement;
                flags |= StateChangeFlags.Movement;
            }
            if (direction != CurrentDirection)
            {
                CurrentDirection = direction;
                flags |= StateChangeFlags.Direction;
            }
            return flags;
        }
    }
}
