/*
 * Holds the string identifiers for download channels and parameter-access modes as compile-time
 * constants. Callers match on the exact text, so case, spaces and underscores matter. Because
 * these are const, their values are compiled into the calling assemblies, and a change only takes
 * effect there once they are rebuilt.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public class CommunicationTypes
    {
        public const string NoCommunication           = "None";
        public const string DownloadComPort           = "ComPort";
        public const string DownloadUsbAdapter        = "DiagnosisAdapter";
        public const string DownloadOnboardUsb        = "OnboardUsb";
        public const string DownloadFtp               = "FTP";
        public const string DownloadSftp              = "SFTP";
        public const string DownloadSoltanoEthernet       = "SoltanoEthernet";
        public const string DownloadOpcUa             = "OPCUA";
        public const string DownloadRemovableDataMedia= "RemovableDataMedia";
        /// <summary>
        /// Each controller variant adds a transport suffix after an underscore; for example,
        /// Controller_FTP reuses the "FTP" text of DownloadFtp.
        /// </summary>
        public const string DownloadController        = "Controller";
        public const string DownloadControllerNew     = "ControllerNew";
        public const string DownloadControllerFtp     = "Controller_FTP";
        public const string DownloadControllerSftp    = "Controller_SFTP";
        public const string DownloadControllerOpcUa   = "Controller_OPCUA";
        public const string ParameterAccessDdcmp      = "DDCMP";
        public const string ParameterAccessAifMode6   = "AIF Mode 6";
        public const string ParameterAccessSoltanoUsb     = "EASY USB";
        public const string ParameterAccessEthernetTcpIp = "Ethernet NRT";
        public const string ParameterAccessOpcUa      = "EASY OPC UA";
        public const string ParameterSoltanoEthernet      = "EASY TCP/IP";
        /// <summary>
        /// This shares the value "None" with NoCommunication, so the same string matches both
        /// constants.
        /// </summary>
        public const string ParameterAccessNone       = "None";
    }
}
