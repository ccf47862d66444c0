/*
 * Adds 9400 data to the common firmware contract: the application variant, memory offsets and
 * sizes, revision files, and a revision list keyed by uint. It also adds hardware-version lookups,
 * the binary as read-only bytes, and archive access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)]
    public interface IFirmware9400 : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo
    {
        string ApplicationVariant { get; }

        uint InfoStructOffset { get; }

        uint InternalSramSize { get; }

        uint FlashSize { get; }

        uint BootSectorEnd { get; }

        uint UsesVariants { get; }

        uint HideRevisions { get; }

        string Rev1File { get; }

        string Rev2File { get; }

        IDictionary<uint, string> RevisionList { get; }

        int DisplayTogetherWith { get; }

        ReadOnlyCollection<uint> GetPossibleText4Version(string version);

        string GetDisplayText(uint no);

        HwVersion9400 HwVersion { get; }

        /// <summary>
        /// Maps a hardwareId string to a HwVersion9400, apart from both the HwVersion property and
        /// the settable PreSelectedHwType.
        /// </summary>
        HwVersion9400 HwVersionFromDeviceValue(string hardwareId);

        ReadOnlyCollection<byte> BinaryData { get; }

        HwVersion9400 PreSelectedHwType { get; set; }

        bool IsArchive { get; }

        DiskFile[] GetArchiveFiles();
    }
}
