/*
 * Opens a gzip-compressed tar archive when constructed. Callers then register indexed elements,
 * each pairing a tag with the name of an entry that must exist in that archive. Tags and entry
 * contents are later read back by index. If opening the archive throws, TarArchive stays null, so
 * every registration fails and every lookup reports nothing found. Indices are unique keys, and
 * SortedIndexList hands them back in ascending order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xceed.GZip;
using Xceed.Tar;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Record created only by AddFirmwareElement. FileName is compared exactly, with ==, against
    /// archive entry names.
    /// </summary>
    class IsmFirmwareElement
    {
        internal IsmFirmwareElement(int index, string tag, string fileName)
        {
            Index = index;
            Tag = tag;
            FileName = fileName;
        }

        internal string Tag { get; }

        internal string FileName { get; }
        int Index { get; }
    }

    public class FirmwareIsM : FirmwareBase, IFirmwareIsM
    {
        public override bool UseBuildNumberForReleaseInformation => false;

        /// <summary>
        /// Registry keyed by the caller's index, holding at most one element per index.
        /// </summary>
        readonly IDictionary<int, IsmFirmwareElement> firmwareElementsManagement = new Dictionary<int, IsmFirmwareElement>();

        public FirmwareIsM(FileInfo archive)
        {
            this.FirmwareArchive = archive;
            // Both library license keys are assigned before any GZip or Tar object is constructed
            // below.
            Xceed.GZip.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
            Xceed.Tar.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
            try
            {
                GZippedFile firmwareGZippedFile = new GZippedFile(new DiskFile(archive.FullName));
                this.TarArchive = new TarArchive(firmwareGZippedFile);
            }
            catch(Exception)
            {
                // Any exception while opening leaves the archive null. The lookups below test for
                // null and return false or null instead of throwing.
                this.TarArchive = null;
            }
        }

        FileInfo FirmwareArchive { get; }
        TarArchive TarArchive { get; }
        
        /// <summary>
        /// Returns false and changes nothing when the index is already taken or the entry is
        /// missing. A second call with the same index therefore keeps the first element.
        /// </summary>
        public bool AddFirmwareElement(int index, string tag, string fileName)
        {
            if (this.firmwareElementsManagement.ContainsKey(index))
                return false;
            if (!this.IsFileInArchive(fileName))
                return false;
            this.firmwareElementsManagement.Add(index, new IsmFirmwareElement(index, tag, fileName));
            return true;
        }

        public IList<int> SortedIndexList
        {
            get
            {
                // Works on a copy of the keys, so sorting or changing the result never touches the
                // registry. For example, indices 5, 1, 3 come back as 1, 3, 5.
                var k = new List<int>(this.firmwareElementsManagement.Keys);
                k.Sort();
                return k;
            }
        }

        public string GetTag(int index)
        {
            if(this.firmwareElementsManagement.ContainsKey(index))
                return this.firmwareElementsManagement[index].Tag;
            // An unknown index gives an empty string here, whereas GetBinary gives null.
            return string.Empty;
        }

        public byte[] GetBinary(int index)
        {
            if (this.firmwareElementsManagement.ContainsKey(index))
                return this.GetFileBuffer(this.firmwareElementsManagement[index].FileName);
            return null;
        }

        public string BootLoaderTag => "BOOTLOADER";

        /// <summary>
        /// The encoded type its description identifies (LanrovelSoftwareIdentification), null without one.
        /// </summary>
        public string EncodedType => File.Exists(FullConfigFileName) ? FirmwareConfigReader.GetFormerSectionString(FullConfigFileName) : null;

        /// <summary>
        /// Scans every entry returned by GetFiles(true) and stops at the first whose Name equals
        /// fileName, compared case-sensitively.
        /// </summary>
        private bool IsFileInArchive(string fileName)
        {
            if (this.TarArchive != null)
            {
                foreach (AbstractFile tarFile in this.TarArchive.GetFiles(true))
                {
                    if (tarFile.Name == fileName)
                        return true;
                }
            }
            return false;
        }

        private byte[] GetFileBuffer(string fileName)
        {
            if(this.TarArchive != null)
            {
                foreach (AbstractFile tarFile in this.TarArchive.GetFiles(true))
                {
                    if (tarFile.Name == fileName)
                    {
                        // Reads the first matching entry whole into memory, with the stream length
                        // cast to int.
                        var branch = new BinaryReader(tarFile.OpenRead());
                        var byteValue = branch.ReadBytes((int)branch.BaseStream.Length);
                        branch.Close();
                        return byteValue;
                    }
                }
            }
            return null;
        }
    }
}
