/*
 * Tests the i900 settings tab in two ways. The container that the add-in manager creates must
 * navigate to the motor brake page and show a device value that arrives by subscription. Defines
 * must offer the auto-tuning page only when the formater reports its object. The constructor
 * registers service doubles and makes ParameterManager's Subscribe answer with whatever the test
 * stores in values. Pumped and All let a test wait for a page the container loads on a timer and
 * search the whole control tree for it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900;
using Moq;
using Xunit;
using MotorBrakeControl = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.MotorBrakeControl;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i900's settings tab as the add-in manager hands it out: 351's dialog tree in a parameter dialog container.
    /// </summary>
    public class DeviceI900SettingsTests
    {
        private readonly Mock<IParameterFormater> formater = new Mock<IParameterFormater>();
        /// <summary>
        /// Holds the values the Subscribe callback sends back; a test must add an entry before the
        /// page subscribes.
        /// </summary>
        private readonly Dictionary<IParameter, object> values = new Dictionary<IParameter, object>();

        public DeviceI900SettingsTests()
        {
            SystemManager.RegisterInstance(this.formater.Object);
            SystemManager.RegisterInstance(Mock.Of<IActionManager>());
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            var navigator = new Mock<INavigator>();
            // The navigator reports an empty selection of offline devices.
            navigator.Setup(n => n.SelectedOfflineDevices).Returns(new ReadOnlyCollection<IDevice>(new IDevice[0]));
            SystemManager.RegisterInstance(navigator.Object);
            // Write access protection is reported as inactive for every device.
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>(w => w.GetWriteAccessProtectionState(It.IsAny<IDevice>()) == WriteProtectionState.Inactive));
            DeviceSystem.ParameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    // Only subscribed parameters that have a stored value are answered, each with
                    // its value, that value's ToString as text and IsVerified set, all before
                    // Subscribe returns.
                    foreach (IParameter parameter in parameters.Where(this.values.ContainsKey))
                    {
                        subscriber.Notify(Mock.Of<IParameterResult>(r => r.Parameter == parameter
                            && r.ParameterValue.Value == this.values[parameter] && r.ParameterValue.ValueText == this.values[parameter].ToString()
                            && r.ParameterValue.IsVerified));
                    }
                });
        }

        [Fact]
        public void SettingsTabOpensTheMotorBrakePageWithTheDevicesValue()
        {
            var i900 = DeviceSystem.Device("1900#10z");
            // The value 250 for 0x500A:127 is what the page's text box must show as "250".
            this.values[DeviceSystem.Parameter(i900, 0x500A, 127)] = 250;
            var settings = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(i900).Single(d => d.SystemName == "Lanrovel.i900.Settings");

            using (var container = (ParameterDialogContainer)settings.AddIn.GetControl(settings, i900))
            using (var form = new Form())
            {
                form.Controls.Add(container);
                form.Show();
                // The container is shown first and then told to navigate; the page only appears
                // later, on the container's timer.
                container.OnShowAddInControl();
                container.NavigateTo(Defines.PdIdMotorBrake);
                // All walks every level, since the page is nested somewhere inside the container's
                // controls.
                var page = Pumped(() => All(container).OfType<MotorBrakeControl>().SingleOrDefault());

                // The parameter control is found by its name as it stands, and its single TextBox
                // must hold the value's text.
                Assert.Equal("250", All(page.Controls.Find("parameterControl0x500xSub127", true).Single()).OfType<TextBox>().Single().Text);
            }
        }

        [Fact]
        public void AutoTuningIsOfferedUnderTheControlSettingsOnlyWhereTheDeviceHasIt()
        {
            var i900 = DeviceSystem.Device("1900#10z");
            // A local function, so each call builds a fresh tree and sees any formater setups made
            // before that call.
            IEnumerable<string> ControlSettingsPages() => new Defines().SettingsOverview(i900).Single(d => d.Id == "PdIdBasicSetup").SubElements
                .Single(d => d.Id == Defines.PdIdControlSettingsControl).SubElements.Select(d => d.Id);

            // There is no ExistsParameter setup yet, so the formater double answers false and the
            // page is absent.
            Assert.DoesNotContain("PdIdAutoTuning", ControlSettingsPages());

            // Subindex 170 of either motion object (0x500A or 0x500D) brings the page in.
            this.formater.Setup(f => f.ExistsParameter(i900, new IndexId(0x500D, 170))).Returns(true);
            Assert.Contains("PdIdAutoTuning", ControlSettingsPages());
        }

        /// <summary>The container switches pages on its timer's tick.</summary>
        private static T Pumped<T>(System.Func<T> find) where T : class
        {
            // Up to 100 tries 20 ms apart, about two seconds in total, stopping as soon as find
            // returns something.
            for (int i = 0; i < 100 && find() == null; i++)
            {
                // Processes queued messages on the test thread, including the timer's tick.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }

            // Returns null if the page never appeared within the tries.
            return find();
        }

        /// <summary>
        /// Yields every descendant of root depth-first, each parent before its children; root
        /// itself is not yielded.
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
