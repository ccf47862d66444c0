/*
 * Builds the ixxx parameter dialog tree from mocked device descriptions and checks which pages it
 * holds, then hosts single pages in a ParameterDialogContainer and reads the values they show. A
 * formatter mock, registered in the constructor, reports a parameter as existing only when its id
 * string is in the existing set, so a test turns optional pages on by adding ids. The page tests
 * register parameter managers whose Subscribe callback notifies the subscriber straight away with
 * a fixed result, so the value reaches the page's text box while it is shown. Find searches the
 * description tree and AllControls walks the whole control tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherCat;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceIxxxParameterDialogs.Tests
{
    /// <summary>
    /// The ixxx dialog tree built for a device made for the test, and a page of it hosted by the
    /// parameter dialog container.
    /// </summary>
    public class DialogTreeTests
    {
        private readonly IDevice device = new Mock<IDevice>().Object;
        /// <summary>
        /// Kept as a Mock rather than its object so that tests can add setups after it has been
        /// registered.
        /// </summary>
        private readonly Mock<IParameterFormater> formatter = new Mock<IParameterFormater>();
        /// <summary>
        /// Id strings of the parameters the formatter reports as existing.
        /// </summary>
        private readonly HashSet<string> existing = new HashSet<string>();

        public DialogTreeTests()
        {
            SystemManager.Initialize();
            // The lambda reads the set at call time, so ids added later in a test still count.
            this.formatter.Setup(f => f.ExistsParameter(this.device, It.IsAny<ParameterId>())).Returns((IDevice d, ParameterId id) => this.existing.Contains(id.IdString));
            SystemManager.RegisterInstance(this.formatter.Object);
        }

        [Fact]
        public void TreeFollowsTheDeviceFamilyItsFieldbusLetterAndItsParameters()
        {
            this.RegisterEncodedType("IOFW51AT0000");
            // 16390 is 0x4006, the same index as the threshold parameter in the page test; with it
            // present, the loss-of-load page is expected in the tree.
            this.existing.Add(new IndexId(16390, 1).IdString);

            var root = Defines.ActuatingSpeedOverview(this.device);

            Assert.Equal(Defines.PdIdOverview, root.Id);
            Assert.Equal(typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview.ActuatingSpeedOverviewControl), root.ParameterDialogType);
            Assert.Equal(typeof(EtherCatControl), Find(root, Defines.PdIdFieldbusSetup).ParameterDialogType);
            Assert.Equal(typeof(LossOfLoadDetectionCtrl), Find(root, Defines.PdIdLossOfLoadDetection).ParameterDialogType);
            // Dual rating stays absent until its parameter is added below.
            Assert.Null(Find(root, Defines.PdIdDualRating));
            Assert.NotNull(Find(root, Defines.PdIdOptimizing));

            // Another fieldbus letter gives another page under the same id; dual rating comes with its parameter.
            this.RegisterEncodedType("IOFW51AP0000");
            this.existing.Add(new IndexId(11587, 1).IdString);
            // The tree is rebuilt because the one already built does not change when the services
            // change.
            root = Defines.ActuatingSpeedOverview(this.device);
            Assert.Equal(typeof(ProfibusControl), Find(root, Defines.PdIdFieldbusSetup).ParameterDialogType);
            Assert.NotNull(Find(root, Defines.PdIdDualRating));

            // An i410 reads no fieldbus letter and has no optimizing page.
            this.RegisterEncodedType("IOFW52AP0000");
            root = Defines.ActuatingSpeedOverview(this.device);
            Assert.Null(Find(root, Defines.PdIdFieldbusSetup));
            // The i410 string drops the fieldbus and optimizing pages, although the added
            // parameter ids are still in the set.
            Assert.Null(Find(root, Defines.PdIdOptimizing));
        }

        [Fact]
        public void PageOfTheTreeShowsTheValueOfItsParameter()
        {
            this.RegisterEncodedType("IOFW51AT0000");
            this.existing.Add(new IndexId(16390, 1).IdString);
            // Matched only on the value 0x53, for any id; that is the value the loss-of-load label
            // is expected to look up.
            this.formatter.Setup(f => f.GetParameterValueName(this.device, It.IsAny<ParameterId>(), 0x53)).Returns("Lost load");

            var threshold = new Mock<IParameter>();
            threshold.Setup(p => p.Id).Returns(new IndexId(0x4006, 1));
            var parameterManager = new Mock<IParameterManager>();
            // Matched on an equal IndexId, so the page's lookup of 0x4006:1 returns the threshold
            // mock.
            parameterManager.Setup(m => m.GetParameter(this.device, new IndexId(0x4006, 1))).Returns(threshold.Object);
            // Notifies during Subscribe itself, and only when the subscription includes the
            // threshold, so the page has its value as soon as it subscribes.
            parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    if (parameters.Contains(threshold.Object))
                    {
                        subscriber.Notify(Result(threshold.Object, "12.5"));
                    }
                });
            SystemManager.RegisterInstance(parameterManager.Object);
            var configuration = new Mock<IConfiguration>();
            configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<int>())).Returns(20);
            SystemManager.RegisterInstance(configuration.Object);
            var writeAccess = new Mock<IWriteAccessProtectionManager>();
            writeAccess.Setup(w => w.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Unprotected);
            SystemManager.RegisterInstance(writeAccess.Object);

            var lossOfLoad = Find(Defines.ActuatingSpeedOverview(this.device), Defines.PdIdLossOfLoadDetection);
            using (var container = new ParameterDialogContainer())
            {
                // The description taken from the tree is cast to the concrete class that
                // Initialize takes.
                container.Initialize(this.device, null, new[] { (ParameterDialogDescription)lossOfLoad });
                container.OnShowAddInControl();

                var page = AllControls(container).OfType<LossOfLoadDetectionCtrl>().Single();
                // The page names this parameter "I4006:001", with a three-digit sub-index, while
                // the CanOpen page's field below is matched as "I1400:1".
                var field = AllControls(page).OfType<ParameterControl>().Single(c => c.ParameterId == "I4006:001");
                Assert.Equal("12.5", field.Controls.OfType<TextBox>().Single().Text);
                Assert.Equal("Lost load", AllControls(page).OfType<Label>().Single(l => l.Name == "labelLossOfLoad").Text);
            }
        }

        [Fact]
        public void CanOpenPageShowsTheCobIdOfEachPdo()
        {
            this.RegisterEncodedType("IOFW51AC0000");
            // Every formatter member that returns a string and has no setup gives "COB-ID".
            this.formatter.SetReturnsDefault("COB-ID");
            var parameters = new Dictionary<IndexId, IIndexParameter>();
            // Caches one mock per index and sub-index, so repeated lookups return the same object
            // and the Contains check in Subscribe matches by reference.
            IIndexParameter Get(int index, int subIndex)
            {
                var id = new IndexId(index, subIndex);
                if (!parameters.TryGetValue(id, out IIndexParameter parameter))
                {
                    var mock = new Mock<IIndexParameter>();
                    mock.Setup(p => p.Id).Returns(id);
                    parameters[id] = parameter = mock.Object;
                }

                return parameter;
            }

            var parameterManager = new Mock<IIndexParameterManager>();
            // Both lookup paths go through Get, so a parameter fetched by index pair or by id is
            // the same mock.
            parameterManager.Setup(m => m.GetIndexParameter(this.device, It.IsAny<int>(), It.IsAny<int>())).Returns((IDevice d, int i, int s) => Get(i, s));
            parameterManager.Setup(m => m.GetParameter(this.device, It.IsAny<ParameterId>())).Returns((IDevice d, ParameterId id) => Get(((IndexId)id).Index, ((IndexId)id).SubIndex));
            parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, subscribed) =>
                {
                    if (subscribed.Contains(Get(0x1400, 1)))
                    {
                        subscriber.Notify(Result(Get(0x1400, 1), "0x201"));
                    }
                });
            // The one mock is registered under both interfaces, so either lookup reaches the same
            // setups.
            SystemManager.RegisterInstance<IParameterManager>(parameterManager.Object);
            SystemManager.RegisterInstance<IIndexParameterManager>(parameterManager.Object);
            // Plain mocks: every member returns Moq's defaults.
            SystemManager.RegisterInstance(new Mock<IApplicationController>().Object);
            SystemManager.RegisterInstance(new Mock<IConnectionManager>().Object);
            SystemManager.RegisterInstance(new Mock<IWriteAccessProtectionManager>().Object);

            var canOpen = Find(Defines.ActuatingSpeedOverview(this.device), Defines.PdIdFieldbusSetup);
            Assert.Equal(typeof(CanOpenControl), canOpen.ParameterDialogType);
            using (var container = new ParameterDialogContainer())
            {
                container.Initialize(this.device, null, new[] { (ParameterDialogDescription)canOpen });
                container.OnShowAddInControl();

                var page = AllControls(container).OfType<CanOpenControl>().Single();
                // The page is expected to show these six tabs, in this order.
                Assert.Equal(new[] { "RPDO1", "RPDO2", "RPDO3", "TPDO1", "TPDO2", "TPDO3" }, AllControls(page).OfType<TabPage>().Select(t => t.Text));
                // First takes the earliest match in the depth-first order that AllControls yields.
                var field = AllControls(page).OfType<ParameterControl>().First(c => c.ParameterId == "I1400:1");
                // The text box shows ValueText ("0x201"), not the numeric Value of 12.5 that
                // Result also sets.
                Assert.Equal("0x201", field.Controls.OfType<TextBox>().Single().Text);
            }
        }

        private void RegisterEncodedType(string encodedType)
        {
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity.EncodedType).Returns(encodedType);
            var descriptionManager = new Mock<IDescriptionManager>();
            descriptionManager.Setup(m => m.GetDescription(this.device)).Returns(description.Object);
            SystemManager.RegisterInstance(descriptionManager.Object);
        }

        /// <summary>
        /// Pre-order depth-first search; gives null when no node has the id, which is how absent
        /// pages assert as null.
        /// </summary>
        private static IParameterDialogDescription Find(IParameterDialogDescription node, string id)
        {
            return node.Id == id ? node : node.SubElements.Select(child => Find(child, id)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Yields every descendant of the root, each parent before its children, but not the root
        /// itself.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (var grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Value is 12.5 whatever the text is, so only ValueText tells the results apart.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, string text)
        {
            var value = new Mock<IParameterValue>();
            value.Setup(v => v.Value).Returns(12.5);
            value.Setup(v => v.ValueText).Returns(text);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(parameter);
            result.Setup(r => r.ParameterValue).Returns(value.Object);
            return result.Object;
        }
    }
}
