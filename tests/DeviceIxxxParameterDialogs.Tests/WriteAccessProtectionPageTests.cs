/*
 * Hosts WriteAccessProtectionControl in a ParameterDialogContainer and checks which protection
 * option the two PIN parameters select, and when that option can be changed. One
 * IIndexParameterManager mock is registered both under its own type and as IParameterManager, so
 * either lookup finds the same PIN mocks. Its Subscribe setup answers every subscription at once
 * with 1234 for 0x203D and 0 for 0x203E. The write-protection mock reports Unprotected at first,
 * then Protected once its change event is raised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceIxxxParameterDialogs.Tests
{
    /// <summary>
    /// The ixxx protection page hosted by the parameter dialog container: it shows the device's two
    /// 16-bit PINs (0x203D, 0x203E) as the option they stand for.
    /// </summary>
    public class WriteAccessProtectionPageTests
    {
        [Fact]
        public void AnUnprotectedDeviceWithAFourDigitPinOffersTheOptions()
        {
            // There is no constructor in this class, so the test resets SystemManager itself
            // before registering anything.
            SystemManager.Initialize();
            var device = new Mock<IDevice>().Object;
            var parameterManager = new Mock<IIndexParameterManager>();
            var pins = new Dictionary<int, IParameter>();
            foreach (int index in new[] { 0x203D, 0x203E })
            {
                var pin = new Mock<IIndexParameter>();
                pin.Setup(p => p.Id).Returns(new IndexId(index, 0));
                pins[index] = pin.Object;
                // Each PIN is found by its index with subindex 0.
                parameterManager.Setup(m => m.GetParameter(device, new IndexId(index, 0))).Returns(pin.Object);
            }

            parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    // The values are passed as short to match the 16-bit PINs, and both are sent
                    // whatever list the subscriber gave.
                    subscriber.Notify(Result(pins[0x203D], (short)1234));
                    subscriber.Notify(Result(pins[0x203E], (short)0));
                });
            var connectionManager = new Mock<IConnectionManager>();
            connectionManager.Setup(c => c.GetConnection(device)).Returns(new Mock<IConnection>().Object);
            var writeAccess = new Mock<IWriteAccessProtectionManager>();
            writeAccess.Setup(w => w.GetWriteAccessProtectionState(device)).Returns(WriteProtectionState.Unprotected);
            SystemManager.RegisterInstance(parameterManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(parameterManager.Object);
            SystemManager.RegisterInstance(connectionManager.Object);
            SystemManager.RegisterInstance(writeAccess.Object);
            SystemManager.RegisterInstance(new Mock<IApplicationLogic>().Object);

            using (var container = new ParameterDialogContainer())
            {
                // The container gets one description naming the page type, and OnShowAddInControl
                // runs before the controls are searched.
                container.Initialize(device, null, new[] { new ParameterDialogDescription("PdIdProtection", "Protection", typeof(WriteAccessProtectionControl), null) });
                container.OnShowAddInControl();
                // Single throws unless exactly one radio button with that name exists anywhere in
                // the container's tree.
                var favouritesOnly = AllControls(container).OfType<RadioButton>().Single(r => r.Name == "radioButtonFavoritesOnly");

                // PIN 1 set, PIN 2 not: favourites only, which an unprotected device lets the user change.
                Assert.True(favouritesOnly.Checked);
                Assert.True(favouritesOnly.Enabled);

                // Protected by another user: the options are locked.
                writeAccess.Setup(w => w.GetWriteAccessProtectionState(device)).Returns(WriteProtectionState.Protected);
                // The new state reaches the page only through the event raised for this device.
                writeAccess.Raise(w => w.WriteAccessProtectionStateChanged += null, new DeviceEventArgs(device));
                Assert.False(favouritesOnly.Enabled);
            }
        }

        /// <summary>
        /// Builds the result a subscriber receives: Parameter says which PIN it is, and
        /// ParameterValue.Value holds the number.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, short value)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Value).Returns(value);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(parameter);
            result.Setup(r => r.ParameterValue).Returns(parameterValue.Object);
            return result.Object;
        }

        private static IEnumerable<Control> AllControls(Control root)
        {
            // Depth first, so radio buttons nested inside panels of the page are found too.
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
