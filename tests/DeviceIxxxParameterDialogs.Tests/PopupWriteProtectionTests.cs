/*
 * Checks that ParameterDialogPopupBase makes its editors read-only in two cases: when the
 * write-protection state changes to WriteProtectedNotOwning, or when view-only mode is active on a
 * changeable device. The constructor registers the mocks in SystemManager before any popup exists.
 * Each test sets up the protection state before calling Initialize. Open nests the editor inside a
 * Panel, so the tests also cover controls that are not direct children of the popup.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceIxxxParameterDialogs.Tests
{
    /// <summary>
    /// The parameter popup base of 410: its parameter controls, also those inside panels, are
    /// editable only while the device is changeable and the program is not in view-only mode.
    /// </summary>
    public class PopupWriteProtectionTests
    {
        private readonly IDevice device = new Mock<IDevice>().Object;
        /// <summary>
        /// IsViewOnlyModeActive on this loose mock stays false unless a test sets it up.
        /// </summary>
        private readonly Mock<IWriteAccessProtectionManager> protection = new Mock<IWriteAccessProtectionManager>();
        private readonly Mock<IApplicationLogic> applicationLogic = new Mock<IApplicationLogic>();

        public PopupWriteProtectionTests()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(new Mock<IParameterManager>().Object);
            SystemManager.RegisterInstance(this.protection.Object);
            SystemManager.RegisterInstance(this.applicationLogic.Object);
        }

        /// <summary>
        /// Single throws if the parameter control holds no TextBox or more than one.
        /// </summary>
        private static bool ReadOnly(ParameterControl control) => control.Controls.OfType<TextBox>().Single().ReadOnly;

        private ParameterControl Open(ParameterDialogPopupBase popup)
        {
            // AllowEdit starts true, so a read-only box after Initialize can only come from the
            // popup.
            var control = new ParameterControl { AllowEdit = true };
            var panel = new Panel();
            panel.Controls.Add(control);
            popup.Controls.Add(panel);
            // Initialize runs after the panel is attached, so the nested control is already in the
            // popup's tree.
            popup.Initialize(this.device);
            return control;
        }

        [Fact]
        public void ParameterControlsFollowTheDevicesWriteProtection()
        {
            this.protection.Setup(p => p.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Changeable);
            using (var popup = new ParameterDialogPopupBase())
            {
                var control = Open(popup);
                Assert.False(ReadOnly(control));

                // Changing the setup alone tells the popup nothing; the popup is expected to react
                // to WriteAccessProtectionStateChanged raised for this device.
                this.protection.Setup(p => p.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.WriteProtectedNotOwning);
                this.protection.Raise(p => p.WriteAccessProtectionStateChanged += null, new DeviceEventArgs(this.device));
                Assert.True(ReadOnly(control));
            }
        }

        [Fact]
        public void ViewOnlyModeLocksAChangeableDevice()
        {
            this.protection.Setup(p => p.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Changeable);
            this.applicationLogic.Setup(a => a.IsViewOnlyModeActive).Returns(true);
            using (var popup = new ParameterDialogPopupBase())
            {
                Assert.True(ReadOnly(Open(popup)));
            }
        }

        [Fact]
        public void ViewOnlyModeLocksTheInvertBitsOfAChangeableDevice()
        {
            this.protection.Setup(p => p.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Changeable);
            this.applicationLogic.Setup(a => a.IsViewOnlyModeActive).Returns(true);
            using (var popup = new ParameterDialogPopupBase())
            {
                var invertBit = new InvertBitControl();
                popup.Controls.Add(invertBit);
                popup.Initialize(this.device);
                // The invert bit is locked through its CheckBox's AutoCheck, which stops clicks
                // from toggling it.
                Assert.False(invertBit.Controls.OfType<CheckBox>().Single().AutoCheck);
            }
        }
    }
}
