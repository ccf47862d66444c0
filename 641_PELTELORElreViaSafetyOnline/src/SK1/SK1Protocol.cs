// The SK1 protocol's names that the safety online device, its services and its boot application download use, declared
// by no part: written from their callers. The boot application's components carry the keys under which 639's
// application object hands out its download code (GetDownloadInfo); the addresses, service and reply numbers are
// this part's own (the gateway stand-in has no safety device that answers them).
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The parts of a boot application, by their key in the application's download code.</summary>
    internal enum SosBootAppComponents
    {
        Source = 0,
        Pin = 1,
        Meta0 = 2,
        Aux2 = 3,
        Aux0 = 4,
        Aux1 = 5,
        Hash = 6
    }

    /// <summary>The receivers of a service on the safety device: its operating system and its code gateway.</summary>
    internal enum SrtsAddress : byte
    {
        ADDR_SOS = 1,
        ADDR_SCG = 2
    }

    /// <summary>The services of the safety device.</summary>
    internal enum ApplicationServices : ushort
    {
        SERVICE_CONNECT = 1,
        SERVICE_CONNECT_CONFIRM,
        SERVICE_CONNECT_UNCONFIRMED_NEW,
        SERVICE_DISCONNECT,
        SERVICE_KEEP_ALIVE,
        SERVICE_SET_USER_PASSWORD,
        SERVICE_REQUEST_GET_DEVICE_STATE,
        SERVICE_REQUEST_FILE_MANAGEMENT,
        SERVICE_REQUEST_EXIT_APP,
        SERVICE_REQUEST_ACTIVATE_BOOTAPP,
        SERVICE_REQUEST_DELETE_BOOTAPP_FROM_FLASH,
        SERVICE_REQUEST_RESTART_BOOTAPP,
        SERVICE_REQUEST_CLEAR_TO_FIRMWARE
    }

    /// <summary>The protocol's definitions that the replies of the safety device are read with.</summary>
    internal static class SrProtocolDefinition
    {
        /// <summary>The reply codes of a service that failed (1 is a success).</summary>
        internal enum ReplyValues : ushort
        {
            FAIL_NOT_SUPPORTED = 0x8001,
            FAIL_RTS_INAPPROPRIATE,
            FAIL_DEV_NOT_CONNECTED,
            FAIL_NOT_LOGGED_IN
        }
    }
}
