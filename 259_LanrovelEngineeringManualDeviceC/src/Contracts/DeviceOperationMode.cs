/*
 * Five device operation modes, from Off, the zero default, to Running.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public enum DeviceOperationMode
    {
        Off,

        ControlConditionCheck,

        RunningConditionCheck,

        ReadyToRun,

        Running
    }
}
