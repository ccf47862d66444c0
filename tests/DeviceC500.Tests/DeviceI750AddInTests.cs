/*
 * Checks the i750 add-in through the shared DeviceSystem. It covers which tabs the add-in manager
 * offers for i750 encoded types, and the dialog tree that Defines builds for the settings tab. It
 * also covers how the Diagnosis page enables the logbook according to connection state, and which
 * panel the motor feedback page shows for a subscribed parameter value. Each test creates its
 * devices with DeviceSystem.Device and then registers Moq doubles of the services that the code
 * under test resolves from SystemManager. DeviceSystem's mocks are static, so setups made on them
 * here remain in place for tests that run later.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.ParameterDialogs.Devicei750;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i750 add-in as the add-in manager holds it, and the i750 dialog tree its settings tab shows.
    /// </summary>
    public class DeviceI750AddInTests
    {
        /// <summary>
        /// Builds tab lists for two i750 encoded types and one i900 type; only the second i750 type
        /// gets the Safety diagnosis tab, which sorts between Logbook and Settings.
        /// </summary>
        [Fact]
        public void AddInManagerOffersTheI750TabsAndTheSafetyDiagnosisOnlyForExtendedSafetyI750s()
        {
            // DeviceSystem.Device is called before GetService, which runs DeviceSystem's static
            // constructor and so starts SystemManager with the add-ins registered before the
            // manager is asked for.
            var i750 = DeviceSystem.Device("69075001");
            var safetyI750 = DeviceSystem.Device("69075003ab");
            var addInManager = SystemManager.GetService<IAddInManager>();

            // In the order the add-in gives them (1000, 1100, 1200, 1400); with no application controller the logbook is offered.
            Assert.Equal(
                new[] { "Lanrovel.i750.Diagnosis", "Lanrovel.i750.Logbook", "Lanrovel.i750.Settings" },
                addInManager.GetAddInControlDescriptions(i750).Select(d => d.SystemName));
            // For the safety device the tabs are compared by display text rather than by system
            // name.
            Assert.Equal(
                new[] { "Diagnosis", "Logbook", "Safety diagnosis", "Settings" },
                addInManager.GetAddInControlDescriptions(safetyI750).Select(d => d.Text));
            // An i900 encoded type gets no tab whose system name carries the i750 prefix.
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(DeviceSystem.Device("1900#10x")), d => d.SystemName.StartsWith("Lanrovel.i750."));
        }

        /// <summary>
        /// Reads the settings tree directly from Defines for one i750, with the formater reporting
        /// a single object as present.
        /// </summary>
        [Fact]
        public void I750DialogTreeTakesTheManualOpenLoopPageBeforeTheSystemTimeAndTheCiAModePages()
        {
            var i750 = DeviceSystem.Device("69075001");
            var formater = new Mock<IParameterFormater>();
            // Only this index and sub-index of this device answer true; every other
            // ExistsParameter call gets Moq's default of false, which is why 0x500A:91 counts as
            // absent below.
            formater.Setup(f => f.ExistsParameter(i750, new IndexId(11367, 1))).Returns(true);
            SystemManager.RegisterInstance(formater.Object);

            // The tree the settings tab hands its parameter dialog container (the add-in's GetControl also names the WPF
            // logbook view, which Mono does not load).
            var tree = new Defines().SettingsOverview(i750);
            // The top level is basic setup, then communication, then optimizing; the tree[0] and
            // tree[2] lookups below depend on this order.
            Assert.Equal(new[] { "PdIdBasicSetup", "PdIdCommunication", "PdIdOptimizing" }, tree.Select(d => d.Id));
            Assert.Equal(
                new[] { "PdIdPowerSupply", "PdIdInputTerminal", "PdIdMotor", "PdIdMotorBrake", "PdIdMotorFeedback", "PdIdQuickStop", "PdIdControlSettingsControl", "PdIdMonitoringFunctions", "PdIdManualOpenLoop", "PdIdSystemTime" },
                tree[0].SubElements.Select(d => d.Id));
            // Position 6 of the basic setup list is PdIdControlSettingsControl, and for this
            // device it has no child pages.
            Assert.Empty(tree[0].SubElements[6].SubElements);

            // Without 0x500A:91 the CiA mode pages are offered, and the detail pages start with the ramp functions.
            var conditional = tree[2].SubElements.Single().SubElements;
            Assert.Equal("PdIdServoControlCiAVelocityMode", conditional.First().Id);
            Assert.Equal(new[] { "PdIdRampFunctionVelocity1", "PdIdRampFunctionVelocity2" }, conditional.Last().SubElements.Take(2).Select(d => d.Id));
            // Checks the sixth detail page of the last conditional entry.
            Assert.Equal("PdIdInterpolationTorqueOffset", conditional.Last().SubElements[5].Id);
        }
    
        /// <summary>
        /// Two i750 devices differ only in the state the connection manager double reports for
        /// them, and one Diagnosis description serves both controls.
        /// </summary>
        [Fact]
        public void DiagnosisPageOfAnI750EnablesTheLogbookOnlyWhileTheDeviceIsOnline()
        {
            var online = DeviceSystem.Device("69075001y");
            var offline = DeviceSystem.Device("69075001z");
            SystemManager.RegisterInstance(Mock.Of<IParameterFormater>());
            SystemManager.RegisterInstance(Mock.Of<IHelpProviderFactory>());
            SystemManager.RegisterInstance(Mock.Of<IHelpManagerErrorHints>());
            // The Mock.Of LINQ spec answers per device object, so each device gets its own state;
            // any other device gets Moq's default value.
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>(c => c.GetConnectionState(online) == ConnectionState.Online && c.GetConnectionState(offline) == ConnectionState.Offline));
            // The description comes from the online device's list and is reused for the offline
            // control, so only the device argument differs between the two.
            var diagnosis = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(online).Single(d => d.SystemName == "Lanrovel.i750.Diagnosis");

            // The page the add-in's GetControl creates for its Diagnosis tab (GetControl itself also names the WPF logbook view).
            using (var control = new Lanrovel.AddIn.DeviceI750.DiagnosisControl())
            using (var offlineControl = new Lanrovel.AddIn.DeviceI750.DiagnosisControl())
            {
                control.Initialize(diagnosis, online);
                offlineControl.Initialize(diagnosis, offline);

                // The control keeps the exact description it was initialized with.
                Assert.Same(diagnosis, control.AddInControlDescription);
                Assert.True(control.LogbookEnabled);
                Assert.True(control.TimersAndCountersVisible);
                // The offline device leaves the logbook disabled.
                Assert.False(offlineControl.LogbookEnabled);
            }
        }

        /// <summary>
        /// Drives the motor feedback page through a subscription that answers immediately with
        /// 0x2C40:0 = 2.
        /// </summary>
        [Fact]
        public void I750MotorFeedbackPageShowsThePanelOfTheResolverProcessing()
        {
            var i750 = DeviceSystem.Device("69075001w");
            var processing = DeviceSystem.Parameter(i750, 0x2C40, 0);
            SystemManager.RegisterInstance(Mock.Of<IParameterFormater>());
            SystemManager.RegisterInstance(Mock.Of<IActionManager>());
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            // The callback runs inside Subscribe, so any subscriber whose set includes 0x2C40:0 is
            // notified before Subscribe returns; this setup stays on the shared static mock for
            // tests that run later.
            DeviceSystem.ParameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<System.Collections.Generic.IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, System.Collections.Generic.IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    if (parameters.Contains(processing))
                    {
                        // The (object) casts make the comparisons in the Moq spec match the
                        // object-typed Value and DeviceValue, and IsVerified is set to true.
                        subscriber.Notify(Mock.Of<IParameterResult>(r => r.Parameter == processing
                            && r.ParameterValue.Value == (object)2 && r.ParameterValue.DeviceValue == (object)2 && r.ParameterValue.IsVerified));
                    }
                });

            using (var page = new MotorFeedbackControl())
            using (var form = new Form())
            {
                // Initialized with the device, a description built from the i750 Defines id, and a
                // container double.
                page.Initialize(i750, new ParameterDialogDescription(Lanrovel.ParameterDialogs.Devicei750.Defines.PdIdMotorFeedback, "Motor feedback", typeof(MotorFeedbackControl)), Mock.Of<IParameterDialogContainer>());
                form.Controls.Add(page);
                // WinForms reports Visible as true only when every parent is visible too, so the
                // page must sit on a shown form before the panels are checked.
                form.Show();
                // OnShow and OnHide are called as a pair around the checks.
                page.OnShow();

                // 0x2C40:0 = 2 is the resolver: its panel (Eq2) is shown, the others are not.
                Assert.True(page.Controls.Find("panel0x2C40Sub0Eq2", true).Single().Visible);
                Assert.False(page.Controls.Find("panel0x2C40Sub0Eq1", true).Single().Visible);
                page.OnHide();
            }
        }
}
}
