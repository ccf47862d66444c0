/*
 * Numeric exit and error codes used by the loader, exposed as read-only static properties rather
 * than constants, so they cannot serve as case labels or in constant expressions. The groups above
 * and below the GUI comment reuse values (1 and 2 appear in both), so a code only has meaning
 * together with the mode that produced it. The first group also mixes small negative codes with
 * large positive ones such as 8005 and 50437.
 */
namespace Lanrovel.ApplicationLoader.Resources
{
    public static class CommandReturnValues
    {
        public static int ToDoHelpInvalidArgument  => 1;
        /// <summary>
        /// Not a literal: this forwards to InvalidArguments, so it returns 2 and follows any change
        /// to that value.
        /// </summary>
        public static int ToDoReturnHelpInvalidArgument => InvalidArguments;
        /// <summary>
        /// Negative values from -2 to -10 form a range separate from every positive code in this
        /// class.
        /// </summary>
        public static int DeviceDoesnotExist => -2;
        public static int DuplicateDeviceIndex => -3;
        public static int MismatchInDeviceAndData => -4;
        public static int ErrorInParameterSafeOperation => -5;
        public static int ExceptionInDataTransfer => -6;
        public static int ErrorInDataTransfer => -7;
        public static int ErrorInDownload => -8;
        public static int ErrorInSafeDownload => -9;
        public static int ErrorDeviceLock => -10;
        public static int NoPasswordForDownload => 8005;
        public static int InvalidPasswordForDownload => 8006;
        public static int InsufficientLicense => 50437;

        //GUI return Codes
        public static int InvalidArguments => 2;
        public static int CANBaudRateInvalidFormat => 1;
        public static int NoEntryForNumberOfDevices => 2;
        public static int NumberOfDevicesInvalidValue => 3;
        public static int NumberOfDevicesOutOfRange => 4;
        public static int ShowProcessingInvalidValue => 5;
        public static int ExitAfterDownloadInvalidValue => 6;
        public static int CANNodeAddressMisssing =>7;
        public static int CAN_SDO_Invalid => 8;
        public static int IPAddressMissing => 9;
        public static int ParameterSetFileInvalidFormat => 10;
        public static int StartInvalidFormat => 11;
        public static int ControllerInvalidFormat => 12;
        public static int Internal9400 => 13;
        public static int ApplicationDataMissing => 14;
        public static int FTP_AuthenticationNotSet => 15;
        public static int ADS_NetIdNotSet => 16;
        public static int ADS_AuthenticationNotSet => 17;
        public static int ADS_ECATAddressInvalid => 18;
        public static int ADS_IPAddressInvalid => 19;
        public static int IPAddressInvalid => 20;
        public static int RebootInvalidFormat => 21;
        public static int InvalidCommunicationAddressInServer => 7001;
        public static int UnknownCommunicationAddress => 7002;
        public static int ECATAddressInvalid => 7003;
    }
}
