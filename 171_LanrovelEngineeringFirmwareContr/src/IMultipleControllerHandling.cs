/*
 * Exposes content flags and a settable user content selection. GenerateBinList returns the bins as
 * ILfwFileSingle entries, and ConvertLfwHeader returns the header as bytes. Extended-format fields
 * give the identifier, info version, section length and number of files.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IMultipleControllerHandling
    {
        UInt16 Content { get; }

        UInt16 UserSelectionContent { get; set; }

        ReadOnlyCollection<ILfwFileSingle> GenerateBinList();

        ReadOnlyCollection<byte> ConvertLfwHeader();

        bool SupportsEthernetDownload { get; }

        UInt32 TypeOfExtendedFormat { get; }

        string ExIdentifier { get; }
        byte InfoVersion { get; }
        UInt16 InfoSectionLength { get; }

        UInt32 NumberOfFiles { get; }

    }
}
