// Written for the build: the panels of the terminal configuration assistant that show the signal
// flows of a terminal function without IO-Link, one class per function the terminal can take
// (encoder, DI & DI, DI & DO, ..., analog output, temperature sensor); no part holds them. A panel
// lists each input pin with the signal consumers it feeds, and each output pin with its source
// selection. Choosing the consumers of a pin takes them from every other pin (a consumer is fed by
// one signal only) and tells the step control through its callback.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows
{
    public class NonIoLinkSignalFlowControl : UserControl
    {
        private readonly FlowLayoutPanel rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly Dictionary<int, Label> usageLabels = new Dictionary<int, Label>();
        private SignalUsagesChangedCallbackNonIoLink signalUsagesChanged;

        public NonIoLinkSignalFlowControl()
        {
            this.Size = new Size(600, 120);
            this.Controls.Add(this.rows);
        }

        public TerminalFunction TerminalFunction { get; private set; }

        public IEnumerable<IParameter> BinarySignalConsumer { get; private set; } = Enumerable.Empty<IParameter>();

        /// <summary>The parameters an analog input can feed, with the selection value each takes.</summary>
        public IDictionary<IParameter, int> AnalogDestinationCandidates { get; private set; } = new Dictionary<IParameter, int>();

        public void Initialize(TerminalFunction terminalFunction)
        {
            this.Initialize(terminalFunction, null, null, null);
        }

        public void Initialize(TerminalFunction terminalFunction, IEnumerable<IParameter> binarySignalConsumer)
        {
            this.Initialize(terminalFunction, binarySignalConsumer, null, null);
        }

        public void Initialize(TerminalFunction terminalFunction, IEnumerable<IParameter> binarySignalConsumer, SignalUsagesChangedCallbackNonIoLink signalUsagesChangedCallback)
        {
            this.Initialize(terminalFunction, binarySignalConsumer, null, signalUsagesChangedCallback);
        }

        public void Initialize(TerminalFunction terminalFunction, IDictionary<IParameter, int> analogDestinationCandidates, SignalUsagesChangedCallbackNonIoLink signalUsagesChangedCallback)
        {
            this.Initialize(terminalFunction, null, analogDestinationCandidates, signalUsagesChangedCallback);
        }

        public void Initialize(TerminalFunction terminalFunction, IEnumerable<IParameter> binarySignalConsumer, IDictionary<IParameter, int> analogDestinationCandidates,
            SignalUsagesChangedCallbackNonIoLink signalUsagesChangedCallback)
        {
            this.TerminalFunction = terminalFunction;
            this.BinarySignalConsumer = binarySignalConsumer ?? Enumerable.Empty<IParameter>();
            this.AnalogDestinationCandidates = analogDestinationCandidates ?? new Dictionary<IParameter, int>();
            this.signalUsagesChanged = signalUsagesChangedCallback;
            this.rows.Controls.Clear();
            this.usageLabels.Clear();
            foreach (NonIoLinkInputSignalFlow flow in terminalFunction?.NonIoLinkInputSignalFlowList ?? new List<NonIoLinkInputSignalFlow>())
            {
                foreach (int pin in flow.PinsAndSignalSelectionValues.Keys)
                    this.AddInputRow(flow, pin);
            }

            foreach (NonIoLinkOutputSignalFlow flow in terminalFunction?.NonIoLinkOutputSignalFlowList ?? new List<NonIoLinkOutputSignalFlow>())
            {
                this.rows.Controls.Add(new Label
                {
                    AutoSize = true,
                    Text = string.Format(CultureInfo.InvariantCulture, "X{0}.{1} {2}: {3}", terminalFunction.TerminalNumber, flow.Pin, flow.GetType().Name,
                        flow.SignalSelection?.AllowedValues.TryGetValue(flow.SignalSelection.DeviceValue, out string source) == true ? source : flow.SignalSelection?.ValueText),
                });
            }
        }

        /// <summary>
        /// Takes the initiator's consumers from the pins of this panel other than the initiator pin,
        /// and shows the pins' consumers anew.
        /// </summary>
        public void RemoveDestinationUsages(int initiatorPin, IEnumerable<IParameter> initiatorDestinationUsages)
        {
            foreach (NonIoLinkInputSignalFlow flow in this.TerminalFunction?.NonIoLinkInputSignalFlowList ?? new List<NonIoLinkInputSignalFlow>())
            {
                foreach (IIndexParameter usage in initiatorDestinationUsages.OfType<IIndexParameter>().ToList())
                    flow.RemoveDestinationUsage(initiatorPin, usage.Index, usage.SubIndex);
            }

            this.UpdateUsageLabels();
        }

        /// <summary>Gives the pin the chosen consumers and takes them from every other pin.</summary>
        public void SetDestinationUsages(NonIoLinkInputSignalFlow flow, int pin, IEnumerable<IParameter> destinationUsages)
        {
            flow.PinsAndDestinationUsages[pin] = destinationUsages.ToList();
            this.RemoveDestinationUsages(pin, flow.PinsAndDestinationUsages[pin]);
            this.signalUsagesChanged?.Invoke(pin, flow);
        }

        public static void UpdateInvertButtonImage(Button button, ConfigurationSettingAllowedValue inversion, bool viewOnly)
        {
            bool inverted = inversion != null && inversion.DeviceValue != 0;
            button.Text = inverted ? "NOT" : "=";
            button.Enabled = inversion != null && !viewOnly;
        }

        /// <summary>Shows the consumers' names in the label, one line each in its tooltip.</summary>
        public static void UpdateSignalUsageLabel(Label label, ToolTip toolTip, IEnumerable<IParameter> signalConsumers, bool visible)
        {
            var names = (signalConsumers ?? Enumerable.Empty<IParameter>()).Select(p => p.DisplayName).ToList();
            label.Text = string.Join(", ", names);
            toolTip?.SetToolTip(label, string.Join("\n", names));
        }

        /// <summary>The usage button shows how many consumers the signal feeds.</summary>
        public static void ShowOrHideUsageButton(Button button, ICollection<IParameter> signalConsumers, PictureBox pictureBox)
        {
            button.Text = signalConsumers == null || signalConsumers.Count == 0 ? "..." : signalConsumers.Count.ToString(CultureInfo.InvariantCulture);
            button.Visible = true;
            button.BringToFront();
        }

        private void AddInputRow(NonIoLinkInputSignalFlow flow, int pin)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            var label = new Label { AutoSize = true, Text = string.Format(CultureInfo.InvariantCulture, "X{0}.{1} {2}", this.TerminalFunction.TerminalNumber, pin, flow.GetType().Name) };
            var usages = new Label { AutoSize = true };
            var button = new Button { Text = "...", Width = 28 };
            button.Click += (s, e) => this.SelectDestinationUsages(flow, pin);
            row.Controls.AddRange(new Control[] { label, usages, button });
            this.rows.Controls.Add(row);
            this.usageLabels[pin] = usages;
            UpdateSignalUsageLabel(usages, null, UsagesOf(flow, pin), true);
        }

        private void SelectDestinationUsages(NonIoLinkInputSignalFlow flow, int pin)
        {
            IEnumerable<IParameter> candidates = flow is Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.AnalogInput ? this.AnalogDestinationCandidates.Keys : this.BinarySignalConsumer;
            using (var selectionForm = new SignalConsumerSelectionForm())
            {
                selectionForm.Initialize(candidates, UsagesOf(flow, pin), false);
                if (selectionForm.ShowDialog(this) == DialogResult.OK)
                    this.SetDestinationUsages(flow, pin, selectionForm.SelectedSignalConsumer);
            }
        }

        private void UpdateUsageLabels()
        {
            foreach (NonIoLinkInputSignalFlow flow in this.TerminalFunction?.NonIoLinkInputSignalFlowList ?? new List<NonIoLinkInputSignalFlow>())
            {
                foreach (int pin in flow.PinsAndSignalSelectionValues.Keys)
                {
                    if (this.usageLabels.TryGetValue(pin, out Label label))
                        UpdateSignalUsageLabel(label, null, UsagesOf(flow, pin), true);
                }
            }
        }

        private static IEnumerable<IParameter> UsagesOf(NonIoLinkInputSignalFlow flow, int pin) =>
            flow.PinsAndDestinationUsages.TryGetValue(pin, out List<IParameter> usages) && usages != null ? usages : Enumerable.Empty<IParameter>();
    }

    /// <summary>Encoder (function 0).</summary>
    public class EncControl : NonIoLinkSignalFlowControl { }

    /// <summary>Two digital inputs (function 1).</summary>
    public class DiAndDiControl : NonIoLinkSignalFlowControl { }

    /// <summary>Digital input and digital output (function 2).</summary>
    public class DiAndDoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Digital input and pulse output (function 4).</summary>
    public class DiAndPoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Low-resolution HTL encoder (function 15).</summary>
    public class LowResHtlEncControl : NonIoLinkSignalFlowControl { }

    /// <summary>Pulse input and digital input (function 16).</summary>
    public class PiAndDiControl : NonIoLinkSignalFlowControl { }

    /// <summary>Pulse input and digital output (function 17).</summary>
    public class PiAndDoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Pulse input with pulse direction (function 19).</summary>
    public class PiAndPDirControl : NonIoLinkSignalFlowControl { }

    /// <summary>Touch probe and digital input (function 32).</summary>
    public class TpAndDiControl : NonIoLinkSignalFlowControl { }

    /// <summary>Touch probe and digital output (function 33).</summary>
    public class TpAndDoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Touch probe and pulse output (function 35).</summary>
    public class TpAndPoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Analog input and digital input (functions 48, 50).</summary>
    public class AiAndDiControl : NonIoLinkSignalFlowControl { }

    /// <summary>Analog input and digital output (functions 49, 51).</summary>
    public class AiAndDoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Analog input and pulse output (function 52).</summary>
    public class AiAndPoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Analog output (function 64).</summary>
    public class AoControl : NonIoLinkSignalFlowControl { }

    /// <summary>Temperature sensor (function 65).</summary>
    public class TempSensorControl : NonIoLinkSignalFlowControl { }
}
