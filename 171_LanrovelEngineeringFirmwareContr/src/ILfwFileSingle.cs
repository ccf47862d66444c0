/*
 * Describes one entry of the list that IMultipleControllerHandling.GenerateBinList returns. Each
 * entry has a read-only buffer, size, checksum, hardware IDs, variant, content and minimum
 * boot-loader version, plus a settable Chosen flag.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface ILfwFileSingle
    {
        ReadOnlyCollection<byte> FirmwareBuffer { get; }

        UInt32 FirmwareSize { get; }

        UInt32 FirmwareChecksum { get; }

        UInt32 HardwareInterfaceId { get; }

        string HardwareIdentString { get; }

        UInt32 VariantNo { get; }

        UInt32 Content { get; }

        bool Chosen { get; set; }

        string MinBootLoaderVersion { get; }
    }
}
