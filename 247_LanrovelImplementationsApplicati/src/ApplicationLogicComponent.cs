/*
 * Coordinates the device workflow of the engineering application. It identifies and creates
 * devices on connections, puts online devices into an online root folder and offline devices into
 * an offline folder, removes project elements, and closes communication channels that no remaining
 * device uses. Every collaborating service is reached through a Dependency property whose getter
 * calls SystemManager.InjectServices while its backing field is still null. Additions and removals
 * go through the project manager, the connection manager and the device manager in a fixed order,
 * and most removal paths end with DisconnectUnusedChannels. The session-storage methods write
 * connections, credentials, offline files, selections and links as position-keyed lists, so the
 * device order at store time decides the stored indices.
 */
namespace Lanrovel.Implementations.ApplicationLogic
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Configuration.Contracts.Model;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services.Identification;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.Infrastructure.ProgressNotification;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.Security.Contracts.Services;
    using Lanrovel.Implementations.ApplicationLogic.DataElements;
    using Lanrovel.Implementations.ApplicationLogic.DoubleAxisWindow;
    using Lanrovel.Implementations.ApplicationLogic.Properties;
    using DorsaVo;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Model.ProjectManager;

    using Microsoft.Practices.Unity;

    using Engineering.WpfInfrastructure;
    using Iodd.Abstractions;

    [Component]
    public class ApplicationLogicComponent : IApplicationLogic
    {
        /// <summary>
        /// Tracing sink created once in the constructor. The public service methods wrap their work
        /// in EnterService and LeaveService calls on it, and FindCommonAncestor reports swallowed
        /// exceptions through it.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Private monitor shared by GetParentOfflineFolder and GetOnlineRootFolder. Within this
        /// instance it makes the check for an existing root folder and the creation of a missing
        /// one a single step, so two callers cannot both see no folder and both create one.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Option names passed to GetFolderBrowserConfiguration in StoreOfflineDeviceDetails; the
        /// first names the stored folder list, the second the last selected folder.
        /// </summary>
        private const string FolderListOption = "OfflineFolders";
        private const string LastSelectedFolderOption = "LastSelectedOfflineFolder";

        /// <summary>
        /// Assigned only by StoreOfflineDeviceDetails, which replaces it on every call before
        /// reading LastSelectedFolder from it.
        /// </summary>
        private IFolderBrowserConfiguration folderBrowserConfiguration;

        private IDeviceManager deviceManager;

        private IDeviceModuleManager deviceModuleManager;

        private IConnectionManager connectionManager;

        private Engineering.Device.Contracts.Services.Identification.IIdentification identification;

        private IDeviceStrategyManager deviceStrategyManager;

        private ICommunication communication;

        private ICommunicationAdapterPool communicationAdapterPool;

        private IApplicationManager applicationManager;

        private Engineering.ProjectManager.Contracts.Services.IProjectManager projectManager;

        private IConfiguration configuration;

        private IApplicationController applicationController;

        private IParameterManager parameterManager;

        private Engineering.ProjectManager.Contracts.Services.IObjectFactory objectFactory;

        private Engineering.Navigator.Contracts.Services.INavigator navigator;

        private IDeviceApplicationManager deviceApplicationManager;

        private IDescriptionManager descriptionManager;

        private ILxdDescriptionManager lxdDescriptionManager;

        private IDoubleAxes doubleAxes;

        private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        private IIoLinkConfigurationManager ioLinkConfigurationManager;

        private ITerminalFunctionIdentification terminalFunctionIdentification;

        private IIoLinkMappingObserver ioLinkMappingObserver;

        /// <summary>
        /// Only the tracing is set here. Every service arrives later, through property injection or
        /// through the lazy InjectServices fallback in each getter.
        /// </summary>
        public ApplicationLogicComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        /// <value>
        /// The device manager.
        /// </value>
        [Dependency]
        public IDeviceManager DeviceManager
        {
            // Lazy-injection pattern that every service property below repeats, except
            // DeviceLinks. While the backing field is null, InjectServices is asked to fill this
            // instance, and then the field is returned. If injection cannot supply the service,
            // the getter returns null and every later read tries injection again.
            get
            {
                if (this.deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceManager;
            }

            set
            {
                this.deviceManager = value;
            }
        }

        /// <summary>
        /// Gets the module manager.
        /// </summary>
        /// <value>
        /// The module manager.
        /// </value>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager
        {
            get
            {
                if (this.deviceModuleManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceModuleManager;
            }

            set
            {
                this.deviceModuleManager = value;
            }
        }

        /// <summary>
        /// Gets the connection manager.
        /// </summary>
        /// <value>
        /// The connection manager.
        /// </value>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set
            {
                this.connectionManager = value;
            }
        }

        /// <summary>
        /// Gets the identification.
        /// </summary>
        /// <value>
        /// The identification.
        /// </value>
        [Dependency]
        public Engineering.Device.Contracts.Services.Identification.IIdentification Identification
        {
            get
            {
                if (this.identification == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.identification;
            }

            set
            {
                this.identification = value;
            }
        }

        /// <summary>
        /// Gets the strategy manager.
        /// </summary>
        /// <value>
        /// The strategy manager.
        /// </value>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }

            set
            {
                this.deviceStrategyManager = value;
            }
        }

        /// <summary>
        /// Gets the communication adapter.
        /// </summary>
        /// <value>
        /// The communication adapter.
        /// </value>
        [Dependency]
        public ICommunication Communication
        {
            get
            {
                if (this.communication == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communication;
            }

            set
            {
                this.communication = value;
            }
        }

        /// <summary>
        /// Gets the communication adapter pool.
        /// </summary>
        /// <value>
        /// The communication adapter pool.
        /// </value>
        [Dependency]
        public ICommunicationAdapterPool CommunicationAdapterPool
        {
            get
            {
                if (this.communicationAdapterPool == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communicationAdapterPool;
            }

            set
            {
                this.communicationAdapterPool = value;
            }
        }

        /// <summary>
        /// Gets the application manager.
        /// </summary>
        /// <value>
        /// The application manager.
        /// </value>
        [Dependency]
        public IApplicationManager ApplicationManager
        {
            get
            {
                if (this.applicationManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.applicationManager;
            }

            set
            {
                this.applicationManager = value;
            }
        }

        /// <summary>
        /// Gets the project manager.
        /// </summary>
        /// <value>
        /// The project manager.
        /// </value>
        [Dependency]
        public Engineering.ProjectManager.Contracts.Services.IProjectManager ProjectManager
        {
            get
            {
                if (this.projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.projectManager;
            }

            set
            {
                this.projectManager = value;
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        [Dependency]
        public IConfiguration Configuration
        {
            get
            {
                if (this.configuration == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.configuration;
            }

            set
            {
                this.configuration = value;
            }
        }

        /// <summary>
        /// Gets the application controller.
        /// </summary>
        /// <value>
        /// The application controller.
        /// </value>
        [Dependency]
        public IApplicationController ApplicationController
        {
            get
            {
                if (this.applicationController == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.applicationController;
            }

            set
            {
                this.applicationController = value;
            }
        }

        /// <summary>
        /// Gets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set
            {
                this.parameterManager = value;
            }
        }

        /// <summary>
        /// Gets the object factory.
        /// </summary>
        /// <value>
        /// The object factory.
        /// </value>
        [Dependency]
        public Engineering.ProjectManager.Contracts.Services.IObjectFactory ObjectFactory
        {
            get
            {
                if (this.objectFactory == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.objectFactory;
            }

            set
            {
                this.objectFactory = value;
            }
        }

        [Dependency]
        public Engineering.Navigator.Contracts.Services.INavigator Navigator
        {
            get
            {
                if (this.navigator == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.navigator;
            }

            set
            {
                this.navigator = value;
            }
        }

        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager
        {
            get
            {
                if (this.deviceApplicationManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceApplicationManager;
            }

            set
            {
                this.deviceApplicationManager = value;
            }
        }

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }

            set
            {
                this.descriptionManager = value;
            }
        }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        [Dependency]
        public IDoubleAxes DoubleAxes
        {
            get
            {
                if (this.doubleAxes == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.doubleAxes;
            }

            set
            {
                this.doubleAxes = value;
            }
        }

        /// <summary>
        /// Unlike the other services, this auto-property has no lazy InjectServices fallback, so it
        /// holds only what the container assigned. The HasLink, UseSharedDeviceDescription and
        /// RemoveLink calls further down go straight to it.
        /// </summary>
        [Dependency]
        public IDeviceLinks DeviceLinks { get; set; }

        [Dependency]
        public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            get
            {
                if (this.ioLinkDeviceDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.ioLinkDeviceDescriptionManager;
            }

            set
            {
                this.ioLinkDeviceDescriptionManager = value;
            }
        }

        [Dependency]
        public IIoLinkConfigurationManager IoLinkConfigurationManager
        {
            get
            {
                if (this.ioLinkConfigurationManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.ioLinkConfigurationManager;
            }

            set
            {
                this.ioLinkConfigurationManager = value;
            }
        }

        [Dependency]
        public ITerminalFunctionIdentification TerminalFunctionIdentification
        {
            get
            {
                if (this.terminalFunctionIdentification == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.terminalFunctionIdentification;
            }

            set
            {
                this.terminalFunctionIdentification = value;
            }
        }

        [Dependency]
        public IIoLinkMappingObserver IoLinkMappingObserver
        {
            get
            {
                if (this.ioLinkMappingObserver == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.ioLinkMappingObserver;
            }

            set
            {
                this.ioLinkMappingObserver = value;
            }
        }

        #region IApplicationLogic implementation

        /// <summary>
        /// Query whether the specified connection is in use by at least one device.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>True if the specified connection is in use by at least one device, false otherwise.</returns>
        public bool IsConnectionInUse(IConnection connection)
        {
            this.tracing.EnterService(connection);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            bool result = false;
            // The connection counts as in use as soon as the connection manager reports one or
            // more connectable elements for it; an empty result gives false.
            if (this.ConnectionManager.GetConnectableElements(connection).Count > 0)
            {
                result = true;
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Close all communication channels which are not used by any device.
        /// </summary>
        public void CloseUnusedCommunicationChannels()
        {
            this.tracing.EnterService();

            // Delegates to DisconnectUnusedChannels, which closes every open pool channel that no
            // device or unidentified device still references.
            this.DisconnectUnusedChannels();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Creates a device from the specified identification result.
        /// </summary>
        /// <param name="identificationResult">The identification result of the device to create.</param>
        /// <returns>The created device.</returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice CreateDevice(IIdentificationResult identificationResult)
        {
            this.tracing.EnterService(identificationResult);
            if (identificationResult == null)
            {
                throw new ArgumentNullException("identificationResult");
            }

            // This overload passes no IO-Link flag, so CreateDeviceInternal uses its default of
            // false and leaves the port descriptions in the result untouched. The result is null
            // when the identification result has no selected description or the device manager
            // creates nothing.
            var result = this.CreateDeviceInternal(identificationResult);

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Creates a device from the specified identification result and optionally identify IO-Link devices.
        /// </summary>
        /// <param name="identificationResult">The identification result of the device to create.</param>
        /// <param name="identifyIoLinkDevices">if set to <c>true</c> [identify io link devices].</param>
        /// <returns>The created device.</returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice CreateDevice(IIdentificationResult identificationResult, bool identifyIoLinkDevices)
        {
            this.tracing.EnterService(identificationResult);
            if (identificationResult == null)
            {
                throw new ArgumentNullException("identificationResult");
            }

            // With identifyIoLinkDevices set, CreateDeviceInternal also assigns per-port IODD
            // descriptions when the new device is an IO-Link master, and then clears the result's
            // port dictionary.
            var result = this.CreateDeviceInternal(identificationResult, identifyIoLinkDevices);

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Adds a device to the specified connection.
        /// </summary>
        /// <param name="connection">The connection to the device.</param>
        /// <returns>The added device.</returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice AddDevice(IConnection connection)
        {
            this.tracing.EnterService(connection);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // Forwards with no identification process handler. That overload in turn reaches the
            // four-argument one with no preselected description and no progress reporter.
            var result = this.AddDevice(connection, null);

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Adds a device to the specified connection.
        /// </summary>
        /// <param name="connection">The connection to the device.</param>
        /// <param name="identificationProcessHandler">The identification process.</param>
        /// <returns>The added device.</returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice AddDevice(IConnection connection, IIdentificationProcessHandler identificationProcessHandler)
        {
            this.tracing.EnterService(connection, identificationProcessHandler);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // No device description and no progress reporter are supplied, so identification runs
            // with its second argument true, which is the mode used when nothing is preselected.
            var result = this.AddDevice(connection, null, identificationProcessHandler, null);

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Adds a device to the specified connection.
        /// </summary>
        /// <param name="connection">The connection to the device.</param>
        /// <param name="deviceDescription">The device description, can be null</param>
        /// <param name="identificationProcessHandler">The identification process.</param>
        /// <param name="progress">The optional progress to get percentages of the identification process.</param>
        /// <returns>
        /// The added device.
        /// </returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice AddDevice(
            IConnection connection,
            IDeviceDescription deviceDescription,
            IIdentificationProcessHandler identificationProcessHandler,
            Progress<Percentage> progress)
        {
            this.tracing.EnterService(connection, deviceDescription, identificationProcessHandler);
            IDevice result;
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // The second argument is true exactly when the caller gave no description, and the
            // third is always true here. The handler and the optional progress reporter are passed
            // through unchanged.
            var identificationResult = this.Identification.Identify(connection, deviceDescription == null, true, identificationProcessHandler, progress);

            // A caller-supplied description is used only when identification also found a
            // description, the strategy for that found description supports refinement, and it
            // declares the supplied description compatible. In every other case the supplied
            // description is ignored.
            if (deviceDescription != null && identificationResult.SelectedDescription != null)
            {
                var strategy = this.GetIdentificationStrategy(connection, identificationResult.SelectedDescription);
                var refinementStrategy = strategy as IIdentificationWithRefinement;
                if (refinementStrategy != null && refinementStrategy.IsCompatible(deviceDescription))
                {
                    identificationResult.RefineDeviceDescription(deviceDescription);
                }
            }

            // Creation needs both an identified description and permission from the device
            // security information. The created device is connected before it is inserted into the
            // online root folder. In the other branch an unidentified device goes into the online
            // folder instead and null is returned, so callers must check for null even though
            // nothing was thrown.
            if (identificationResult.SelectedDescription != null && identificationResult.DeviceSecurity.DeviceCreationPermitted)
            {
                result = this.CreateDeviceInternal(identificationResult, true);
                this.ConnectionManager.Connect(result, connection);
                this.ProjectManager.Insert(this.GetOnlineRootFolder(), result);
            }
            else
            {
                result = null;
                var unidentifiedDevice = this.CreateUnidentifiedDevice(connection, identificationResult);
                this.ProjectManager.Insert(this.GetOnlineRootFolder(), unidentifiedDevice);
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Adds the device.
        /// This device could be already instantiated, for example within another tool like 'AddNewDevice', 'CreateNewApplication'.
        /// </summary>
        /// <param name="device">The device.</param>
        public void AddDevice(IDevice device)
        {
            // The already built device is inserted as it is into the online root folder, which is
            // created on demand. No connection is made and the device is not checked.
            this.tracing.EnterService(device);
            this.ProjectManager.Insert(this.GetOnlineRootFolder(), device);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Adds a device from the specified identification result.
        /// </summary>
        /// <param name="identificationResult">The identification result.</param>
        /// <returns>The added device.</returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice AddDevice(IIdentificationResult identificationResult)
        {
            this.tracing.EnterService(identificationResult);
            if (identificationResult == null)
            {
                throw new ArgumentNullException("identificationResult");
            }

            // The device is created with IO-Link identification enabled, connected through the
            // connection stored in the identification result, and only then inserted into the
            // online root folder.
            var result = this.CreateDeviceInternal(identificationResult, true);
            this.ConnectionManager.Connect(result, identificationResult.Connection);
            this.ProjectManager.Insert(this.GetOnlineRootFolder(), result);

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Builds offline devices from a description without any connection. When the description
        /// can be a double axis, a modal dialog decides: cancelling returns an empty list and
        /// creates nothing, and choosing double axis creates a second device with the same
        /// description and name and links the two. The returned list holds one or two devices in
        /// creation order, and each is inserted into the offline folder resolved from the current
        /// selection.
        /// </summary>
        public IEnumerable<IDevice> AddDevices(IDeviceDescription deviceDescription, string deviceName)
        {
            if (deviceDescription == null)
            {
                throw new ArgumentNullException(nameof(deviceDescription));
            }

            var result = new List<IDevice>();

            // Item1 means the insert was confirmed and Item2 means double axis was chosen. The
            // default (false, false) is kept only when the description cannot be a double axis;
            // then Item1 is never checked and exactly one single-axis device is made.
            var doubleAxisResults = new Tuple<bool, bool>(false, false);

            if (this.DoubleAxes.CanBeDoubleAxis(deviceDescription))
            {
                doubleAxisResults = CheckInsertDoubleAxisDevices();

                if (doubleAxisResults.Item1 == false)
                {
                    return result;
                }
            }

            var newDevice1 = this.DeviceManager.CreateDevice(deviceDescription);
            this.DeviceManager.SetDeviceName(newDevice1, deviceName);
            result.Add(newDevice1);

            // The target folder is resolved once and used for every created device, so a second
            // axis always lands in the same folder as the first.
            var offlineFolder = this.GetParentOfflineFolder();
            // Only IO-Link masters get their IODD assignments refreshed and mapping observation
            // started, and the null-conditional calls skip either step when that service is
            // absent. This is done for the first device only; the second axis device created below
            // does not pass through this step.
            if ((this.IoLinkConfigurationManager != null) && this.IoLinkConfigurationManager.IsIoLinkMaster(newDevice1))
            {
                this.TerminalFunctionIdentification?.RefreshIoddAssignments(newDevice1);
                this.IoLinkMappingObserver?.StartObservation(newDevice1);
            }

            if (doubleAxisResults.Item2) // Do we have additional device.
            {
                var newDevice2 = this.DeviceManager.CreateDevice(deviceDescription);
                this.DeviceManager.SetDeviceName(newDevice2, deviceName);
                this.DoubleAxes.AddDoubleAxis(newDevice1, newDevice2);
                result.Add(newDevice2);
            }
            else
            {
                // Any single device, including one from a description that can never be a double
                // axis, gets its axis type written as single axis.
                this.DoubleAxes.WriteAxisTypeSingleAxis(newDevice1);
            }

            foreach (var dev in result)
            {
                this.projectManager.Insert(offlineFolder, dev);
            }

            return result;
        }

        /// <summary>
        /// Initialize a device which is saved with a parameter file.
        /// Parameter file has to have one of the following formats:
        /// .lda   (ParameterFileFromDeviceApplication)
        /// .lpc1  (ParameterFileFromController)
        /// </summary>
        /// <param name="ldaFile">The Path to the Parameter file.</param>
        /// <param name="deviceName">The deviceName for the new device.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException" />
        public IDevice AddDevice(FileInfo ldaFile, string deviceName)
        {
            // Validates the file before opening a preview. A preview that cannot be opened raises
            // ApplicationException instead of returning null. The new device goes into the offline
            // folder chosen from the current selection.
            if (ldaFile == null)
            {
                throw new ArgumentNullException(nameof(ldaFile));
            }

            if (!ldaFile.Exists)
            {
                throw new FileNotFoundException(ldaFile.FullName);
            }

            var ldaPreview = this.DeviceApplicationManager.OpenPreview(ldaFile);
            if (ldaPreview != null)
            {
                var device = this.DeviceApplicationManager.CreateDevice(ldaPreview);
                var offlineFolder = this.GetParentOfflineFolder();
                // The device name parameter replaces the name produced by CreateDevice.
                this.DeviceManager.SetDeviceName(device, deviceName);
                this.projectManager.Insert(offlineFolder, device);
                return device;
            }

            throw new ApplicationException("Can not open LDA preview");
        }

        public void AddDevice(FileInfo ldaFile)
        {
            // Unlike the overload above, this one keeps the name that CreateDevice produced. It
            // does nothing when the preview cannot be opened, and raises no exception for that
            // case.
            var ldaPreview = this.DeviceApplicationManager.OpenPreview(ldaFile);
            if (ldaPreview != null)
            {
                var device = this.DeviceApplicationManager.CreateDevice(ldaPreview);
                var offlineFolder = this.GetParentOfflineFolder();
                this.projectManager.Insert(offlineFolder, device);
            }
        }

        /// <summary>
        /// Removes the specified device.
        /// </summary>
        /// <param name="device">The device to remove.</param>
        /// <exception cref="ArgumentNullException" />
        public void RemoveDevice(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Disconnecting first lets the connection manager still find the device's connection.
            // Channel cleanup runs after deletion, so the in-use channel set is gathered only from
            // the devices that remain.
            if (this.ConnectionManager.GetConnectionState(device) != ConnectionState.Disconnected)
            {
                this.ConnectionManager.Disconnect(device);
            }

            this.DeviceManager.DeleteDevice(device);

            this.DisconnectUnusedChannels();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Removes the specified devices.
        /// </summary>
        /// <param name="devices">The devices to remove.</param>
        /// <exception cref="ArgumentNullException" />
        public void RemoveDevices(IEnumerable<IDevice> devices)
        {
            this.tracing.EnterService(devices);
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            // Each connected device is disconnected one at a time. Deletion then happens in a
            // single DeleteDevices call, and channel cleanup runs once at the end rather than once
            // per device.
            foreach (var device in devices)
            {
                if (this.ConnectionManager.GetConnectionState(device) != ConnectionState.Disconnected)
                {
                    this.ConnectionManager.Disconnect(device);
                }
            }

            this.DeviceManager.DeleteDevices(devices);

            this.DisconnectUnusedChannels();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Gets all unidentified devices in the project.
        /// </summary>
        public ReadOnlyCollection<IUnidentifiedDevice> UnidentifiedDevices
        {
            // The unidentified devices will not be saved using a file.
            // They are all in the current project. (saveproject)
            get
            {
                // Queried anew from the current project on every read. DisconnectUnusedChannels
                // reads it to learn which channels unidentified devices still hold.
                return
                    new ReadOnlyCollection<IUnidentifiedDevice>(
                        this.ProjectManager.GetElementsByType<IUnidentifiedDevice>(
                            this.ProjectManager.CurrentProject,
                            true));
            }
        }

        /// <summary>
        /// Adds a unidentified device to the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="reason">The reason why the device is unidentified</param>
        /// <returns>The added unidentified device.</returns>
        public IUnidentifiedDevice AddUnidentifiedDevice(IConnection connection, UnidentificationReason reason = UnidentificationReason.Unknown)
        {
            this.tracing.EnterService(connection);
            // No identification result is given here, so null is stored as the identification
            // result of the new unidentified device.
            var result = this.CreateUnidentifiedDevice(connection, null, reason);
            this.ProjectManager.Insert(this.GetOnlineRootFolder(), result);

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Adds a unidentified device from the specified identification result.
        /// </summary>
        /// <param name="identificationResult">The identification result.</param>
        /// <param name="reason">The reason why the device is unidentified</param>
        /// <returns>The added unidentified device.</returns>
        public IUnidentifiedDevice AddUnidentifiedDevice(IIdentificationResult identificationResult, UnidentificationReason reason = UnidentificationReason.Unknown)
        {
            this.tracing.EnterService(identificationResult);
            // The connection is taken from the identification result, and the result itself is
            // stored with the unidentified device through the connection manager.
            var result = this.CreateUnidentifiedDevice(identificationResult.Connection, identificationResult, reason);
            this.ProjectManager.Insert(this.GetOnlineRootFolder(), result);

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Removes the specified unidentified device.
        /// </summary>
        /// <param name="unidentifiedDevice">The unidentified device to remove.</param>
        /// <exception cref="ArgumentNullException" />
        public void RemoveUnidentifiedDevice(IUnidentifiedDevice unidentifiedDevice)
        {
            this.tracing.EnterService(unidentifiedDevice);
            if (unidentifiedDevice == null)
            {
                throw new ArgumentNullException("unidentifiedDevice");
            }

            // The unidentified device leaves the project before cleanup, so its channel no longer
            // counts as used when DisconnectUnusedChannels gathers the remaining elements.
            this.ProjectManager.Remove(unidentifiedDevice);
            this.DisconnectUnusedChannels();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Prepares everything for shutdown of the application.
        /// </summary>
        public void ShutDown()
        {
            this.tracing.EnterService();

            // The same device collection is used first for deletion and then to log each device
            // out of the security service. The logout loop is skipped when no security service is
            // registered.
            var devices = this.DeviceManager.Devices;

            this.DeviceManager.DeleteDevices(devices);

            var securityService = SystemManager.GetService<ISecurityService>();
            if (securityService != null)
            {
                foreach (var device in devices)
                {
                    securityService.LogOut(device);
                }
            }

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Stores the current connections.
        /// </summary>
        public void StoreConnections()
        {
            var channels = new List<string>();
            var connections = new List<string>();

            // Devices without a connection are skipped. Channel ids and connection ids are
            // appended in step, so entry i of ReconnectChannel belongs to entry i of
            // ReconnectConnection.
            foreach (var device in this.DeviceManager.Devices)
            {
                var connection = this.ConnectionManager.GetConnection(device);
                if (connection != null)
                {
                    // Credentials are keyed by the index the connection is about to take, because
                    // connections.Count is read before the Add below. For example, the first
                    // connected device with stored credentials writes UserName0 and Password0, and
                    // the third connected device writes UserName2 even when the second had none.
                    if (connection.UserIdentity != null && connection.StoreCredentials)
                    {
                        Configuration.SetValue(
                            StorageOption.SessionStorage,
                            string.Format(CultureInfo.InvariantCulture, "UserName{0}", connections.Count),
                            connection.UserIdentity.Username);
                        Configuration.SetValue(
                            StorageOption.SessionStorage,
                            string.Format(CultureInfo.InvariantCulture, "Password{0}", connections.Count),
                            connection.UserIdentity.Password);
                    }

                    channels.Add(connection.Channel.Id);
                    connections.Add(connection.Id);
                }
            }

            //// save connections
            this.Configuration.SetList(StorageOption.SessionStorage, "ReconnectChannel", channels);
            this.Configuration.SetList(StorageOption.SessionStorage, "ReconnectConnection", connections);
        }

        /// <summary>
        /// Stores the offline device details.
        /// </summary>
        public void StoreOfflineDeviceDetails()
        {
            var files = new List<string>();
            var folders = new List<string>();

            //// save offlinefolder information
            var offlineFrame = SystemManager.GetService<IOfflineFrameFacade>();
            // Reloaded on every call, so the stored folder follows the current configuration
            // rather than an earlier read.
            this.folderBrowserConfiguration = Configuration.GetFolderBrowserConfiguration(FolderListOption, LastSelectedFolderOption, null);
            // Without a last selected folder, both lists stay empty and are still written at the
            // end of the method.
            if (this.folderBrowserConfiguration.LastSelectedFolder != null)
            {
                folders.Add(this.folderBrowserConfiguration.LastSelectedFolder);
                // Requires an offline root. Each device under it that has a device file adds one
                // path, in the order the project manager returns the devices.
                if ((offlineFrame.OfflineFolderRoot != null) && this.ProjectManager.GetElementsByType<IDevice>(offlineFrame.OfflineFolderRoot, true) != null)
                {
                    foreach (IDevice device in this.ProjectManager.GetElementsByType<IDevice>(offlineFrame.OfflineFolderRoot, true))
                    {
                        var deviceDataElement = this.GetDeviceFileFromDevice(device);
                        if (deviceDataElement != null)
                        {
                            var deviceFullPath = deviceDataElement.File.FullName;
                            
                            // The folder text is removed wherever it occurs in the full path,
                            // which leaves a path relative to the folder. For example, folder
                            // C:\Work and file C:\Work\Axis.lda give \Axis.lda. An empty folder
                            // string leaves the full path unchanged.
                            if(!string.IsNullOrEmpty(folders[0]))
                                deviceFullPath = deviceFullPath.Replace(folders[0], "");

                            files.Add(deviceFullPath);
                        }
                    }
                }
            }

            // ReopenProject holds at most one entry, the last selected folder; ReopenFile holds
            // the folder-relative device paths.
            this.Configuration.SetList(StorageOption.SessionStorage, "ReopenProject", folders);
            this.Configuration.SetList(StorageOption.SessionStorage, "ReopenFile", files);
        }

        /// <summary>
        /// Stores the selected device details.
        /// </summary>
        /// <param name="connectionInformationList">The connection information list.</param>
        /// <param name="offlineDeviceInformation">The offline device information.</param>
        public void StoreSelectedDeviceDetails(IEnumerable<ConnectionInformation> connectionInformationList, OfflineDeviceInformation offlineDeviceInformation)
        {
            //// save selected device information
            // files
            this.configuration.SetList(StorageOption.SessionStorage, "ReselectFiles", this.GetSelectedOfflineDeviceIndices(offlineDeviceInformation));
            // Both lists hold zero-based positions as strings, taken from the navigator's current
            // selection at the moment of the call.
            this.configuration.SetList(StorageOption.SessionStorage, "ReselectConnections", this.GetSelectedOnlineDeviceIndices(connectionInformationList));
        }

        /// <summary>
        /// Gets the selected online device indices.
        /// </summary>
        /// <param name="connectionInformationList">The connection information list.</param>
        /// <returns></returns>
        public List<string> GetSelectedOnlineDeviceIndices(IEnumerable<ConnectionInformation> connectionInformationList)
        {
            // For each selected online device, its position in connectionInformationList is found
            // by matching connection ids and stored as a string; a device with no matching entry
            // adds nothing. Example: entries with ids c1, c2, c3 and selected devices on c3 then
            // c1 give "2" and "0", in selection order.
            var selectedOnlineDevices = this.navigator.SelectedOnlineDevices;

            var storedSelectedDevices = new List<string>();

            if (selectedOnlineDevices.Count > 0)
            {
                foreach (var device in selectedOnlineDevices)
                {
                    var index = 0;

                    var connection = this.ConnectionManager.GetConnection(device);
                    foreach (var connectionInformation in connectionInformationList)
                    {
                        if (connection.Id == connectionInformation.ConnectionId)
                        {
                            storedSelectedDevices.Add(index.ToString());
                            break;
                        }

                        index++;
                    }
                }
            }

            return storedSelectedDevices;
        }

        /// <summary>
        /// Gets the selected offline device indices.
        /// </summary>
        /// <param name="offlineDeviceInformation">The offline device information.</param>
        /// <returns></returns>
        public List<string> GetSelectedOfflineDeviceIndices(OfflineDeviceInformation offlineDeviceInformation)
        {
            // Same approach for the offline selection, matching the device file's full path
            // against DeviceFullPaths. A selected device without a device file never matches and
            // adds nothing.
            var selectedDevices = this.navigator.SelectedOfflineDevices;

            var storedSelectedDevices = new List<string>();

            if (selectedDevices.Count > 0)
            {
                foreach (var device in selectedDevices)
                {
                    var index = 0;

                    foreach (var fullpath in offlineDeviceInformation.DeviceFullPaths)
                    {
                        var deviceDataElement = this.GetDeviceFileFromDevice(device);
                        if (deviceDataElement != null && deviceDataElement.File.FullName == fullpath)
                        {
                            storedSelectedDevices.Add(index.ToString());
                            break;
                        }

                        index++;
                    }
                }
            }

            return storedSelectedDevices;
        }

        /// <summary>
        /// Stores the linked devices details.
        /// </summary>
        /// <param name="connectionInformationList">The connection information list.</param>
        public void StoreLinkedDevicesDetails(IEnumerable<ConnectionInformation> connectionInformationList)
        {
            // Walks all devices under the offline root in the order the project manager returns
            // them. It records the zero-based positions of linked devices and, among those, of the
            // ones that use a shared device description. The position counts every device, linked
            // or not.
            var offlineFrame = SystemManager.GetService<IOfflineFrameFacade>();

            var devices = this.ProjectManager.GetElementsByType<IDevice>(offlineFrame.OfflineFolderRoot, true);
            var linkedBuilder = new StringBuilder();

            var commonDescriptionBuilder = new StringBuilder();

            var position = 0;
            foreach (var device in devices)
            {
                if (this.DeviceLinks.HasLink(device))
                {
                    linkedBuilder.Append($"{position},");

                    // Check whether the device uses shared device description
                    if (this.DeviceLinks.UseSharedDeviceDescription(device))
                    {
                        commonDescriptionBuilder.Append($"{position},");
                    }
                }

                position++;
            }

            // The trailing comma is trimmed, so links at positions 0 and 2 give "0,2", and no
            // links give an empty string.
            this.configuration.SetValue(StorageOption.SessionStorage, "RelinkFileToConnection", linkedBuilder.ToString().TrimEnd(new[] { ',' }));

            this.configuration.SetValue(StorageOption.SessionStorage, "CommonDeviceDescriptionFromFile", commonDescriptionBuilder.ToString().TrimEnd(new[] { ',' }));
        }

        /// <summary>
        /// Gets or sets a value indicating whether [view only mode active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [view only mode is active]; otherwise, <c>false</c>.
        /// </value>
        [Obsolete("Please use the property 'ApplicationSwitches'.")]
        public bool IsViewOnlyModeActive
        {
            // Reads and writes the ViewOnlyMode bit of the controller's switches. Setting or
            // clearing it leaves all other switch bits unchanged.
            get
            {
                return this.ApplicationController.IsSwitchSet(ApplicationSwitches.ViewOnlyMode);
            }

            set
            {
                if (value)
                {
                    this.ApplicationController.Switches |= ApplicationSwitches.ViewOnlyMode; // set switch viewonlymode to on
                }
                else
                {
                    this.ApplicationController.Switches &= ~ApplicationSwitches.ViewOnlyMode; // set switch viewonlymode to off
                }
            }
        }

        /// <summary>
        /// Removes the project elements in the specified collection.
        /// </summary>
        /// <param name="elements">The elements to be removed.</param>
        public void RemoveProjectElements(IEnumerable<IProjectElement> elements)
        {
            this.tracing.EnterService(elements);
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }

            // The input is copied so it is enumerated once and every later step works on a stable
            // list.
            var removingElements = new List<IProjectElement>(elements);

            if (removingElements.Count > 0)
            {
                // The selection is expanded first (children, linked axes and emptied parents). The
                // next selection is computed while all of these are still in the project, because
                // GetNextSelection needs their parents and sibling order.
                var removalElements = this.GetRemovingElements(removingElements);
                var nextSelection = this.GetNextSelection(removalElements);

                var eventArgs = new RemovingProjectElementsEventArgs(removalElements);
                // Subscribers may set Cancel. If one does, nothing is logged out, disconnected or
                // removed, and the selection stays, but the channel cleanup below still runs.
                this.OnRemovingProjectElements(eventArgs);

                if (!eventArgs.Cancel)
                {
                    // Logout and disconnection come before ProjectManager.Remove, and the
                    // navigator selection moves only after removal has finished.
                    var securityService = SystemManager.GetService<ISecurityService>();
                    if (securityService != null)
                    {
                        foreach (var element in removalElements)
                        {
                            var device = element as IDevice;
                            if (device != null)
                            {
                                securityService.LogOut(device);
                            }
                        }
                    }

                    this.DisconnectOnlineDevices(removalElements);

                    this.ProjectManager.Remove(removalElements);

                    this.Navigator.SelectElement(nextSelection);
                }
            }

            // Runs even when the input was empty or the removal was cancelled.
            this.DisconnectUnusedChannels();

            this.tracing.LeaveService();
        }

        private IProjectElement GetNextSelection(System.Collections.Generic.IList<IProjectElement> removingElements)
        {
            IProjectElement nextSelection = null;
            // For one element, the next sibling in the navigator's sort order is chosen, otherwise
            // the previous one, otherwise the parent. Example: with siblings A, B, C, removing B
            // selects C, removing C selects B, and removing A when it is the only child selects
            // the parent. An element missing from the sorted list gets index -1, which selects the
            // first sibling when there is one. Without a parent the result is null.
            if (removingElements.Count == 1)
            {
                var onlyElement = removingElements[0];
                var parent = this.ProjectManager.GetParent(onlyElement);
                if (parent != null)
                {
                    var sortedElements = this.Navigator.GetSortedElements(parent);
                    var index = sortedElements.IndexOf(onlyElement);
                    if (index < sortedElements.Count - 1)
                    {
                        nextSelection = sortedElements[index + 1];
                    }
                    else if (index == sortedElements.Count - 1) // is element last in collection?
                    {
                        nextSelection = sortedElements.Count > 1 ? sortedElements[sortedElements.Count - 2] : parent;
                    }
                }
            }
            else
            {
                // For several elements, selection stays inside their deepest common ancestor. It
                // takes the item after the highest-placed removed element, failing that the
                // highest-placed element not being removed, and failing that the ancestor itself.
                // Example with A, B, C, D: removing B and C selects D, removing C and D selects B,
                // and removing all four selects the ancestor. Removed elements that are not direct
                // children have index -1 and never raise greatestIndex, which starts at 0.
                var commonAncestor = this.FindCommonAncestor(removingElements);

                if (commonAncestor != null)
                {
                    var sortedElements = this.Navigator.GetSortedElements(commonAncestor);
                    var greatestIndex = 0;
                    foreach (var element in removingElements)
                    {
                        if (sortedElements.IndexOf(element) > greatestIndex)
                        {
                            greatestIndex = sortedElements.IndexOf(element);
                        }
                    }

                    if (sortedElements.Count > greatestIndex + 1)
                    {
                        nextSelection = sortedElements[greatestIndex + 1];
                    }
                    else
                    {
                        var largestIndex = -1;
                        foreach (var element in sortedElements)
                        {
                            if (!removingElements.Contains(element))
                            {
                                var index = sortedElements.IndexOf(element);
                                if (index > largestIndex)
                                {
                                    largestIndex = index;
                                }
                            }
                        }

                        if (largestIndex >= 0)
                        {
                            nextSelection = sortedElements[largestIndex];
                        }
                        else
                        {
                            nextSelection = commonAncestor;
                        }
                    }
                }
            }

            return nextSelection;
        }

        /// <summary>
        /// The first element's parent chain is stored root first. Each later element climbs its own
        /// chain until it meets an entry in that list, and everything deeper than the meeting point
        /// is cut off, so the last entry is the deepest ancestor shared so far. Example: parents
        /// root, F, G for the first element and root, F, H for the second leave root and F, and F
        /// is returned. Returns null for an empty input.
        /// </summary>
        private IProjectElement FindCommonAncestor(System.Collections.Generic.IList<IProjectElement> removingElements)
        {
            List<IProjectElement> ancestors = null;
            try
            {
                foreach (var element in removingElements)
                {
                    if (ancestors == null)
                    {
                        ancestors = new List<IProjectElement>();
                        var parent = this.ProjectManager.GetParent(element);
                        while (parent != null)
                        {
                            ancestors.Insert(0, parent);
                            parent = this.ProjectManager.GetParent(parent);
                        }
                    }
                    else
                    {
                        var parent = this.ProjectManager.GetParent(element);
                        var indexOfParent = -1;
                        while (parent != null && indexOfParent < 0)
                        {
                            // Matching uses the parent's own Equals. An element whose chain never
                            // meets a stored entry leaves the list unchanged.
                            indexOfParent = ancestors.FindIndex(parent.Equals);
                            if (indexOfParent >= 0)
                            {
                                if (indexOfParent + 1 < ancestors.Count)
                                {
                                    ancestors.RemoveRange(indexOfParent + 1, ancestors.Count - (indexOfParent + 1));
                                }
                            }
                            else
                            {
                                parent = this.ProjectManager.GetParent(parent);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception during the walk is only traced, and the list as built so far is
                // still used below.
                this.tracing.Exception(exception);
            }

            if (ancestors == null)
            {
                return null;
            }

            return ancestors.Last();
        }

        /// <summary>
        /// Non-device elements are skipped. Each device that is not already disconnected is
        /// disconnected, and it loses its device link if it has one, before the project removal
        /// that follows in RemoveProjectElements.
        /// </summary>
        private void DisconnectOnlineDevices(System.Collections.Generic.IList<IProjectElement> removingElements)
        {
            foreach (var element in removingElements)
            {
                var device = element as IDevice;

                // disconnect online devices
                if (device != null)
                {
                    if (this.ConnectionManager.GetConnectionState(device) != ConnectionState.Disconnected)
                    {
                        this.ConnectionManager.Disconnect(device);
                    }

                    // check and remove link
                    if (this.DeviceLinks.HasLink(device))
                    {
                        this.DeviceLinks.RemoveLink(device);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by RemoveProjectElements before anything is removed, with the expanded element
        /// list. Setting Cancel in a handler stops the removal.
        /// </summary>
        public event EventHandler<RemovingProjectElementsEventArgs> RemovingProjectElements;

        /// <summary>
        /// Gets a value indicating whether two devices are compatible.
        /// To ensure this requirement the devices need to be checked at level device and firmware.
        /// </summary>
        /// <param name="device1">The first device.</param>
        /// <param name="device2">The second device.</param>
        /// <returns>True if the two devices are compatible, false otherwise.</returns>
        /// <exception cref="ArgumentNullException" />
        public bool AreDevicesCompatible(IDevice device1, IDevice device2)
        {
            if (device1 == null)
            {
                throw new ArgumentNullException(nameof(device1));
            }

            if (device2 == null)
            {
                throw new ArgumentNullException(nameof(device2));
            }

            // Each device is identified by the encoded type from its description, and if either is
            // missing the result is false. The compatibility strategy is looked up for the first
            // device only, so argument order can matter when the two devices have different
            // strategies. Without a strategy, the encoded types must be equal.
            var identityDevice1 = this.DescriptionManager.GetDescription(device1)?.Identity?.EncodedType;
            var identityDevice2 = this.DescriptionManager.GetDescription(device2)?.Identity?.EncodedType;

            if (identityDevice1 != null && identityDevice2 != null)
            {
                var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceCompatibilityFunctionExtension>(device1);
                if (strategy != null)
                {
                    return strategy.AreDevicesCompatible(identityDevice1, identityDevice2);
                }

                return identityDevice1.Equals(identityDevice2);
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether lda download is supported.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="connectionChannelId">The channel id of the device connection</param>
        /// <param name="ldaEncodedType">Type of the LDA.</param>
        /// <param name="ldaPatterns">The LDA patterns.</param>
        /// <param name="reIdentificationNeeded">Check whether a IdentificationNeeded was set by the Device Specific ActualDeviceApplicationCompatible function</param>
        /// <param name="specificMessage">An error message specific for the device.</param>
        /// <returns>True if the lda download is supported, false otherwise.</returns>
        /// <exception cref="ArgumentNullException" />
        public bool DeviceApplicationDownloadSupported(IDevice device, string connectionChannelId, string ldaEncodedType, IDictionary<ParameterId, string> ldaPatterns, out bool reIdentificationNeeded, out string specificMessage)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The outputs are set to false and null up front, so they are defined on every return
            // path, including when no strategy is consulted.
            bool result = false;

            reIdentificationNeeded = false;
            specificMessage = null;

            // The device's software identity comes from GetLxd. A missing link anywhere in that
            // chain, or a null ldaEncodedType, returns false without consulting a strategy;
            // otherwise a strategy decides, or plain equality of the encoded types.
            var lanrovelSoftwareIdentification = this.LxdDescriptionManager?.GetLxd(device)?.Identity?.LanrovelSoftwareIdentification;

            if (lanrovelSoftwareIdentification?.EncodedType != null && ldaEncodedType != null)
            {
                var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceCompatibilityFunctionExtension>(device);
                if (strategy != null)
                {
                    result = strategy.DeviceApplicationDownloadSupported(lanrovelSoftwareIdentification, connectionChannelId, ldaEncodedType, ldaPatterns, out reIdentificationNeeded, out specificMessage);
                }
                else
                {
                    result = lanrovelSoftwareIdentification.EncodedType.Equals(ldaEncodedType);
                }
            }

            return result;
        }

        public event CancelEventHandler ApplicationClosing;

        /// <summary>
        /// Returns false when nobody has subscribed. Otherwise all handlers share one
        /// CancelEventArgs and the event is raised with a null sender, so the Cancel value left
        /// after the last handler runs is what is returned.
        /// </summary>
        public bool OnApplicationClosing()
        {
            if (this.ApplicationClosing == null)
            {
                return false;
            }
            else
            {
                var cancelArguments = new CancelEventArgs();
                this.ApplicationClosing(null, cancelArguments);
                return cancelArguments.Cancel;
            }
        }

        /// <summary>
        /// Returns the data element of the offline device.
        /// </summary>
        /// <param name="device"></param>
        /// <returns>The data element of the offline device.</returns>
        public IOfflineDeviceDataElement GetOfflineDeviceDataElementFromDevice(IDevice device)
        {
            return this.ProjectManager.GetDataElement<OfflineDeviceDataElement>(device);
        }

        /// <summary>
        /// Returns the device file of the offline device. Null if input device is null.
        /// </summary>
        /// <param name="device">The offline device.</param>
        /// <returns>Device file.</returns>
        public IDeviceFile GetDeviceFileFromDevice(IDevice device)
        {
            // Returns the DeviceFile of the device's OfflineDeviceDataElement.
            // StoreOfflineDeviceDetails and GetSelectedOfflineDeviceIndices treat a null result as
            // a device without a file and skip it.
            var offlineDeviceDataElement = this.ProjectManager.GetDataElement<OfflineDeviceDataElement>(device);

            if (device == null)
            {
                return null;
            }

            return offlineDeviceDataElement.DeviceFile;
        }

        /// <summary>
        /// Checks the insert double axis devices.
        /// </summary>
        /// <returns></returns>
        private static Tuple<bool, bool> CheckInsertDoubleAxisDevices()
        {
            // Shows the InsertDoubleAxis dialog modally, owned by the main form, and captures the
            // choice through WindowInputEntered. ShowDialog blocks until the dialog closes, so the
            // flags read afterwards are final. The tuple is (doInsert, isDoubleAxisSelected), and
            // if the dialog closes without raising the event both stay false, so AddDevices
            // creates nothing.
            var insertDoubleAxis = false;
            var doInsert = false;

            var doubleAxisWindow = new InsertDoubleAxis();

            WindowInteropProvider.SetOwner(doubleAxisWindow, WindowInteropProvider.MainForm);

            doubleAxisWindow.WindowInputEntered += (sender, args) => { insertDoubleAxis = args.isDoubleAxisSelected; doInsert = args.doInsert; };

            doubleAxisWindow.ShowDialog();

            return new Tuple<bool, bool>(doInsert, insertDoubleAxis);
        }
        #endregion

        #region Private

        /// <summary>
        /// Creates a device from the specified identification result.
        /// </summary>
        /// <param name="identificationResult">The identification result of the device to create.</param>
        /// <param name="identifyIoLinkDevices">if set to <c>true</c> [identify io link devices].</param>
        /// <returns>The created device.</returns>
        internal IDevice CreateDeviceInternal(IIdentificationResult identificationResult, bool identifyIoLinkDevices = false)
        {
            // Returns null when no description was selected or the device manager could not create
            // a device; in both cases nothing is stored for the result.
            var deviceDescription = identificationResult.SelectedDescription;
            if (deviceDescription == null)
            {
                return null;
            }

            // A device-specific identification extension, when present, supplies both the
            // description actually used and the list of module descriptions, and overrides what
            // the result itself carries.
            var extension = this.DeviceStrategyManager.GetStrategy<IIdentificationExtension>(deviceDescription);
            if (extension != null)
            {
                deviceDescription = extension.GetDeviceDescription(identificationResult);
            }

            var result = this.DeviceManager.CreateDevice(deviceDescription);
            if (result == null)
            {
                return null;
            }

            var deviceModules = identificationResult.IdentifiedDeviceModules;
            if (extension != null)
            {
                deviceModules = extension.GetDeviceModuleDescriptions(identificationResult);
            }

            // Each module is inserted only when its slot description, its selected description and
            // the matching slot on the new device all exist; the rest are skipped silently. Slots
            // are looked up by the slot description's Id.
            foreach (var deviceModuleResult in deviceModules)
            {
                var slotDescription = deviceModuleResult.SlotDescription;
                if (slotDescription != null)
                {
                    var deviceModuleDescription = deviceModuleResult.SelectedDescription;
                    if (deviceModuleDescription != null)
                    {
                        var slot = this.DeviceModuleManager.GetSlot(result, slotDescription.Id);
                        if (slot != null)
                        {
                            this.DeviceModuleManager.InsertDeviceModule(deviceModuleDescription, slot);
                            var unused = this.DeviceModuleManager.GetDeviceModule(slot);
                        }
                    }
                }
            }

            if (identificationResult.IdentifiedApplication != null)
            {
                this.ApplicationManager.InsertApplication(identificationResult.IdentifiedApplication, result);
            }

            // The identification result is stored with the new device, and the device's parameters
            // are fetched, before any IO-Link work.
            this.ConnectionManager.StoreIdentificationResult(result, identificationResult);
            var unusedParams = this.ParameterManager.GetParameters(result);

            // IO-Link data is applied only when all four hold: it was requested, the IO-Link
            // service exists, the new device is an IO-Link master, and the result carries port
            // descriptions. Ports with a null description are skipped. The dictionary is cleared
            // afterwards, so a later call with the same result assigns nothing again.
            if (identifyIoLinkDevices && (this.IoLinkConfigurationManager != null) && this.IoLinkConfigurationManager.IsIoLinkMaster(result) && identificationResult.IoLinkDeviceDescriptions != null)
            {
                // write back IO-Link device information
                foreach (var port in identificationResult.IoLinkDeviceDescriptions.Keys)
                {
                    var description = identificationResult.IoLinkDeviceDescriptions[port];
                    if (description != null)
                    {
                        this.IoLinkDeviceDescriptionManager?.AssignIodd(result, port, description);
                    }
                }

                this.IoLinkMappingObserver?.StartObservation(result);
                identificationResult.IoLinkDeviceDescriptions.Clear();
            }

            return result;
        }

        private IUnidentifiedDevice CreateUnidentifiedDevice(IConnection connection, IIdentificationResult identificationResult, UnidentificationReason reason = UnidentificationReason.Unknown)
        {
            // The unidentified device is created for the given reason, and then both its
            // connection and the identification result, which may be null, are stored for it.
            var result = this.ObjectFactory.CreateUnidentifiedDevice(reason);
            this.ConnectionManager.StoreConnection(result, connection);
            this.ConnectionManager.StoreIdentificationResult(result, identificationResult);

            return result;
        }

        /// <summary>
        /// Gathers the channel of every unidentified device and device that still has a connection,
        /// without duplicates, then closes each open pool channel that none of them uses. Closed
        /// channels are left alone. Example: two devices on channel X and an unidentified device on
        /// Y, with X, Y and Z open, close only Z.
        /// </summary>
        private void DisconnectUnusedChannels()
        {
            var usedChannels = new List<IChannel>();
            var elements = new List<IConnectableElement>();
            elements.AddRange(this.UnidentifiedDevices);
            elements.AddRange(this.DeviceManager.Devices);

            foreach (var element in elements)
            {
                var connection = this.ConnectionManager.GetConnection(element);

                if (connection != null)
                {
                    var channel = connection.Channel;
                    if (channel != null && !usedChannels.Contains(channel))
                    {
                        usedChannels.Add(channel);
                    }
                }
            }

            foreach (var channel in this.CommunicationAdapterPool.GetAvailableChannels())
            {
                if (channel.IsOpen && !usedChannels.Contains(channel))
                {
                    this.Communication.Close(channel);
                }
            }
        }

        /// <summary>
        /// Selection order decides the target: the first selected element that is an offline
        /// folder, or a device whose parent is an offline folder, wins. Other selected elements are
        /// passed over. Without such a selection, the first offline folder returned for the current
        /// project is used, and one is created with the resource name when there is none.
        /// </summary>
        private IProjectElement GetParentOfflineFolder()
        {
            lock (this.lockObject)
            {
                foreach (var projectElement in this.Navigator.SelectedElements)
                {
                    if (projectElement is IOfflineFolder)
                    {
                        return projectElement;
                    }

                    if (projectElement is IDevice)
                    {
                        var element = this.projectManager.GetParent(projectElement);
                        if (element is IOfflineFolder)
                        {
                            return element;
                        }
                    }
                }

                var offlineRootFolders = this.projectManager.GetElementsByType<IOfflineFolder>(this.projectManager.CurrentProject, false);
                IOfflineFolder offlineRootFolder;
                if (offlineRootFolders.Count == 0)
                {
                    offlineRootFolder = this.ObjectFactory.CreateOfflineFolder(Resources.OfflineDevicesFolder, null);
                    // A newly created offline root is flagged as modified through its data element
                    // before it is inserted under the current project.
                    this.ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineRootFolder).SetIsModified();
                    this.projectManager.Insert(this.projectManager.CurrentProject, offlineRootFolder);
                }
                else
                {
                    offlineRootFolder = offlineRootFolders[0];
                }

                return offlineRootFolder;
            }
        }

        /// <summary>
        /// The local is named offlineRootFolder but holds the online root folder. The first
        /// existing one is returned, and one is created and inserted under the current project only
        /// when none exists, under the same lock as GetParentOfflineFolder.
        /// </summary>
        private IOnlineFolder GetOnlineRootFolder()
        {
            lock (this.lockObject)
            {
                IOnlineFolder offlineRootFolder;
                var offlineRootFolders = this.ProjectManager.GetElementsByType<IOnlineFolder>(this.ProjectManager.CurrentProject, false);
                if (offlineRootFolders.Count > 0)
                {
                    offlineRootFolder = offlineRootFolders[0];
                }
                else
                {
                    offlineRootFolder = this.ObjectFactory.CreateOnlineFolder(Resources.OnlineDevicesFolder);
                    this.ProjectManager.Insert(this.ProjectManager.CurrentProject, offlineRootFolder);
                }

                return offlineRootFolder;
            }
        }

        /// <summary>
        /// Raises the <see cref="RemovingProjectElements" /> event.
        /// </summary>
        /// <param name="args">The <see cref="RemovingProjectElementsEventArgs" /> instance containing the event data.</param>
        protected virtual void OnRemovingProjectElements(RemovingProjectElementsEventArgs args)
        {
            // Handlers run synchronously on the calling thread, so any Cancel they set is visible
            // to RemoveProjectElements as soon as this returns.
            this.RemovingProjectElements?.Invoke(this, args);
        }

        /// <summary>
        /// Expands the requested elements into the full set to remove. A single folder brings in
        /// all its descendants, a device in a double axis brings in its linked axis, and a parent
        /// whose children are all being removed is added, repeatedly up the tree, stopping below
        /// the project. Parent checks start only from the originally requested elements.
        /// </summary>
        private System.Collections.Generic.IList<IProjectElement> GetRemovingElements(System.Collections.Generic.IList<IProjectElement> elements)
        {
            this.tracing.EnterMethod(elements);
            var removingElements = new List<IProjectElement>(elements);

            // Descendants are added only when exactly one element was requested and it is a
            // folder; when several folders are requested, their children are not added here.
            if (removingElements.Count == 1 && removingElements[0] is IFolder)
            {
                this.AddRemovableChildren(removingElements[0], removingElements);
            }

            /* remove parent folders if a device is part of double axes */
            var additionalDoubleAxesElements = new List<IProjectElement>();
            foreach (var element in removingElements)
            {
                if (element is IDevice deviceElement)
                {
                    if (this.DoubleAxes.IsPartOfDoubleAxis(deviceElement))
                    {
                        var element2 = this.DoubleAxes.GetLinkedAxis(deviceElement);
                        if ((element2 != null) && (removingElements.Contains(element2) == false))
                        {
                            additionalDoubleAxesElements.Add(element2);
                        }
                    }
                }
            }

            // Partners are gathered in a separate list and appended after the loop, because adding
            // to removingElements while enumerating it would throw. Partner checks run over the
            // expanded list, so devices pulled in from a removed folder also bring their linked
            // axes.
            removingElements.AddRange(additionalDoubleAxesElements.Where(additionalDoubleAxesElement => { return additionalDoubleAxesElement != null; }));

            foreach (var element in elements)
            {
                this.AddRemovableParents(element, removingElements);
            }

            this.tracing.LeaveMethod(removingElements);

            return removingElements;
        }

        /// <summary>
        /// Depth-first: each child is added before its own children, so the list runs parent,
        /// child, grandchild.
        /// </summary>
        private void AddRemovableChildren(IProjectElement removingElement, List<IProjectElement> removingElements)
        {
            foreach (var childElement in this.ProjectManager.GetElements(removingElement))
            {
                removingElements.Add(childElement);
                this.AddRemovableChildren(childElement, removingElements);
            }
        }

        /// <summary>
        /// Stops at a null parent or at the project, so the project itself is never added. A parent
        /// is added only when every one of its children is already in the list. Example: folder F
        /// holds D1 and D2; removing both adds F, and if F is the only child of folder G, G is
        /// added as well.
        /// </summary>
        private void AddRemovableParents(IProjectElement element, IList<IProjectElement> removingElements)
        {
            var parent = this.ProjectManager.GetParent(element);
            if (parent == null || parent is IProject)
            {
                return;
            }

            var allChildrenRemoved = true;
            foreach (var child in this.ProjectManager.GetElements(parent))
            {
                if (!removingElements.Contains(child))
                {
                    allChildrenRemoved = false;
                    break;
                }
            }

            if (allChildrenRemoved)
            {
                removingElements.Add(parent);
                this.AddRemovableParents(parent, removingElements);
            }
        }

        /// <summary>
        /// Returns the identification strategy registered for the description, or null when there
        /// is none. On success, its Connection is set to the given connection before it is
        /// returned, so AddDevice's refinement check uses that connection.
        /// </summary>
        private Engineering.Device.Contracts.Strategies.IIdentification GetIdentificationStrategy(IConnection connection, IDeviceDescription deviceDescription)
        {
            this.tracing.EnterMethod(connection, deviceDescription);

            this.tracing.Debug("Searching IIdentificationStrategy implementation.");
            var identificationStrategy = this.DeviceStrategyManager.GetStrategy<Engineering.Device.Contracts.Strategies.IIdentification>(deviceDescription);
            if (identificationStrategy == null)
            {
                this.tracing.Debug("No IIdentificationStrategy implementation found.");
                this.tracing.LeaveMethod(null);
                return null;
            }

            identificationStrategy.Connection = connection;
            this.tracing.LeaveMethod(identificationStrategy);
            return identificationStrategy;
        }

        #endregion
    }
}
