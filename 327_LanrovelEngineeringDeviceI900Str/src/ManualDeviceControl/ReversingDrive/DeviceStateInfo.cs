namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ReversingDrive
{
    /// <summary>
    /// The requested movement and the drive state captured on taking control, written back on
    /// release.
    /// </summary>
    public class DeviceStateInfo
    {
        public byte ControlSelectionValueP2824 { get; set; }

        public bool ControlWordP6040QuickStop { get; set; }

        public byte DriveModeSelectionValue { get; set; }

        public float RequestedRevolutions { get; set; }

        public int RequestedSpeed { get; set; }
    }
}
