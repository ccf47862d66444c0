/*
 * Builds the fieldbus diagnosis view for a 9400 device. GetControl wraps a list of monitor
 * controls in a container: first a CAN control at offset 0, then one control for each MXI9400 slot
 * whose plugged module's encoded type is in a static lookup table. Module discovery pairs each
 * module's encoded type with its slot offset, and that offset both chooses the title prefix and is
 * passed to the control's Init. Services are injected lazily through the property getters, and
 * construction failures are traced and skipped rather than thrown.
 */
using Lanrovel.AddIn.Device9400.FieldBus;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.DiagnosisControl;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;

namespace Lanrovel.AddIn.Device9400
{
    public class Device9400FieldBusControlMaker : IControlMaker
    {
        IDeviceModuleManager deviceModuleManager;
        IDescriptionManager descriptionManager;
        /// <summary>
        /// All instances share this table, which maps a module encoded type to the control type and
        /// base title to show. Each constructor call replaces it with a fresh, identical table.
        /// </summary>
        static Dictionary<string, DiagnosisValueType> moduleEncodedTypeMapper;
        /// <summary>
        /// Set once in the constructor and used to record the failures that CreateControl and
        /// CreateControlCollection swallow.
        /// </summary>
        readonly ITracing tracing;

        /// <summary>
        /// Works like DescriptionManager: the first read with no value set asks SystemManager to
        /// inject, and the result may still be null.
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager
        {
            set
            {
                this.deviceModuleManager = value;
            }
            get
            {
                if (this.deviceModuleManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.deviceModuleManager;
            }
        }

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            set
            {
                this.descriptionManager = value;
            }
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.descriptionManager;
            }
        }

        public Device9400FieldBusControlMaker()
        {
            this.tracing = SystemManager.GetTracing(this);
            // The table must exist before GetControl runs, because CreateControlCollection indexes
            // it without a null check.
            InitializeControlMaker();
        }

        public IDiagnosisMonitorControl GetControl(object context)
        {
            Lanrovel.Model.Device.IDevice device = context as Lanrovel.Model.Device.IDevice;
            if (device == null)
            {
                return null;
            }

            // A device with no description yields a null encoded type, and then GetControl returns
            // null instead of an empty container.
            string encodedType = GetEncodedType(device);
            DiagnosisExtensionContainerControl containerControl = null;
            if (!string.IsNullOrEmpty(encodedType))
            {
                containerControl = new DiagnosisExtensionContainerControl();
                var controlCollection = GetSupportedControlCollection(device);
                containerControl.InitializeContainer(controlCollection);
            }

            return containerControl;
        }

        public string Title
        {
            get { return Strings.FieldbusDiagnosisTitle; }
        }

