/*
 * Each test starts from a freshly initialized SystemManager with fake services. The fakes'
 * handlers get the member name and its arguments, with property getters seen as "get_" names, and
 * answer null for anything they don't match. The navigator returns whatever list `selection` holds
 * when it is asked. The project manager records every SetDisplayName as "old -> new" in `calls`.
 * So a test sets the selection, runs a command and compares `calls`. The identification test adds
 * its own identification and application-logic fakes on top of this setup.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Gui.DeviceTree.ViewModels;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Xunit;

namespace DeviceTree.Tests
{
    /// <summary>
    /// The device tree's toolbar renames the selected element through the project manager; the
    /// identification dialog identifies connections and creates the devices that may be created.
    /// </summary>
    public class DeviceTreeTests
    {
        /// <summary>
        /// Static, so it is shared by every test in the class. The constructor clears it, and xUnit
        /// builds a new instance for each test, so each test sees only its own renames.
        /// </summary>
        private static readonly List<string> calls = new List<string>();
        /// <summary>
        /// Tests assign a new list instead of changing this one. The navigator lambda reads the
        /// field each time it is called, so a selection assigned after construction is still the
        /// one it returns.
        /// </summary>
        private static List<IProjectElement> selection = new List<IProjectElement>();

        public DeviceTreeTests()
        {
            calls.Clear();
            SystemManager.Initialize();
            SystemManager.RegisterInstance<INavigator>(Fake<INavigator>.Create((method, args) =>
                method == "get_SelectedElements" ? new ReadOnlyCollection<IProjectElement>(selection) : (object)null));
            SystemManager.RegisterInstance(Fake<IApplicationController>.Create());
            SystemManager.RegisterInstance(Fake<IOfflineFrameFacade>.Create());
            SystemManager.RegisterInstance(Fake<IDeviceLinks>.Create());
            SystemManager.RegisterInstance<IProjectManager>(Fake<IProjectManager>.Create((method, args) =>
            {
                // args[0] is the renamed element and args[1] the new name. Renaming "Axis" to
                // "Conveyor" records "Axis -> Conveyor".
                if (method == "SetDisplayName") calls.Add(((IProjectElement)args[0]).DisplayName + " -> " + args[1]);
                return null;
            }));
        }

        private static IProjectElement Element(string name) =>
            Fake<IProjectElement>.Create((method, args) => method == "get_DisplayName" ? name : null);

        [Fact]
        public void TheToolbarsRenameSetsTheNewNameOfTheOneSelectedElement()
        {
            selection = new List<IProjectElement> { Element("Axis") };
            var command = new ToolbarViewModel(null).RenameCommand;

            Assert.True(command.CanExecute("Conveyor"));
            // The name is passed with spaces around it, but "Conveyor" is what gets recorded, so
            // the command trims the name before setting it.
            command.Execute(" Conveyor ");

            Assert.Equal(new[] { "Axis -> Conveyor" }, calls);
        }

        [Fact]
        public void RenameDoesNothingForTwoSelectedElementsOrAnUnchangedOrEmptyName()
        {
            selection = new List<IProjectElement> { Element("A"), Element("B") };
            var command = new Lanrovel.Gui.DeviceTree.Rename.RenameCommand();
            Assert.False(command.CanExecute("C"));
            // Execute is called even though CanExecute said no, to show that it records nothing on
            // its own either.
            command.Execute("C");

            selection = new List<IProjectElement> { Element("A") };
            // The first call keeps the element's current name and the second passes only
            // whitespace; neither one reaches SetDisplayName.
            command.Execute("A");
            command.Execute("  ");

            Assert.Empty(calls);
        }

        [Fact]
        public void IdentificationCreatesOnlyThePermittedDevices()
        {
            var device = Fake<IDevice>.Create();
            SystemManager.RegisterInstance<IIdentification>(Fake<IIdentification>.Create((method, args) =>
            {
                // Whether creation is permitted depends only on the connection id: "permitted"
                // gives true and "refused" gives false.
                var permitted = ((IConnection)args[0]).Id == "permitted";
                var security = Fake<IDeviceSecurity>.Create((m, a) => m == "get_DeviceCreationPermitted" ? (object)permitted : null);
                return Fake<IIdentificationResult>.Create((m, a) => m == "get_DeviceSecurity" ? security : null);
            }));
            // Every CreateDevice returns the same fake device, so the test can check it with
            // Assert.Same.
            SystemManager.RegisterInstance<IApplicationLogic>(Fake<IApplicationLogic>.Create((method, args) =>
                method == "CreateDevice" ? device : null));
            IConnection Connection(string id) => Fake<IConnection>.Create((m, a) => m == "get_Id" ? id : null);

            using (var form = new IdentificationForm(new List<IdentificationInfo>
                   { new IdentificationInfo(Connection("permitted")), new IdentificationInfo(Connection("refused")) }))
            {
                form.Identify();

                // Both connections are identified, but only the permitted one gets a device; the
                // refused one's Device stays null.
                Assert.All(form.IdentificationItems, i => Assert.NotNull(i.IdentificationResult));
                Assert.Same(device, form.IdentificationItems[0].Device);
                Assert.Null(form.IdentificationItems[1].Device);
            }
        }
    }
}
