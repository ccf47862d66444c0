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

        // The engineering system with the add-in manager, the i500 add-in registered with it as the plug-in registers it.
        private static readonly Lazy<IAddInManager> AddInManager = new Lazy<IAddInManager>(() =>
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddIn(new Devicei500AddIn())));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>());
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterFormater>());
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>());
            SystemManager.RegisterInstance(Lxds.Object);
            SystemManager.Startup();
            return SystemManager.GetService<IAddInManager>();
        });

        private static readonly Mock<ILxdDescriptionManager> Lxds = new Mock<ILxdDescriptionManager>();

        // An i650 Motec whose description names the safety firmware in 0x2000:18.
        private static IDevice DeviceWithSafetyFirmware(string encodedType, string safetyFirmware)
        {
            var device = DeviceOfType(encodedType);
            var lxd = new DorsaVo.LXD();
            var software = new DorsaVo.LXDLanrovelSoftwareIdentification(new DorsaVo.LXDIdentity(new DorsaVo.LXDDevice(lxd)));
            new DorsaVo.LXDObjectValuePattern(software) { Index = 0x2000, SubIndex = 18, Pattern = safetyFirmware };
            var description = Descriptions.Object.GetDescription(device);
            Lxds.Setup(m => m.GetLxd(It.Is<IDescription>(d => d == description))).Returns(lxd);
            return device;
        }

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
        // i500 its diagnosis and logbook pages and nothing to another device.
        [Fact]
        public void TheI500AddInGivesAnI500ItsLogbookPage()
        {
            var addInManager = AddInManager.Value;
            var i500 = DeviceOfType("IOFW51AxC");
            var other = DeviceOfType("E84AVSC");

            var descriptions = addInManager.GetAddInControlDescriptions(i500).ToList();
            Assert.Equal(new[] { "Lanrovel.i500.Diagnosis", "Lanrovel.i500.Logbook" }, descriptions.Select(d => d.SystemName));
            var logbook = descriptions[1];
            Assert.IsType<Devicei500AddIn>(logbook.AddIn);
            Assert.Equal("Lanrovel.i500.Logbook", logbook.SystemName);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(other), d => d.AddIn is Devicei500AddIn);

            var control = Assert.IsType<LogbookEtherCATControl>(logbook.AddIn.GetControl(logbook, i500));
            Assert.Same(i500, control.Device);
            Assert.Null(logbook.AddIn.GetControl(logbook, other));
        }

        // The diagnosis page is the ixxx diagnosis control (118): for an i510 its I/O terminal button opens the i510
        // I/O page; an i550 gets the button too, a CANopen i550 (C, the type's eighth letter) also the Fieldbus button.
        [Fact]
        public void TheDiagnosisPageOfAnI510OpensItsIoPage()
        {
            var addInManager = AddInManager.Value;
            var i510 = DeviceOfType("IOFW50AV");
            var diagnosis = addInManager.GetAddInControlDescriptions(i510).Single(d => d.SystemName == "Lanrovel.i500.Diagnosis");

            using (var host = new System.Windows.Forms.Form())
            using (var page = (Lanrovel.Gui.Deviceixxx.DiagnosticDialogs.DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, i510))
            {
                host.Controls.Add(page);
                host.Show();
                System.Windows.Forms.Form opened = null;
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    opened = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(form => form != host);
                    opened?.Close();
                };
                timer.Start();
                page.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.Cast<System.Windows.Forms.ToolStripItem>().Single(item => item.Text == "I/O terminal").PerformClick();
                timer.Dispose();

                Assert.True(page.IOTerminalVisible);
                Assert.False(page.FieldBusDiagnosisVisible);
                Assert.IsType<Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs.Devicei510IoForm>(opened);
            }

            using (var host = new System.Windows.Forms.Form())
            using (var page = (Lanrovel.Gui.Deviceixxx.DiagnosticDialogs.DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, DeviceOfType("IOFW51AC")))
            {
                host.Controls.Add(page);
                host.Show();
                Assert.True(page.IOTerminalVisible);
                Assert.True(page.FieldBusDiagnosisVisible);
            }
        }
    
        // An i650 Motec with the safety option with safe I/O (ISFW5ME) gets the safety diagnosis page, which shows its
        // I/O and function status panels and not those of ES; an i650 Motec without a safety option gets no page.
        [Fact]
        public void TheSafetyDiagnosisPageOfAnI650MotecShowsItsSafetyOptionsPanels()
        {
            var addInManager = AddInManager.Value;
            var motec = DeviceWithSafetyFirmware("IOFW68AAE", "ISFW5ME0");
            var safety = addInManager.GetAddInControlDescriptions(motec).Single(d => d.AddIn is Devicei500AddIn);
            Assert.Equal("Lanrovel.i500.SafetyDiagnosis", safety.SystemName);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(DeviceWithSafetyFirmware("IOFW68AAE", "ISFW5XX0")), d => d.AddIn is Devicei500AddIn);

            using (var host = new System.Windows.Forms.Form())
            using (var page = (Lanrovel.AddIn.Devicei500.SafetyDiagnosis.SafetyDiagnosisControl)safety.AddIn.GetControl(safety, motec))
            {
                host.Controls.Add(page);
                host.Show();
                page.OnShowAddInControl();
                var panels = page.Controls.Find("expandablePanel_IO_For_ESIO", true);
                Assert.True(Assert.Single(panels).Visible);
                Assert.False(page.Controls.Find("expandablePanel_IO_For_ES_and_ESCIP", true).Single().Visible);
                Assert.False(page.Controls.Find("expandablePanel_Function_status_ES", true).Single().Visible);
                page.OnHideAddInControl();
            }
        }
    }
}
