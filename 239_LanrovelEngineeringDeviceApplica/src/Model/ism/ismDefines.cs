/*
 * Holds shared string constants so that all callers compare against the same literals. The
 * constants are file names for IO-Link data and info, user data and default settings, safety
 * parameter, error and password files, PLC boot, parameter and retain data, and SES. There are
 * also two channel identifiers written in GUID form.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism
{
    public class ismDefines
    {
        public const string FileNameIoLinkData = "IO_LINK_DATA";
        public const string FileNameIoLinkInfo = "IoLink.info";
        public const string FileNameUserData = "USER_DATA";
        public const string FileNameUserDefaultSettings = "USER_DEFAULT_SETTINGS";
        public const string FileNameParSafetyI7Psf = "parSafety.i7psf";
        public const string FileNameParErrI7Psf = "parErr.i7psf";
        public const string FileNameSafetyPassword = "SafePWD.pwd";
        public const string FileNamePlcBootApp = "PLC_BOOT_APP";
        public const string FileNamePlcParamConfig = "PLC_PARAM_CONFIG";
        public const string FileNamePlcRetain = "PLC_RETAIN_DATA";
        public const string FileNameSes = "SES";
        public const string FileNameSafetyParametersBin = "SafetyParameters.bin";
        public const string ChannelIdUsb = "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}";
        public const string ChannelIdSoltanoEthernet = "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}";
    }
}
