/*
 * Reads a device's module handler export and turns it into a ModuleInformation list of components
 * linked by parent ids. UploadModuleInformation runs on a worker task. It triggers the export
 * command through DeviceCommands, reads the exported XML file from a fixed device path through
 * DeviceFileServices, and parses it, checking the cancellation token between steps. Parsing first
 * builds a flat component list from Components/Component, then walks the nested ApplicationView
 * elements to set each component's ParentInstanceId. GetComponent and GetDeviceComponent navigate
 * that list by instance id. ComponentTypes exposes a fixed table of type codes with names. Service
 * dependencies are resolved lazily on first access.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ModuleHandler {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;
    using Component = Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model.Component;

    [Component]
    public class ModuleHandlerComponent : IModuleHandler {
        /// <summary>
        /// Device-side file path that UploadFile reads after the export command has run.
        /// </summary>
        private const string FileAddress = "/tmp/ModuleHandler/lmh_export.xml";

        private readonly ITracing tracing;

        private IConnectionManager connectionManager;

        private IDeviceFileServices deviceFileServices;

        private IParameterManager parameterManager;

        private IDeviceCommands deviceCommands;

        /// <summary>
        /// Fixed lookup of numeric component type codes to display names, grouped by hundreds.
        /// CreateModuleInformation stores the raw code in Component.Type without checking it
        /// against this table.
        /// </summary>
        private readonly List<ComponentType> componentTypes = new List<ComponentType> {
            // platform
            new ComponentType(101, "Device"),
            new ComponentType(102, "IEC-Runtime"),
            new ComponentType(103, "Operating System"),

            // fieldbus & networks
            new ComponentType(201, "ECAT Slave"),
            new ComponentType(202, "ECAT Master"),
            new ComponentType(203, "Fieldbus Slave"),
            new ComponentType(204, "Fieldbus Master"),
            new ComponentType(205, "Ethernet"),

            // kinematics
            new ComponentType(301, "Single axis kinematic"),
            new ComponentType(302, "Robot kinematic"),

            // logic & motion modules
            new ComponentType(401, "Logic Axis"),
            new ComponentType(402, "Motion Axis"),
            new ComponentType(403, "Virtual Axis"),
            new ComponentType(404, "Encoder Axis"),
            new ComponentType(405, "Virtual Encoder Axis"),

            // machine library
            new ComponentType(501, "Technology Module"),
            new ComponentType(503, "Technology Application"),
            new ComponentType(504, "Machine Module"),
            new ComponentType(551, "General Machine Module"),
            new ComponentType(552, "General Application Module"),

            // application
            new ComponentType(601, "Data-Management"),
            new ComponentType(602, "Cloud-connectivity"),
            new ComponentType(603, "Data-Analytics"),
        };

        /// <summary>
        /// component constructor
        /// </summary>
        public ModuleHandlerComponent() {
            // Tracing is bound once here; the other services are injected lazily by their
            // properties.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the IConnectionManager used to get the device connection.
        /// </summary>
        /// <value>IConnectionManager used to get the device connection.</value>
        [Dependency]
        public IConnectionManager ConnectionManager {
            get {
                // A null field triggers SystemManager.InjectServices on this instance before the
                // field is returned. The same pattern backs DeviceFileServices, ParameterManager
                // and DeviceCommands.
                if (this.connectionManager == null) {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set { this.connectionManager = value; }
        }

        /// <summary>
        /// Gets or sets the IDeviceFileServices used to access device files.
        /// </summary>
        /// <value>IDeviceFileServices used to access device files.</value>
        [Dependency]
        public IDeviceFileServices DeviceFileServices {
            get {
                if (this.deviceFileServices == null) {
                    SystemManager.InjectServices(this);
                }

                return this.deviceFileServices;
            }

            set { this.deviceFileServices = value; }
        }

        /// <summary>
        /// Gets or sets the IParameterManager used to access parameters.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager {
            get {
                if (this.parameterManager == null) {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set {
                this.parameterManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the IDeviceCommands used to execute device commands.
        /// </summary>
        [Dependency]
        public IDeviceCommands DeviceCommands {
            get {
                if (this.deviceCommands == null) {
                    SystemManager.InjectServices(this);
                }

                return this.deviceCommands;
            }

            set {
                this.deviceCommands = value;
            }
        }

        /// <summary>
        /// Gets the known component types.
        /// </summary>
        public IEnumerable<ComponentType> ComponentTypes {
            get {
                // Returns the internal list itself, exposed only as IEnumerable.
                return this.componentTypes;
            }
        }

        /// <summary>
        /// Gets the <see cref="Component"/> from a <see cref="ModuleInformation"/> by InstanceId.
        /// </summary>
        /// <param name="moduleInformation"><see cref="ModuleInformation"/> used to get the component from.</param>
        /// <param name="instanceId">InstanceId of the requested component.</param>
        /// <returns><see cref="Component"/> matching the InstanceId or NULL if not found.</returns>
        public Component GetComponent(ModuleInformation moduleInformation, uint? instanceId) {
            this.tracing.EnterService(moduleInformation, instanceId);

            if (moduleInformation == null) {
                throw new System.ArgumentNullException(nameof(moduleInformation));
            }

            // A null id matches nothing and returns at once.
            if (instanceId == null) {
                return null;
            }

            Component result = null;
            // A linear scan that returns the first component whose id equals instanceId, so with
            // duplicate ids the later ones are never found; it returns null when none match.
            foreach (Component component in moduleInformation.Components) {
                if (component.InstanceId == instanceId) {
                    result = component;
                    break;
                }
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Gets the parent device component of a <see cref="Component"/>.
        /// </summary>
        /// <param name="moduleInformation"><see cref="ModuleInformation"/> used to get the device component.</param>
        /// <param name="component">Instance of <see cref="Component"/> the device component is going to be resolved of.</param>
        /// <returns>Device <see cref="Component"/>.</returns>
        public Component GetDeviceComponent(ModuleInformation moduleInformation, Component component) {
            this.tracing.EnterService(moduleInformation, component);

            // Null inputs yield null here instead of throwing, unlike GetComponent.
            if (moduleInformation == null || component == null) {
                this.tracing.LeaveService();
                return null;
            }

            if (component.IsDeviceComponent) {
                this.tracing.LeaveService(component);
                return component;
            }

            uint? parentInstanceId = component.ParentInstanceId;
            Component deviceComponent = null;
            // Walks up the parent chain one lookup at a time. For example, component 7 with parent
            // 3, whose parent 1 is a device component, returns component 1. Top-level components
            // get parent id 0 from CreateModuleInformation, so the walk ends there with null
            // unless some component has instance id 0.
            while (parentInstanceId != null) {
                Component parentComponent = this.GetComponent(moduleInformation, parentInstanceId);
                if (parentComponent != null) {
                    if (parentComponent.IsDeviceComponent) {
                        deviceComponent = parentComponent;
                        break;
                    }

                    parentInstanceId = parentComponent.ParentInstanceId;
                }
                else {
                    parentInstanceId = null;
                }
            }

            this.tracing.LeaveService(deviceComponent);
            return deviceComponent;
        }

        /// <summary>
        /// Uploads the underlying logbook of a device and translates it to a <see cref="ModuleInformation"/> item.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="cancellationToken">CancellationToken.</param>
        /// <returns>Module information of the device.</returns>
        public async Task<ModuleInformation> UploadModuleInformation(
            IDevice device,
            CancellationToken cancellationToken) {
            this.tracing.EnterService(device, cancellationToken);

            ModuleInformation moduleInformation = null;
            var aborted = false;
            // The blocking export, upload and parse run on a thread-pool task. If the token is
            // already cancelled before the task starts, the task is cancelled and the await throws
            // instead of returning null.
            await Task.Run(
                () => {
                    try {
                        // A failed export still goes through the cancellation check but skips the
                        // upload and the parse.
                        if (this.ExportLmhFileAtDevice(device).HasError) {
                            aborted = true;
                        }

                        // Cancellation is checked only between steps, so a running export or
                        // upload is not interrupted.
                        if (cancellationToken.IsCancellationRequested) {
                            aborted = true;
                        }

                        IResult<byte[]> fileResult = null;
                        if (!aborted) {
                            fileResult = this.UploadFile(device);
                            if (fileResult.HasError) {
                                aborted = true;
                            }
                        }

                        if (cancellationToken.IsCancellationRequested) {
                            aborted = true;
                        }

                        if (!aborted && fileResult != null) {
                            moduleInformation = this.CreateModuleInformation(fileResult.ResultObject);
                        }
                    }
                    catch (System.Exception ex) {
                        // Any exception, such as malformed XML from XElement.Parse, is traced and
                        // swallowed, which leaves moduleInformation null.
                        this.tracing.Exception("Upload i900 logbook failed!", ex);
                    }
                },
                cancellationToken);

            // Returns null on a failed step, on cancellation between steps, or after a swallowed
            // exception; the return value alone does not tell these apart.
            var result = aborted ? null : moduleInformation;
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// checks if the module handler is available on a device
        /// </summary>
        /// <param name="device">device to be checked</param>
        /// <returns>true if the module handler is availalbe, otherwise false</returns>
        public bool IsModuleHandlerAvailable(IDevice device) {
            this.tracing.EnterService(device);
            // Availability means the parameter manager returns a non-null parameter for
            // IndexId(0x2022, 50), the same index the device commands write under.
            var result = this.ParameterManager.GetParameter(device, new IndexId(0x2022, 50)) != null;
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Recurses through nested Component elements. Each child whose InstanceID parses to a
        /// non-zero id gets parentInstanceId as its parent and then becomes the parent passed down
        /// to its own children.
        /// </summary>
        private void BuildUpComponentStructure(
            ModuleInformation moduleInformation,
            XElement element,
            uint? parentInstanceId) {
            this.tracing.EnterMethod(moduleInformation, element, parentInstanceId);
            foreach (XElement component in element.Elements("Component")) {
                string instanceIdString = component.Element("InstanceID")?.Value;
                if (instanceIdString != null) {
                    uint instanceId = this.GetInstanceId(instanceIdString);
                    // A missing InstanceID, or one that parses to 0, skips the element together
                    // with its whole subtree.
                    if (instanceId != 0) {
                        var moduleDetails = this.GetComponent(moduleInformation, instanceId);
                        // Elements with no match in the flat list are still descended into, so
                        // their children are linked to an id that no component carries.
                        if (moduleDetails != null) {
                            moduleDetails.ParentInstanceId = parentInstanceId;
                        }

                        this.BuildUpComponentStructure(moduleInformation, component, instanceId);
                    }
                }
            }

            this.tracing.LeaveMethod();
        }

        private ModuleInformation CreateModuleInformation(byte[] fileContent) {
            this.tracing.EnterMethod(fileContent);

            // The bytes are decoded as UTF-8 and parsed as one XML document; malformed content
            // throws here.
            var root = XElement.Parse(Encoding.UTF8.GetString(fileContent));

            var moduleInformation = new ModuleInformation();
            // First pass: each Components/Component child of the root becomes a Component. A
            // missing Name, InstancePath or CommunicationPath stays null, and a missing InstanceID
            // becomes 0.
            foreach (XElement component in root.XPathSelectElements("Components/Component")) {
                string componentName = component.Element("Name")?.Value;
                string instanceIdString = component.Element("InstanceID")?.Value;
                uint instanceId = this.GetInstanceId(instanceIdString);
                var moduleDetails =
                    new Component(componentName, instanceId) {
                        InstancePath = component.Element("InstancePath")?.Value,
                        CommunicationPath = component.Element("CommunicationPath")?.Value,
                    };
                XElement componentType = component.Element("ComponentType");
                // ComponentType is read as a decimal number, unlike the hexadecimal instance ids.
                // A missing or non-numeric value leaves Type at its default.
                if (componentType != null
                    && uint.TryParse(
                        componentType.Value,
                        NumberStyles.Integer,
                        CultureInfo.InvariantCulture,
                        out uint type)) {
                    moduleDetails.Type = type;
                }

                moduleInformation.Add(moduleDetails);
            }

            // Second pass: the ApplicationView hierarchy sets the parent links, with 0 as the
            // parent of its top-level components. Without ApplicationView, no ParentInstanceId is
            // set.
            XElement rootComponents = root.Element("ApplicationView");
            if (rootComponents != null) {
                this.BuildUpComponentStructure(moduleInformation, rootComponents, 0);
            }

            this.tracing.LeaveMethod(moduleInformation);
            return moduleInformation;
        }

        /// <summary>
        /// Parses an instance id as hexadecimal with an optional 0x or 0X prefix, and returns 0 for
        /// null, empty or unparsable text. For example, "0x1A" gives 26, and "10" gives 16, not 10.
        /// </summary>
        private uint GetInstanceId(string value) {
            if (string.IsNullOrEmpty(value)) {
                return 0;
            }

            if (value.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase)) {
                value = value.Remove(0, 2);
            }

            // More than eight significant hex digits overflow uint, so TryParse fails and the
            // method also returns 0.
            if (uint.TryParse(value, NumberStyles.HexNumber, CultureSettings.InvariantSettings, out uint result)) {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Wraps the bool from the export command's Execute into an IResult that carries the
        /// ExportLmhFileFailed resource on failure.
        /// </summary>
        private IResult ExportLmhFileAtDevice(IDevice device) {
            bool exportSucceeded =
                this.DeviceCommands.CreateDeviceCommand(
                    device,
                    Contracts.Services.DeviceCommand.ExportLmhFileCommand).Execute();
            return exportSucceeded
                       ? new Result()
                       : new Result(Properties.Resources.ExportLmhFileFailed);
        }

        private IResult<byte[]> UploadFile(IDevice device) {
            Communication.Contracts.Model.IConnection connection = this.ConnectionManager.GetConnection(device);
            // The size query acts as a gate: on its error the read is skipped. The size value
            // itself is not passed to ReadFile.
            var fileSizeResult = this.DeviceFileServices.GetFileSize(connection, FileAddress);
            if (fileSizeResult.HasError) {
                return new Result<byte[]>(null, Properties.Resources.UploadLmhFileFailed);
            }

            var fileResult = this.DeviceFileServices.ReadFile(
                connection,
                FileAddress,
                null);
            // Both failure paths replace the service's own error with the same UploadLmhFileFailed
            // resource.
            if (fileResult.HasError) {
                return new Result<byte[]>(null, Properties.Resources.UploadLmhFileFailed);
            }

            return new Result<byte[]>(fileResult.ResultObject);
        }
    }
}
