/*
 * Holds device configuration values: loader names, flash acknowledge and nak bytes, block size,
 * size factor, and the expected manufacturer and device IDs. Beside them it declares ReadCfgFile,
 * which takes a folder and file name and returns a bool.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IGlobalDriveDeviceCfg
    {
        string PreLoader { get; }

        string ExLoader { get; }

        Int32 CheckCtrlCardVersion { get; }

        byte CpuId { get; }

        byte FlashAcknowledge { get; }

        byte FlashNak { get; }

        byte FlashIdBlock { get; }

        uint FlashBlockSize { get; }

        uint FlashPromSizeFactor { get; }

        byte BaudRateAcknowledge { get; }

        byte ManufacturerIdAcknowledge { get; }

        byte DeviceIdAcknowledge { get; }

        bool Check1ByteOfManufacturerId { get; }

        ReadOnlyCollection<uint> ManufacturerId { get; }

        bool Check1ByteOfDeviceId { get; }

        ReadOnlyCollection<uint> DeviceId { get; }

        bool ReadCfgFile(string cfgPath, string cfgFile);

        /// <summary>
        /// Turns an int baud rate into a byte index.
        /// </summary>
        byte GetBaudRateIndex(int baud);
    }
}