        private static void InitializeControlMaker()
        {
            moduleEncodedTypeMapper = new Dictionary<string, DiagnosisValueType>
            {
                {"E94AYCDN", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiDeviceNetFieldbusControl), DiagnosisTitle = "DeviceNet"}},
                {"E94AYCET", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiEtherCatFieldbusControl), DiagnosisTitle = "EtherCAT"}},
                {"E94AYCEO", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiEthernetIPFieldbusControl), DiagnosisTitle = "EtherNet/IP"}},
                {"E94AYCIB", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiInterbusFieldbusControl), DiagnosisTitle = "Interbus"}},
                {"E94AYCEP", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiPowerLinkFieldbusControl), DiagnosisTitle = "POWERLINK"}},
                {"E94AYCPM", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiProfibusFieldbusControl), DiagnosisTitle = "PROFIBUS"}},
                {"E94AYCER", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400MxiProfinetFieldbusControl), DiagnosisTitle = "PROFINET"}},
                {"E94AYCCA", new DiagnosisValueType() {DiagnosisControlType = typeof(Device9400CanFieldbusControl), DiagnosisTitle = "CANopen"}}
            };
        }

        private ReadOnlyCollection<IDiagnosisMonitorControl> GetSupportedControlCollection(Lanrovel.Model.Device.IDevice device)
        {
            var result = new List<IDiagnosisMonitorControl>();

            // The CAN control is always tried first, with title "CAN" and offset 0, whatever
            // modules are plugged. It is left out only if its construction fails.
            var can = CreateControl(typeof(Device9400CanFieldbusControl), "CAN", 0);
            if (can != null)
            {
                result.Add(can);
            }

            result.AddRange(CreateControlCollection(device));

            return new ReadOnlyCollection<IDiagnosisMonitorControl>(result);
        }

        private List<IDiagnosisMonitorControl> CreateControlCollection(Lanrovel.Model.Device.IDevice device)
        {
            var result = new List<IDiagnosisMonitorControl>();
            try
            {
                // A NullReferenceException here, for instance from a module with no description,
                // aborts the whole scan. No module controls are added, but the caller still keeps
                // the CAN control.
                var deviceModuleCollection = GetModulesEncodedType(device);
                for (int i = 0, size = deviceModuleCollection.Count; i < size; i++)
                {
                    string encodedType = deviceModuleCollection[i].Key;
                    // Modules whose encoded type is not in the table are skipped silently.
                    if (moduleEncodedTypeMapper.ContainsKey(encodedType))
                    {
                        DiagnosisValueType control = moduleEncodedTypeMapper[encodedType];
                        // The slot offset is passed both to the title builder and to Init, so two
                        // modules of the same kind in different slots get separate titles.
                        string diagnosisTitle = GetDiagnosisTitleWithSlot(control.DiagnosisTitle, deviceModuleCollection[i].Value);
                        IDiagnosisMonitorControl workControl = CreateControl(control.DiagnosisControlType, diagnosisTitle, deviceModuleCollection[i].Value);
                        if (workControl != null)
                        {
                            result.Add(workControl);
                        }
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                this.tracing.Exception("Unable to retrieve device module collection.", exception);
            }

            return result;
        }

        private static string GetDiagnosisTitleWithSlot(string diagnosisTitle, int offset)
        {
            // Example: the DeviceNet entry in the slot at offset 13000 becomes "MXI1 - DeviceNet",
            // and at 14000 "MXI2 - DeviceNet". Any other offset keeps the plain title.
            if (offset == 13000)
            {
                return "MXI1 - " + diagnosisTitle;
            }

            if (offset == 14000)
            {
                return "MXI2 - " + diagnosisTitle;
            }

            return diagnosisTitle;
        }

        private IDiagnosisMonitorControl CreateControl(Type controlType, string title, int offset)
        {
            try
            {
                // The control type needs a public parameterless constructor. If it does not
                // implement IFieldbusDiagnosisMonitorControl, the Init call throws, and the catch
                // below handles that like any other failure.
                var diagnosisMonitorControl = Activator.CreateInstance(controlType) as IDiagnosisMonitorControl;
                (diagnosisMonitorControl as IFieldbusDiagnosisMonitorControl).Init(title, offset);
                return diagnosisMonitorControl;
            }
            catch (Exception exception)
            {
                // Failures are traced and turned into null, so one control that cannot be built
                // does not stop the others.
                this.tracing.Exception("Unable to create field bus control.", exception);
            }

            return null;
        }

        private string GetEncodedType(Lanrovel.Model.Device.IDevice device)
        {
            Lanrovel.Model.Device.IDeviceDescription controllerDescription = this.DescriptionManager.GetDescription(device);
            if (controllerDescription == null)
            {
                return null;
            }
            return controllerDescription.Identity.EncodedType;
        }

        private ReadOnlyCollection<Lanrovel.Model.Device.IDeviceModuleDescription> GetDeviceModuleCollection(Lanrovel.Model.Device.IDevice device)
        {
            Lanrovel.Model.Device.IDeviceDescription controllerDescription = this.DescriptionManager.GetDescription(device);
            return this.DescriptionManager.GetDeviceModuleDescriptions(controllerDescription) ?? new ReadOnlyCollection<Lanrovel.Model.Device.IDeviceModuleDescription>(new Lanrovel.Model.Device.IDeviceModuleDescription[0]);
        }

        private ReadOnlyCollection<Lanrovel.Model.Device.ISlotDescription> GetSlotCollection(Lanrovel.Model.Device.IDevice device)
        {
            Lanrovel.Model.Device.IDeviceDescription controllerDescription = this.DescriptionManager.GetDescription(device);
            if (controllerDescription == null)
            {
                return null;
            }
            return DescriptionManager.GetSlotDescriptions(controllerDescription);
        }

        private ReadOnlyCollection<KeyValuePair<string, int>> GetModulesEncodedType(Lanrovel.Model.Device.IDevice device)
        {
            var result = new List<KeyValuePair<string, int>>();
            // Slots are read once into a list. For each slot the plugged module is looked up, and
            // only occupied slots whose type is exactly "MXI9400" (ordinal, case sensitive) are
            // kept.
            var slots = this.DeviceModuleManager.GetSlots(device).ToList();

            foreach (var item in slots
                .Select(slot => new { slot, deviceModule = this.DeviceModuleManager.GetDeviceModule(slot) })
                .Where(e => e.deviceModule != null && e.slot.Type.Equals("MXI9400", StringComparison.Ordinal))
                .Select(e => new { EncodedType = this.DescriptionManager.GetDescription(e.deviceModule).Identity.EncodedType, e.slot.Offset }))
            {
                // Each pair holds the module's encoded type and its slot offset. A module without
                // a description makes the Identity access above throw during enumeration, which
                // ends the loop.
                result.Add(new KeyValuePair<string, int>(item.EncodedType, item.Offset));
            }

            return new ReadOnlyCollection<KeyValuePair<string, int>>(result);
        }
    }
}
