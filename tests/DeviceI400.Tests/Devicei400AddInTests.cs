/*
 * Tests what the i400 add-in contributes once DeviceSystem has registered it. It checks the
 * diagnosis and settings tabs the add-in manager offers, and the reset-error, drive fault, factory
 * settings and compare list strategies the function strategy manager hands out. Each test makes
 * its own device through DeviceSystem, so setups on the shared mocks are keyed to that device, and
 * other device types are checked to get nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.CompareParameterSet;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceI400.Tests
{
    /// <summary>
    /// The i400 add-in as the add-in manager holds it, and the strategies its factory hands out.
    /// </summary>
    public class Devicei400AddInTests
    {
        /// <summary>
        /// Both the shown value and the device value are the given object, and the result counts as
        /// verified unless verified is false.
        /// </summary>
        private static IParameterResult Read(IParameter parameter, object value, bool verified = true) =>
            Mock.Of<IParameterResult>(r => r.Parameter == parameter && r.ParameterValue == Mock.Of<IParameterValue>(v => v.Value == value && v.DeviceValue == value && v.IsVerified == verified));

        [Fact]
        public void AddInManagerOffersDiagnosisAndSettingsTabsForI400Devices()
        {
            var i400 = DeviceSystem.Device("IOFW52Ax");
            var addInManager = SystemManager.GetService<IAddInManager>();

            var descriptions = addInManager.GetAddInControlDescriptions(i400).ToList();

            // Assert.Equal on the names also checks their order: diagnosis before settings.
            Assert.Equal(new[] { "Lanrovel.i400.Diagnosis", "Lanrovel.i400.Settings" }, descriptions.Select(d => d.SystemName));
            // Another device type gets no tabs from the add-in.
            Assert.Empty(addInManager.GetAddInControlDescriptions(DeviceSystem.Device("E84AFGSC")));
        }

        // The settings tab is the ixxx dialog tree in a parameter dialog container, built for the
        // device: an i400 has the pages its parameters allow and, like an i410, no fieldbus page.
        [Fact]
        public void SettingsTabHostsTheIxxxDialogTreeBuiltForTheDevice()
        {
            var i400 = DeviceSystem.Device("IOFW52Ex");
            var formatter = new Mock<IParameterFormater>();
            // Only this one parameter reports as existing; every other lookup on the formatter
            // mock returns false.
            formatter.Setup(f => f.ExistsParameter(i400, new IndexId(16390, 1))).Returns(true);
            // Registered before the control is built; registrations on the static SystemManager
            // stay in place for tests that run later in the process.
            SystemManager.RegisterInstance(formatter.Object);
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>());
            var settings = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(i400).Single(d => d.SystemName == "Lanrovel.i400.Settings");

            using (var container = (ParameterDialogContainer)settings.AddIn.GetControl(settings, i400))
            {
                Assert.True(container.ExistsDialog(Defines.PdIdLossOfLoadDetection));
                Assert.True(container.ExistsDialog(Defines.PdIdMonitoringFunctions));
                Assert.False(container.ExistsDialog(Defines.PdIdDualRating));
                Assert.False(container.ExistsDialog(Defines.PdIdFieldbusSetup));
            }
        }

        // The diagnosis tab is the ixxx diagnosis page (118): its Fieldbus button opens the diagnosis dialog of the
        // device's fieldbus (the eighth letter of its type; T: EtherCAT); an i410 (IOFW52) has no fieldbus, so no button.
        [Fact]
        public void DiagnosisTabOpensTheDiagnosisDialogOfTheDevicesFieldbus()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var etherCat = DeviceSystem.Device("i400-ECT");
            var diagnosis = addInManager.GetAddInControlDescriptions(etherCat).Single(d => d.SystemName == "Lanrovel.i400.Diagnosis");

            using (var host = new Form())
            using (var page = (Lanrovel.Gui.Deviceixxx.DiagnosticDialogs.DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, etherCat))
            {
                host.Controls.Add(page);
                host.Show();
                Form opened = null;
                // A Windows Forms timer ticks only while a message loop runs, so the test relies
                // on the Fieldbus button showing its dialog modally: the tick finds the form that
                // is not the host, records it and closes it, which lets PerformClick return.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    opened = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != host);
                    opened?.Close();
                };
                timer.Start();
                page.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(item => item.Text == "Fieldbus").PerformClick();
                timer.Dispose();

                Assert.True(page.FieldBusDiagnosisVisible);
                Assert.IsType<Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs.FieldbusEtherCatForm>(opened);
            }

            // The same diagnosis description builds the page for the second device, whose fieldbus
            // diagnosis is hidden.
            var i410 = DeviceSystem.Device("IOFW52AT");
            using (var host = new Form())
            using (var page = (Lanrovel.Gui.Deviceixxx.DiagnosticDialogs.DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, i410))
            {
                host.Controls.Add(page);
                host.Show();
                Assert.False(page.FieldBusDiagnosisVisible);
            }
        }

        [Fact]
        public void FactoryHandsOutTheResetErrorAndCompareListStrategiesForI400DevicesOnly()
        {
            var i400 = DeviceSystem.Device("i400 test");
            var strategies = SystemManager.FunctionStrategyManager;

            // The reset-error strategy is the ixxx diagnosis one, and the compare list controller
            // carries the device as its Context.
            Assert.IsType<Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.ResetErrorStrategy>(strategies.GetFunctionStrategy<IResetErrorFunctionStrategy>(i400));
            Assert.Same(i400, strategies.GetFunctionStrategy<IParameterCompareListController>(i400).Context);
            // Another device type gets no compare list controller.
            Assert.Null(strategies.GetFunctionStrategy<IParameterCompareListController>(DeviceSystem.Device("E84AFGSC")));
        }

        // Drive fault: bit 3 of the status word 0x6041 (or an unverified value) is a fault.
        [Fact]
        public void DriveFaultIsReadFromBitThreeOfTheStatusWord()
        {
            var i400 = DeviceSystem.Device("IOFW52Bx");
            var statusWord = DeviceSystem.Parameter(i400, 0x6041, 0);
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDriveFaultStrategy>(i400);

            // 0x0237 has bit 3 (value 8) clear, since its low nibble is 0x7, so the drive reports
            // no fault.
            DeviceSystem.ParameterManager.Setup(m => m.Read(statusWord)).Returns(Read(statusWord, (ushort)0x0237));
            // Result blocks on the task; the state is looked up for the first axis.
            Assert.Equal(DriveFaultState.NoFault, strategy.ReadDriveFaultState().Result[AxisSpecifier.First]);
            // 0x0208 has bit 3 set by its low nibble 0x8, so the same verified read now reports a
            // fault.
            DeviceSystem.ParameterManager.Setup(m => m.Read(statusWord)).Returns(Read(statusWord, (ushort)0x0208));
            Assert.Equal(DriveFaultState.Fault, strategy.ReadDriveFaultState().Result[AxisSpecifier.First]);
        }

        // Reset device: inhibit, load the factory setting (0x2022:1 written with 1 until the device
        // reads back 0), enable; the chosen options are stored. A refused write fails the transfer
        // before the enable.
        [Fact]
        public void FactoryResetLoadsTheFactorySettingBetweenInhibitAndEnable()
        {
            var i400 = DeviceSystem.Device("IOFW52Cx");
            // Configuration reads come from this dictionary and fall back to the passed default
            // for any other key.
            var stored = new Dictionary<string, bool> { ["ResetDeviceSaveParameterSetI400"] = false };
            DeviceSystem.Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => stored.TryGetValue(key, out bool s) ? s : value);
            DeviceSystem.ControllerState.Setup(c => c.HasControllerState(i400)).Returns(true);
            var command = DeviceSystem.Parameter(i400, 8226, 1);
            var one = Mock.Of<IParameterValue>();
            // Only a write of the ushort 1 to this parameter yields the value mock that the Write
            // setups below answer.
            DeviceSystem.ParameterManager.Setup(m => m.CreateParameterValue(command, null, (ushort)1)).Returns(one);
            DeviceSystem.ParameterManager.Setup(m => m.Write(one)).Returns(Mock.Of<IParameterResult>(r => r.HasError == false));
            // The device reads back 0 on the first read, so exactly one write is expected.
            DeviceSystem.ParameterManager.Setup(m => m.Read(command)).Returns(Read(command, (ushort)0));

            var extension = (FactorySettingsFunctionExtensioni400)SystemManager.FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(i400);
            Assert.IsType<ResetOptionsControli400>(extension.GetResetOptionControl);
            var transfer = (ITransfer)extension.GetFactorySettingsTransfer(i400);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());

            Assert.Equal(TransferState.Successful, transfer.State);
            // Mocks are shared across tests, but these verifications match this device instance,
            // so counts from other tests do not mix in.
            DeviceSystem.ParameterManager.Verify(m => m.Write(one), Times.Once);
            DeviceSystem.ControllerState.Verify(c => c.SetControllerState(i400, ControllerState.Inhibit), Times.Once);
            DeviceSystem.ControllerState.Verify(c => c.SetControllerState(i400, ControllerState.Online), Times.Once);
            DeviceSystem.Configuration.Verify(c => c.SetValue(Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.User, "ResetDeviceLoadDefaultSettingsI400", true));

            // The latest setup replaces the successful write, so every later write of the same
            // value is refused.
            DeviceSystem.ParameterManager.Setup(m => m.Write(one)).Returns(Mock.Of<IParameterResult>(r => r.HasError == true && r.Error == (object)"refused"));
            var refused = (ITransfer)extension.GetFactorySettingsTransfer(i400);
            var handler = new Mock<ITransferMessageHandler>();
            refused.Execute(handler.Object);

            Assert.Equal(TransferState.Failed, refused.State);
            handler.Verify(h => h.NotifyError(refused, "refused"), Times.Once);
            // The Online count is still one across both runs, so the refused transfer never
            // re-enabled the device.
            DeviceSystem.ControllerState.Verify(c => c.SetControllerState(i400, ControllerState.Online), Times.Once);
        }

        // Compare parameter sets: the i400 list controller shows the actual value beside the value
        // of its partner (same index and subindex) on the reference side.
        [Fact]
        public void CompareListShowsEachParameterBesideItsReferencePartner()
        {
            var i400 = DeviceSystem.Device("IOFW52Dx");
            // Every parameter built here has the same display name, code and unit, so only index,
            // subindex and text tell them apart.
            IParameterValue Value(int index, int subIndex, string text) =>
                Mock.Of<IParameterValue>(v => v.ValueText == text && v.Parameter == Mock.Of<IIndexParameter>(p => p.Index == index && p.SubIndex == subIndex && p.Id == new IndexId(index, subIndex) && p.DisplayName == "Accel" && p.DisplayCode == "P220.00" && p.Unit == "s"));
            var actual = Value(0x2917, 0, "5.0");
            // The first reference shares the index but not the subindex; FindPartner has to pick
            // the second one, whose value 2.5 shows in the row.
            var references = new List<IParameterValue> { Value(0x2917, 1, "1.0"), Value(0x2917, 0, "2.5") };
            var controller = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterCompareListController>(i400);
            var compared = new CompareParameterSet { ActualValue = actual, ReferenceValue = controller.FindPartner(actual, references), TakeoverShow = true, TakeoverSelected = true };

            using (var grid = new DataGridView())
            {
                controller.CreateColumns(grid);
                var row = controller.CreateRows(new[] { compared }).Single();
                grid.Rows.Add(row);
                // The row's Tag holds the Row object made by CreateRows.
                controller.InitializeRow(row, (Row)row.Tag);

                // The cells run: empty first cell, id string, display code, name, actual text and
                // unit, the takeover flag, then the reference text and unit.
                Assert.Equal(new object[] { null, new IndexId(0x2917, 0).IdString, "P220.00", "Accel", "5.0", "s", true, "2.5", "s" }, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                // Index 6 is the seventh cell, the one holding the takeover value true.
                Assert.Equal(6, controller.TakeoverColumnIndex());
            }
        }
    }
}
