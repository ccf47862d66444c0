/*
 * Starts the project-manager and write-protection modules, with throwing proxies for the services
 * they depend on but this path does not use. Two devices are created, and write-protection state
 * is reported on one of them. The test checks that the state is kept per device and that reporting
 * the same state twice raises the change event only once.
 */
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.WriteAccessProtection;
using Lanrovel.Model.Device;
using Xunit;

namespace ProjectState.Tests
{
    /// <summary>
    /// Shares the SystemManager collection, so it runs one after another with the other tests that
    /// rebuild the static container.
    /// </summary>
    [Collection("SystemManager")]
    public class WriteAccessProtectionTests
    {
        [Fact]
        public void StateChangesAreKeptPerDeviceAndAnnouncedOnce()
        {
            // Proxies that throw on any call show that setting and reading the protection state
            // needs none of these services.
            Unused<ICommunication>.Register();
            Unused<IConnectionManager>.Register();
            Unused<IIndexParameterManager>.Register();
            Unused<IDeviceManager>.Register();
            SystemManager.Initialize().Add(new ProjectManagerModule()).Add(new WriteAccessProtectionModule());
            SystemManager.Startup();
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            IDevice device = SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
            // A second device built from the same source object; it is a separate IDevice, and its
            // state must stay apart.
            IDevice other = SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
            var manager = SystemManager.GetService<IWriteAccessProtectionManager>();
            // Counts every change event, so a repeated notice would show up as 2.
            int changes = 0;
            manager.WriteAccessProtectionStateChanged += (s, e) => changes++;

            // A new device starts out not write-protected.
            Assert.False(manager.IsWriteProtected(device));
            manager.NotifyWriteProtectionStateChanged(device, WriteProtectionState.WriteProtectedOwning);
            // The same state again is not a change, so no second event is raised.
            manager.NotifyWriteProtectionStateChanged(device, WriteProtectionState.WriteProtectedOwning);

            Assert.Equal(1, changes);
            Assert.True(manager.IsWriteProtected(device));
            Assert.Equal(WriteProtectionState.WriteProtectedOwning, manager.GetWriteAccessProtectionState(device));
            // The other device is not affected by the first device's state.
            Assert.False(manager.IsWriteProtected(other));
        }
    }
}
