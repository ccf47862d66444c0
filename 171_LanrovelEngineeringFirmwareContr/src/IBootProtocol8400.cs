/*
 * Gives the boot-loader transfer settings of a firmware: its timeouts, block sizes and baud rate,
 * all as unsigned values. BytesPerBlock, ReadTimeout, WriteTimeout, BaudRate and IsBootLoader have
 * setters; the other members are read-only.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IBootProtocol8400
    {
        IFirmware Firmware { get; }

        uint ClearFlashTimeout { get; }

        uint BootLoaderTimeoutBaseUnit { get; }

        uint BootLoaderTimeoutSecondControlUnit { get; }

        uint BootLoaderTimeoutMci1 { get; }

        uint FlashWriteEndTimeout { get; }

        uint BytesPerBlock { get; set; }

        uint BytesPerBlockMci1 { get; }

        uint BytesPerBlockFpga { get; }

        uint ReadTimeout { get; set; }

        uint WriteTimeout { get; set; }

        uint BaudRate { get; set; }

        bool IsBootLoader { get; set; }
    }
}
