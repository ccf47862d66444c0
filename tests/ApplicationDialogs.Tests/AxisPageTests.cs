/*
 * Checks that an application dialog page shown for axis 2 rewrites its parameter field and link
 * for that axis and shows the parameter's current value. The test class itself serves as the
 * function strategy factory supplying the index calculation, while mocked parameter and
 * write-protection managers registered with the system manager supply the parameter, its value and
 * an unprotected state. ParameterDialogContainer is initialized with a description naming
 * AxisSpeedPage and axis 2 and then shown; the page is found by walking the container's control
 * tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ApplicationDialogs;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ApplicationDialogs.Tests
{
    /// <summary>An axis page as a device add-in writes it: one axis parameter field and a link to the axis's next page.</summary>
    public class AxisSpeedPage : ApplicationDialogBase
    {
        /// <summary>
        /// The id as written for the first axis; the test expects the container to replace it with
        /// the axis's own id.
        /// </summary>
        internal readonly ApplicationParameterControl speedControl = new ApplicationParameterControl { ParameterId = "I2910:1" };
        internal readonly ApplicationLinkLabel brakeLink = new ApplicationLinkLabel { LinkTarget = "axis.brake" };

        public AxisSpeedPage()
        {
            // Hands the field the base page's parameter monitor component before the field is
            // added to the page.
            this.speedControl.ParameterMonitor = this.parameterMonitorComponent;
            this.Controls.Add(this.speedControl);
            this.Controls.Add(this.brakeLink);
        }
    }

    public class AxisPageTests : IFunctionStrategyFactory
    {
        private readonly IDevice device = new Mock<IDevice>().Object;

        /// <summary>The device's strategy library: each axis has its parameters 0x800 indexes further on.</summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            var calculation = new Mock<IApplicationIndexCalculationFunctionExtension>();
            // Worked example: index 0x2910 for axis 2 gives 0x2910 + 2 * 0x800 = 0x3910, the id
            // the parameter manager mock answers and the test asserts.
            calculation.Setup(c => c.ApplicationIndexCalculation(It.IsAny<int>(), It.IsAny<int>())).Returns<int, int>((index, axis) => index + axis * 0x800);
            // Returns the calculation only for this test's device; for any other context, or a
            // strategy type the mock does not implement, the result is null.
            return context == this.device ? calculation.Object as TStrategyType : null;
        }

        [Fact]
        public void PageOfTheSecondAxisShowsTheSecondAxisParameterAndLinksToItsPages()
        {
            SystemManager.Initialize();
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(this);
            var speed = new Mock<IParameter>();
            var parameterManager = new Mock<IParameterManager>();
            parameterManager.Setup(m => m.GetParameter(this.device, It.Is<ParameterId>(id => id.IdString == "0x3910:001"))).Returns(speed.Object);
            var value = new Mock<IParameterValue>();
            value.Setup(v => v.ValueText).Returns("750");
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(speed.Object);
            result.Setup(r => r.ParameterValue).Returns(value.Object);
            // Notifies the subscriber synchronously inside Subscribe, so the value "750" reaches
            // the field as soon as the page subscribes, with no waiting in the test.
            parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) => subscriber.Notify(result.Object));
            var writeAccess = new Mock<IWriteAccessProtectionManager>();
            writeAccess.Setup(w => w.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Unprotected);
            SystemManager.RegisterInstance(parameterManager.Object);
            SystemManager.RegisterInstance(writeAccess.Object);

            using (var container = new ParameterDialogContainer())
            {
                container.Initialize(this.device, null, new[] { new ApplicationDialogDescription("axis2.speed", "Speed", typeof(AxisSpeedPage), null, 2) });
                container.OnShowAddInControl();

                // Single fails if the page is missing from the tree or appears more than once.
                AxisSpeedPage page = AllControls(container).OfType<AxisSpeedPage>().Single();
                Assert.Equal("I0x3910:001", page.speedControl.ParameterId);
                Assert.Equal("750", page.speedControl.Controls.OfType<TextBox>().Single().Text);
                // The link target gains the axis number as a suffix.
                Assert.Equal("axis.brake2", page.brakeLink.LinkTarget);
            }
        }

        private static IEnumerable<Control> AllControls(Control root)
        {
            // Depth-first, each control before its children, recursing into every nested control.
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
