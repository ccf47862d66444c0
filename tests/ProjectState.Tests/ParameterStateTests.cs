using System;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ParameterStateManager;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;
using Xunit;

namespace ProjectState.Tests
{
    /// <summary>
    /// Sharing the xUnit collection name makes these tests run one after another, not in parallel
    /// with the other SystemManager tests, which rebuild the same static container.
    /// </summary>
    [Collection("SystemManager")]
    public class ParameterStateTests
    {
        private class SaveParameterSet : ISaveParameterSet
        {
            public bool IsDataToBeSavedInOEMUser { get; set; }

            public event EventHandler<SaveParameterSetFinishedEventArgs> SaveParameterSetFinished;

            public bool CanSaveParameterSet(IDevice device) => true;

            /// <summary>
            /// No transfer object exists, so nothing can actually be saved through it.
            /// </summary>
            public ISaveParameterSetTransfer GetSaveParameterSetTransfer(IDevice device) => null;

            /// <summary>
            /// With no subscribers the null-conditional call does nothing. Otherwise it passes the
            /// device and the outcome on to each subscriber.
            /// </summary>
            public void OnSaveParameterSetFinished(IDevice device, bool success) =>
                SaveParameterSetFinished?.Invoke(this, new SaveParameterSetFinishedEventArgs(device, success));
        }

        [Fact]
        public void FinishedSavesMarkTheDeviceSavedAndTellTheListeners()
        {
            var save = new SaveParameterSet();
            // Keeps the instance so the test can later raise its finished event.
            SystemManager.RegisterInstance<ISaveParameterSet>(save);
            // These services get proxies that throw on any call, so if the tested path touched
            // them the test would fail.
            Unused<IApplicationLogic>.Register();
            Unused<IParameterManager>.Register();
            Unused<IDeviceManager>.Register();
            SystemManager.Initialize().Add(new ProjectManagerModule()).Add(new ParameterStateManagerModule());
            SystemManager.Startup();
            // Built with a null argument and given an identity child before a device is created
            // from it.
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            IDevice device = SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
            var stateManager = SystemManager.GetService<IParameterStateManager>();
            // Keeps only the most recent event arguments; it stays null until an event arrives.
            ParametersSavedStateChangedEventArgs changed = null;
            stateManager.ParametersSavedStateChanged += (s, e) => changed = e;

            // Null means no saved state is known yet for a new device.
            Assert.Null(stateManager.GetParametersSavedState(device));
            // A failed save must not raise the event, so changed is still null afterwards.
            save.OnSaveParameterSetFinished(device, false);
            Assert.Null(changed);
            // A successful save sets the saved state to true and announces exactly this one
            // device.
            save.OnSaveParameterSetFinished(device, true);

            Assert.True(stateManager.GetParametersSavedState(device));
            Assert.True(changed.ParameterSetSavedState);
            Assert.Same(device, changed.Devices.Single());
        }
    }
}
