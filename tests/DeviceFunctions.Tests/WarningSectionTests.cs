/*
 * Checks the remote maintenance add-in's warning about a device description whose major version
 * differs from the online software version. The test starts the add-in manager with the add-in's
 * assembly. It then asks the add-in for its description status extension again after each new call
 * to RegisterDevice.
 */
using System;
using System.Linq;
using Lanrovel.AddIn.RemoteMaintenance;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class WarningSectionTests
    {
        /// <summary>
        /// Registers a device description of the given type and version, the identification result
        /// with the online version, and the customization titles the warnings name.
        /// </summary>
        internal static IDevice RegisterDevice(string encodedType, Version descriptionVersion, Version onlineVersion)
        {
            var identity = Fake<IDescriptionIdentity>.Create((m, a) => m == "get_EncodedType" ? encodedType : m == "get_Version" ? (object)descriptionVersion : null);
            var description = Fake<IDeviceDescription>.Create((m, a) => m == "get_Identity" ? identity : null);
            // The mocks ignore their arguments, so every device, including the one returned below,
            // resolves to the description and result registered here.
            SystemManager.RegisterInstance(Fake<IDescriptionManager>.Create((m, a) => m == "GetDescription" ? description : null));
            var result = Fake<IIdentificationResult>.Create((m, a) => m == "get_SelectedDescription" ? description : m == "get_OnlineSoftwareVersion" ? (object)onlineVersion : null);
            SystemManager.RegisterInstance(Fake<IConnectionManager>.Create((m, a) => m == "GetIdentificationResult" ? result : null));
            var packageManager = Fake<IPackageManager>.Create((m, a) => m == "get_Title" ? "Package Manager" : null);
            var easyStarter = Fake<IEasyStarter>.Create((m, a) => m == "get_Title" ? "Easy Starter" : null);
            SystemManager.RegisterInstance(Fake<ICustomization>.Create((m, a) => m == "get_PackageManager" ? packageManager : m == "get_EasyStarter" ? (object)easyStarter : null));
            return Fake<IDevice>.Create();
        }

        [Fact]
        public void RemoteMaintenanceAddInWarnsOfADescriptionOfAnotherMajorVersion()
        {
            var device = RegisterDevice("2180F_0001", new Version(1, 2), new Version(2, 0));
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAssembly(typeof(InformationRemoteMaintenanceAddIn).Assembly)));
            SystemManager.Startup();
            // Single also checks that the assembly yields exactly one such add-in.
            var addIn = SystemManager.GetService<IAddInManager>().AddIns.OfType<InformationRemoteMaintenanceAddIn>().Single();

            // Description 1.2 against online 2.0 differs in major version, so exactly one
            // OldDeviceDescriptionSection is expected.
            var extension = addIn.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device);
            var section = Assert.IsType<OldDeviceDescriptionSection>(Assert.Single(extension.WarningSections));
            using (var control = section.CreateSectionControl())
            {
                // Some label of the section control names both versions.
                Assert.Contains(control.Controls.OfType<System.Windows.Forms.Label>(), label => label.Text.Contains("1.2") && label.Text.Contains("2.0"));
            }

            // Registering again replaces the lookups; 2.1 against 2.0 shares the major version, so
            // the same add-in now returns an extension with no sections.
            RegisterDevice("2180F_0001", new Version(2, 1), new Version(2, 0));
            Assert.Empty(addIn.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device).WarningSections);
            RegisterDevice("9400_0001", new Version(1, 2), new Version(2, 0));
            // For this encoded type the add-in hands out no extension at all.
            Assert.Null(addIn.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device));
        }
    }
}
