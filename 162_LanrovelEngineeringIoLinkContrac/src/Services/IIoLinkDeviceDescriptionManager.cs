/*
 * Declares the handling of IO device descriptions. It reads a description from a file or a zip
 * archive, finds the descriptions embedded in a device, assigns and releases one per port,
 * searches for one by vendor ID, device ID and revision, and exports one back to bytes. It also
 * resolves signal names, events and process data IDs from a description, and exposes standards,
 * standard units and repository leaflets as properties.
 */
using System.Collections.Generic;
using System.IO;
using Iodd.Abstractions;
using Iodd.Repository;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    ///     Service for managing IO-DeviceDescriptions
    /// </summary>
    [Service]
    public interface IIoLinkDeviceDescriptionManager
    {
        /// <summary>
        /// This overload takes the direction as an argument. The two below take a device and a port
        /// number instead, and the direction is fixed by their name.
        /// </summary>
        string GetSignalName(IoLinkDeviceDescription ioLinkDeviceDescription, string processDataId, PdiDescription.Direction direction, int bitOffset);
        string GetInputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset);
        string GetOutputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset);

        IoLinkDeviceDescription ReadIodd(FileInfo fileInfo);
        IoLinkDeviceDescription ReadFromZipArchive(FileInfo zipArchiveFile);

        IList<IoLinkDeviceDescription> GetEmbeddedIodd(IDevice device);

        /// <summary>
        /// Assign and release are both keyed by device and port number, the same key that
        /// GetAssignedIodd takes.
        /// </summary>
        void AssignIodd(IDevice device, int portNumber, IoLinkDeviceDescription ioLinkDeviceDescription);
        void ReleaseIodd(IDevice device, int portNumber);

        IoLinkDeviceDescription GetAssignedIodd(IDevice device, int portNumber);

        Iodd.ApplicationConfiguration.ApplicationConfiguration GetConfigurationForEmbeddedIodd(IDevice device, IoddIdentifier ioddIdentifier);

        /// <summary>
        /// embeddedDescription is an out bool, so C# requires it to be set on every normal return.
        /// fallbackIoddArchive is optional and defaults to null.
        /// </summary>
        IoLinkDeviceDescription SearchIodd(IDevice device, uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, out bool embeddedDescription, FileInfo fallbackIoddArchive = null);

        /// <summary>
        /// Searches from an IDeviceDescription instead of an IDevice, and has no fallback archive
        /// argument.
        /// </summary>
        IoLinkDeviceDescription SearchIodd(IDeviceDescription deviceDescription, uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, out bool embeddedDescription);

        Event GetEvent(IDevice device, int terminalNumber, ushort code);

        IoddStandards Standards { get; }

        IoddStandardUnits StandardUnits { get; }

        /// <summary>
        /// Besides the returned string, gives two out results: the condition parameter and a map
        /// from its values to strings.
        /// </summary>
        string GetProcessDataConditions(IoLinkDeviceDescription ioLinkDeviceDescription, out IoLinkParameter conditionParameter, out Dictionary<IoLinkParameterValue, string> processDataConditions);
        /// <summary>
        /// The getter and the setter share the same key of device and terminal number.
        /// </summary>
        string GetSavedIdOfActiveProcessData(IDevice device, int terminalNumber);
        void SaveIdOfActiveProcessData(IDevice device, int terminalNumber, string id);
        string GetIdOfDefaultProcessData(IoLinkDeviceDescription ioLinkDeviceDescription);

        IList<IoddLeaflet> RepositoryLeaflets { get; }

        IList<IoddLeaflet> GetAllAvailableLeaflets(IDevice device, bool considerFallbackDescriptions = false);

        byte[] ExportToArchive(IoLinkDeviceDescription ioLinkDeviceDescription);
    }
}
