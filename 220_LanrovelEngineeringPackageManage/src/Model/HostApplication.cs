namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// The host applications a package or a safety device can be meant for.
    /// </summary>
    public enum HostApplication
    {
        Any,
        Engineering,
        EngSW,
        EasyStarter,
        PlcDesigner,
        Plc,
        PowerTools,
        PowerTools7,
        Transition,
        DeviceApplication,
        DriveCommissioning,
        Easystarter = EasyStarter, // the name 307's i500 device application upload reads
    }
}
