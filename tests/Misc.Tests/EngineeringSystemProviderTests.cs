/*
 * Checks that loading the engineering system provider plug-in and asking the component manager for
 * its system instance starts the engineering system. It also checks that the instance's properties
 * are the services the system itself registered, and that a second request returns the same
 * instance.
 */
using System;
using System.IO;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Misc.Tests
{
    /// <summary>
    /// The host loads the plug-in and creates its system instance of IEngineeringSystemProvider; the
    /// instance starts the engineering system and hands out its services to the PLC designer plug-ins.
    /// </summary>
    public class EngineeringSystemProviderTests
    {
        [Fact]
        public void TheHostsSystemInstanceStartsTheEngineeringSystemAndHandsOutItsServices()
        {
            // A fresh, randomly named directory under the temp path becomes XDG_CONFIG_HOME, so
            // any user configuration used during startup comes from an empty location.
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Misc." + Path.GetRandomFileName()));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.FullName);
            // The plug-in assembly is loaded by name before the component manager is asked, so its
            // types are in the process.
            Assembly.Load("Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn");

            var provider = ComponentManager.Singleton.GetSystemInstance<IEngineeringSystemProvider>();

            Assert.True(SystemManager.IsInitialized);
            Assert.Same(provider, ComponentManager.Singleton.GetSystemInstance<IEngineeringSystemProvider>());
            Assert.NotNull(provider.ParameterManager);
            Assert.Same(SystemManager.GetService<IParameterManager>(), provider.ParameterManager);
            Assert.Same(SystemManager.GetService<IDeviceManager>(), provider.DeviceManager);
            Assert.Equal(ApplicationFrames.TwinEngineerApplicationFrame, provider.ApplicationController.ApplicationFrame);
        }
    }
}
