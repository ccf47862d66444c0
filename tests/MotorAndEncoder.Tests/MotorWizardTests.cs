/*
 * Opens the motor wizard form against a SystemManager that holds only Moq doubles, and the motor
 * description manager double returns a catalog built for each test. OpenWizard sets the catalog,
 * initializes and shows the form, then pumps window messages until the please-wait label hides, so
 * the assertions see the finished list. Controls are reached by name through Find, and ListedC86
 * reads the motor grid's first column. Setting a filter text box's Text is enough to re-filter the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.MotorAndEncoder;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

// The tests share the one static SystemManager, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MotorAndEncoder.Tests
{
    /// <summary>
    /// The motor wizard as its caller opens it: created, given a device, shown. The services it takes
    /// from the SystemManager are Moq doubles (motor, encoder, parameter and customization services are
    /// other parts); the motor catalog is made for the test.
    /// </summary>
    public class MotorWizardTests
    {
        /// <summary>
        /// It is kept as a mock rather than a plain object so that OpenWizard can set a fresh
        /// catalog before each wizard.
        /// </summary>
        private static readonly Mock<IMotorDescriptionManager> MotorDescriptionManager = new Mock<IMotorDescriptionManager>();

        static MotorWizardTests()
        {
            SystemManager.Initialize();
            SystemManager.Startup();
            // ReplaceProductNames returns "text" for any input.
            SystemManager.RegisterInstance(Mock.Of<ICustomization>(c => c.ReplaceProductNames(It.IsAny<string>()) == "text"));
            SystemManager.RegisterInstance(Mock.Of<IParameterManager>());
            SystemManager.RegisterInstance(Mock.Of<IMotorCommissioningWithPresetValuesService>());
            var thermal = new Mock<IMotorThermalSensorCommissioningService>();
            // Each selectable motor only wraps the entry it was made from; its other members
            // return Moq defaults.
            thermal.Setup(t => t.CreateSelectableMotor(It.IsAny<IMotorDescriptionIndexEntry>()))
                .Returns((IMotorDescriptionIndexEntry e) => Mock.Of<ISelectableMotor>(m => m.MotorDescriptionIndexEntry == e));
            SystemManager.RegisterInstance(thermal.Object);
            SystemManager.RegisterInstance(Mock.Of<IFeedbackCommissioningService>());
            SystemManager.RegisterInstance(Mock.Of<IEncoderDescriptionManager>());
            SystemManager.RegisterInstance(Mock.Of<IMotorMonitoring>());
            SystemManager.RegisterInstance(MotorDescriptionManager.Object);
        }

        /// <summary>
        /// Only RatedPower (in kW) and MotorCircuitConfiguration are items, and the entry has a
        /// single en-US name.
        /// </summary>
        private static IMotorDescriptionIndexEntry Motor(string ldp, int c86, string name, string ratedPower, string circuit)
        {
            var items = new Dictionary<string, IMotorItem>
            {
                ["RatedPower"] = Mock.Of<IMotorItem>(i => i.Value == ratedPower && i.Unit == "kW"),
                ["MotorCircuitConfiguration"] = Mock.Of<IMotorItem>(i => i.Value == circuit),
            };
            var entry = new Mock<IMotorDescriptionIndexEntry>();
            entry.Setup(e => e.Ldp).Returns(ldp);
            entry.Setup(e => e.LanrovelMotorIdC86).Returns(c86);
            entry.Setup(e => e.MotorNameList).Returns(new Dictionary<CultureInfo, string> { [CultureInfo.GetCultureInfo("en-US")] = name });
            entry.Setup(e => e.GetMotorItem(It.IsAny<string>()))
                .Returns((string n) => items.TryGetValue(n, out var item) ? new Result<IMotorItem>(item) : null);
            return entry.Object;
        }

        private static WizardWithPresetValuesForm OpenWizard(params IMotorDescriptionIndexEntry[] motors)
        {
            // The catalog is set before the wizard is created, so the load that Show starts reads
            // it. The entries keep the order given, so any sorting by Ldp comes from the wizard.
            MotorDescriptionManager.Setup(m => m.MotorDescriptionIndex)
                .Returns(Mock.Of<IMotorDescriptionIndex>(i => i.Entries == new System.Collections.ObjectModel.ReadOnlyCollection<IMotorDescriptionIndexEntry>(motors)));
            var wizard = new WizardWithPresetValuesForm();
            // A bare device double whose members return defaults.
            wizard.Initialize(new Mock<IDevice>().Object);
            wizard.Show();
            var watch = Stopwatch.StartNew();
            // DoEvents lets the background load's completion update the form on this thread, and
            // the 10 ms sleep avoids a busy loop. After 20 s the wizard is returned anyway, so a
            // stuck load shows up as failed asserts.
            while (Find<Label>(wizard, "lblPleaseWait").Visible && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return wizard;
        }

        /// <summary>
        /// Controls.Find with true also searches nested containers. Single throws if the name is
        /// missing or appears twice.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control =>
            (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Cells[0] is cast to int, so the first column must hold the C86 as an int.
        /// </summary>
        private static List<int> ListedC86(Form wizard) =>
            Find<DataGridView>(wizard, "dgvMotors").Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells[0].Value).ToList();

        // The select-motor step: the catalog is loaded in the background and listed in Ldp order, the
        // first motor is selected with its details; the C86 and rated-power filters narrow the list.
        [Fact]
        public void TheMotorCatalogIsListedAndNarrowedByC86AndRatedPower()
        {
            using (var wizard = OpenWizard(
                Motor("b", 11, "Motor B", "1.5", "Stern"),
                Motor("a", 22, "Motor A", "0.75", "Dreieck"),
                Motor("c", 113, "Motor C", "4", "Stern")))
            {
                // Sorted by Ldp "a", "b", "c", the codes read 22, 11, 113.
                Assert.Equal(new[] { 22, 11, 113 }, ListedC86(wizard));
                Assert.True(Find<Button>(wizard, "btnSelectMotorNext").Visible);
                var details = Find<ListView>(wizard, "lvMotorDetails").Items.Cast<ListViewItem>().ToList();
                // Motor A is selected first; its "Dreieck" is shown as "Delta connection".
                Assert.Contains(details, i => i.SubItems[1].Text == "Delta connection");

                // 11 and 113 both begin with the digits 11, while 22 does not.
                Find<TextBox>(wizard, "tbC86").Text = "11";
                Assert.Equal(new[] { 11, 113 }, ListedC86(wizard));

                Find<TextBox>(wizard, "tbRatedPowerMin").Text = "2";
                // A minimum of 2 drops motor B at 1.5 kW and keeps motor C at 4 kW.
                Assert.Equal(new[] { 113 }, ListedC86(wizard));

                // With "5", no listed code fits, so the grid empties and the Next button hides.
                Find<TextBox>(wizard, "tbC86").Text = "5";
                Assert.Empty(ListedC86(wizard));
                Assert.False(Find<Button>(wizard, "btnSelectMotorNext").Visible);
            }
        }

        // An empty catalog shows its notice and leaves the filters disabled.
        [Fact]
        public void AnEmptyMotorCatalogShowsItsNoticeAndDisablesTheFilters()
        {
            using (var wizard = OpenWizard())
            {
                Assert.True(Find<Panel>(wizard, "panelMotorIndexIsEmpty").Visible);
                Assert.False(Find<TextBox>(wizard, "tbC86").Enabled);
                Assert.Empty(ListedC86(wizard));
            }
        }
    }
}
