/*
 * Opens the c550's settings tab the way the add-in builds it and checks two of its pages against
 * parameter values fed in through a mocked subscription. The constructor registers the services
 * the pages use and makes Subscribe answer at once from the values dictionary, which each test
 * fills before building the tab. SettingsTab builds and initializes the container, and the tests
 * call OnShowAddInControl before looking for pages. The firewall page is reached by navigation and
 * polled for with Pumped, because its appearance waits for the container's timer. The EtherCAT
 * page is found right away.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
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
        /// <summary>
        /// Keys are matched against the parameters a page subscribes, so a value reaches the page
        /// only if the page subscribes that same parameter object. xUnit makes a new test-class
        /// instance per test, so each test starts with an empty dictionary.
        /// </summary>
        private readonly Dictionary<IParameter, object> values = new Dictionary<IParameter, object>();

        public SettingsPagesTests()
        {
            SystemManager.RegisterInstance(Mock.Of<IActionManager>());
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            // Write protection is reported as inactive for every device.
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>(w => w.GetWriteAccessProtectionState(It.IsAny<IDevice>()) == WriteProtectionState.Inactive));
            // The subscriber is notified synchronously inside Subscribe, once for each subscribed
            // parameter that has a value, as a verified device value with ToString as its text
            // (600 → "600"). Parameters without a value get no notification.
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
        public void SettingsTabShowsTheFirewallSectionsAndMarksReversedRanges()
        {
            var c550 = DeviceSystem.Device("2550000010");
            // The assertions pair these addresses as ranges. The first runs downward (.20 then
            // .10) and its reversed-range picture is expected to show; the second runs upward and
            // its picture stays hidden.
            this.values[DeviceSystem.Parameter(c550, 0x5910, 1)] = 1;
            this.values[DeviceSystem.Parameter(c550, 0x5910, 2)] = "192.168.1.20";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 3)] = "192.168.1.10";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 4)] = "10.0.0.1";
            this.values[DeviceSystem.Parameter(c550, 0x5910, 5)] = "10.0.1.0";
            // Here the start, 600, lies above the end, 500, and pictureBoxPortRange2 is expected
            // to show.
            this.values[DeviceSystem.Parameter(c550, 0x5913, 18)] = 600;
            this.values[DeviceSystem.Parameter(c550, 0x5913, 19)] = 500;
            this.values[DeviceSystem.Parameter(c550, 0x5911, 3)] = 0;
            this.values[DeviceSystem.Parameter(c550, 0x5911, 33)] = 6;

            using (var container = SettingsTab(c550))
            {
                container.OnShowAddInControl();
                container.NavigateTo(Defines.PdIdFirewall);
                // Page is null if it never appears; Named then throws.
                var page = Pumped(() => All(container).OfType<FirewallControl>().SingleOrDefault());

                Assert.True(Named(page, "panelHeader").Visible);
                Assert.True(Named(page, "pictureBoxIPrange1").Visible);
                Assert.False(Named(page, "pictureBoxIPrange2").Visible);
                Assert.True(Named(page, "pictureBoxPortRange2").Visible);

                // A rule block shows while its protocol entry is set.
                Assert.False(Named(page, "panel0x5911n0").Visible);
                Assert.True(Named(page, "panel0x5911n3").Visible);
            }
        }

        [Fact]
        public void EtherCatMasterPageSplitsASlavesDiagnosisValueIntoBytes()
        {
            var c550 = DeviceSystem.Device("2550000011");
            // 0x12345678 is expected low byte first: 0x78 = 120, 0x56 = 86, 0x34 = 52, 0x12 = 18,
            // in the Bit0_Bit7 to Bit24_Bit31 boxes.
            this.values[DeviceSystem.Parameter(c550, 0x585C, 13)] = 0x12345678u;
            foreach (int sub in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 10, 11, 14, 15, 17, 18 })
            {
                // The page names the slave rows after 0x585C's subindexes, without the group before ": ".
                Mock.Get(DeviceSystem.Parameter(c550, 0x585C, sub)).Setup(p => p.DisplayName).Returns("Slave diagnosis: Entry " + sub);
            }

            using (var container = SettingsTab(c550))
            {
                container.OnShowAddInControl();
                var page = All(container).OfType<EtherCatMasterControl>().Single();

                // "Slave diagnosis: Entry 1" is shown as "Entry 1".
                Assert.Equal("Entry 1", Named(page, "label585xSub1").Text);
                Assert.Equal(new[] { "120", "86", "52", "18" }, new[] { "Bit0_Bit7", "Bit8_Bit15", "Bit16_Bit23", "Bit24_Bit31" }.Select(b => Named(page, "textBox585CSub13" + b).Text));
            }
        }

        /// <summary>
        /// The settings tab as the add-in's GetControl builds it for a c550 (under Mono GetControl itself stops
        /// at the WPF logbook types it also names, so its three lines run here).
        /// </summary>
        private static ParameterDialogContainer SettingsTab(IDevice device)
        {
            var settings = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(device).Single(d => d.SystemName == "Lanrovel.c550.Settings");
            var container = new ParameterDialogContainer();
            // The container is given the device, the tab description and the page list that
            // Defines builds for this device.
            container.Initialize(device, settings, new Defines().SettingsOverview(device));
            return container;
        }

        /// <summary>The container switches pages on its timer's tick.</summary>
        private static T Pumped<T>(System.Func<T> find) where T : class
        {
            // Up to 100 tries with 20 ms sleeps, about two seconds. DoEvents lets the Windows
            // Forms timer tick on this thread. The final find may still return null.
            for (int i = 0; i < 100 && find() == null; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }

            return find();
        }

        /// <summary>
        /// Single throws unless exactly one control under root has the name.
        /// </summary>
        private static Control Named(Control root, string name) => All(root).Single(c => c.Name == name);

        /// <summary>
        /// Depth-first, lazy, each control before its descendants, root excluded.
        /// </summary>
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
