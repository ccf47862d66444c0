/*
 * Starts the whole engineering system as a program does and checks the result. The project,
 * connection, device and parameter managers must resolve, and the DeviceIPC and parameter list
 * add-ins must each be registered once. One customization object must serve both customization
 * interfaces, with an application directory under the temporary config home that ends in the
 * title. A second start with another title must leave the first registration in place. The
 * assembly attribute turns off parallel test execution, because the system manager and the
 * environment variable are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.AddIn.DeviceIPC;
using Lanrovel.AddIn.ParameterList;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Core;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EngineeringCore.Tests
{
    /// <summary>
    /// The engineering system as a program starts it: Initializer.StartEngineeringSystem with the
    /// program's title. The user data folder is a temporary one for this test.
    /// </summary>
    public class InitializerTests
    {
        [Fact]
        public void StartEngineeringSystemStartsTheModulesOfThePartsOnce()
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EngineeringCore." + Path.GetRandomFileName()));
            // Set before the start so that the customized application directory is placed under
            // the new folder; it stays set for the rest of the process.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.FullName);

            Initializer.StartEngineeringSystem("Try");

            Assert.True(SystemManager.IsInitialized);
            Assert.NotNull(SystemManager.GetService<IProjectManager>());
            Assert.NotNull(SystemManager.GetService<IConnectionManager>());
            Assert.NotNull(SystemManager.GetService<IDeviceManager>());
            Assert.NotNull(SystemManager.GetService<IParameterManager>());
            var addInManager = SystemManager.GetService<IAddInManager>();
            Assert.Single(addInManager.AddIns.OfType<DeviceIPCAddIn>());
            Assert.Single(addInManager.AddIns.OfType<ParameterListAddIn>());
            var customization = SystemManager.GetService<ICustomization2>();
            // Both interfaces resolve to one object.
            Assert.Same(customization, SystemManager.GetService<ICustomization>());
            var folder = customization.CustomizedFolder.ApplicationDirectory.FullName;
            Assert.StartsWith(home.FullName, folder);
            // The title "Try" becomes the last part of the application directory.
            Assert.EndsWith("Try", folder);

            // A second call returns without registering again: the first title and add-ins stay.
            var addInCount = addInManager.AddIns.Count;
            Initializer.StartEngineeringSystem("Other");

            Assert.Same(customization, SystemManager.GetService<ICustomization>());
            Assert.EndsWith("Try", SystemManager.GetService<ICustomization>().CustomizedFolder.ApplicationDirectory.FullName);
            Assert.Equal(addInCount, SystemManager.GetService<IAddInManager>().AddIns.Count);
        }
    }
}
