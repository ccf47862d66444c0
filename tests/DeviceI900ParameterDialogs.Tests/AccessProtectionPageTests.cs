/*
 * Tests the i900 write access protection page inside a ParameterDialogContainer, with Moq doubles
 * registered in SystemManager. The constructor gives each PIN index a mock parameter. The
 * Subscribe setup keeps the page's subscriber and at once pushes the current value of every
 * subscribed PIN. A test can then change an entry in pins and call Notify to act as a device
 * update. Connection and protection state are set in each test before ShowPage. Radio buttons are
 * found by name through a recursive walk of the control tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Basic.AccessProtection;
using Moq;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    /// <summary>
    /// The i900 access protection page hosted by the parameter dialog container: it shows the
    /// device's two write access PINs (0x203D, 0x203E) as the protection option they stand for.
    /// </summary>
    public class AccessProtectionPageTests
    {
        /// <summary>
        /// Every setup keys on this one instance, and Moq matches it by equality, so the tests must
        /// pass this same device object.
        /// </summary>
        private readonly IDevice device = new Mock<IDevice>().Object;
        private readonly Mock<IIndexParameterManager> parameterManager = new Mock<IIndexParameterManager>();
        private readonly Mock<IConnectionManager> connectionManager = new Mock<IConnectionManager>();
        private readonly Mock<IWriteAccessProtectionManager> writeAccess = new Mock<IWriteAccessProtectionManager>();
        /// <summary>
        /// Values by PIN index. Here 5 and 0 mean PIN 1 is set and PIN 2 is not. Notify reads its
        /// value from this dictionary at call time.
        /// </summary>
        private readonly Dictionary<int, int> pins = new Dictionary<int, int> { [0x203D] = 5, [0x203E] = 0 };
        /// <summary>
        /// Stays null until the page subscribes, so calling Notify earlier would throw a
        /// NullReferenceException.
        /// </summary>
        private IParameterSubscriber monitor;

        public AccessProtectionPageTests()
        {
            SystemManager.Initialize();
            // Each PIN index gets its own mock parameter with subindex 0, and GetParameter returns
            // it only for this device and that IndexId.
            foreach (int index in this.pins.Keys.ToList())
            {
                var pin = new Mock<IIndexParameter>();
                pin.Setup(p => p.Id).Returns(new IndexId(index, 0));
                this.parameterManager.Setup(m => m.GetParameter(this.device, new IndexId(index, 0))).Returns(pin.Object);
            }

            // Acts like an initial read: the page gets the current values during its own Subscribe
            // call, so its radio buttons are already set when ShowPage returns.
            this.parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    this.monitor = subscriber;
                    // Notify casts each Id to IndexId and looks it up in pins, so a parameter
                    // outside the two PINs would throw KeyNotFoundException.
                    foreach (IParameter parameter in parameters)
                    {
                        this.Notify(parameter);
                    }
                });
            this.writeAccess.Setup(w => w.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Inactive);
            SystemManager.RegisterInstance(this.parameterManager.Object);
            // Registered under both interfaces, so lookups by either type reach the same mock and
            // its setups.
            SystemManager.RegisterInstance<IParameterManager>(this.parameterManager.Object);
            SystemManager.RegisterInstance(this.connectionManager.Object);
            SystemManager.RegisterInstance(this.writeAccess.Object);
        }

        [Fact]
        public void PageChecksTheOptionTheDevicePinsStandFor()
        {
            // A non-null connection makes the options editable. Without this setup, Moq returns
            // null, as in the second test.
            this.connectionManager.Setup(c => c.GetConnection(this.device)).Returns(new Mock<IConnection>().Object);
            using (var container = this.ShowPage())
            {
                var page = AllControls(container).OfType<WriteAccessProtectionControl>().Single();

                // PIN 1 set, PIN 2 not: favourites only, and the options may be changed.
                Assert.True(Radio(page, "radioButtonFavoritesOnly").Checked);
                Assert.True(Radio(page, "radioButtonFavoritesOnly").Enabled);

                // Both PINs set: no access except the favourites.
                this.pins[0x203E] = 3;
                // GetParameter returns the same mock as before, so Notify now finds the changed
                // value 3 for 0x203E.
                this.Notify(this.parameterManager.Object.GetParameter(this.device, new IndexId(0x203E, 0)));
                Assert.True(Radio(page, "radioButtonNoFavoritesOnly").Checked);
                Assert.False(Radio(page, "radioButtonFavoritesOnly").Checked);
            }
        }

        [Fact]
        public void WithoutAConnectionThePageOnlyShowsTheOption()
        {
            using (var container = this.ShowPage())
            {
                var page = AllControls(container).OfType<WriteAccessProtectionControl>().Single();
                Assert.True(Radio(page, "radioButtonFavoritesOnly").Checked);
                // With no connection, the option that matches the PINs is still checked, but the
                // buttons are disabled.
                Assert.False(Radio(page, "radioButtonFavoritesOnly").Enabled);
                Assert.False(Radio(page, "radioButtonFullWriteAccess").Enabled);
            }
        }

        [Fact]
        public void AProtectionChangeOfAnotherDeviceLeavesTheOptionsEditable()
        {
            this.connectionManager.Setup(c => c.GetConnection(this.device)).Returns(new Mock<IConnection>().Object);
            var otherDevice = new Mock<IDevice>().Object;
            // Only the other device reports WriteProtected. This page's device stays Inactive from
            // the constructor.
            this.writeAccess.Setup(w => w.GetWriteAccessProtectionState(otherDevice)).Returns(WriteProtectionState.WriteProtected);
            using (var container = this.ShowPage())
            {
                var page = AllControls(container).OfType<WriteAccessProtectionControl>().Single();
                // The event names the other device, so the page must ignore it and keep its own
                // options enabled.
                this.writeAccess.Raise(w => w.WriteAccessProtectionStateChanged += null, new DeviceEventArgs(otherDevice));
                Assert.True(Radio(page, "radioButtonFavoritesOnly").Enabled);
            }
        }

        /// <summary>
        /// Builds a container with only the access protection description and shows it. Creating
        /// and subscribing the page happens inside these two calls.
        /// </summary>
        private ParameterDialogContainer ShowPage()
        {
            var container = new ParameterDialogContainer();
            container.Initialize(this.device, null, new[] { new ParameterDialogDescription("PdIdAccessProtection", "Access protection", typeof(WriteAccessProtectionControl), null) });
            container.OnShowAddInControl();
            return container;
        }

        private void Notify(IParameter parameter)
        {
            // The value comes from pins by the index of the parameter's IndexId. For example,
            // 0x203E after the change gives 3.
            var value = new Mock<IParameterValue>();
            value.Setup(v => v.Value).Returns(this.pins[((IndexId)parameter.Id).Index]);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(parameter);
            result.Setup(r => r.ParameterValue).Returns(value.Object);
            this.monitor.Notify(result.Object);
        }

        /// <summary>
        /// Single throws when the name is missing or appears twice on the page.
        /// </summary>
        private static RadioButton Radio(Control page, string name)
        {
            return AllControls(page).OfType<RadioButton>().Single(r => r.Name == name);
        }

        /// <summary>
        /// Depth-first walk that yields each child before its descendants, so controls nested in
        /// panels or group boxes are found too.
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
    }
}
