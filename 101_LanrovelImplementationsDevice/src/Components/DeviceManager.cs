using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// The devices of the current project. A device is created from its description by the object
    /// factory and keeps the description in its data elements; adding and removing it is the
    /// project manager's, whose events are handed on as <see cref="DeviceAdded"/> and
    /// <see cref="DevicesRemoved"/>.
    /// </summary>
    [Component]
    internal class DeviceManager : IDeviceManager, IComponent
    {
        private readonly ITracing tracing;
        private IProjectManager projectManager;
        private IObjectFactory objectFactory;
        private IDeviceStrategyManager deviceStrategyManager;

        public DeviceManager()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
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

            set { this.deviceStrategyManager = value; }
        }

        public event EventHandler<DeviceEventArgs> DeviceAdded;

        public event EventHandler<DevicesEventArgs> DevicesRemoved;

        public event EventHandler<DeviceEventArgs> DeviceDisplayNameChanged;

        /// <summary>
        /// Listens to the project manager for devices that are inserted into or removed from the project.
        /// </summary>
        public void StartUp()
        {
            var manager = this.ProjectManager;
            if (manager != null)
            {
                manager.ProjectElementAdded += this.OnProjectElementAdded;
                manager.ProjectElementsRemoved += this.OnProjectElementsRemoved;
            }
        }

        /// <summary>
        /// Gets all devices of the current project, in folders too; empty without a project.
        /// </summary>
        public ReadOnlyCollection<IDevice> Devices
        {
            get
            {
                var project = this.ProjectManager.CurrentProject;
                if (project == null)
                {
                    return new ReadOnlyCollection<IDevice>(new IDevice[0]);
                }

                return this.ProjectManager.GetElementsByType<IDevice>(project, true);
            }
        }

        /// <summary>
        /// Creates a device from the description; the device is not yet inserted into the project.
        /// </summary>
        public IDevice CreateDevice(IDeviceDescription deviceDescription)
        {
            this.tracing.EnterService(deviceDescription);

            if (deviceDescription == null)
            {
                throw new ArgumentNullException(nameof(deviceDescription));
            }

            // Any description that is not an LxdDeviceDescription throws InvalidCastException here.
            var lxdDeviceDescription = (LxdDeviceDescription)deviceDescription;
            if (lxdDeviceDescription.IsPreview)
            {
                lxdDeviceDescription.ResolvePreview();
            }

            IDevice device = this.ObjectFactory.CreateDevice(lxdDeviceDescription.LxdDevice);
            DescriptionDataElement.GetInstance(device).Description = deviceDescription;
            DeviceDataElement.GetInstance(device).StoreDeviceDesciption(lxdDeviceDescription);

            this.tracing.LeaveService(device);
            return device;
        }

        public void DeleteDevice(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            this.ProjectManager.Remove(device);
        }

        public void DeleteDevices(IEnumerable<IDevice> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException(nameof(devices));
            }

            // A copy is handed over, since the given list may be the live list of the project.
            this.ProjectManager.Remove(devices.Cast<IProjectElement>().ToList());
        }

        /// <summary>
        /// Every device has a name; it is kept with the device in the project.
        /// </summary>
        public bool SupportsDeviceName(IDevice device)
        {
            return device != null;
        }

        public string GetDeviceName(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            return DeviceDataElement.GetInstance(device).DeviceName;
        }

        public void SetDeviceName(IDevice device, string deviceName)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            DeviceDataElement.GetInstance(device).DeviceName = deviceName;
            this.RefreshDeviceName(device);
        }

        public void RefreshDeviceName(IDevice device)
        {
            this.DeviceDisplayNameChanged?.Invoke(this, new DeviceEventArgs(device));
        }

        /// <summary>
        /// Restarts the device through its restart strategy; a device without one is not restarted.
        /// </summary>
        public void RestartDevice(IDevice device)
        {
            this.tracing.EnterService(device);

            var strategy = this.DeviceStrategyManager.GetStrategy<IRestartDevice>(device);
            if (strategy == null)
            {
                this.tracing.Warn("RestartDevice strategy not available!");
            }
            else
            {
                strategy.RestartDevice();
            }

            this.tracing.LeaveService();
        }

        private void OnProjectElementAdded(object sender, ProjectElementEventArgs e)
        {
            var device = e.ProjectElement as IDevice;
            if (device != null)
            {
                this.DeviceAdded?.Invoke(this, new DeviceEventArgs(device));
            }
        }

        private void OnProjectElementsRemoved(object sender, ProjectElementsEventArgs e)
        {
            var devices = e.ProjectElements.OfType<IDevice>().ToList();
            if (devices.Count > 0)
            {
                this.DevicesRemoved?.Invoke(this, new DevicesEventArgs(devices));
            }
        }
    }
}
