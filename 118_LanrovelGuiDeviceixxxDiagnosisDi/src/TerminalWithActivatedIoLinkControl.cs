/*
 * Shows one device terminal that has an IO-Link device attached, as a diagnosis panel: a terminal
 * picture, the pin-2 input state, and one stacked row per process-data signal flow. Initialize
 * must run first. It reads the pin-2 input type, picks the terminal image, and asks the IO-Link
 * strategy for device and terminal capabilities. It then pairs each process-data signal flow with
 * a signal block or a mapped parameter and builds a flow control for it. Start and Stop then
 * switch live monitoring on and off for the shared parameter monitor and for every flow control
 * that Initialize collected.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.IoLFlows;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    /// <summary>
    /// Owns the flow controls it creates, which stay in panelSignalFlows and in the typed
    /// collections below for the life of the control. The icons shown in the two icon boxes are
    /// disposed with this control.
    /// </summary>
    public class TerminalWithActivatedIoLinkControl : UserControl
    {
        /// <summary>
        /// X position that the usages button moves to when pin 2 is a pulse or touch-probe input,
        /// because the usage label beside it is hidden in those cases.
        /// </summary>
        private const int alternativeLocationXOfButtonUsages = 300;

        private const int VerticalDistanceBetweenSignalFlowControls = 0;
        private IDevice _device;
        private TerminalFunction _terminalFunction;
        /// <summary>
        /// Running bottom edge of the last flow control stacked in panelSignalFlows. It starts at 0
        /// and grows by each added control's height.
        /// </summary>
        private int yPositionInPanel;
        /// <summary>
        /// Height this control needs to fit all stacked flows. Initialize applies it at the end,
        /// and it only ever enlarges the control.
        /// </summary>
        private int actualControlHeight;
        private int _initialHeightOfParentPanel;
        private IIoLinkFunctionStrategy ioLinkStrategy;
        private IEnumerable<IParameter> _binarySignalConsumer;
        private IEnumerable<IParameter> _analogSignalConsumer;
        private IoConnectionHelper _connectionHelper;
        private IIndexParameterManager _parameterManager;
        private IContainer components;
        private ParameterMonitorComponent parameterMonitorComponent;
        private PictureBox pictureBox;
        private Panel panelSignalFlows;
        private Label labelUsagesPin2;
        private Button buttonUsagesPin2;
        private PictureBox pictureBoxDeviceIcon;
        private PictureBox pictureBoxVendorLogo;
        private ToolTip toolTipInversionPin2;
        private ToolTip toolTipButtonUsagesPin2;
        private ToolTip toolTipSignalUsagePin2;
        private PictureBox pictureBoxInversion;
        private LedControl ledControl;
        private Label labelActivePdo;
        private Label label_TouchProbe;
        /// <summary>
        /// The binary and analog input maps are keyed by signal block, so Add throws if the same
        /// block would be paired with two flows. A throw there is not caught, because it happens
        /// outside Initialize's try block.
        /// </summary>
        private readonly Dictionary<InputSignalBlock, BinaryInSignalFlowControl> binaryInSignFlowControlList = new Dictionary<InputSignalBlock, BinaryInSignalFlowControl>();
        private readonly Dictionary<InputSignalBlock, AnalogInSignalFlowControl> analogInSignFlowControlList = new Dictionary<InputSignalBlock, AnalogInSignalFlowControl>();
        private readonly List<BinaryOutSignalFlowControl> binaryOutSignFlowControlList = new List<BinaryOutSignalFlowControl>();
        private readonly List<AnalogOutSignalFlowControl> analogOutSignFlowControlList = new List<AnalogOutSignalFlowControl>();
        private readonly List<AnalogInMapToParameterSignalFlowControl> analogInMapToParameterSignFlowControlList = new List<AnalogInMapToParameterSignalFlowControl>();
        private readonly List<AnalogOutMapFromParameterSignalFlowControl> analogOutMapFromParameterSignFlowControlList = new List<AnalogOutMapFromParameterSignalFlowControl>();
        /// <summary>
        /// Short consumer names shown by the usages dialog. InitializeSignalUsageLabel appends to
        /// this list and nothing clears it, so repeated calls accumulate names.
        /// </summary>
        private readonly IList<string> signalConsumerNames = new List<string>();
        public TerminalWithActivatedIoLinkControl()
        {
            yPositionInPanel = 0;
            // Read before InitializeComponent applies the designer size. AddSignalFlowControl
            // replaces this value once any flow is added.
            actualControlHeight = Size.Height;
            InitializeComponent();
        }

        [CLSCompliant(false)]
        public void Initialize(IDevice device, IoConnectionHelper connectionHelper, IEnumerable<IParameter> binarySignalConsumer, TerminalFunction terminalFunction, int initialHeightOfParentPanel, string idOfActivatedPdo)
        {
            _device = device;
            // A null helper falls back to one built for this device. The input loop below
            // passes this field.
            _connectionHelper = connectionHelper ?? new IoConnectionHelper(device);
            _binarySignalConsumer = binarySignalConsumer;
            _terminalFunction = terminalFunction;
            _initialHeightOfParentPanel = initialHeightOfParentPanel;
            _parameterManager = SystemManager.GetService<IIndexParameterManager>();
            // The PDO id is appended after the designer's label text, separated by three spaces. A
            // null or empty id shows the localized unknown text instead.
            labelActivePdo.Text = string.IsNullOrEmpty(idOfActivatedPdo) ? labelActivePdo.Text + "   " + ParameterDialogs.Resource.unknown : labelActivePdo.Text + "   " + idOfActivatedPdo;
            try
            {
                if (terminalFunction.NonIoLinkInputSignalFlowList != null)
                {
                    foreach (var item in terminalFunction.NonIoLinkInputSignalFlowList)
                    {
                        var digitalInSignal = item as DigitalInput;
                        if (digitalInSignal != null)
                        {
                            // Each terminal takes two bits starting at 17. Terminal 1 gives 17,
                            // terminal 2 gives 19 and terminal 3 gives 21.
                            var bitIndex = 17 + (terminalFunction.TerminalNumber - 1) * 2;
                            ledControl.BitIndex = bitIndex;
                            ledControl.Refresh();
                            if (digitalInSignal.InversionParameter != null)
                            {
                                InitializeInversionPicture(digitalInSignal.InversionParameter, _parameterManager);
                            }

                            int resolution;
                            // Key 2 looks up the selection value for pin 2. If there is no entry,
                            // the usage label keeps its designer text and no usages are looked up.
                            if (digitalInSignal.PinsAndSignalSelectionValues.TryGetValue(2, out resolution))
                            {
                                var binarySignalUsages = _connectionHelper.GetBinarySignalUsages(resolution);
                                if (binarySignalUsages == null)
                                {
                                    return;
                                }

                                InitializeSignalUsageLabel(binarySignalUsages);
                            }

                            label_TouchProbe.Visible = false;
                            // The button only appears when more than one consumer name has been
                            // collected so far. With a single consumer, the label alone shows it.
                            buttonUsagesPin2.Visible = signalConsumerNames != null && signalConsumerNames.Count > 1;
                            DigitalInputPin2 = digitalInSignal;
                        }
                        else
                        {
                            var pulseIn = item as PulseIn;
                            if (pulseIn != null)
                            {
                                // Pulse inputs have no LED state here. Detaching the monitor stops
                                // the LED from following the shared monitor before it is hidden.
                                ledControl.ParameterMonitor = null;
                                ledControl.Visible = false;
                                int resolution;
                                if (pulseIn.PinsAndSignalSelectionValues.TryGetValue(2, out resolution))
                                {
                                    var binarySignalUsages = _connectionHelper.GetBinarySignalUsages(resolution);
                                    if (binarySignalUsages == null)
                                    {
                                        return;
                                    }

                                    InitializeSignalUsageLabel(binarySignalUsages);
                                    // For pulse inputs the label is hidden and
                                    // ShowOrHideUsageButton decides about the button. That call is
                                    // given the usage list and the terminal picture box.
                                    labelUsagesPin2.Visible = false;
                                    buttonUsagesPin2.Location = new Point(alternativeLocationXOfButtonUsages, buttonUsagesPin2.Location.Y);
                                    EncControl.ShowOrHideUsageButton(buttonUsagesPin2, binarySignalUsages, pictureBox);
                                }

                                pictureBoxInversion.Visible = false;
                                label_TouchProbe.Visible = false;
                                PulseInPin2 = pulseIn;
                            }
                            else
                            {
                                // Any other flow type leaves all three pin-2 properties unset for
                                // this item. If no item matches, the block after the loop hides
                                // the pin-2 widgets.
                                var touchProbe = item as TouchProbe;
                                if (touchProbe != null)
                                {
                                    ledControl.ParameterMonitor = null;
                                    ledControl.Visible = false;
                                    int resolution;
                                    if (touchProbe.PinsAndSignalSelectionValues.TryGetValue(2, out resolution))
                                    {
                                        var binarySignalUsages = _connectionHelper.GetBinarySignalUsages(resolution);
                                        if (binarySignalUsages == null)
                                        {
                                            return;
                                        }

                                        InitializeSignalUsageLabel(binarySignalUsages);
                                        labelUsagesPin2.Visible = false;
                                        buttonUsagesPin2.Location = new Point(alternativeLocationXOfButtonUsages, buttonUsagesPin2.Location.Y);
                                        EncControl.ShowOrHideUsageButton(buttonUsagesPin2, binarySignalUsages, pictureBox);
                                    }

                                    pictureBoxInversion.Visible = false;
                                    TouchProbePin2 = touchProbe;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            // No recognized pin-2 input, or an early failure in the loop, leaves every pin-2
            // indicator hidden so no stale designer text is shown.
            if (DigitalInputPin2 == null && PulseInPin2 == null && TouchProbePin2 == null)
            {
                labelUsagesPin2.Visible = false;
                label_TouchProbe.Visible = false;
                pictureBoxInversion.Visible = false;
                buttonUsagesPin2.Visible = false;
            }

            // Only function values 3 and 18 change the image for terminals 1 to 3. Terminal 4
            // always gets one image. Any other combination keeps the image set by the designer.
            switch (terminalFunction.TerminalNumber)
            {
                case 1:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_1_3_600x150;
                    }
                    else if (18 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_1_34_600x150;
                    }

                    break;
                case 2:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_2_3_600x150;
                    }
                    else if (18 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_2_18_600x150;
                    }

                    break;
                case 3:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_3_3_600x150;
                    }
                    else if (18 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        pictureBox.Image = Pictures.X3_3_18_600x150;
                    }

                    break;

                case 4:
                    pictureBox.Image = Pictures.X3_4_3_600x150;
                    break;
            }

            // The monitor is bound to the device before any early exit below, so Start can still
            // run it even when no flows are built.
            parameterMonitorComponent.Initialize(_device);
            // Each exit below clears all child controls, leaving an empty panel, whenever the
            // terminal, strategy, device capabilities or terminal capabilities are missing.
            if (_terminalFunction == null)
            {
                Controls.Clear();
                return;
            }

            ioLinkStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(_device);
            if (ioLinkStrategy == null)
            {
                Controls.Clear();
                return;
            }

            // Replaces the consumer list passed to Initialize with the strategy's binary
            // consumers. GetSignalConsumer then reuses this cached list for binary blocks.
            _binarySignalConsumer = ioLinkStrategy.GetBinaryIoLinkSignalConsumer(device);
            var deviceCapabilities = ioLinkStrategy.GetDeviceCapabilities(_device);
            if (deviceCapabilities == null)
            {
                Controls.Clear();
                return;
            }

            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(_terminalFunction.TerminalNumber);
            if (terminalCapabilities == null)
            {
                Controls.Clear();
                return;
            }

            // Only the first process-data usage of the application configuration is shown. Without
            // one, neither flow section runs.
            var pdUsage = _terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ProcessDataUsages?.FirstOrDefault();

            // create input signal flow controls
            if (pdUsage?.ProcessDataInUsage?.SignalFlows != null)
            {
                var inputCapabilities = terminalCapabilities.Input;
                if (inputCapabilities != null)
                {
                    // Separate counters pair the nth binary flow with the nth binary block, and
                    // likewise for analog. For example, with 3 binary flows and 2 binary blocks
                    // the third flow gets no control, because the Count check fails and it is
                    // skipped.
                    var binaryIndexUsage = 0;
                    var analogIndexUsage = 0;
                    foreach (var inputSignalFlow in pdUsage.ProcessDataInUsage.SignalFlows)
                    {
                        if (inputSignalFlow?.SignalPool != null)
                        {
                            if (inputSignalFlow.SignalPool.Type == SignalPoolType.Binary && inputCapabilities.BinarySignalBlockList.Count > binaryIndexUsage)
                            {
                                var signalBlock = inputCapabilities.BinarySignalBlockList[binaryIndexUsage++];
                                if (signalBlock != null)
                                {
                                    var flowControl = new BinaryInSignalFlowControl();
                                    // The source bit offset selects the signal's name and
                                    // description from the device description. When no descriptor
                                    // is found, GetInputSignalName falls back to a generated name.
                                    GetInputSignalName(pdUsage.Id, inputSignalFlow.SourceBitOffset, out var name, out var description);
                                    flowControl.Initialize(_device, signalBlock, name, description, GetCurrentSignalConsumers(signalBlock, _connectionHelper), _parameterManager);
                                    AddSignalFlowControl(flowControl);
                                    binaryInSignFlowControlList.Add(signalBlock, flowControl);
                                }
                            }
                            else if (inputSignalFlow.SignalPool.Type == SignalPoolType.Analog && inputCapabilities.AnalogSignalBlockList.Count > analogIndexUsage)
                            {
                                var signalBlock = inputCapabilities.AnalogSignalBlockList[analogIndexUsage++];
                                if (signalBlock != null)
                                {
                                    var flowControl = new AnalogInSignalFlowControl();
                                    GetInputSignalName(pdUsage.Id, inputSignalFlow.SourceBitOffset, out var name, out var description);
                                    flowControl.Initialize(_device, signalBlock, name, description, GetCurrentSignalConsumers(signalBlock, _connectionHelper), _parameterManager);
                                    AddSignalFlowControl(flowControl);
                                    analogInSignFlowControlList.Add(signalBlock, flowControl);
                                }
                            }
                        }
                        else if (inputSignalFlow?.DestinationParameter != null)
                        {
                            var flowControl = new AnalogInMapToParameterSignalFlowControl();
                            GetInputSignalName(pdUsage.Id, inputSignalFlow.SourceBitOffset, out var name, out var description);
                            var destinationParameter = _parameterManager.GetIndexParameter(_device, inputSignalFlow.DestinationParameter.Index, inputSignalFlow.DestinationParameter.SubIndex);
                            flowControl.Initialize(_device, name, description, destinationParameter);
                            AddSignalFlowControl(flowControl);
                            analogInMapToParameterSignFlowControlList.Add(flowControl);
                        }
                    }
                }
            }

            // create output signal flow controls
            if (pdUsage?.ProcessDataOutUsage?.SignalFlows != null)
            {
                var outputCapabilities = terminalCapabilities.Output;
                if (outputCapabilities != null)
                {
                    var binaryIndexUsage = 0;
                    var analogIndexUsage = 0;
                    foreach (var outputSignalFlow in pdUsage.ProcessDataOutUsage.SignalFlows)
                    {
                        if (outputSignalFlow?.SignalPool != null)
                        {
                            if (outputSignalFlow.SignalPool.Type == SignalPoolType.Binary && outputCapabilities.BinarySignalBlockList.Count > binaryIndexUsage)
                            {
                                var signalBlock = outputCapabilities.BinarySignalBlockList[binaryIndexUsage++];
                                if (signalBlock != null)
                                {
                                    var flowControl = new BinaryOutSignalFlowControl();
                                    // Output names are keyed by the first destination bit offset,
                                    // so every output flow needs at least one entry in
                                    // DestinationBitOffsets.
                                    GetOutputSignalName(pdUsage.Id, outputSignalFlow.DestinationBitOffsets[0], out var name, out var description);
                                    flowControl.Initialize(_device, signalBlock, name, description, _parameterManager);
                                    AddSignalFlowControl(flowControl);
                                    binaryOutSignFlowControlList.Add(flowControl);
                                }
                            }
                            else if (outputSignalFlow.SignalPool.Type == SignalPoolType.Analog && outputCapabilities.AnalogSignalBlockList.Count > analogIndexUsage)
                            {
                                var signalBlock = outputCapabilities.AnalogSignalBlockList[analogIndexUsage++];
                                if (signalBlock != null)
                                {
                                    var flowControl = new AnalogOutSignalFlowControl();
                                    GetOutputSignalName(pdUsage.Id, outputSignalFlow.DestinationBitOffsets[0], out var name, out var description);
                                    flowControl.Initialize(_device, signalBlock, name, description, _parameterManager);
                                    AddSignalFlowControl(flowControl);
                                    analogOutSignFlowControlList.Add(flowControl);
                                }
                            }
                        }
                        else if (outputSignalFlow?.SourceParameter != null)
                        {
                            var flowControl = new AnalogOutMapFromParameterSignalFlowControl();
                            GetOutputSignalName(pdUsage.Id, outputSignalFlow.DestinationBitOffsets[0], out var name, out var description);
                            var sourceParameter = _parameterManager.GetIndexParameter(_device, outputSignalFlow.SourceParameter.Index, outputSignalFlow.SourceParameter.SubIndex);
                            flowControl.Initialize(_device, name, description, sourceParameter);
                            AddSignalFlowControl(flowControl);
                            analogOutMapFromParameterSignFlowControlList.Add(flowControl);
                        }
                    }
                }
            }

            // Grows the control to fit the stacked flows but never shrinks it below its current
            // height.
            Size = new Size(Size.Width, Math.Max(actualControlHeight, Size.Height));

            // Both icons stay hidden unless the device description yields an image. The device
            // icon is chosen by the terminal's product id.
            Image vendorImage = terminalFunction.IoLinkDeviceDescription?.GetVendorIcon();
            if (vendorImage != null)
            {
                pictureBoxVendorLogo.Visible = true;
                pictureBoxVendorLogo.Image = vendorImage;
            }

            Image deviceImage = terminalFunction.IoLinkDeviceDescription?.GetDeviceIcon(terminalFunction.ProductId);
            if (deviceImage != null)
            {
                pictureBoxDeviceIcon.Visible = true;
                pictureBoxDeviceIcon.Image = deviceImage;
            }
        }

        /// <summary>
        /// Places the control at the current bottom edge, then lays out the panel and control
        /// height. For example, with a panel at Y 120 and an initial parent height of 100, adding a
        /// first flow 40 high puts it at 0 and sets yPositionInPanel to 40. The panel becomes 40
        /// high and actualControlHeight becomes max(120 + 40 + 15, 100) = 175.
        /// </summary>
        private void AddSignalFlowControl(Control signalFlowControl)
        {
            signalFlowControl.Location = new Point(0, yPositionInPanel);
            panelSignalFlows.Controls.Add(signalFlowControl);
            yPositionInPanel += signalFlowControl.Size.Height;
            panelSignalFlows.Size = new Size(panelSignalFlows.Size.Width, yPositionInPanel);
            actualControlHeight = Math.Max(panelSignalFlows.Location.Y + panelSignalFlows.Size.Height + 15, _initialHeightOfParentPanel);
        }

        private void GetInputSignalName(string processDataId, int bitOffset, out string signalName, out string textualDescription)
        {
            // Any missing link in the chain, from device description to signal, yields a null
            // descriptor. The name then becomes, for example, "Signal with offset 8" with a null
            // description.
            var descriptor = _terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(processDataId)?.PdiInDescription?.GetSignalDescription(bitOffset);
            signalName = descriptor != null ? descriptor.Name : $"Signal with offset {bitOffset}";
            textualDescription = descriptor?.TextualDescription;
        }

        private void GetOutputSignalName(string processDataId, int bitOffset, out string signalName, out string textualDescription)
        {
            // Same lookup as for inputs, but through the output process-data description.
            var descriptor = _terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(processDataId)?.PdiOutDescription?.GetSignalDescription(bitOffset);
            signalName = descriptor != null ? descriptor.Name : $"Signal with offset {bitOffset}";
            textualDescription = descriptor?.TextualDescription;
        }

        /// <summary>
        /// Each list is fetched from the strategy on first use and then cached. Any non-binary
        /// block type is treated as analog.
        /// </summary>
        private IEnumerable<IParameter> GetSignalConsumer(InputSignalBlock signalBlock)
        {
            if (signalBlock.Type == SignalPoolType.Binary)
            {
                return _binarySignalConsumer ?? (_binarySignalConsumer = ioLinkStrategy.GetBinaryIoLinkSignalConsumer(_device));
            }

            return _analogSignalConsumer ?? (_analogSignalConsumer = ioLinkStrategy.GetAnalogIoLinkSignalConsumer(_device));
        }

        /// <summary>
        /// Keeps the consumers whose current value matches the block's usage selection value. For
        /// example, a block with value 5 keeps a consumer whose device value converts to 5 and
        /// drops one at 4. Consumers without an IndexId, or whose read or conversion throws, are
        /// skipped.
        /// </summary>
        private IEnumerable<IParameter> GetCurrentSignalConsumers(InputSignalBlock signalBlock, IoConnectionHelper connectionHelper)
        {
            var result = new List<IParameter>();
            foreach (var parameter in GetSignalConsumer(signalBlock))
            {
                var indexId = parameter.Id as IndexId;
                if (null != indexId)
                {
                    try
                    {
                        var value = connectionHelper.GetParameterValue(indexId);
                        if (value != null && value.DeviceValue != null && Convert.ToInt32(value.DeviceValue) == signalBlock.DestinationUsageSelectionValue)
                        {
                            result.Add(parameter);
                        }
                    }
                    catch
                    {
                        // Ignored
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts the shared monitor first, then every flow control in creation groups. Only
        /// controls built by Initialize are started.
        /// </summary>
        public void Start()
        {
            parameterMonitorComponent.Start();
            foreach (var item in binaryInSignFlowControlList.Values)
            {
                item.Start();
            }

            foreach (var item in analogInSignFlowControlList.Values)
            {
                item.Start();
            }

            foreach (var item in binaryOutSignFlowControlList)
            {
                item.Start();
            }

            foreach (var item in analogOutSignFlowControlList)
            {
                item.Start();
            }

            foreach (var item in analogInMapToParameterSignFlowControlList)
            {
                item.Start();
            }

            foreach (var item in analogOutMapFromParameterSignFlowControlList)
            {
                item.Start();
            }
        }

        /// <summary>
        /// Stops the monitor and all flow controls in the same order as Start.
        /// </summary>
        public void Stop()
        {
            parameterMonitorComponent.Stop();
            foreach (var item in binaryInSignFlowControlList.Values)
            {
                item.Stop();
            }

            foreach (var item in analogInSignFlowControlList.Values)
            {
                item.Stop();
            }

            foreach (var item in binaryOutSignFlowControlList)
            {
                item.Stop();
            }

            foreach (var item in analogOutSignFlowControlList)
            {
                item.Stop();
            }

            foreach (var item in analogInMapToParameterSignFlowControlList)
            {
                item.Stop();
            }

            foreach (var item in analogOutMapFromParameterSignFlowControlList)
            {
                item.Stop();
            }
        }

        /// <summary>
        /// Shortens text to fit the label width with a trailing ellipsis. If "..." measures 12 and
        /// the label is 50 wide, the loop finds the first prefix length i whose width plus 12
        /// exceeds 50. It then returns the first i - 1 characters plus "...". Null is treated as
        /// empty. If the full text is too wide but no shorter prefix overflows, the text is
        /// returned unchanged.
        /// </summary>
        internal static string TextLengthCorrection(string text, Label label)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            if (TextRenderer.MeasureText(text, label.Font).Width > label.Width)
            {
                var stringSize = TextRenderer.MeasureText("...", label.Font);
                for (var i = 1; i < text.Length; i++)
                {
                    if (TextRenderer.MeasureText(text.Substring(0, i), label.Font).Width + stringSize.Width > label.Width)
                    {
                        return text.Substring(0, i - 1) + "...";
                    }
                }
            }

            return text;
        }

        private void ButtonUsagesPin2_Click(object sender, EventArgs e)
        {
            // Shows every consumer name collected by InitializeSignalUsageLabel, modally over this
            // control.
            var connectionListForm = new ConnectionListForm(signalConsumerNames);
            connectionListForm.ShowDialog(this);
        }

        private void InitializeSignalUsageLabel(IEnumerable<IParameter> currentSignalConsumer)
        {
            // With a null list only the tooltip changes, and the label keeps its current text.
            if (currentSignalConsumer == null)
            {
                toolTipSignalUsagePin2.SetToolTip(labelUsagesPin2, ParameterDialogs.Resource.NotConnected);
                return;
            }

            string firstName = null;
            var multipleUsages = false;
            var stringBuilder = new StringBuilder();

            foreach (var parameter in currentSignalConsumer)
            {
                // The short name is the part after the last colon, trimmed. For example, "Axis:
                // Speed" becomes "Speed", and a name without a colon is only trimmed.
                var lastSeperatorIndex = parameter.DisplayName.LastIndexOf(":", StringComparison.InvariantCulture);
                var name = 0 <= lastSeperatorIndex ? parameter.DisplayName.Substring(lastSeperatorIndex + 1).Trim() : parameter.DisplayName.Trim();

                // The label names the first consumer only. A second consumer appends "..." once,
                // and later ones leave it alone. For example, consumers A, B and C give "A...".
                if (!multipleUsages)
                {
                    if (firstName == null)
                    {
                        firstName = name;
                    }
                    else
                    {
                        firstName += "...";
                        multipleUsages = true;
                    }
                }

                // The tooltip lists every consumer, one per line, as id plus full display name.
                // This differs from the short names kept for the dialog.
                stringBuilder.AppendLine(parameter.Id.IdString + " " + parameter.DisplayName.Trim());
                signalConsumerNames.Add(name);
            }

            // An empty list gives the not-connected text for both the label and the tooltip.
            if (firstName == null)
            {
                firstName = ParameterDialogs.Resource.NotConnected;
            }

            labelUsagesPin2.Text = TextLengthCorrection(firstName, labelUsagesPin2);
            toolTipSignalUsagePin2.SetToolTip(labelUsagesPin2, stringBuilder.Length == 0 ? ParameterDialogs.Resource.NotConnected : stringBuilder.ToString());
        }

        private void InitializeInversionPicture(IParameter inversionParameter, IParameterManager parameterManager)
        {
            // Starts from the image without negation, and keeps it whenever the parameter is
            // missing, the read fails or reports an error, or the value cannot be converted.
            var inversionInactive = false;
            if (inversionParameter != null)
            {
                var result = parameterManager?.Read(inversionParameter);
                if (result != null)
                {
                    if (result.ParameterValue?.DeviceValue != null && !result.HasError)
                    {
                        try
                        {
                            var inversion = Convert.ToInt32(result.ParameterValue.DeviceValue);
                            // Only a device value of exactly 1 selects the negation image.
                            if (inversion == 1)
                            {
                                inversionInactive = true;
                            }
                        }
                        catch
                        {
                            // Ignored
                        }
                    }
                }
            }

            pictureBoxInversion.Image = inversionInactive ? Pictures.NOT_2_50x20 : Pictures.NO_Negation_50x20;
        }

        /// <summary>
        /// Set by Initialize when pin 2 is a digital input. It stays null if another type, or
        /// nothing, was found.
        /// </summary>
        internal DigitalInput DigitalInputPin2 { get; private set; }

        internal PulseIn PulseInPin2 { get; private set; }

        internal TouchProbe TouchProbePin2 { get; private set; }

        /// <summary>
        /// The two icon images came from the device description during Initialize, so they are
        /// disposed here. The tooltips and parameter monitor belong to the components container and
        /// are disposed with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (pictureBoxDeviceIcon?.Image != null)
                {
                    pictureBoxDeviceIcon.Image.Dispose();
                    pictureBoxDeviceIcon.Image = null;
                }

                if (pictureBoxVendorLogo?.Image != null)
                {
                    pictureBoxVendorLogo.Image.Dispose();
                    pictureBoxVendorLogo.Image = null;
                }

                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls and applies their localized layout. The LED is bound to the
        /// parameter monitor here, and Initialize later sets its bit index or detaches it for pulse
        /// and touch-probe inputs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalWithActivatedIoLinkControl));
            this.panelSignalFlows = new System.Windows.Forms.Panel();
            this.labelUsagesPin2 = new System.Windows.Forms.Label();
            this.buttonUsagesPin2 = new System.Windows.Forms.Button();
            this.toolTipInversionPin2 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipButtonUsagesPin2 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipSignalUsagePin2 = new System.Windows.Forms.ToolTip(this.components);
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.ledControl = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelActivePdo = new System.Windows.Forms.Label();
            this.label_TouchProbe = new System.Windows.Forms.Label();
            this.pictureBoxInversion = new System.Windows.Forms.PictureBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.pictureBoxVendorLogo = new System.Windows.Forms.PictureBox();
            this.pictureBoxDeviceIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInversion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panelSignalFlows
            // 
            resources.ApplyResources(this.panelSignalFlows, "panelSignalFlows");
            this.panelSignalFlows.Name = "panelSignalFlows";
            // 
            // labelUsagesPin2
            // 
            resources.ApplyResources(this.labelUsagesPin2, "labelUsagesPin2");
            this.labelUsagesPin2.Name = "labelUsagesPin2";
            // 
            // buttonUsagesPin2
            // 
            resources.ApplyResources(this.buttonUsagesPin2, "buttonUsagesPin2");
            this.buttonUsagesPin2.Name = "buttonUsagesPin2";
            this.buttonUsagesPin2.UseVisualStyleBackColor = true;
            this.buttonUsagesPin2.Click += new System.EventHandler(this.ButtonUsagesPin2_Click);
            // 
            // ledControl
            // 
            this.ledControl.BitExpression = null;
            resources.ApplyResources(this.ledControl, "ledControl");
            this.ledControl.Name = "ledControl";
            this.ledControl.ParameterId = "I60FD:0";
            this.ledControl.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl.TextRequired = false;
            // 
            // labelActivePdo
            // 
            resources.ApplyResources(this.labelActivePdo, "labelActivePdo");
            this.labelActivePdo.Name = "labelActivePdo";
            // 
            // label_TouchProbe
            // 
            resources.ApplyResources(this.label_TouchProbe, "label_TouchProbe");
            this.label_TouchProbe.Name = "label_TouchProbe";
            // 
            // pictureBoxInversion
            // 
            this.pictureBoxInversion.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NO_Negation_50x20;
            resources.ApplyResources(this.pictureBoxInversion, "pictureBoxInversion");
            this.pictureBoxInversion.Name = "pictureBoxInversion";
            this.pictureBoxInversion.TabStop = false;
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.X3_1_34_600x150;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // pictureBoxVendorLogo
            // 
            resources.ApplyResources(this.pictureBoxVendorLogo, "pictureBoxVendorLogo");
            this.pictureBoxVendorLogo.Name = "pictureBoxVendorLogo";
            this.pictureBoxVendorLogo.TabStop = false;
            // 
            // pictureBoxDeviceIcon
            // 
            resources.ApplyResources(this.pictureBoxDeviceIcon, "pictureBoxDeviceIcon");
            this.pictureBoxDeviceIcon.Name = "pictureBoxDeviceIcon";
            this.pictureBoxDeviceIcon.TabStop = false;
            // 
            // TerminalWithActivatedIoLinkControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.buttonUsagesPin2);
            this.Controls.Add(this.label_TouchProbe);
            this.Controls.Add(this.labelActivePdo);
            this.Controls.Add(this.ledControl);
            this.Controls.Add(this.pictureBoxInversion);
            this.Controls.Add(this.labelUsagesPin2);
            this.Controls.Add(this.panelSignalFlows);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.pictureBoxVendorLogo);
            this.Controls.Add(this.pictureBoxDeviceIcon);
            this.Name = "TerminalWithActivatedIoLinkControl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInversion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
