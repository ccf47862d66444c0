using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicec500;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicec500;
using Lanrovel.ParameterDialogs.Devicec500.Communication;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The c550's settings tab, as the add-in builds it: the EtherCAT master and firewall pages (174)
    /// showing the device's values.
    /// </summary>
    public class SettingsPagesTests
    {
        private readonly Dictionary<IParameter, object> values = new Dictionary<IParameter, object>();

        public SettingsPagesTests()
        {
            DeviceSystem.ParameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    foreach (IParameter parameter in parameters.Where(this.values.ContainsKey))
                    {
                        subscriber.Notify(Mock.Of<IParameterResult>(r => r.Parameter == parameter
                            && r.ParameterValue.Value == this.values[parameter] && r.ParameterValue.ValueText == this.values[parameter].ToString()
                            && r.ParameterValue.IsVerified && r.DataSource == ParameterValueDataSource.Device));
                    }
                });
        }

        [Fact]
        public void SettingsTabShowsTheFirewallSectionsAndMarksAReversedIpRange()
        {
            var c550 = DeviceSystem.Device("2550000010");
            this.values[DeviceSystem.Parameter(c550, 0x5910, 1)] = 1;
            this.values[DeviceSystem.Parameter(c550, 0x5910, 2)] = "192.168.1.20";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 3)] = "192.168.1.10";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 4)] = "10.0.0.1";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 5)] = "10.0.1.0";

            using (var form = new Form())
            {
                var container = SettingsTab(c550);
                form.Controls.Add(container);
                form.Show();
                container.OnShowAddInControl();
                container.NavigateTo(Defines.PdIdFirewall);
                var page = All(container).OfType<FirewallControl>().Single();

                Assert.True(Named(page, "panelHeader").Visible);
                Assert.True(Named(page, "pictureBoxIPrange1").Visible);
                Assert.False(Named(page, "pictureBoxIPrange2").Visible);
            }
        }

        [Fact]
        public void EtherCatMasterPageSplitsASlavesDiagnosisValueIntoBytes()
        {
            var c550 = DeviceSystem.Device("2550000011");
            this.values[DeviceSystem.Parameter(c550, 0x585C, 13)] = 0x12345678u;

            using (var form = new Form())
            {
                var container = SettingsTab(c550);
                form.Controls.Add(container);
                form.Show();
                container.OnShowAddInControl();
                var page = All(container).OfType<EtherCatMasterControl>().Single();
                // The slaves' detailed diagnosis is read once its panel is opened.
                ((Lanrovel.Gui.ParameterToolbox.ExpandablePanel)Named(page, "expandablePanelSlaveDetailedDiagnosis")).IsExpanded = true;

                Assert.Equal(new[] { "120", "86", "52", "18" }, new[] { "Bit0_Bit7", "Bit8_Bit15", "Bit16_Bit23", "Bit24_Bit31" }.Select(b => Named(page, "textBox585CSub13" + b).Text));
            }
        }

        private static ParameterDialogContainer SettingsTab(IDevice device)
        {
            var settings = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(device).Single(d => d.SystemName == "Lanrovel.c550.Settings");
            return (ParameterDialogContainer)settings.AddIn.GetControl(settings, device);
        }

        private static Control Named(Control root, string name) => All(root).Single(c => c.Name == name);

        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
