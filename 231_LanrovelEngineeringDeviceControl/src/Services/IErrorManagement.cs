using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Model.Device;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Provides the ability to load a device's event logs. In addition, it also provides services to resolve an event or to
    /// provide texts. There are different sources where events and all the related extended data can originate from:
    /// ASFW, applications (e.g. drive or industrial control), communication cards, etc. For that reason, the data is often hard
    /// to access. The extended data contains information like a descriptive text or the instance path of an object that generated
    /// the event. These services resolve these indirections.
    /// </summary>
    [Service]
    public interface IErrorManagement
    {
        /// <summary>
        /// The event is called whenever the loading logbook state has been changed.
        /// </summary>
        event EventHandler<LoadLogbookStateChangedEventArgs> LoadLogbookStateChanged;

        /// <summary>
        /// Deletes the event logs from the device. This command affects all event logs on the device.
        /// </summary>
        /// <param name="device">The device the event logs should be deleted from.</param>
        /// <remarks>
        /// Note that all eventlogs of the device are deleted, not only of LinkedFunctionModules.
        /// </remarks>
        IResult<bool> DeleteLogbookAtDevice(IDevice device);

        /// <summary>
        /// Gets the data event monitor reader.
        /// </summary>
        IDataEventMonitorReader GetDataEventMonitorReader(CultureInfo regionalSettings);

        /// <summary>
        /// Uploads all the event logs from the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <exception cref="System.ArgumentNullException">Device must not be null.</exception>
        Task<Logbook> UploadLogbook(IDevice device, CancellationToken cancellationToken, IProgress<Percentage> progress);

        /// <summary>
        /// Gets the panel device's target groups.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Device must not be null.</exception>
        /// <exception cref="System.InvalidOperationException">Device is no panel device.</exception>
        TargetGroupsConfiguration GetTargetGroups(IDevice device);

        /// <summary>
        /// Resolves the layer text of the specified device with respect to its language.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="layerId">The layer id.</param>
        string GetLayerText(IDevice device, int layerId);

        /// <summary>
        /// Resolves the event text of the specified device and text ref id.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="textRefId">The text ref id.</param>
        /// <param name="eventId">The event id.</param>
        string GetEventText(IDevice device, ushort textRefId, ushort eventId);

        /// <summary>
        /// Resolves the event text of the specified device and text ref id.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="textRefId">The text ref id.</param>
        /// <param name="eventId">The event id.</param>
        /// <param name="communicationPath">The communication path.</param>
        string GetEventText(IDevice device, ushort textRefId, ushort eventId, string communicationPath);
    }
}
