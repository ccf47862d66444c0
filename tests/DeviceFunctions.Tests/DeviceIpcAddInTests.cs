/*
 * Builds an IPC device whose configured module description has version 3.0, while the identified
 * online module reports 4.1. It starts the engineering system with the add-ins of the
 * DeviceIPCEASYStarterAddIn assembly and checks that the description status extension reports
 * exactly one module section naming the slot and both versions. Every service here is a Fake whose
 * answer function switches on the called member name, with property reads arriving as get_ names.
 * Any call it does not match returns null.
 */
using System;
using System.Linq;
using DorsaVo;
using Lanrovel.AddIn.EASYStarter.DeviceIPC;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class DeviceIpcAddInTests
    {
        [Fact]
        public void IpcStrategyWarnsOfAModuleWhoseDescriptionHasAnotherMajorVersion()
        {
            var device = WarningSectionTests.RegisterDevice("IPC_0001", new Version(1, 0), new Version(1, 3));
            var deviceDescription = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
            var module = Fake<IDeviceModule>.Create();
            var slot = Fake<ISlot>.Create((m, a) => m == "get_Id" ? "S1" : m == "get_DisplayName" ? "Slot 1" : null);
            var moduleIdentity = Fake<IDescriptionIdentity>.Create((m, a) => m == "get_Version" ? new Version(3, 0) : null);
            var moduleDescription = Fake<IDeviceModuleDescription>.Create((m, a) => m == "get_Identity" ? moduleIdentity : null);
            // A call with a single device argument gets the device's own description. Every other
            // call, such as one made for the module, gets the module description with version 3.0.
            SystemManager.RegisterInstance(Fake<IDescriptionManager>.Create((m, a) => a.Length == 1 && a[0] is IDevice ? deviceDescription : (object)moduleDescription));
            // The device has exactly one module, and any slot lookup answers with the slot whose
            // id is S1 and whose display name is Slot 1.
            SystemManager.RegisterInstance(Fake<IDeviceModuleManager>.Create((m, a) => m == "GetDeviceModules" ? new[] { module } : m == "GetSlot" ? slot : null));
            var slotDescription = Fake<ISlotDescription>.Create((m, a) => m == "get_Id" ? "S1" : null);
            // The online module sits in a slot that is in use, with a slot description carrying
            // the same id S1. It reports version 4.1, whose major version differs from the 3.0
            // description.
            var onlineModule = Fake<IDeviceModuleIdentificationResult>.Create((m, a) => m == "get_IsSlotInUse" ? true : m == "get_SlotDescription" ? slotDescription : m == "get_OnlineModuleVersion" ? (object)new Version(4, 1) : null);
            var result = Fake<IIdentificationResult>.Create((m, a) =>
                m == "get_SelectedDescription" ? deviceDescription :
                m == "get_OnlineSoftwareVersion" ? new Version(1, 3) :
                m == "get_IdentifiedDeviceModules" ? (object)new ReadOnlyCollection<IDeviceModuleIdentificationResult>(new[] { onlineModule }) : null);
            SystemManager.RegisterInstance(Fake<IConnectionManager>.Create((m, a) => m == "GetIdentificationResult" ? result : null));
            var lxdDevice = new LXDDevice(null);
            // The LXD names the device family IPC. The fake LXD manager returns it for any call
            // whose first argument is a device, and null otherwise.
            lxdDevice.CreateChild<LXDIdentity>().CreateChild<LXDLocalizedElement>("DeviceFamily").CDATA = "IPC";
            SystemManager.RegisterInstance(Fake<ILxdDescriptionManager>.Create((m, a) => a[0] is IDevice ? lxdDevice : null));
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAssembly(typeof(DeviceIPCEASYStarterAddIn).Assembly)));
            SystemManager.Startup();

            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device);

            var section = Assert.IsType<DeviceModuleDescriptionSection>(Assert.Single(extension.WarningSections));
            Assert.Equal("Slot 1: description 3.0, module 4.1", Assert.Single(section.Modules));
            // A context that is a module rather than a device gets no status extension.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(Fake<IDeviceModule>.Create()));
        }
    }
}
