/*
 * Links the modules of a device with the slots of its description. Slots come from the device's
 * DeviceDataElement, and modules come from the project manager as elements under the device. Each
 * module's DeviceModuleDataElement holds the id of its slot, so lookups in both directions go
 * through that id. InsertDeviceModule sets up the link, and the services are injected on first use
 * through the property getters.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// The modules of a device: they are children of the device in the project, and each remembers
    /// the id of the slot of the device's description it is plugged into.
    /// </summary>
    [Component]
    internal class DeviceModuleManager : IDeviceModuleManager
    {
        private readonly ITracing tracing;
        private IProjectManager projectManager;
        private IObjectFactory objectFactory;

        public DeviceModuleManager()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                // A null field starts injection for the whole component, which fills this and the
                // other [Dependency] properties through their setters before the field is
                // returned.
                if (this.projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.projectManager;
            }

            set { this.projectManager = value; }
        }

        [Dependency]
        public IObjectFactory ObjectFactory
        {
            get
            {
                if (this.objectFactory == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.objectFactory;
            }

            set { this.objectFactory = value; }
        }

        public IEnumerable<ISlot> GetSlots(IDevice device)
        {
            return DeviceDataElement.GetInstance(device).Slots;
        }

        public ISlot GetSlot(IDevice device, string slotId)
        {
            return DeviceDataElement.GetInstance(device).GetSlot(slotId);
        }

        public IEnumerable<IDeviceModule> GetDeviceModules(IDevice device)
        {
            // The false flag keeps the search to the device's own level, unlike the true that
            // DeviceManager passes to reach into folders.
            return this.ProjectManager.GetElementsByType<IDeviceModule>(device, false);
        }

        /// <summary>
        /// The module of the slot's device that is assigned to the slot; null for an empty slot.
        /// </summary>
        public IDeviceModule GetDeviceModule(ISlot slot)
        {
            // Only a Slot knows its device, so any other ISlot, or a slot without a device, counts
            // as empty.
            var deviceSlot = slot as Slot;
            if (deviceSlot == null || deviceSlot.Device == null)
            {
                return null;
            }

            // Linear search in which the first module whose stored slot id equals slot.Id wins.
            // For example, slot id "X2" returns the module assigned to X2, and no match gives
            // null.
            foreach (IDeviceModule deviceModule in this.GetDeviceModules(deviceSlot.Device))
            {
                if (DeviceModuleDataElement.GetInstance(deviceModule).AssignedSlotId == slot.Id)
                {
                    return deviceModule;
                }
            }

            return null;
        }

        public IDevice GetDevice(IDeviceModule deviceModule)
        {
            // Null when the module's parent in the project is not a device.
            return this.ProjectManager.GetParent(deviceModule) as IDevice;
        }

        public ISlot GetSlot(IDeviceModule deviceModule)
        {
            IDevice device = this.GetDevice(deviceModule);
            if (device == null)
            {
                return null;
            }

            // This is the reverse of GetDeviceModule: the module's stored slot id is looked up
            // among the slots of the device's description.
            return DeviceDataElement.GetInstance(device).GetSlot(DeviceModuleDataElement.GetInstance(deviceModule).AssignedSlotId);
        }

        /// <summary>
        /// Creates the module from its description, inserts it under the slot's device and assigns
        /// it to the slot.
        /// </summary>
        public IDeviceModule InsertDeviceModule(IDeviceModuleDescription deviceModuleDescription, ISlot slot)
        {
            this.tracing.EnterService(deviceModuleDescription, slot);

            if (deviceModuleDescription == null)
            {
                throw new ArgumentNullException(nameof(deviceModuleDescription));
            }

            var deviceSlot = slot as Slot;
            if (deviceSlot == null)
            {
                throw new ArgumentException("The slot is not a slot of a device.", nameof(slot));
            }

            // Any description that is not an LxdDeviceModuleDescription throws InvalidCastException here.
            var lxdDeviceModuleDescription = (LxdDeviceModuleDescription)deviceModuleDescription;
            // The preview is resolved before LxdDeviceModuleBase is read, so the factory works
            // from the full description.
            if (lxdDeviceModuleDescription.IsPreview)
            {
                lxdDeviceModuleDescription.ResolvePreview();
            }

            IDeviceModule deviceModule = this.ObjectFactory.CreateDeviceModule(lxdDeviceModuleDescription.LxdDeviceModuleBase);
            // Inserted under the slot's device, so GetDevice and GetDeviceModules find it. If
            // Insert throws, the description and slot assignment below are not made.
            this.ProjectManager.Insert(deviceSlot.Device, deviceModule);
            DescriptionDataElement.GetInstance(deviceModule).Description = deviceModuleDescription;
            // Both sides of the link are written: the module's slot id, which GetDeviceModule and
            // GetSlot read, and the slot's own reference to the module.
            DeviceModuleDataElement.GetInstance(deviceModule).AssignSlot(slot);
            deviceSlot.AssignedDeviceModule = deviceModule;

            this.tracing.LeaveService(deviceModule);
            return deviceModule;
        }
    }
}
