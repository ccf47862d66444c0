using System;
using System.Linq;
using Lanrovel.AddIn.Devicei500;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.ServiceDataUpload;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Contracts;
using Moq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace DeviceFamilyI5xx.Tests
{
    public class DeviceFamilyI5xxTests
    {
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();

        private static IDevice DeviceOfType(string encodedType)
        {
            var device = new Mock<IDevice>().Object;
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            Descriptions.Setup(m => m.GetDescription(device)).Returns(description.Object);
            return device;
        }

        // The host finds the i5xx device family plug-in as its system instance; outside a PLC designer
        // process it registers nothing. Its USB communication command is created by its type guid.
        [Fact]
        public void TheHostCreatesTheI5xxPlugInAndItsUsbCommunicationCommand()
        {
            ILanrovelDeviceFamilyi5xx plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelDeviceFamilyi5xx>();
            ((ISystemInstanceRequiresInitialization)plugIn).OnAllSystemInstancesAvailable();
            Assert.Equal("Plugin", plugIn.GetType().Name);

            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{CCA1CD86-1463-449A-8B0B-25CD6C49229E}"));
            Assert.Equal("Configure iSeries USB communication", command.Name);
            Assert.Equal(new[] { "online", "Configure iSeries USB communication" }, command.BatchCommand);
            Assert.False(command.IsVisible(true));
        }

        // The i500 add-in, registered with the add-in manager as the plug-in registers it, gives an
        // i500 its logbook page and nothing to another device.
        [Fact]
        public void TheI500AddInGivesAnI500ItsLogbookPage()
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddIn(new Devicei500AddIn())));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.Startup();
            var addInManager = SystemManager.GetService<IAddInManager>();
            var i500 = DeviceOfType("IOFW51A");
            var other = DeviceOfType("E84AVSC");

            var logbook = Assert.Single(addInManager.GetAddInControlDescriptions(i500));
            Assert.IsType<Devicei500AddIn>(logbook.AddIn);
            Assert.Equal("Lanrovel.i500.Logbook", logbook.SystemName);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(other), d => d.AddIn is Devicei500AddIn);

            var control = Assert.IsType<LogbookEtherCATControl>(logbook.AddIn.GetControl(logbook, i500));
            Assert.Same(i500, control.Device);
            Assert.Null(logbook.AddIn.GetControl(logbook, other));
        }
    }
}
