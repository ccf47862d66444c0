/*
 * Runs the terminal configuration pieces for a device whose IO-Link function strategy comes from a
 * mocked factory registered in SystemManager. The constructor reports one terminal. The
 * input-and-output test sets up the same strategy mock again for two terminals, and the newer
 * setup wins. Parameter builds an indexed parameter mock whose GetParameter and Read answer with a
 * fixed value. The tests cover the assistant's first page, the input-and-output page, the DI & DI
 * panel moving consumers between pins, and IoConnectionHelper tracking which parameters use a
 * signal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using DigitalInputFlow = Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.DigitalInput;

namespace DeviceIxxxParameterDialogs.Tests
{
    /// <summary>
    /// The terminal configuration assistant that the overview page opens, run for a device made for
    /// the test with one terminal, and the rules its pages keep for the signal consumers.
    /// </summary>
    public class TerminalAssistantTests
    {
        private readonly IDevice device = new Mock<IDevice>().Object;
        private readonly Mock<IParameterManager> parameterManager = new Mock<IParameterManager>();
        private readonly Mock<IIoLinkFunctionStrategy> strategy = new Mock<IIoLinkFunctionStrategy>();

        public TerminalAssistantTests()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(this.parameterManager.Object);
            SystemManager.RegisterInstance(new Mock<IParameterFormater>().Object);
            var capabilities = new Mock<IDeviceCapabilities>();
            capabilities.Setup(c => c.CountOfTerminals).Returns(1);
            this.strategy.Setup(s => s.GetDeviceCapabilities(this.device)).Returns(capabilities.Object);
            var factory = new Mock<IFunctionStrategyFactory>();
            factory.Setup(f => f.GetFunctionStrategy<IIoLinkFunctionStrategy>(this.device)).Returns(this.strategy.Object);
            // Registered so that GetFunctionStrategy<IIoLinkFunctionStrategy> for this device
            // returns the strategy mock.
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(factory.Object);
        }

        [Fact]
        public void AssistantOpensOnTheFirstTerminalWithItsVendorIdShown()
        {
            IParameter vendorId = this.Parameter(0x24A1, 11, 310);
            // Subscribe pushes the vendor id's current read result to the subscriber at once, but
            // only when the subscribed list contains that parameter; other subscriptions receive
            // nothing.
            this.parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, IEnumerable<IParameter>>((subscriber, parameters) =>
                {
                    if (parameters.Contains(vendorId))
                        subscriber.Notify(this.parameterManager.Object.Read(vendorId));
                });

            using (var form = new SequenceForm2())
            {
                form.Initialize(this.device);

                // With one terminal the sequence holds two steps, and the current one is the mode
                // selection for terminal 1.
                Assert.Equal(2, form.Sequence.Steps.Count);
                Assert.IsType<ParameterTakeOverStep2>(form.Sequence.Steps[1]);
                Assert.Equal(1, Assert.IsType<SingleTerminalModeSelectionStep2>(form.Sequence.CurrentStep).TerminalNumber);
                var page = Assert.IsType<SingleTerminalModeSelectionStepControl2>(form.StepControl);
                var field = AllControls(page).OfType<ParameterControl>().Single(c => c.ParameterId == "I24A1:11");
                // 310 reaches the box as ValueText, which Value builds with value.ToString().
                Assert.Equal("310", field.Controls.OfType<TextBox>().Single().Text);
            }
        }

        [Fact]
        public void InputAndOutputPageShowsTheIoLinkTerminalWithItsActiveProcessData()
        {
            var capabilities = new Mock<IDeviceCapabilities>();
            capabilities.Setup(c => c.CountOfTerminals).Returns(2);
            // Each terminal gets an empty capabilities mock; only the function identification
            // below tells the two apart.
            capabilities.Setup(c => c.GetTerminalCapabilities(It.IsAny<int>())).Returns(new Mock<ITerminalCapabilities>().Object);
            this.strategy.Setup(s => s.GetDeviceCapabilities(this.device)).Returns(capabilities.Object);
            this.strategy.Setup(s => s.GetTerminalNamePrefix(this.device, 2)).Returns("X3.2");
            var identification = new Mock<ITerminalFunctionIdentification>();
            // Terminal 1 carries the current process data id PD_In_2; terminal 2 is a predefined
            // simple function named DI & DI and has no such id.
            identification.Setup(i => i.IdentifyTerminalFunction(this.device, 1, It.IsAny<TerminalFunctionIdentificationOptions>()))
                .Returns(new TerminalFunction(1, TerminalFunction.FunctionSource.IoddKVDB, 3, true, true, "310_1", true, "Sensor") { IdOfCurrentProcessData = "PD_In_2" });
            identification.Setup(i => i.IdentifyTerminalFunction(this.device, 2, It.IsAny<TerminalFunctionIdentificationOptions>()))
                .Returns(new TerminalFunction(2, TerminalFunction.FunctionSource.PredefinedSimple, 1, true, true, null, false, "DI & DI"));
            SystemManager.RegisterInstance(identification.Object);

            using (var page = new InputAndOutputControl())
            {
                page.Initialize(this.device, null, null);
                page.OnShow();

                // Only one IO-Link terminal control is expected; terminal 2 shows instead as a
                // label made of its name prefix, a space and its function name: "X3.2 DI & DI".
                var terminal = Assert.Single(AllControls(page).OfType<TerminalWithActivatedIoLinkControl>());
                Assert.EndsWith("PD_In_2", AllControls(terminal).Single(c => c.Name == "labelActivePdo").Text);
                Assert.Contains(AllControls(page).OfType<Label>(), l => l.Text == "X3.2 DI & DI");
                page.OnHide();
            }
        }

        [Fact]
        public void ConsumersChosenForOnePinAreTakenFromTheOtherPin()
        {
            IParameter start = this.Parameter(0x2631, 6, 0), stop = this.Parameter(0x2631, 9, 0);
            var pin1 = new DigitalInputFlow(null, null, 1, 11);
            var pin2 = new DigitalInputFlow(null, null, 2, 12);
            // Pin 1 starts with both consumers.
            pin1.PinsAndDestinationUsages[1] = new List<IParameter> { start, stop };
            var function = new TerminalFunction(1, TerminalFunction.FunctionSource.PredefinedSimple, 1, true, true, null, false, "DI & DI")
            {
                NonIoLinkInputSignalFlowList = new List<Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.NonIoLinkInputSignalFlow> { pin1, pin2 },
            };
            var notified = new List<int>();

            using (var panel = new DiAndDiControl())
            {
                // The callback records the pin number of every change the panel reports.
                panel.Initialize(function, new[] { start, stop }, (pin, flow) => notified.Add(pin));
                // Assigning start to pin 2 takes it away from pin 1, which keeps only stop. Only
                // pin 2 is reported, since notified ends up holding just 2.
                panel.SetDestinationUsages(pin2, 2, new[] { start });
            }

            // The panel is already disposed, so the results are read from the flow objects it
            // changed.
            Assert.Equal(new[] { stop }, pin1.PinsAndDestinationUsages[1]);
            Assert.Equal(new[] { start }, pin2.PinsAndDestinationUsages[2]);
            Assert.Equal(new[] { 2 }, notified);
        }

        [Fact]
        public void ConnectionHelperFindsTheConsumersOfASignalAndFollowsWrites()
        {
            // start holds 11 and stop holds 12, so before any write only start uses signal 11.
            IParameter start = this.Parameter(0x2631, 6, 11), stop = this.Parameter(0x2631, 9, 12);
            this.strategy.Setup(s => s.GetBinaryIoLinkSignalConsumer(this.device)).Returns(new[] { start, stop });
            var helper = new IoConnectionHelper(this.device);

            Assert.Equal(new[] { start }, helper.GetBinarySignalUsages(11));

            // The value written to the second consumer is taken without reading it again.
            helper.SetParameterValue(Value(stop, 11));
            Assert.Equal(new[] { start, stop }, helper.GetBinarySignalUsages(11));
            Assert.Empty(helper.GetBinarySignalUsages(12));
            // Times.Once counts the read made before the write; a second read would fail the test.
            this.parameterManager.Verify(m => m.Read(stop), Times.Once());
        }

        /// <summary>
        /// Id, Index and SubIndex are all set up, so the mock serves both as an IndexId lookup key
        /// and as an indexed parameter. Read returns a result whose Parameter points back at the
        /// same mock.
        /// </summary>
        private IParameter Parameter(int index, int subIndex, long value)
        {
            var parameter = new Mock<IIndexParameter>();
            parameter.Setup(p => p.Id).Returns(new IndexId(index, subIndex));
            parameter.Setup(p => p.Index).Returns(index);
            parameter.Setup(p => p.SubIndex).Returns(subIndex);
            this.parameterManager.Setup(m => m.GetParameter(this.device, new IndexId(index, subIndex))).Returns(parameter.Object);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(parameter.Object);
            result.Setup(r => r.ParameterValue).Returns(Value(parameter.Object, value));
            this.parameterManager.Setup(m => m.Read(parameter.Object)).Returns(result.Object);
            return parameter.Object;
        }

        private static IParameterValue Value(IParameter parameter, long value)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Parameter).Returns(parameter);
            parameterValue.Setup(v => v.Value).Returns(value);
            // Value, DeviceValue and ValueText carry the same number, for example 11 and "11".
            parameterValue.Setup(v => v.DeviceValue).Returns(value);
            parameterValue.Setup(v => v.ValueText).Returns(value.ToString());
            return parameterValue.Object;
        }

        private static IEnumerable<Control> AllControls(Control root)
        {
            // Depth first: each child is yielded before all of its descendants, and the next
            // sibling follows after them.
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (var grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }
}
