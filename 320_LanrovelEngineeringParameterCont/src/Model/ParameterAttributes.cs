using System;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Attributes that describe i.e. a parameter.
    /// </summary>
    [Flags]
    public enum ParameterAttributes
    {
        /// <summary>
        /// Has read access.
        /// </summary>
        AccessRead = 1,

        /// <summary>
        /// Has write access.
        /// </summary>
        AccessWrite = 2,

        /// <summary>
        /// CinhDependent (Controller inhibit dependent).
        /// </summary>
        CinhDependent = 4,

        /// <summary>
        /// The values are single-bit flags. Any new member must use an unused power of two, or the
        /// HasXxx checks will overlap.
        /// </summary>
        Invisible = 8,

        /// <summary>
        /// Is downlaod release dependent. This parameter must be prevented in any case to be downloaded with streams for motor parameter and communication parameter groups.
        /// <remarks>This value can be overwritten by cutom VB-APIs.</remarks>
        /// Attribute referenced in "BmkInfo" attribute of class "PAR" in *.xeml files.
        /// </summary>
        ExcludeFromDownload = 16,

        /// <summary>
        /// This flag has no helper in ParameterAttributesExtensions, so callers test the bit
        /// directly.
        /// </summary>
        ParamSet2 = 32,

        /// <summary>
        /// Has a PlcStop dependency, i.e. can only be written while the PLC is STOPPED.
        /// </summary>
        PlcStopDependent = 64,

        /// <summary>
        /// Is receive PDO mapping allowed. Is not implemented by other functional blocks (Drives, HMI) i.e. is not used.
        /// </summary>
        ReceivePdoMappingAllowed = 128,

        /// <summary>
        /// Is transmit PDO mapping allowed. Is not implemented by other functional blocks (Drives, HMI) i.e. is not used.
        /// </summary>
        TransmitPdoMappingAllowed = 256,

        /// <summary>
        /// Is used as a communication parameter (system bus process data). This parameter is assigned to the catalog entry "EtherCAT/CANopen".
        /// </summary>
        ReferencedByCommunicationParameterGroup = 512,

        /// <summary>
        /// Is a motor parameter This parameter is assigned to the motor list.
        /// </summary>
        ReferencedByMotorParameterGroup = 1024,

        /// <summary>
        /// Exchanged cyclically as process data, not written by a configuration transfer.
        /// </summary>
        CyclicData = 2048,

        // Names other parts read AccessRead under.
        ReadAccess = AccessRead,

        Read = AccessRead,

        // Names the parameter implementations (509) use.
        WriteAccess = AccessWrite,

        CinhDepend = CinhDependent,

        Hidden = Invisible,

        Unsaved = ExcludeFromDownload,

        DownloadExcluded = ExcludeFromDownload,

        PlcstopDepend = PlcStopDependent,

        ReceiveOnly = ReceivePdoMappingAllowed,

        TransmitOnly = TransmitPdoMappingAllowed,

        CommunicationParameterGroup = ReferencedByCommunicationParameterGroup,

        MotorParameterGroup = ReferencedByMotorParameterGroup,

        // Names the soft plc parameters (627) use: read and write access, written online.
        ReadWrite = AccessRead | AccessWrite,

        WriteOnline = AccessWrite
    }
}
