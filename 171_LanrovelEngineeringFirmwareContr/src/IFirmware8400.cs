/*
 * Extends the common firmware contract with the boot protocol and multi-controller handling. It
 * adds values for each unit (CU, BU, second CU and Mci1): flash sizes, hardware interface IDs,
 * restart values, DoSomething integers and boot-loader version bounds. Many members have setters,
 * so an instance can be changed through this interface.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IFirmware8400 : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo,
                                     IBootProtocol8400, IMultipleControllerHandling
    {
        uint FlashSize { get; }

        uint InternalFlashSizeControlUnit { get; }

        uint ExternalFlashSizeControlUnit { get; }

        uint InternalFlashSizeSecondControlUnit { get; }

        uint InternalFlashSizeBaseUnit { get; }

        uint InternalFlashSizeMci1 { get; }

        uint HardwareInterfaceIdControlUnit { get; }

        uint HardwareInterfaceIdBaseUnit { get; }

        uint HardwareInterfaceIdSecondControlUnit { get; }

        uint HardwareInterfaceIdMci1 { get; }

        uint BaseUnitRestart { get; set; }

        uint SecondControlUnitRestart { get; set; }

        uint SelectDownloadComponents { get; }

        string MarriageLimitVersion { get; set; }
        string ResetRetainControlSingleLimitVersion { get; set; }

        bool HasSecondControlUnit { get; }

        bool HasMci1 { get; }

        bool IsMci { get; }

        bool IsMotec { get; }

        /// <summary>
        /// There is one settable int for each unit, with the external CU counted separately, in the
        /// same internal/external split as the flash sizes.
        /// </summary>
        int DoSomethingInternalCU { get; set; }

        int DoSomethingExternalCU { get; set; }

        int DoSomethingBU { get; set; }

        int DoSomethingSecondCU { get; set; }

        int DoSomethingMci1 { get; set; }

        /// <summary>
        /// This is typed as this same interface, so one 8400 firmware can refer to another.
        /// </summary>
        IFirmware8400 BootLoader { get; set; }

        /// <summary>
        /// Each check flag is declared just before an int bound for the same unit: first min bounds
        /// for CU, BU and Mci, then max bounds for the same three.
        /// </summary>
        bool CheckCUBootLoaderVersion { get; set; }

        int BootLoaderCUMinVersion { get; set; }

        bool CheckBUBootLoaderVersion { get; set; }

        int BootLoaderBUMinVersion { get; set; }

        bool CheckMciBootLoaderVersion { get; set; }

        int BootLoaderMciMinVersion { get; set; }

        bool CheckCuBootLoaderMaxVersion { get; set; }

        int BootLoaderCuMaxVersion { get; set; }

        bool CheckBuBootLoaderMaxVersion { get; set; }

        int BootLoaderBuMaxVersion { get; set; }

        bool CheckMciBootLoaderMaxVersion { get; set; }

        int BootLoaderMciMaxVersion { get; set; }

    }
}
