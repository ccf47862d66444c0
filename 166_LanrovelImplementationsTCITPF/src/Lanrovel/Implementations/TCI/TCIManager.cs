/*
 * Runs the TCI start path: it reads the start arguments, loads a TPF file named after a /tci or
 * /tci-profinet option, and exposes the parsed devices and a connection list built from the
 * selected ones. StartUp registers for activation requests and for device additions, then
 * evaluates the arguments. Each activation appends its new arguments and evaluates again. Whenever
 * an evaluation leaves TCIActive true, ConnectionsRead is raised so listeners can call
 * GetConnections. The Tpf property is the state shared between argument evaluation and the query
 * members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DialogsService.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;
using Lanrovel.Engineering.TCI.Contracts.Services;
using Lanrovel.Implementations.TCI.TPF;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.TCI
{
    #region Imports

    using Microsoft.Practices.Unity;

    #endregion

    [Component]
    public sealed class TCIManager : ITCIManager
    {
        /// <summary>
        /// Its receiver is initialized under a fixed name in StartUp, and its static DoActivate
        /// event drives ActivateApplication.
        /// </summary>
        private readonly SingleApplicationManager singleApplicationManager = new SingleApplicationManager();
        /// <summary>
        /// Recomputed on every argument evaluation from whether /tci-profinet is present;
        /// GetConnections uses it to prefer IP address connections.
        /// </summary>
        private bool useProfinetConnection;
        private readonly ITracing tracing;
        /// <summary>
        /// Tracing is acquired at construction, while the injected services are resolved lazily on
        /// first use.
        /// </summary>
        public TCIManager()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        #region Injected properties.

        [Dependency]
        public IApplicationController ApplicationController
        {
            get
            {
                // The first read while the field is null asks SystemManager to inject services
                // into this instance, then returns whatever the field holds afterwards. Navigator,
                // DialogsService and DeviceManager below use the same lazy pattern.
                if (this.applicationController == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.applicationController;
            }
            set { this.applicationController = value; }
        }

        [Dependency]
        public INavigator Navigator
        {
            get
            {
                if (this.navigator == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.navigator;
            }
            set { this.navigator = value; }
        }

        [Dependency]
        public IDialogsService DialogsService
        {
            get
            {
                if (this.dialogsService == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.dialogsService;
            }
            set { this.dialogsService = value; }
        }

        [Dependency]
        public IDeviceManager DeviceManager
        {
            get
            {
                if (this.deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceManager;
            }
            set { this.deviceManager = value; }
        }

        #endregion

        #region Implementation of ITCIManager
        
        /// <summary>
        /// Set to true only after a TPF file is read successfully. Nothing in this class sets it
        /// back to false, so a later failed read clears Tpf but leaves this true.
        /// </summary>
        public bool TCIActive { get; private set; }

        /// <summary>
        /// Flattens devices across all subsystems in file order; like GetConnections this returns
        /// an empty result when Tpf is null.
        /// </summary>
        public ReadOnlyCollection<ITpfDeviceItem> Devices
        {
            get
            {
                this.tracing.EnterService();

                var devicesList = new List<ITpfDeviceItem>();
                if (this.Tpf == null)
                {
                    this.tracing.LeaveService(devicesList);
                    return new ReadOnlyCollection<ITpfDeviceItem>(devicesList);
                }

                foreach (var subsystemItem in this.Tpf.Subsystems)
                {
                    foreach (var deviceItem in subsystemItem.Devices)
                    {
                        devicesList.Add(deviceItem);
                    }
                }

                this.tracing.LeaveService(devicesList);
                return new ReadOnlyCollection<ITpfDeviceItem>(devicesList);
            }
        }

        /// <summary>
        /// Called by Easy Starter Shell when main form is shown.
        ///
        /// Tasks:
        /// Evaluate start arguments given to program.
        /// </summary>
        public void OnMainFormShown()
        {
            // Evaluate start arguments
            this.EvaluateStartArguments();
        }

        /// <summary>
        /// Builds one connection for each selected device in every subsystem. With the profinet
        /// option and a non-empty IPAddress parameter, the connection targets that address.
        /// Otherwise it uses a TCI connection string, so a profinet start still gives a TCI
        /// connection for a device without an IP address.
        /// </summary>
        public IEnumerable<ConnectionInformation> GetConnections()
        {
            this.tracing.EnterService();

            var result = new List<ConnectionInformation>();
            if (this.Tpf == null)
            {
                this.tracing.Info("TPF not defined.");
                this.tracing.LeaveService(result);
                return result;
            }

            foreach (var subsystemItem in this.Tpf.Subsystems)
            {
                foreach (var deviceItem in subsystemItem.Devices)
                {
                    if (deviceItem.IsSelected)
                    {
                        // Takes the value of the first parameter named exactly IPAddress, compared
                        // case-sensitively; the result is null when the device has no such
                        // parameter.
                        var ip = deviceItem.Parameters.Where(tpfParameterItem => tpfParameterItem.Name == "IPAddress").Select(tpfParameterItem => tpfParameterItem.Value).FirstOrDefault();

                        if (this.useProfinetConnection && !string.IsNullOrEmpty(ip))
                        {
                            result.Add(new ConnectionInformation(ip, "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}"));
                        }
                        else
                        {
                            // For device reference DEV1 this yields TCI.DEV1.# followed by the Tpf
                            // object's string form.
                            var connectionString = string.Format(CultureInfo.InvariantCulture, "TCI.{0}.#{1}", deviceItem.DeviceReference, this.Tpf);
                            result.Add(new ConnectionInformation(connectionString, "301b9fa6-59e6-4e93-aed5-ca6b717cab2b"));
                        }
                    }
                }
            }

            this.tracing.LeaveService(result);
            return result;
        }

        #endregion

        public event EventHandler ConnectionsRead;

        public void StartUp()
        {
            // This must be done before this component enters main form.
            this.singleApplicationManager.InitializeReceiver("Lanrovel.EASYStarter.TCI");
            // ActivateApplication then runs for each activation request the receiver raises.
            SingleApplicationManager.DoActivate += this.ActivateApplication;

            this.DeviceManager.DeviceAdded += this.DeviceManagerOnDeviceAdded;

            this.EvaluateStartArguments();
            // ConnectionsRead fires at startup only when this first evaluation found and parsed a
            // TPF file.
            if (this.TCIActive)
            {
                this.OnConnectionsRead();
            }
        }

        private void DeviceManagerOnDeviceAdded(object sender, Model.Device.DeviceEventArgs deviceEventArgs)
        {
            // Outside a TCI start, added devices are left alone; while TCI is active, each added
            // device is selected in the navigator.
            if (this.TCIActive)
            {
                this.Navigator.SelectElement(deviceEventArgs.Device);
            }
        }

        private void OnConnectionsRead()
        {
            // Copying the delegate to a local before invoking it keeps an unsubscribe on another
            // thread from changing it between the check and the call.
            var handler = this.ConnectionsRead;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Parsed TPF content. It stays null until a successful read and is reset to null when a
        /// read throws a TCIException; Devices and GetConnections return empty results while it is
        /// null.
        /// </summary>
        internal ITpfInvocationInterface Tpf { get; private set; }

        private IApplicationController applicationController;
        private INavigator navigator;
        private IDialogsService dialogsService;
        private IDeviceManager deviceManager;

        private void ActivateApplication(object sender, ActivateApplicationArgs e)
        {
            this.tracing.EnterMethod(e);

            // common activation stuff is done in every component's ActivateApplication event -  this component's window appears at top level
            // component's specific activation stuff: evaluate possibly new start args and react appropriatly
            // bring the application window to the front
            if (SystemManager.Main is Form osForm)
            {
                osForm.TopMost = true;                  // No AppActivate() in Compact Framework; instead, we set this flag and then reset it in the next line
                osForm.Show();                          // brings OS' form into front of all other applications' windows
                osForm.TopMost = false;                 // re-set flag, allowing other applications' windows to appear in front of OS' window again
            }
            // the new arguments are added to the existing ones,
            // because you cannot exclude the possibility, that several new instances of this program start at the same time
            StartArguments.Add(e.Arguments.ToArray());
            // A successful read replaces Tpf, while a failing one sets it to null. TCIActive keeps
            // any earlier true value, so ConnectionsRead can then fire while GetConnections
            // returns nothing.
            this.EvaluateStartArguments();
            if (this.TCIActive)
            {
                this.OnConnectionsRead();
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Evaluates the start arguments.
        /// </summary>
        private void EvaluateStartArguments()
        {
            this.tracing.EnterMethod();

            // Differ between profinet or normal connection
            var tciInvokeOptionIndex = StartArguments.IndexOf("/tci-profinet");
            this.useProfinetConnection = tciInvokeOptionIndex >= 0;
            // check for TCI start option
            if (tciInvokeOptionIndex < 0)
            {
                tciInvokeOptionIndex = StartArguments.IndexOf("/tci");
            }

            // The file name must be the argument right after the option; for "/tci C:\a.tpf" the
            // option is at index 0 and argument 1 is read. A missing argument or a nonexistent
            // file leaves Tpf and TCIActive as they were.
            if (tciInvokeOptionIndex >= 0)
            {
                var filename = StartArguments.GetArgument(tciInvokeOptionIndex + 1);
                if (filename != null)
                {
                    var fileInfo = new FileInfo(filename);
                    if (fileInfo.Exists)
                    {
                        try
                        {
                            this.tracing.Info("TPF file found: {0}", fileInfo.FullName);

                            // TPFReader.Read skips the version check, so any version string that
                            // parses is accepted.
                            this.Tpf = TPFReader.Read(fileInfo);

                            this.tracing.Info(this.Tpf.ToString());

                            this.TCIActive = true;
                        }
                        catch (TCIException ex)
                        {
                            // Only TCIException is handled here. Other exceptions, such as I/O
                            // errors while opening the file, propagate to the caller after the
                            // finally block has run.
                            this.Tpf = null;
                            this.tracing.Exception("Reading TPF file failed.", ex);
                        }
                        finally
                        {
                            // The file is deleted whether the read succeeded or not. Each file is
                            // therefore consumed by one evaluation, and a repeated argument naming
                            // it later fails the Exists check.
                            fileInfo.Delete();
                        }
                    }
                }
            }

            this.tracing.LeaveMethod();
        }

        #region IDisposable

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "dialogsService", Justification = "Objects are shared ones and disposed by kernel.")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "applicationController", Justification = "Objects are shared ones and disposed by kernel.")]
        public void Dispose()
        {
        }

        #endregion
    }

    /// <summary>
    /// Registers TCIManager as the ITCIManager implementation in the engineering services
    /// container; Initialize has nothing to set up.
    /// </summary>
    public class TCIModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<ITCIManager, TCIManager>();
        }

        public void Initialize()
        {
        }
    }
}
