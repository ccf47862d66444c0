/*
 * Checks the EASY Starter run, stop and remove commands against fake services registered with the
 * system manager. Before each test, the constructor resets the shared static fields and registers
 * a fresh navigator, connection manager, application state, controller state, application
 * controller and dialog service. The fakes read those fields whenever they are called and append
 * to calls. Each test sets the fields, runs a command and compares the recorded order of calls.
 * The navigator reports the single static device both as the online selection and as the selected
 * element.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.EASYStarter.Commands;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.WpfDialogService.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Xunit;

namespace DeviceInsertion.Tests
{
    /// <summary>
    /// The EASY Starter commands get their services from the system manager when they are created,
    /// act on the navigator's online selection and ask the user before they switch devices.
    /// </summary>
    public class EasyStarterCommandsTests
    {
        // The system manager keeps its services for the whole run, so the services answer from static state.
        private static readonly IDevice device = Fake<IDevice>.Create();
        /// <summary>
        /// Ordered log of what the fakes saw: "asked" for each dialog call, and "application X" or
        /// "controller X" for each state write, where X is the new state's name.
        /// </summary>
        private static readonly List<string> calls = new List<string>();
        /// <summary>
        /// Read on every GetConnectionState call, so a value set inside a test after registration
        /// is what a command created later sees.
        /// </summary>
        private static ConnectionState connectionState;
        private static ApplicationState applicationState;
        /// <summary>
        /// Returned by the dialog fake for any call; setting No lets a test check that nothing is
        /// written after the user refuses.
        /// </summary>
        private static MessageBoxResult answer;
        /// <summary>
        /// Consulted only when IsSwitchSet is asked about FixOnlineDeviceList; any other switch
        /// reads as not set.
        /// </summary>
        private static bool fixedList;

        public EasyStarterCommandsTests()
        {
            // xUnit creates a new instance per test, so resetting the static fields here keeps one
            // test's writes out of the next.
            calls.Clear();
            connectionState = ConnectionState.Ok;
            applicationState = ApplicationState.Stopped;
            answer = MessageBoxResult.Yes;
            fixedList = false;
            // The fake answers by member name: both selection getters return a one-element
            // collection holding the same device, and every other member returns null.
            SystemManager.RegisterInstance<INavigator>(Fake<INavigator>.Create((method, args) =>
                method == "get_SelectedOnlineDevices" ? new ReadOnlyCollection<IDevice>(new List<IDevice> { device })
                : method == "get_SelectedElements" ? new ReadOnlyCollection<IProjectElement>(new List<IProjectElement> { device })
                : (object)null));
            SystemManager.RegisterInstance<IConnectionManager>(Fake<IConnectionManager>.Create((method, args) =>
                method == "GetConnectionState" ? connectionState : (object)null));
            SystemManager.RegisterInstance<IApplicationState>(Fake<IApplicationState>.Create((method, args) =>
            {
                switch (method)
                {
                    case "HasApplicationState": return ApplicationStateAccess.ReadWrite;
                    case "GetApplicationState":
                        // Copied into a local so the result keeps the state at the time of the
                        // call, even if SetApplicationState changes the field afterwards.
                        var state = applicationState;
                        return Fake<IApplicationStateResult>.Create((member, none) => member == "get_Result" ? state : (object)null);
                    case "SetApplicationState":
                        // The second argument is taken as the new state; its name goes into the
                        // log, e.g. "application Running".
                        calls.Add("application " + args[1]);
                        // Writing the state back lets a second Execute in the same test see the
                        // changed state.
                        applicationState = (ApplicationState)args[1];
                        return null;
                    default: return null;
                }
            }));
            SystemManager.RegisterInstance<IControllerState>(Fake<IControllerState>.Create((method, args) =>
            {
                // Claims that a controller state exists for any arguments; only the set call is
                // logged, with its second argument as the state.
                if (method == "HasControllerState") return true;
                if (method == "SetControllerState") calls.Add("controller " + args[1]);
                return null;
            }));
            SystemManager.RegisterInstance<IApplicationController>(Fake<IApplicationController>.Create((method, args) =>
                method == "IsSwitchSet" ? (object)((ApplicationSwitches)args[0] == ApplicationSwitches.FixOnlineDeviceList && fixedList) : null));
            SystemManager.RegisterInstance<IDialogService>(Fake<IDialogService>.Create((method, args) =>
            {
                // Any member called on the dialog service counts as asking the user, whichever
                // method it was.
                calls.Add("asked");
                return answer;
            }));
        }

        [Fact]
        public void RunStartsTheApplicationOfTheSelectedDeviceAfterTheUserAgrees()
        {
            // The command takes its services when it is constructed, so the fakes must already be
            // registered; the test constructor has done that.
            using (var command = new RunPlcCommand())
            {
                Assert.True(command.CanExecute(null));
                command.Execute(null);
            }

            // With the defaults (state Stopped, answer Yes), Run asks once and then sets Running;
            // no controller call is made.
            Assert.Equal(new[] { "asked", "application Running" }, calls);
            Assert.Equal(ApplicationState.Running, applicationState);
        }

        [Fact]
        public void StopInhibitsTheControllerFirstAndNothingHappensWhenTheUserSaysNo()
        {
            applicationState = ApplicationState.Running;
            using (var command = new StopPlcCommand())
            {
                // From Running, Stop asks, then writes Inhibit to the controller, then stops the
                // application, and the test checks that order.
                command.Execute(null);
                Assert.Equal(new[] { "asked", "controller Inhibit", "application Stopped" }, calls);

                calls.Clear();
                applicationState = ApplicationState.Running;
                answer = MessageBoxResult.No;
                // With the answer No, only the question is logged: no controller or application
                // write follows.
                command.Execute(null);
                Assert.Equal(new[] { "asked" }, calls);
            }

            // A device already in the target state is not asked about at all.
            calls.Clear();
            applicationState = ApplicationState.Stopped;
            using (var command = new StopPlcCommand())
            {
                command.Execute(null);
            }

            Assert.Empty(calls);
        }

        [Fact]
        public void OnlineCommandsAreDisabledWhileTheConnectionOfASelectedDeviceIsBroken()
        {
            // An Error state on the only selected device is enough to make CanExecute false.
            connectionState = ConnectionState.Error;
            using (var command = new RunPlcCommand())
            {
                Assert.False(command.CanExecute(null));
            }
        }

        [Fact]
        public void RemovingIsBlockedForOnlineDevicesWhileTheOnlineDeviceListIsFixed()
        {
            using (var command = new RemoveProjectElementsCommand())
            {
                // A null parameter stands for the navigator's selection, which holds the device,
                // so removal is allowed; an empty list gives false.
                Assert.True(command.CanExecute((object)null));
                Assert.False(command.CanExecute(Enumerable.Empty<IProjectElement>()));
                fixedList = true;
                // Once the online device list is fixed, the same selection is refused, and the
                // tooltip is expected to differ from the command text.
                Assert.False(command.CanExecute((object)null));
                Assert.NotEqual(command.Text, command.Tooltip);
            }
        }
    }
}
