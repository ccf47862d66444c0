/*
 * Adds serial boot-strap settings to the common firmware contract and the IGlobalDriveDeviceCfg
 * values: CPU type, description file, COM number, baud-rate limits and Int32 timeouts.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IFirmwareGlobalDrive : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo,
                                            IGlobalDriveDeviceCfg
    {
        string CpuType { get; }

        string DescriptionFile { get; }

        uint SerialCom { get; }

        bool SetBootStrapByDtr { get; }

        uint LastBaudRateBootStrap { get; }

        uint LastBaudRateTransfer { get; }

        uint MaxBaudRateBootStrap { get; }

        uint MaxBaudRateTransfer { get; }

        Int32 PreLoaderTimeout { get; }

        Int32 ExLoaderTimeout { get; }

        /// <summary>
        /// This shares its name with IBootProtocol8400.ClearFlashTimeout but is Int32 rather than
        /// uint. A class implementing both interfaces must implement at least one of them
        /// explicitly.
        /// </summary>
        Int32 ClearFlashTimeout { get; }

        Int32 CheckCtrlCardTimeout { get; }

        Int32 CheckFlashTimeout { get; }

        uint DownloadInfoOffset { get; }

        uint SupportedCtrlCardVersion { get; }

    }
}
