/*
 * Tests BitmapSwitch, which shows a panel or a picture chosen by the value of one monitored
 * parameter. PanelsForm supplies the panel, addressed as the form's assembly-qualified type name,
 * a slash and the panel name. The first test links value 2 to the panel and 1 to a bitmap, then
 * pushes 2 through a ParameterMonitorComponent. It checks that the panel appears and its field is
 * read-only on a write-protected device. The second test checks that a picture set after a panel
 * replaces it.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Common;
using Moq;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    /// <summary>A form that only holds panels, as the pages hand them to a bitmap switch.</summary>
    public class PanelsForm : Form
    {
        public PanelsForm()
        {
            var panel = new Panel { Name = "panelSpeed" };
            // AllowEdit is true here, so the read-only field in the test comes from the device's
            // protection state, not from this control.
            panel.Controls.Add(new ParameterControl { ParameterId = "0x2910:1", AllowEdit = true });
            this.Controls.Add(panel);
        }
    }

    public class BitmapSwitchTests
    {
        [Fact]
        public void ParameterValueSwitchesInItsPanelReadOnlyOnAWriteProtectedDevice()
        {
            var device = new Mock<IDevice>().Object;
            var mode = new Mock<IParameter>().Object;
            var parameterManager = new Mock<IParameterManager>();
            // Every id resolves to the same mode parameter, so the notification below concerns the
            // parameter the switch watches.
            parameterManager.Setup(m => m.GetParameter(device, It.IsAny<ParameterId>())).Returns(mode);
            var writeAccess = new Mock<IWriteAccessProtectionManager>();
            // A protection state other than Inactive is what should make the panel's fields
            // read-only.
            writeAccess.Setup(w => w.GetWriteAccessProtectionState(device)).Returns(WriteProtectionState.WriteProtectedNotOwning);
            SystemManager.Initialize();
            SystemManager.RegisterInstance(parameterManager.Object);
            SystemManager.RegisterInstance(writeAccess.Object);

            var monitor = new ParameterMonitorComponent();
            // The monitor must know the device before the switch resolves its parameter through
            // it.
            monitor.Initialize(device);
            using (var bitmapSwitch = new BitmapSwitch { ParameterId = "0x2824:1", ParameterMonitor = monitor })
            {
                bitmapSwitch.SetPanelAssociation(typeof(PanelsForm).AssemblyQualifiedName + "/panelSpeed", 2);
                bitmapSwitch.SetBitmapAssociation("ic_error_16x16", 1);
                // Associations alone show nothing; a panel appears only once a value arrives.
                Assert.Null(bitmapSwitch.CurrentPanel);

                // The value is a boxed int 2, the same key the panel association used.
                var value = Mock.Of<IParameterValue>(v => v.Value == (object)2 && v.Parameter == mode);
                monitor.Notify(Mock.Of<IParameterResult>(r => r.Parameter == mode && r.ParameterValue == value));

                Assert.Equal("panelSpeed", bitmapSwitch.CurrentPanel.Name);
                var field = bitmapSwitch.CurrentPanel.Controls.OfType<ParameterControl>().Single();
                Assert.True(field.Controls.OfType<TextBox>().Single().ReadOnly);
                // An address whose form type cannot be found gives false instead of throwing.
                Assert.False(bitmapSwitch.SetPanel("NoSuchForm/panelSpeed"));
            }
        }

        [Fact]
        public void APictureShownAfterAPanelReplacesIt()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(new Mock<IParameterManager>().Object);
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>());
            var monitor = new ParameterMonitorComponent();
            monitor.Initialize(new Mock<IDevice>().Object);
            using (var bitmapSwitch = new BitmapSwitch { ParameterMonitor = monitor })
            {
                // SetPanel by address works without any parameter value and reports success with
                // true.
                Assert.True(bitmapSwitch.SetPanel(typeof(PanelsForm).AssemblyQualifiedName + "/panelSpeed"));
                bitmapSwitch.CurrentPictureBox = new System.Drawing.Bitmap(1, 1);

                Assert.Null(bitmapSwitch.CurrentPanel);
                // After the picture is set, the switch holds exactly one child control, a
                // PictureBox, and the panel is gone.
                Assert.IsType<PictureBox>(bitmapSwitch.Controls.Cast<Control>().Single());
            }
        }
    }
}
