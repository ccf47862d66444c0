namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Results of <see cref="Services.IFirmwareProvider.CheckControllerInhibitResult"/>: 0 when access
    /// is allowed, otherwise the reason it is denied. The values stay below 0x10, the sub-drive flag
    /// that may be ORed into a result.
    /// </summary>
    public enum ControllerInhibitResults : uint
    {
        Success = 0,
        NoControllerInhibit = Success,
        Unknown = 1,
        Error = 2,
        ControllerInhibit = 3,
        ControllerSource = 4,
        NotControllerSource = 5,
        PlcMode = 6,
        Controller = 7,
        ControllerStart = 8,
        OtherSource = 9,
        SubDriveStartInhibit = 10
    }
}
