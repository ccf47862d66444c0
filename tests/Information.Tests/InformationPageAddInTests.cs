/*
 * Checks the information add-in inside the add-in manager that EngineeringSystem builds. The
 * shared connection-manager and description-warnings mocks decide whether a device gets a tab and
 * which warnings it shows. The add-in then builds a page whose section container holds one control
 * per warning section. Setups on these static mocks stay in place for the rest of the run. Each
 * device is a fresh mock matched by reference, so one test's setups never answer for another
 * test's devices.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Information;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Moq;
using Xunit;

namespace Information.Tests
{
    /// <summary>
    /// The information add-in as the add-in manager finds it in its assembly.
    /// </summary>
    public class InformationPageAddInTests
    {
        /// <summary>
        /// Aliases the static Moq doubles that EngineeringSystem registered with SystemManager, so
        /// setups made here reach the running add-in.
        /// </summary>
        private static Mock<IConnectionManager> ConnectionManager => EngineeringSystem.ConnectionManager;
        private static Mock<IDescriptionWarnings> DescriptionWarnings => EngineeringSystem.DescriptionWarnings;

        /// <summary>
        /// Calling Start forces EngineeringSystem's static constructor to run, which registers
        /// services and starts the system before AddInManager is first read.
        /// </summary>
        static InformationPageAddInTests()
        {
            EngineeringSystem.Start();
        }

        private static IAddInManager AddInManager => SystemManager.GetService<IAddInManager>();

        // An online device whose description has warnings gets the Information tab; its page stacks the sections
        // top to bottom. Offline, or without warnings, there is no tab.
        [Fact]
        public void OnlineDeviceWithDescriptionWarningsGetsInformationPageWithStackedSections()
        {
            // Three separate mocks because Moq matches setups on these arguments by reference.
            // noWarnings gets no HasWarnings setup, so the loose mock answers false.
            var device = Mock.Of<IDevice>();
            var offline = Mock.Of<IDevice>();
            var noWarnings = Mock.Of<IDevice>();
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Connected);
            ConnectionManager.Setup(m => m.GetConnectionState(noWarnings)).Returns(ConnectionState.Connected);
            ConnectionManager.Setup(m => m.GetConnectionState(offline)).Returns(ConnectionState.Disconnected);
            DescriptionWarnings.Setup(w => w.HasWarnings(device)).Returns(true);
            DescriptionWarnings.Setup(w => w.HasWarnings(offline)).Returns(true);
            // Two sections, so the layout assertions below can compare one section's position
            // against the other's.
            DescriptionWarnings.Setup(w => w.GetWarnings(device)).Returns(new IWarningSection[] { new NotYetIdentifiedSection(), new NoResponseReceivedSection() });

            var description = AddInManager.GetAddInControlDescriptions(device).Single();
            Assert.Equal("Lanrovel.AddIn.Information.Device", description.SystemName);
            Assert.Equal("Information", description.Text);
            // Warnings without a connection and a connection without warnings both yield no
            // description, so the tab needs both conditions.
            Assert.Empty(AddInManager.GetAddInControlDescriptions(offline));
            Assert.Empty(AddInManager.GetAddInControlDescriptions(noWarnings));

            var addIn = AddInManager.AddIns.OfType<InformationPageAddIn>().Single();
            var page = addIn.GetControl(description, device);
            try
            {
                Assert.Same(description, page.AddInControlDescription);
                // The page's sections are found by the container's control name and taken in
                // collection order.
                var sections = page.AddInControl.Controls["panelSectionContainer"].Controls.Cast<Control>().ToList();
                Assert.Equal(2, sections.Count);
                // Stacking means the first section starts at 0 and the next starts where the first
                // ends: a first section 120 high puts the second at Top 120.
                Assert.Equal(0, sections[0].Top);
                Assert.Equal(sections[0].Height, sections[1].Top);
            }
            finally
            {
                // Releasing in finally returns the page to the add-in even when an assertion
                // fails.
                addIn.ReleaseAddInControl(page);
            }
        }

        // An unidentified device always gets the tab; its one warning follows the identification: failed login
        // first, then no result yet, no answer, a known maker without description, else another maker's device.
        [Fact]
        public void UnidentifiedDeviceWarningFollowsTheIdentificationResult()
        {
            var addIn = AddInManager.AddIns.OfType<InformationPageAddIn>().Single();
            // Builds a mock unidentified device with the given reason and attaches its
            // identification result, which may be null, on the shared connection manager.
            IUnidentifiedDevice Unidentified(UnidentificationReason reason, IIdentificationResult result)
            {
                var unidentified = Mock.Of<IUnidentifiedDevice>(u => u.Reason == reason && u.DisplayName == "Device 1");
                ConnectionManager.Setup(m => m.GetIdentificationResult(unidentified)).Returns(result);
                return unidentified;
            }

            var lanrovelDevice = Unidentified(UnidentificationReason.IdentificationFailed, Mock.Of<IIdentificationResult>(r => r.ResponseReceived && r.IsLanrovelDevice));
            // AuthenticationFailed wins even though a response was received. A null result gives
            // "not yet identified". A bare mock result has ResponseReceived false, so it gives "no
            // response". A response plus IsLanrovelDevice gives the missing-description section,
            // and a response alone gives the other-maker section.
            Assert.IsType<AuthenticationFailedSection>(addIn.GetWarnings(Unidentified(UnidentificationReason.AuthenticationFailed, Mock.Of<IIdentificationResult>(r => r.ResponseReceived))).Single());
            Assert.IsType<NotYetIdentifiedSection>(addIn.GetWarnings(Unidentified(UnidentificationReason.Unknown, null)).Single());
            Assert.IsType<NoResponseReceivedSection>(addIn.GetWarnings(Unidentified(UnidentificationReason.IdentificationFailed, Mock.Of<IIdentificationResult>())).Single());
            Assert.IsType<MissingDeviceDescriptionSection>(addIn.GetWarnings(lanrovelDevice).Single());
            Assert.IsType<NoLanrovelDeviceSection>(addIn.GetWarnings(Unidentified(UnidentificationReason.IdentificationFailed, Mock.Of<IIdentificationResult>(r => r.ResponseReceived))).Single());

            // Unidentified devices get a tab under their own system name, separate from the
            // identified-device one.
            var description = AddInManager.GetAddInControlDescriptions(lanrovelDevice).Single();
            Assert.Equal("Lanrovel.AddIn.Information.UnidentifiedDevice", description.SystemName);
            var page = addIn.GetControl(description, lanrovelDevice);
            try
            {
                // One warning becomes exactly one section control in the container.
                Assert.Single(page.AddInControl.Controls["panelSectionContainer"].Controls);
            }
            finally
            {
                addIn.ReleaseAddInControl(page);
            }
        }
    }
}
