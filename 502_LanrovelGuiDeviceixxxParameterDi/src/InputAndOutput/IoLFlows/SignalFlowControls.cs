// Written for the build: the rows of the IO pages that show one IO-Link process data signal (no part
// holds them). A row names the signal, shows its live value while monitoring runs and, for an input
// signal, the signal consumers it feeds; the usage button lets the user choose them, which writes
// the signal's selection value to the chosen consumers and resets the ones no longer chosen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.IoLFlows
{
    /// <summary>
    /// Each row is a fixed 620 by 28 strip: the signal name at the left, a read-only live value at
    /// x 225 and the usage text at x 330, with input rows adding a button at x 595. The value
    /// control and the device binding of the monitor exist only when a device and a value address
    /// are given, so rows mapped to or from a parameter show text alone. Input rows keep the list
    /// of consumers now fed. A choice in SignalConsumerSelectionForm is written through
    /// IIndexParameterManager, and each accepted value is handed to the shared IoConnectionHelper.
    /// The page's callback then runs, so every row refreshes its usage text from the new values.
    /// </summary>
    public abstract class SignalFlowControlBase : UserControl
    {
        protected readonly ParameterMonitorComponent parameterMonitorComponent = new ParameterMonitorComponent();
        /// <summary>
        /// AutoEllipsis cuts long names to fit the 220 pixel column, and the tooltip set in
        /// InitializeSignal shows the full description.
        /// </summary>
        protected readonly Label labelSignal = new Label { Location = new Point(0, 4), Size = new Size(220, 20), AutoEllipsis = true };
        protected readonly Label labelUsages = new Label { Location = new Point(330, 4), Size = new Size(260, 20), AutoEllipsis = true };
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Stays null for rows built without a device or address, so nothing here may assume a
        /// value control exists.
        /// </summary>
        private ParameterControl valueControl;

        protected SignalFlowControlBase()
        {
            this.Size = new Size(620, 28);
            this.Controls.Add(this.labelSignal);
            this.Controls.Add(this.labelUsages);
        }

        /// <summary>
        /// Both properties read the label texts back, so they show whatever the latest
        /// initialization or usage update put there.
        /// </summary>
        public string SignalName => this.labelSignal.Text;

        public string UsageText => this.labelUsages.Text;

        public void Start() => this.parameterMonitorComponent.Start();

        public void Stop() => this.parameterMonitorComponent.Stop();

        /// <summary>
        /// The tooltip and name are set before the early return, so text-only rows still get them.
        /// For example, Index 677 and SubIndex 3 give the parameter id "I02A5:3": the index is
        /// four-digit uppercase hex and the subindex is decimal.
        /// </summary>
        protected void InitializeSignal(IDevice device, string signalName, string textualDescription, IndexId valueAddress)
        {
            this.labelSignal.Text = signalName;
            this.toolTip.SetToolTip(this.labelSignal, textualDescription);
            if (device == null || valueAddress == null)
                return;
            this.parameterMonitorComponent.Initialize(device);
            this.valueControl = new ParameterControl
            {
                AllowEdit = false,
                ParameterId = string.Format(CultureInfo.InvariantCulture, "I{0:X4}:{1}", valueAddress.Index, valueAddress.SubIndex),
                ParameterMonitor = this.parameterMonitorComponent,
                Location = new Point(225, 0),
                Size = new Size(100, 26),
            };
            this.Controls.Add(this.valueControl);
        }

        /// <summary>
        /// The value control is a child control, so base.Dispose disposes it along with the others.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.parameterMonitorComponent.Dispose();
                this.toolTip.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>An input signal with the consumers it feeds.</summary>
    public abstract class InSignalFlowControlBase : SignalFlowControlBase
    {
        private readonly Button buttonUsages = new Button { Text = "...", Location = new Point(595, 2), Size = new Size(24, 22) };
        private IDevice device;
        private IoConnectionHelper connectionHelper;
        private InputSignalBlock signalBlock;
        private IEnumerable<IParameter> signalConsumer;
        private TerminalWithActivatedIoLinkControl.SignalUsagesChangedCallback signalUsagesChanged;
        /// <summary>
        /// In view-only mode the dialog still opens so the user can see the choice, but its result
        /// is never written.
        /// </summary>
        private bool viewOnly;

        protected InSignalFlowControlBase()
        {
            this.buttonUsages.Click += (s, e) => this.SelectSignalConsumers();
            this.Controls.Add(this.buttonUsages);
        }

        /// <summary>The IO-Link signal flow this row shows, where the terminal configuration assistant shows it.</summary>
        public InputSignalFlow InputSignalFlow { get; set; }

        /// <summary>
        /// Starts empty rather than null, so the usage label and the reset loop work even before
        /// Initialize runs.
        /// </summary>
        public IList<IParameter> CurrentSignalConsumers { get; private set; } = new List<IParameter>();

        /// <summary>
        /// The fields are set before InitializeSignal and the label update, because those steps and
        /// any later button click read them. With a null signal block, no value is monitored and
        /// the button does nothing.
        /// </summary>
        public void Initialize(IDevice device, IoConnectionHelper connectionHelper, InputSignalBlock signalBlock, string signalName, string textualDescription,
            IEnumerable<IParameter> signalConsumer, IEnumerable<IParameter> currentSignalConsumers,
            TerminalWithActivatedIoLinkControl.SignalUsagesChangedCallback signalUsagesChangedCallback, bool viewOnlyMode)
        {
            this.device = device;
            this.connectionHelper = connectionHelper;
            this.signalBlock = signalBlock;
            this.signalConsumer = signalConsumer;
            this.signalUsagesChanged = signalUsagesChangedCallback;
            this.viewOnly = viewOnlyMode;
            this.InitializeSignal(device, signalName, textualDescription, signalBlock?.InputValueAddress);
            this.UpdateCurrentSignalConsumer(currentSignalConsumers);
        }

        public void UpdateCurrentSignalConsumer(IEnumerable<IParameter> currentSignalConsumers)
        {
            // A null argument becomes an empty list. ToList copies the sequence, so later changes
            // by the caller do not alter this row's list.
            this.CurrentSignalConsumers = (currentSignalConsumers ?? Enumerable.Empty<IParameter>()).ToList();
            this.UpdateSignalUsageLabel();
        }

        /// <summary>Shows the consumers: those of the signal flow where one is set, else those read from the device.</summary>
        public void UpdateSignalUsageLabel()
        {
            // When a signal flow with a usage list is set, it takes precedence over the consumers
            // read from the device. An empty list leaves the label blank.
            IEnumerable<string> names = this.InputSignalFlow?.SignalPool?.DestinationUsageList != null
                ? this.InputSignalFlow.SignalPool.DestinationUsageList.Select(p => p.ToString())
                : this.CurrentSignalConsumers.Select(p => p.DisplayName);
            this.labelUsages.Text = string.Join(", ", names);
        }

        private void SelectSignalConsumers()
        {
            // Without a block there is no selection value to write.
            if (this.signalBlock == null)
                return;
            using (var selectionForm = new SignalConsumerSelectionForm())
            {
                selectionForm.Initialize(this.signalConsumer, this.CurrentSignalConsumers, this.viewOnly);
                // Cancel and view-only mode both end here, so nothing is written and the callback
                // does not run.
                if (selectionForm.ShowDialog(this) != DialogResult.OK || this.viewOnly)
                    return;
                this.WriteSignalConsumers(selectionForm.SelectedSignalConsumer.ToList());
            }

            // Runs only after a write, so that other rows drop a consumer that this row has taken.
            this.signalUsagesChanged?.Invoke();
        }

        /// <summary>Chosen consumers get the block's selection value; consumers no longer chosen get 0.</summary>
        internal void WriteSignalConsumers(IList<IParameter> selected)
        {
            // If the service is missing, every write below fails. The new consumer list then comes
            // out empty.
            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            var written = new List<IParameter>();
            // Example: current consumers {A, B} and selected {B, C}. B and C get the block's
            // selection value and A gets 0. If C's write fails, the list becomes {B}.
            foreach (IParameter consumer in selected)
            {
                if (this.Write(parameterManager, consumer, this.signalBlock.DestinationUsageSelectionValue))
                    written.Add(consumer);
            }

            // The outcome of these reset writes is not checked, but a consumer left out of the
            // selection leaves the list either way.
            foreach (IParameter consumer in this.CurrentSignalConsumers.Where(c => !selected.Contains(c)))
                this.Write(parameterManager, consumer, 0);

            this.UpdateCurrentSignalConsumer(written);
        }

        /// <summary>
        /// Returns true only if the parse succeeds and the write returns a value without an error.
        /// The value is first turned into invariant-culture text so the parameter manager can parse
        /// it.
        /// </summary>
        private bool Write(IIndexParameterManager parameterManager, IParameter consumer, int value)
        {
            IParseResult parseResult = parameterManager?.Parse(consumer, value.ToString(CultureInfo.InvariantCulture));
            if (parseResult == null || !parseResult.Successful)
                return false;
            IParameterResult writeResult = parameterManager.Write(parseResult.Value);
            if (writeResult?.ParameterValue == null || writeResult.HasError)
                return false;
            // Keeps the helper's stored value in step with the device, so GetBinarySignalUsages
            // sees the new selection without another read.
            this.connectionHelper?.SetParameterValue(writeResult.ParameterValue);
            return true;
        }
    }

    public class BinaryInSignalFlowControl : InSignalFlowControlBase
    {
    }

    /// <summary>
    /// Analog inputs share the binary input's usage label, dialog and write path.
    /// </summary>
    public class AnalogInSignalFlowControl : InSignalFlowControlBase
    {
        public void Initialize(IDevice device, IoConnectionHelper connectionHelper, InputSignalBlock signalBlock, string signalName, string textualDescription,
            IEnumerable<IParameter> signalConsumer, IEnumerable<IParameter> currentSignalConsumers,
            TerminalWithActivatedIoLinkControl.SignalUsagesChangedCallback signalUsagesChangedCallback, bool viewOnlyMode, IIndexParameterManager parameterManager)
        {
            this.Initialize(device, connectionHelper, signalBlock, signalName, textualDescription, signalConsumer, currentSignalConsumers, signalUsagesChangedCallback, viewOnlyMode);
        }
    }

    /// <summary>
    /// Output rows have no consumers and no usage button; they only monitor the value at the
    /// block's output address.
    /// </summary>
    public class BinaryOutSignalFlowControl : SignalFlowControlBase
    {
        public void Initialize(IDevice device, OutputSignalBlock signalBlock, string signalName, string textualDescription)
        {
            this.InitializeSignal(device, signalName, textualDescription, signalBlock?.OutputValueAddress);
        }
    }

    public class AnalogOutSignalFlowControl : SignalFlowControlBase
    {
        public void Initialize(IDevice device, OutputSignalBlock signalBlock, string signalName, string textualDescription, IIndexParameterManager parameterManager)
        {
            this.InitializeSignal(device, signalName, textualDescription, signalBlock?.OutputValueAddress);
        }
    }

    /// <summary>An input signal mapped straight to a device parameter.</summary>
    public class AnalogInMapToParameterSignalFlowControl : SignalFlowControlBase
    {
        public void Initialize(string signalName, string textualDescription, string destinationParameterText)
        {
            // Passing nulls skips the monitor and the value control, so the row only shows the
            // name, the tooltip and the given text.
            this.InitializeSignal(null, signalName, textualDescription, null);
            this.labelUsages.Text = destinationParameterText;
        }
    }

    /// <summary>An output signal taken straight from a device parameter.</summary>
    public class AnalogOutMapFromParameterSignalFlowControl : SignalFlowControlBase
    {
        /// <summary>
        /// Like the map-to-parameter row, but the text names the parameter the signal is taken
        /// from.
        /// </summary>
        public void Initialize(string signalName, string textualDescription, string sourceParameterText)
        {
            this.InitializeSignal(null, signalName, textualDescription, null);
            this.labelUsages.Text = sourceParameterText;
        }
    }
}
