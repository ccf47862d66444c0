/*
 * Reads logbooks and their texts for controller platform devices through injected services. Each
 * public entry point that uses those services first calls InitializeDependencies, which fills them
 * through SystemManager when the container did not. UploadLogbook runs LoadLogbook on a
 * thread-pool task. Event texts come from the device's description, or, for a slave on a
 * communication path, from the logbook resolver. Target groups are built from the description's
 * logbook target groups and their mappings.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Infrastructure.ProgressNotification;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;
    using Resources = Lanrovel.Engineering.Device.ControllerPlatform.Implementations.Properties.Resources;

    /// <summary>
    /// Loads the logbook of a controller platform device and resolves its texts from the device
    /// description: the device exports its logbook to a file (command 0x2022), the file is uploaded
    /// and read, then the exported file is deleted on the device.
    /// </summary>
    [Component]
    public class ErrorManagementComponent : IErrorManagement
    {
        /// <summary>
        /// Path on the device where the ExportLogFileCommand writes the logbook.
        /// </summary>
        private const string FileAddress = "/tmp/Logbook/logbook_export.bin";

        /// <summary>
        /// Taken from SystemManager in the constructor, so it is set even before the dependency
        /// properties are injected.
        /// </summary>
        private readonly ITracing tracing;

        public ErrorManagementComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Raised on the thread that runs LoadLogbook, which is the task started by UploadLogbook
        /// rather than the caller's thread. UI subscribers must marshal to their own thread.
        /// </summary>
        public event EventHandler<LoadLogbookStateChangedEventArgs> LoadLogbookStateChanged;

        /// <summary>
        /// Unity sets the [Dependency] properties when the container builds this component;
        /// otherwise InitializeDependencies fills them.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public IDeviceFileServices DeviceFileServices { get; set; }

        [Dependency]
        public IDeviceCommands DeviceCommands { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public ILogbookResolver LogbookResolver { get; set; }

        public IResult<bool> DeleteLogbookAtDevice(IDevice device)
        {
            this.InitializeDependencies();
            bool cleared = this.DeviceCommands.CreateDeviceCommand(device, DeviceCommand.ClearLogEntriesCommand).Execute();
            // A failed clear yields a false result that carries the failure text; success carries
            // no message.
            return cleared ? new Result<bool>(true) : new Result<bool>(false, Resources.ClearLogbookFailed);
        }

        public IDataEventMonitorReader GetDataEventMonitorReader(CultureInfo regionalSettings)
        {
            return new DataEventMonitorReader(regionalSettings);
        }

        /// <summary>
        /// Reports each step through LoadLogbookStateChanged; any failure or a cancellation yields null.
        /// </summary>
        public async Task<Logbook> UploadLogbook(IDevice device, CancellationToken cancellationToken, IProgress<Percentage> progress)
        {
            // In an async method this exception is placed on the returned task, so it appears when
            // the task is awaited, not at the call.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            this.InitializeDependencies();
            // The token is not passed to Task.Run, so the task always starts. Cancellation is
            // observed only by the checks inside LoadLogbook.
            return await Task.Run(
                () =>
                {
                    try
                    {
                        return this.LoadLogbook(device, cancellationToken, progress);
                    }
                    catch (Exception ex)
                    {
                        // An exception from any step ends in a Failed state shown as a dialog and
                        // a null logbook, so callers never see the exception.
                        this.tracing.Exception(ex);
                        this.OnStateChanged(LoadState.Failed, Resources.ReadLogBookFailed, true);
                        return null;
                    }
                });
        }

        /// <summary>
        /// Only devices whose description lists logbook target groups (panel devices) have them.
        /// </summary>
        public TargetGroupsConfiguration GetTargetGroups(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            this.InitializeDependencies();
            // The null-conditional chain makes a device with no description or no error list fail
            // the same way as one with no target groups.
            var lxdTargetGroups = this.LxdDescriptionManager.GetLxd(device)?.ErrorList?.LogbookTargetGroups;
            if (lxdTargetGroups == null)
            {
                throw new InvalidOperationException("Device is no panel device.");
            }

            var mapping = new TargetGroupMapping();
            foreach (var lxdMapping in lxdTargetGroups.LanrovelTargetGroupMappings)
            {
                mapping.Add(lxdMapping.LanrovelTargetGroup, lxdMapping.TargetGroup);
            }

            var targetGroups = new System.Collections.Generic.List<TargetGroup>();
            foreach (var lxdTargetGroup in lxdTargetGroups.TargetGroups)
            {
                var targetGroup = new TargetGroup(lxdTargetGroup.Id, lxdTargetGroup.CDATA);
                // Only the current language's name is added to each group.
                targetGroup.AddLocalizedName(CultureSettings.Language, lxdTargetGroup.GetLocalizedCDATA(CultureSettings.Language));
                targetGroups.Add(targetGroup);
            }

            return new TargetGroupsConfiguration(targetGroups, mapping);
        }

        /// <summary>
        /// No device description names the layers, so a layer is shown by its number.
        /// </summary>
        public string GetLayerText(IDevice device, int layerId)
        {
            return layerId.ToString(CultureSettings.RegionalSettings);
        }

        public string GetEventText(IDevice device, ushort textRefId, ushort eventId)
        {
            this.InitializeDependencies();
            // The description is fetched again on each call; nothing is cached here.
            return new EventDescriptionList(this.LxdDescriptionManager.GetLxd(device)?.ErrorList).GetEventText(textRefId, eventId);
        }

        /// <summary>
        /// An event of a slave reached over the communication path is looked up in the slave's description.
        /// </summary>
        public string GetEventText(IDevice device, ushort textRefId, ushort eventId, string communicationPath)
        {
            // A null or empty path means the device's own event, looked up in its own description.
            if (string.IsNullOrEmpty(communicationPath))
            {
                return this.GetEventText(device, textRefId, eventId);
            }

            this.InitializeDependencies();
            var mergedLogbook = new MergedLogbook(device, null, null);
            // Returns null when the resolver finds no descriptions for the path.
            return this.LogbookResolver.GetEventDescriptions(device, mergedLogbook, communicationPath)?.GetEventText(textRefId, eventId);
        }

        private Logbook LoadLogbook(IDevice device, CancellationToken cancellationToken, IProgress<Percentage> progress)
        {
            this.OnStateChanged(LoadState.Initializing, Resources.ExportLogBook, false);
            var connection = this.ConnectionManager.GetConnection(device);
            // Without a connection, no command is sent and the failure is shown as a dialog.
            if (connection == null)
            {
                this.OnStateChanged(LoadState.Failed, Resources.NoConnection, true);
                return null;
            }

            // The upload reads the file that this export writes at FileAddress, so a failed export
            // stops the load.
            if (!this.DeviceCommands.CreateDeviceCommand(device, DeviceCommand.ExportLogFileCommand).Execute())
            {
                this.OnStateChanged(LoadState.Failed, Resources.ExportLogBookFailed, true);
                return null;
            }

            // Cancellation is checked only between steps. The token is not passed to the commands
            // or to ReadFile, so an export or upload already running is not interrupted.
            if (this.Aborted(cancellationToken))
            {
                return null;
            }

            this.OnStateChanged(LoadState.Reading, Resources.UploadLogBook, false);
            // Upload progress goes to the caller's progress sink. A failed upload returns before
            // the delete command, so the exported file stays on the device.
            var fileResult = this.DeviceFileServices.ReadFile(connection, FileAddress, progress);
            if (fileResult.HasError)
            {
                this.OnStateChanged(LoadState.Failed, Resources.UploadLogBookFailed, true);
                return null;
            }

            // A failed delete is only traced as a warning; the logbook already read is still
            // analysed.
            if (!this.DeviceCommands.CreateDeviceCommand(device, DeviceCommand.DeleteLogFileCommand).Execute())
            {
                this.tracing.Warn(Resources.DeleteLmhFileFailed, FileAddress);
            }

            // Checked after the delete command, so a cancellation here stops once the device has
            // been asked to remove the exported file.
            if (this.Aborted(cancellationToken))
            {
                return null;
            }

            this.OnStateChanged(LoadState.Reading, Resources.AnalyzingLogBook, false);
            var reader = new Reader(CultureSettings.RegionalSettings);
            // The uploaded bytes are parsed from memory. The reader keeps the logbook it built,
            // and that logbook is returned on success.
            var result = reader.ReadLogFile(new MemoryStream(fileResult.ResultObject));
            if (!result.Success)
            {
                // A popup message takes precedence and shows a dialog; without one, the plain
                // message is reported with no dialog. For example, PopupMessage null with Message
                // set gives Failed, Message, false.
                this.OnStateChanged(LoadState.Failed, result.PopupMessage ?? result.Message, result.PopupMessage != null);
                return null;
            }

            this.OnStateChanged(LoadState.Finished, result.Message, false);
            return reader.Logbook;
        }

        private bool Aborted(CancellationToken cancellationToken)
        {
            // The Aborted state is raised here, so each step that checks for cancellation reports
            // it the same way before returning null.
            if (cancellationToken.IsCancellationRequested)
            {
                this.OnStateChanged(LoadState.Aborted, Resources.LoadLogbookAborted, false);
            }

            return cancellationToken.IsCancellationRequested;
        }

        private void OnStateChanged(LoadState state, string message, bool showDialog)
        {
            // Handlers run synchronously on the calling thread; with no subscribers, nothing
            // happens.
            this.LoadLogbookStateChanged?.Invoke(this, new LoadLogbookStateChangedEventArgs(state, message, showDialog));
        }

        private void InitializeDependencies()
        {
            // Only DeviceCommands is checked. When it is set, no other dependency property is
            // filled here, even if it is null.
            if (this.DeviceCommands == null)
            {
                SystemManager.InjectServices(this);
            }
        }
    }
}
