// Written for the build: the scaling and interconnection page of the terminal configuration
// assistant's mode selection step (no part holds it). It shows one row per IO-Link signal the
// terminal function uses, and the second pin's digital or pulse input with the consumers it feeds.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.IoLFlows;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.IoLFlows
{
    /// <summary>
    /// Rebuilds all its rows on each Initialize call, and keeps the rows it creates in three public
    /// lists by kind so callers can reach them after the build.
    /// </summary>
    public class ContainerControl : UserControl
    {
        /// <summary>
        /// Rows stack from top to bottom without wrapping, and the panel scrolls once they are
        /// taller than the control.
        /// </summary>
        private readonly FlowLayoutPanel rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        /// <summary>
        /// Created once and added back to the rows on each Initialize that finds a pin-2 flow, so
        /// the same label shows the second pin's consumers across rebuilds.
        /// </summary>
        private readonly Label labelPin2Usages = new Label { AutoSize = true };

        public ContainerControl()
        {
            this.Size = new Size(640, 400);
            this.Controls.Add(this.rows);
        }

        public List<BinaryInSignalFlowControl> BinaryInControlList { get; } = new List<BinaryInSignalFlowControl>();

        public List<AnalogInSignalFlowControl> AnalogInControlList { get; } = new List<AnalogInSignalFlowControl>();

        public List<Control> OutControlList { get; } = new List<Control>();

        /// <summary>The terminal's second pin when it is a digital input; null otherwise.</summary>
        public Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.DigitalInput DigitalInputPin2 { get; private set; }

        /// <summary>The terminal's second pin when it is a pulse input; null otherwise.</summary>
        public PulseIn PulseInPin2 { get; private set; }

        public SortedDictionary<int, string> BinaryOutputSourceDescriptions { get; private set; }

        public void Initialize(SingleTerminalModeSelectionStep2 step, TerminalFunction terminalFunction, List<InputSignalData> inputSignalData, List<OutputSignalData> outputSignalData,
            IEnumerable<IParameter> binarySignalConsumer, IEnumerable<IParameter> analogSignalConsumer, SortedDictionary<int, string> binaryOutputSourceDescriptions,
            SignalUsagesChangedCallbackIoLink signalUsagesChangedIoLink, SignalUsagesChangedCallbackNonIoLink signalUsagesChangedNonIoLink)
        {
            // Clearing the panel and all three lists first keeps a repeated Initialize from
            // leaving rows of the former terminal function behind.
            this.rows.Controls.Clear();
            this.BinaryInControlList.Clear();
            this.AnalogInControlList.Clear();
            this.OutControlList.Clear();
            this.BinaryOutputSourceDescriptions = binaryOutputSourceDescriptions;

            // A null list gives no input rows. Entries without a flow or without a signal pool are
            // skipped rather than shown.
            foreach (InputSignalData data in inputSignalData ?? new List<InputSignalData>())
            {
                if (data?.InputSignalFlow?.SignalPool == null)
                    continue;
                InSignalFlowControlBase row;
                // Only a Binary pool makes a binary row. Every other pool type gets an analog row.
                if (data.InputSignalFlow.SignalPool.Type == SignalPoolType.Binary)
                {
                    var binary = new BinaryInSignalFlowControl();
                    this.BinaryInControlList.Add(binary);
                    row = binary;
                }
                else
                {
                    var analog = new AnalogInSignalFlowControl();
                    this.AnalogInControlList.Add(analog);
                    row = analog;
                }

                row.InputSignalFlow = data.InputSignalFlow;
                row.Initialize(null, null, null, data.SignalName, data.TextualDescription, null, null, null, true);
                this.rows.Controls.Add(row);
            }

            // Each output signal that has a flow becomes a binary output row, whatever kind of
            // signal it is.
            foreach (OutputSignalData data in outputSignalData ?? new List<OutputSignalData>())
            {
                if (data?.OutputSignalFlow == null)
                    continue;
                var row = new BinaryOutSignalFlowControl();
                row.Initialize(null, null, data.SignalName, data.TextualDescription);
                this.OutControlList.Add(row);
                this.rows.Controls.Add(row);
            }

            // Takes the first non-IO-Link input flow whose pins include pin 2. If there is none,
            // both pin-2 properties become null and no usage label is added.
            NonIoLinkInputSignalFlow pin2 = terminalFunction?.NonIoLinkInputSignalFlowList?.FirstOrDefault(f => f.PinsAndSignalSelectionValues.ContainsKey(2));
            // At most one of these two casts succeeds. A pin-2 flow of another kind leaves both
            // null, yet the label is still added below and then shows no consumers.
            this.DigitalInputPin2 = pin2 as Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.DigitalInput;
            this.PulseInPin2 = pin2 as PulseIn;
            if (pin2 != null)
            {
                this.rows.Controls.Add(this.labelPin2Usages);
                this.UpdatePin2Usages();
            }
        }

        /// <summary>Shows the consumers the second pin feeds.</summary>
        public void UpdatePin2Usages()
        {
            // Recovers the pin-2 flow from whichever property holds it, trying the digital input
            // first.
            NonIoLinkInputSignalFlow pin2 = (NonIoLinkInputSignalFlow)this.DigitalInputPin2 ?? this.PulseInPin2;
            List<IParameter> usages = null;
            // With no flow, or no entry for pin 2, usages stays null. UpdateSignalUsageLabel
            // treats null as an empty list, so the label text becomes empty.
            pin2?.PinsAndDestinationUsages.TryGetValue(2, out usages);
            NonIoLinkSignalFlowControl.UpdateSignalUsageLabel(this.labelPin2Usages, null, usages, true);
        }
    }
}
