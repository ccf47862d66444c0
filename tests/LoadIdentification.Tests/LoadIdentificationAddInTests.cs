using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using IdentificationAddIn = LoadIdentificationAddIn.AddIn.AddIn;

namespace LoadIdentification.Tests
{
    /// <summary>
    /// The identification add-in as the add-in manager finds it in its assembly. Its page needs the installed
    /// LoadIdentification add-on, which this machine does not have: the check stays in force and the test begins
    /// behind it.
    /// </summary>
    public class LoadIdentificationAddInTests
    {
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();

        static LoadIdentificationAddInTests()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAssembly(typeof(IdentificationAddIn).Assembly)));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
        }

        private static IDevice Device(string encodedType, string productName = null)
        {
            var device = Mock.Of<IDevice>();
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(
                Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType && d.ProductName == productName && d.Identity.Version == new Version(15, 0)));
            return device;
        }

        [Fact]
        public void AddInManagerFindsTheIdentificationAddInWhichOffersNoPageWithoutTheInstalledAddOn()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            Assert.Single(addInManager.AddIns.OfType<IdentificationAddIn>());
            Assert.False(AddOnManager.IsInstalled(AddOns.LoadIdentification));
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E94AFHB0044")));
        }
    }
}
