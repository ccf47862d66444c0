namespace Lanrovel.OSLoader
{
    using Lanrovel.Engineering.Firmware.Contracts.Model;

    /// <summary>
    /// Maps a value of the select list of a device's status parameter to a download error. The
    /// loader holds no select list descriptions of the device parameters, so no value maps and
    /// DefaultValue (no mapping) is answered: the caller then records the generic error.
    /// </summary>
    internal class DeviceParameterErrorLookUp
    {
        public FirmwareDownloadError GetErrorForParameterSelectListValue(int code, int subCode, int value)
        {
            return FirmwareDownloadError.DefaultValue;
        }
    }
}
