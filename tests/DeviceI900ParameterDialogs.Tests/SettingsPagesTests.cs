/*
 * Shows the firewall, motor brake and IO terminals pages in a ParameterDialogContainer. Its
 * parameter manager double answers from two dictionaries. The parameters cache hands out one mock
 * per IndexId, so every lookup of the same id returns the same instance. The values dictionary
 * supplies Read results and the notifications sent on Subscribe. An id without a value gives a
 * null Read and no notification. Each test fills values and may register a formater before
 * ShowPage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900;
using Lanrovel.ParameterDialogs.Devicei900.Basic.IoTerminals;
using Lanrovel.ParameterDialogs.Devicei900.Communication.Firewall;
using Moq;
using MotorBrakeControl = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.MotorBrakeControl;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    /// <summary>
    /// i900 settings pages in the parameter dialog container, under the ids and titles the dialog tree gives them:
    /// the firewall with its rule blocks and the marks of reversed ranges, the motor brake on the device's motion object,
    /// the IO terminals with the functions their inputs drive.
    /// </summary>
    public class SettingsPagesTests
    {
        private readonly IDevice device = new Mock<IDevice>().Object;
        private readonly Mock<IIndexParameterManager> parameterManager = new Mock<IIndexParameterManager>();
        /// <summary>
        /// Caches one mock per IndexId. The Read results and notifications then carry the same
        /// parameter instance the page looked up.
        /// </summary>
        private readonly Dictionary<IndexId, IIndexParameter> parameters = new Dictionary<IndexId, IIndexParameter>();
        /// <summary>
        /// Values by IndexId. Their ToString becomes ValueText, so 600 appears as "600" in a text
        /// box.
        /// </summary>
        private readonly Dictionary<IndexId, object> values = new Dictionary<IndexId, object>();

        public SettingsPagesTests()
        {
            SystemManager.Initialize();
            // Both lookup methods go through Parameter, so an id asked for by index and subindex
            // gets the same mock as one asked for by IndexId.
            this.parameterManager.Setup(m => m.GetParameter(this.device, It.IsAny<IndexId>())).Returns<IDevice, IndexId>((d, id) => this.Parameter(id));
            this.parameterManager.Setup(m => m.GetIndexParameter(this.device, It.IsAny<int>(), It.IsAny<int>())).Returns<IDevice, int, int>((d, i, s) => this.Parameter(new IndexId(i, s)));
            // Read casts the Id to IndexId. An id with no entry in values gives null.
            this.parameterManager.Setup(m => m.Read(It.IsAny<IParameter>())).Returns<IParameter>(p => this.values.TryGetValue((IndexId)p.Id, out object value)
                ? Mock.Of<IParameterResult>(r => r.Parameter == p && r.ParameterValue.Value == value && r.ParameterValue.ValueText == value.ToString()) : null);
            this.parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, subscribed) =>
                {
                    // Only subscribed ids that have a value are notified, each at once and marked
                    // verified.
                    foreach (IParameter parameter in subscribed.Where(p => this.values.ContainsKey((IndexId)p.Id)))
                    {
                        object value = this.values[(IndexId)parameter.Id];
                        subscriber.Notify(Mock.Of<IParameterResult>(r => r.Parameter == parameter && r.ParameterValue.Value == value
                            && r.ParameterValue.ValueText == value.ToString() && r.ParameterValue.IsVerified));
                    }
                });
            SystemManager.RegisterInstance(this.parameterManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(this.parameterManager.Object);
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            var navigator = new Mock<INavigator>();
            // No offline devices are selected; the navigator returns an empty collection.
            navigator.Setup(n => n.SelectedOfflineDevices).Returns(new ReadOnlyCollection<IDevice>(new IDevice[0]));
            SystemManager.RegisterInstance(navigator.Object);
            // Protection is inactive for this device, so the pages are not made read-only.
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>(w => w.GetWriteAccessProtectionState(this.device) == WriteProtectionState.Inactive));
        }

        [Fact]
        public void ActiveFirewallShowsThePortValuesAndMarksReversedRanges()
        {
            // Subindex 2 is above subindex 3, and 18 is above 19. The page marks these reversed IP
            // and port ranges with their pictures.
            this.values[new IndexId(0x5910, 1)] = 1;
            this.values[new IndexId(0x5910, 2)] = "192.168.1.20";
            this.values[new IndexId(0x5910, 3)] = "192.168.1.10";
            this.values[new IndexId(0x5913, 18)] = 600;
            this.values[new IndexId(0x5913, 19)] = 500;
            // These two entries decide which rule blocks show: block n0 stays hidden and block n1
            // is shown.
            this.values[new IndexId(0x5912, 3)] = 0;
            this.values[new IndexId(0x5912, 13)] = 6;

            using (var container = this.ShowPage())
            {
                var page = All(container).OfType<FirewallControl>().Single();

                Assert.Equal("600", All(Named(page, "parameterControl0x5913Sub18")).OfType<TextBox>().Single().Text);
                Assert.True(Named(page, "panelHeader").Visible);
                Assert.True(Named(page, "pictureBoxIPrange1").Visible);
                Assert.True(Named(page, "pictureBoxPortRange2").Visible);

                // A rule block shows while its port or protocol entry is set.
                Assert.False(Named(page, "panel0x5912n0").Visible);
                Assert.True(Named(page, "panel0x5912n1").Visible);
            }
        }

        [Fact]
        public void MotorBrakePageShowsTheMotionObjectOfTheCiA402AdvancedApplication()
        {
            var formater = new Mock<IParameterFormater>();
            // Only 0x500D:5 is reported to exist, which makes the page switch from 0x500A to
            // 0x500D.
            formater.Setup(f => f.ExistsParameter(this.device, new IndexId(0x500D, 5))).Returns(true);
            SystemManager.RegisterInstance(formater.Object);
            this.values[new IndexId(0x500A, 127)] = 10;
            // Both indexes get subindex 127 with different values, so the shown "20" proves which
            // index the page used.
            this.values[new IndexId(0x500D, 127)] = 20;

            using (var container = this.ShowPage(new ParameterDialogDescription(Defines.PdIdMotorBrake, Resource.PdIdMotorBrake, typeof(MotorBrakeControl))))
            {
                var page = All(container).OfType<MotorBrakeControl>().Single();

                // The designer part names 0x500A; a device with 0x500D:5 shows 0x500D instead.
                Assert.Equal("20", All(Named(page, "parameterControl0x500xSub127")).OfType<TextBox>().Single().Text);
            }
        }

        [Fact]
        public void IoTerminalsPageNamesTheFunctionsEachDigitalInputDrives()
        {
            var formater = new Mock<IParameterFormater>();
            // The full name is "2631/" plus the subindex, so a label's text shows which subindex
            // of 0x2631 the page picked.
            formater.Setup(f => f.GetParameterFullName(this.device, It.IsAny<ParameterId>())).Returns<IDevice, ParameterId>((d, id) => "2631/" + ((IndexId)id).SubIndex);
            SystemManager.RegisterInstance(formater.Object);

            // The function list 0x2631 names each function's source: 2 is DI1, 3 is DI2.
            this.values[new IndexId(0x2631, 6)] = 2;
            // Subindexes 1 and 2 both point at DI2. Subindex 1 is the lower one, and its name is
            // the one expected on the label.
            this.values[new IndexId(0x2631, 1)] = 3;
            this.values[new IndexId(0x2631, 2)] = 3;

            using (var container = this.ShowPage(new ParameterDialogDescription(Defines.PdIdIoTerminals, Resource.PdIdIoTerminals, typeof(IoTerminalsControl))))
            {
                var page = All(container).OfType<IoTerminalsControl>().Single();

                Assert.Equal("2631/6", Named(page, "parameterDialogLabelDI1").Text);
                Assert.False(Named(page, "buttonDI1").Visible);

                // Several functions: the first is named, the button offers the list.
                Assert.Equal("2631/1", Named(page, "parameterDialogLabelDI2").Text);
                Assert.True(Named(page, "buttonDI2").Visible);
                // DI3 drives no function, so its label is empty.
                Assert.Equal(string.Empty, Named(page, "parameterDialogLabelDI3").Text);
            }
        }

        /// <summary>
        /// Creates the mock on first request and returns the cached one afterwards.
        /// </summary>
        private IIndexParameter Parameter(IndexId id)
        {
            if (!this.parameters.TryGetValue(id, out IIndexParameter parameter))
            {
                parameter = Mock.Of<IIndexParameter>(p => p.Id == id && p.Index == id.Index && p.SubIndex == id.SubIndex);
                this.parameters[id] = parameter;
            }

            return parameter;
        }

        /// <summary>
        /// With no description given, it shows the firewall page under its dialog tree id and
        /// title.
        /// </summary>
        private ParameterDialogContainer ShowPage(ParameterDialogDescription page = null)
        {
            var container = new ParameterDialogContainer();
            container.Initialize(this.device, null, new[] { page ?? new ParameterDialogDescription(Defines.PdIdFirewall, Resource.PdIdFirewall, typeof(FirewallControl)) });
            container.OnShowAddInControl();
            return container;
        }

        /// <summary>
        /// Single throws when no control or more than one control has the name.
        /// </summary>
        private static Control Named(Control root, string name) => All(root).Single(c => c.Name == name);

        /// <summary>
        /// Depth-first walk that yields each child before its descendants, so nested controls are
        /// found as well.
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
