using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Microsoft.Win32;
using Moq;
using Xunit;
using IdentificationAddIn = LoadIdentificationAddIn.AddIn.AddIn;

namespace LoadIdentification.Tests
{
    /// <summary>
    /// The identification add-in as the add-in manager finds it in its assembly. The test registers
    /// the add-on as its installer does (HKLM\Software\Lanrovel\Customers\{add-on guid}, Version) for
    /// the add-on manager's one read, then removes what it wrote again.
    /// </summary>
    public class LoadIdentificationAddInTests
    {
        private const string CustomersKey = @"Software\Lanrovel\Customers";
        private const string AddOnKey = CustomersKey + @"\{E9A7B5C1-2D34-4F86-B0A9-5C7E1D3F8B26}";
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();

        static LoadIdentificationAddInTests()
        {
            bool customersKnown = Registry.LocalMachine.OpenSubKey(CustomersKey) != null;
            using (var key = Registry.LocalMachine.CreateSubKey(AddOnKey))
            {
                key.SetValue("Version", "1.0");
            }
            try
            {
                AddOnManager.IsInstalled(AddOns.LoadIdentification);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(customersKnown ? AddOnKey : CustomersKey, false);
            }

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
        public void AddInManagerOffersTheIdentificationPageForA9400HighLine()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            var addIn = addInManager.AddIns.OfType<IdentificationAddIn>().Single();
            var page = addInManager.GetAddInControlDescriptions(Device("E94AFHB0044")).Single();

            Assert.Same(addIn, page.AddIn);
            Assert.Equal("LoadIdentification_AddIn", page.SystemName);
            Assert.Equal("Load identification", page.Text);
        }

        [Fact]
        public void OnlyTheFiveIdentifiableFamiliesGetThePage()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            Assert.Single(addInManager.GetAddInControlDescriptions(Device("E84AFGT")));
            Assert.Single(addInManager.GetAddInControlDescriptions(Device("69070001")));
            Assert.Single(addInManager.GetAddInControlDescriptions(Device("1900#010000#0", "i950")));
            Assert.Single(addInManager.GetAddInControlDescriptions(Device("69075003", "i750")));
            // 8400 StateLine, 9400 StateLine, an i900 code without its product name.
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E84AVSCE")));
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E94AMHE0044")));
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("1900#010000#0")));
            Assert.Empty(addInManager.GetAddInControlDescriptions(null));
        }
    }
}
