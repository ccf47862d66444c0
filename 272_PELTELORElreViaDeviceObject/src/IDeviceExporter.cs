using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by export plugins that are responsible for device objects
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceExporter
    {
        /// <summary>
        /// Exports the specified device.
        /// </summary>
        /// <param name="writer">The writer that writes to the exportfile.</param>
        /// <param name="deviceObject">The device object that is to be exported.</param>
        void Export(XmlWriter writer, IDeviceObject deviceObject);

        /// <summary>
        /// Imports the device.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="parentObjectGuid">The parent object GUID, i.e. the object that will become the parent object of the imported device.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <returns>Thhe guid of the imported device object.</returns>
        Guid Import(int nProjectHandle, Guid parentObjectGuid, string deviceName);

        /// <summary>
        /// Loads a children object from an XML file.
        /// </summary>
        /// <param name="reader">The reader that reads from the XML file</param>
        void Load(XmlReader reader);

        /// <summary>
        /// True when this exporter can handle devices under the given parent object.
        /// </summary>
        bool Match(IObject parentObject);
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceExporter2:IDeviceExporter
    {
        /// <summary>
        /// The same functionality as Import, but with the additional migration information, that the imported device should always go sitting in a plug slot.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="slotGuid">Name the object of the device.</param>
        /// <param name="deviceName">Name of the device.</param>
        void PlugDevice(int nProjectHandle, Guid slotGuid, string deviceName);
            /// <summary>
        /// The same functionality as PlugDevice, but with the additional migration information, that the imported device should replace actually plugged device.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="devcieGuid">GUID Name of the (actually plugged) device.</param>
        /// <param name="deviceName">Name of the device.</param>
        void ReplaceDevice(int nProjectHandle, Guid devcieGuid, string deviceName);
    }
}
