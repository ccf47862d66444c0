/*
 * Builds the i500 reset option panels, online for a device and offline, and checks which options
 * they preselect and which they store. The online panel starts from configuration values read
 * through GetValue. The device then overrides them: its write protection state, the signed
 * parameters flag, the login levels and whether the PLC parameter exists. A choice it selects by
 * itself is written back through SetValue. The service Moq objects are static, so each test uses a
 * new device object and sets GetValue again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

// The tests share the one static SystemManager, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceI500.Tests
{
    /// <summary>
    /// The i500 reset option panels as the i500 factory settings extension (132) creates them for a device: the
    /// configuration, parameter and write protection services are other parts, here Moq doubles in the SystemManager.
    /// </summary>
    public class ResetOptionsi500Tests
    {
        private static readonly Mock<IConfiguration> Configuration = new Mock<IConfiguration>();
        private static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        private static readonly Mock<IWriteAccessProtectionManager> WriteAccessProtection = new Mock<IWriteAccessProtectionManager>();

        static ResetOptionsi500Tests()
        {
            // Registered once for all tests; each test then sets up these services for its own
            // device.
            SystemManager.Initialize();
            SystemManager.Startup();
            SystemManager.RegisterInstance(Configuration.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(WriteAccessProtection.Object);
        }

        /// <summary>
        /// Moq matches the IndexId argument by equality, so the lookup succeeds only for the same
        /// index and subindex. A parameter that is not registered comes back null from the loose
        /// Moq object, which is how a test makes a device lack it.
        /// </summary>
        private static IParameter Parameter(IDevice device, int index, int subIndex)
        {
            var parameter = Mock.Of<IParameter>(p => p.Id == new IndexId(index, subIndex));
            ParameterManager.Setup(m => m.GetParameter(device, new IndexId(index, subIndex))).Returns(parameter);
            return parameter;
        }

        /// <summary>
        /// An error-free read result that carries value for parameter.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, object value) =>
            Mock.Of<IParameterResult>(r => r.HasError == false && r.ParameterValue == Mock.Of<IParameterValue>(v => v.Value == value && v.Parameter == parameter));

        // Online reset: the panel starts from the stored choices; signed parameters (8228/1 bit 0) select the factory
        // setting without communication, a temporary login (8253 = -1, 8255 = 0) checks the pin removal, and the
        // missing PLC parameter (8226/49) locks its box. Reading the selection stores the choices back.
        [Fact]
        public void OnlinePanelStartsFromDeviceStateAndStoredChoices()
        {
            var device = Mock.Of<IDevice>();
            // The device has a write protection state but is not protected, so the stored choices
            // are not forced over.
            WriteAccessProtection.Setup(w => w.HasWriteAccessProtectionState(device)).Returns(true);
            WriteAccessProtection.Setup(w => w.IsWriteProtected(device)).Returns(false);
            var signed = Parameter(device, 8228, 1);
            // 5 is binary 101, so bit 0 is set and marks signed parameters.
            ParameterManager.Setup(m => m.Read(signed)).Returns(Result(signed, 5));
            var levels = new[] { Parameter(device, 8253, 0), Parameter(device, 8254, 0), Parameter(device, 8255, 0) };
            // The three login levels are read in one call, and the results are listed in the same
            // order as levels: 8253 = -1, 8254 = 0, 8255 = 0.
            ParameterManager.Setup(m => m.Read(It.IsAny<IEnumerable<IParameter>>()))
                .Returns(new ReadOnlyCollection<IParameterResult>(new[] { Result(levels[0], -1), Result(levels[1], 0), Result(levels[2], 0) }));
            // The asserts show the stored OEM choice is dropped once the reset without
            // communication is selected, while the logbook choice is kept.
            var stored = new Dictionary<string, bool> { ["ResetDeviceLoadOemParameterSetI500"] = true, ["ResetDeviceLoadDefaultSettingsI500"] = false, ["ResetDeviceDeleteLogbookI500"] = true };
            // Returns the stored value for a known key, and otherwise the default the panel passes
            // in.
            Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => stored.TryGetValue(key, out bool s) ? s : value);

            using (var control = new ResetOptionsControli500(device))
            {
                var selection = control.ResetOptionSelection;

                Assert.Equal(OnlineState.Online, selection.AppliedOnlineState);
                Assert.True(selection.RemoveProtection);
                Assert.True(selection.LoadFactorySettingWithoutCommunication);
                Assert.False(selection.LoadOemParameterSet || selection.LoadFactorySetting || selection.LoadSavedParameterSet);
                Assert.True(selection.SaveParameterSetAfterLoading && selection.DeleteLogbook && selection.Enable);
                // 8226/49 was never registered for this device, so its lookup is null and the PLC
                // delete box is disabled.
                Assert.False(control.Controls["checkBoxDeletePLCApplication"].Enabled);
                // The reset without communication, which the panel selected by itself, is written
                // back as a user setting under this key.
                Configuration.Verify(c => c.SetValue(StorageOption.User, "ResetDeviceLoadFactorySettingWithoutCommunitionI500", true));
            }
        }

        // A device without 8228/1 and 8226/49 neither selects the hidden reset without communication nor keeps the
        // locked PLC delete box checked, whatever an earlier device stored.
        [Fact]
        public void OptionsTheDeviceLacksAreNotSelectedFromStoredChoices()
        {
            var device = Mock.Of<IDevice>();
            // There is no write protection state, and no parameter at all is registered for this
            // new device.
            WriteAccessProtection.Setup(w => w.HasWriteAccessProtectionState(device)).Returns(false);
            var stored = new Dictionary<string, bool> { ["ResetDeviceLoadFactorySettingWithoutCommunitionI500"] = true, ["ResetDeviceDeletePLCApplicationI500"] = true };
            Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => stored.TryGetValue(key, out bool s) ? s : value);

            using (var control = new ResetOptionsControli500(device))
            {
                var selection = control.ResetOptionSelection;

                // Both stored true choices are ignored because the device lacks their parameters,
                // and the factory setting is selected instead.
                Assert.False(selection.LoadFactorySettingWithoutCommunication || selection.DeletePLCApplication);
                Assert.True(selection.LoadFactorySetting);
            }
        }

        // A write protected device forces pin removal, factory setting and saving over the stored choices.
        [Fact]
        public void WriteProtectedDeviceForcesFactorySettingAndPinRemoval()
        {
            var device = Mock.Of<IDevice>();
            WriteAccessProtection.Setup(w => w.HasWriteAccessProtectionState(device)).Returns(true);
            WriteAccessProtection.Setup(w => w.IsWriteProtected(device)).Returns(true);
            // Every stored choice reads false, so all the options selected here come from the
            // write protection.
            Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns(false);

            using (var control = new ResetOptionsControli500(device))
            {
                var selection = control.ResetOptionSelection;

                Assert.True(selection.RemoveProtection && selection.LoadFactorySetting && selection.SaveParameterSetAfterLoading);
                // The reset box is locked, so the forced factory setting cannot be cleared.
                Assert.False(control.Controls["checkBoxResetParameterSet"].Enabled);
            }
        }

        // Offline reset: always the factory setting only; start follows the reset box.
        [Fact]
        public void OfflinePanelSelectsFactorySettingAndStartFollowsTheBox()
        {
            // The offline panel is built without a device.
            using (var control = new ResetOptionsControli500Offline())
            {
                var changes = new List<ResetOptionsEventArgs>();
                control.ResetOptionChanged += (sender, e) => changes.Add(e);

                ((CheckBox)control.Controls["checkBoxResetParameterSet"]).Checked = false;

                // Single fails unless clearing the box raised exactly one event; with the box
                // cleared, start is disabled and close stays enabled.
                Assert.False(changes.Single().EnableStart);
                Assert.True(changes.Single().EnableClose);
                var selection = control.ResetOptionSelection;
                // The selection is still the factory setting alone after the box is cleared.
                Assert.Equal(OnlineState.Offline, selection.AppliedOnlineState);
                Assert.True(selection.LoadFactorySetting);
                Assert.False(selection.RemoveProtection || selection.LoadSavedParameterSet || selection.Enable);
            }
        }
    }
}
