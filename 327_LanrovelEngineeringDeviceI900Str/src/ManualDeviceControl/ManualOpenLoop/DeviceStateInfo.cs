/*
 * Mutable holder for a drive's control selection, quick-stop flag, operation mode, move direction
 * and profile; Clear resets only the three nullable values to null and leaves Direction and
 * Profile as they are.
 */
namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ManualOpenLoop
{
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;

    public class DeviceStateInfo
    {
        public byte? ControlSelectionValueP2824 { get; set; }

        public bool? ControlWordP6040QuickStop { get; set; }

        public MoveDirection Direction { get; set; }

        public sbyte? OperationModeP6060 { get; set; }

        public OpenLoopProfile Profile { get; set; }

        public void Clear()
        {
            this.ControlWordP6040QuickStop = null;
            this.ControlSelectionValueP2824 = null;
            this.OperationModeP6060 = null;
        }
    }
}
