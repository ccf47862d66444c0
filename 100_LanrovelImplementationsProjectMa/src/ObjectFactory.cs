/*
 * Builds the concrete project-tree nodes behind the model interfaces: projects, devices, device
 * modules, applications, offline and online folders, and unidentified devices. Each one is
 * returned as a fresh element with no parent, carrying the GUID Id that ProjectElement generates.
 * Every creation method except CreateProject brackets its work with tracing Enter and Leave calls,
 * passing the input in and the new element out. Display names come either from the caller or from
 * the identity data of the given descriptor.
 */
using System;
using Lanrovel.Engineering;

using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using DorsaVo;
using Lanrovel.Implementations.ProjectManager.ProjectElements;
using DorsaVo;

namespace Lanrovel.Implementations.ProjectManager
{
    [Component]
    public class ObjectFactory : IComponent, IObjectFactory
    {
        private readonly ITracing tracing;

        public ObjectFactory()
        {
            // The tracer is fetched per instance at construction, so it is ready before StartUp
            // runs.
            tracing = SystemManager.GetTracing(this);
        }

        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        public IProject CreateProject(string displayName)
        {
            return new Project() {DisplayName = displayName};
        }

        public IDevice CreateDevice(LXDDevice lxdDevice)
        {
            tracing.EnterService(lxdDevice);

            // A null descriptor is rejected after the Enter trace, before any device is built.
            if (lxdDevice == null)
                throw new ArgumentNullException(nameof(lxdDevice));

            var device = new Device()
                             {
                                 DisplayName = lxdDevice.Identity.ProductName,
                             };
            // Id is already set by the ProjectElement constructor here, so SystemName starts equal
            // to the GUID string. Both stay settable afterwards and can diverge.
            device.SystemName = device.Id;

            tracing.LeaveService(device);
            return device;
        }

        public IDeviceModule CreateDeviceModule(LXDDeviceModuleBase lxdDeviceModule)
        {
            tracing.EnterService(lxdDeviceModule);

            var deviceModule = new DeviceModule()
                                   {
                                       DisplayName = lxdDeviceModule.Identity.ProductName,
                                   };

            tracing.LeaveService(deviceModule);
            return deviceModule;
        }

        public IApplication CreateDeviceApplication(LXDApplication lxdApplication)
        {
            tracing.EnterService(lxdApplication);

            // The application's name comes from ApplicationIdentity.Name, not from a product name
            // as for devices and modules.
            var lxdDeviceApplication = new Application()
                                           {
                                               DisplayName = lxdApplication.ApplicationIdentity.Name,
                                           };

            tracing.LeaveService(lxdDeviceApplication);
            return lxdDeviceApplication;
        }

        public IOfflineFolder CreateOfflineFolder(string displayName, System.IO.DirectoryInfo directory)
        {
            tracing.EnterService(displayName);

            var folder = new OfflineFolder { DisplayName = displayName };

            tracing.LeaveService(folder);
            return folder;
        }

        public IOnlineFolder CreateOnlineFolder(string displayName)
        {
            tracing.EnterService(displayName);

            var folder = new OnlineFolder { DisplayName = displayName };

            tracing.LeaveService(folder);
            return folder;
        }

        /// <summary>
        /// With no argument the reason is Unknown; it is fixed once the element is built.
        /// </summary>
        public IUnidentifiedDevice CreateUnidentifiedDevice(UnidentificationReason reason = UnidentificationReason.Unknown)
        {
            tracing.EnterService();

            var device = new UnidentifiedDevice(reason);

            tracing.LeaveService(device);
            return device;
        }
    }
}
