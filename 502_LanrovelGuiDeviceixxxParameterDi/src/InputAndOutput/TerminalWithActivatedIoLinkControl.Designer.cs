namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering;
    using Engineering.Navigator.Contracts.Services;
    using Engineering.IoLink.Contracts.Model;
    using Engineering.IoLink.Contracts.Model.NonIoLFlows;
    using Engineering.IoLink.Contracts.Services;
    using Gui.ParameterToolbox;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using ConfigureTerminals;
    using Iodd.ApplicationConfiguration;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
    using Resource = Resource;
    using CultureInfo = System.Globalization.CultureInfo;
    using Gui.ParameterDialogs;
    using Iodd.Abstractions;
    using IoLFlows;
    using System.Linq;

    public class TerminalWithActivatedIoLinkControl : UserControl
    {
        public delegate void SignalUsagesChangedCallback();
        internal DigitalInput DigitalInputPin2 { get; private set; }
        internal PulseIn PulseInPin2 { get; private set; }
        internal TouchProbe TouchProbePin2 { get; private set; }

        private const int alternativeLocationXOfButtonUsages = 300;
        private const int VerticalDistanceBetweenSignalFlowControls = 0;
        private Model.Device.IDevice _device;
        private TerminalFunction _terminalFunction;
        private int yPositionInPanel;
        private int actualControlHeight;
        private int _initialHeightOfParentPanel;
        private IIoLinkFunctionStrategy ioLinkStrategy;
        private readonly Dictionary<InputSignalBlock, BinaryInSignalFlowControl> binaryInSignFlowControlList =
            new Dictionary<InputSignalBlock, BinaryInSignalFlowControl>();
        private readonly Dictionary<InputSignalBlock, AnalogInSignalFlowControl> analogInSignFlowControlList =
            new Dictionary<InputSignalBlock, AnalogInSignalFlowControl>();
        private readonly List<BinaryOutSignalFlowControl> binaryOutSignFlowControlList = new List<BinaryOutSignalFlowControl>();
        private readonly List<AnalogOutSignalFlowControl> analogOutSignFlowControlList = new List<AnalogOutSignalFlowControl>();
        private IEnumerable<IParameter> _binarySignalConsumer;
        private IEnumerable<IParameter> _analogSignalConsumer;
        private IoConnectionHelper _connectionHelper;
        private SignalUsagesChangedCallback _signalUsagesChangedCallback;
        private IIndexParameterManager _parameterManager;
        private bool viewOnlyMode;
        private Lanrovel.Gui.ParameterDialogs.IParameterDialogContainer _parameterDialogContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalWithActivatedIoLinkControl"/> class. 
        /// </summary>
        public TerminalWithActivatedIoLinkControl()
        {
            this.yPositionInPanel = 0;
            this.actualControlHeight = this.Size.Height;
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified device.
        /// </summary>
        [CLSCompliant(false)]
        public void Initialize(Model.Device.IDevice device, IoConnectionHelper connectionHelper, IEnumerable<IParameter> binarySignalConsumer, TerminalFunction terminalFunction,
            int initialHeightOfParentPanel, SignalUsagesChangedCallback signalUsagesChangedCallback, string idOfActivatedPdo,
            Lanrovel.Gui.ParameterDialogs.IParameterDialogContainer parameterDialogContainer, IIndexParameterManager parameterManager)
        {
            this._device = device;
            this._connectionHelper = connectionHelper ?? new IoConnectionHelper(device);
            this._binarySignalConsumer = binarySignalConsumer;
            this._terminalFunction = terminalFunction;
            this._initialHeightOfParentPanel = initialHeightOfParentPanel;
            this._signalUsagesChangedCallback = signalUsagesChangedCallback;
            this._parameterManager = SystemManager.GetService<IIndexParameterManager>();
            this._parameterDialogContainer = parameterDialogContainer;

            IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
            this.viewOnlyMode = applicationController == null || applicationController.IsSwitchSet(ApplicationSwitches.ViewOnlySwitch);
            if (this.viewOnlyMode == true)
            {
                this.buttonInvertPin2.Enabled = false;
            }

            this.labelActivePdo.Text = String.IsNullOrEmpty(idOfActivatedPdo) ?
                this.labelActivePdo.Text + "   " + Resource.unknown :
                this.labelActivePdo.Text + "   " + idOfActivatedPdo;

            try
            {
                if (terminalFunction.NonIoLinkInputSignalFlowList != null)
                {
                    foreach (NonIoLinkInputSignalFlow x3_2__signalFlow in terminalFunction.NonIoLinkInputSignalFlowList)
                    {
                        if (x3_2__signalFlow.PinsAndSignalSelectionValues.TryGetValue(2, out int value))
                        {
                            // DI command
                            if (x3_2__signalFlow is DigitalInput digitalInputFlow)
                            {
                                // Ledcontrol for x3.2 digital input
                                // => use state value of respective bit of digital inputs
                                var ledControlBit = 17 + (terminalFunction.TerminalNumber - 1) * 2;
                                this.ledControl.BitIndex = ledControlBit;
                                this.ledControl.Refresh();

                                // debounce time for x3.2
                                if (digitalInputFlow.DebounceTime != null && digitalInputFlow.DebounceTimeParameter != null)
                                {
                                    this.parameterControlDebounceTime.ParameterId = string.Format("I{0:X4}:{1:D}", digitalInputFlow.DebounceTimeParameter.Index, digitalInputFlow.DebounceTimeParameter.SubIndex);
                                }
                                else
                                {
                                    this.parameterControlDebounceTime.Visible = false;
                                }
                                // invert button for x3.2
                                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateInvertButtonImage(this.buttonInvertPin2, digitalInputFlow.Inversion, false);
                                if (digitalInputFlow.InversionParameter != null)
                                {
                                    this.toolTipInversionPin2.SetToolTip(this.buttonInvertPin2, digitalInputFlow.InversionParameter.FullName);
                                }
                                // linklabel (for e.g. pulse insted of DI) is set to invisible
                                this.linkLabel.Visible = false;
                                // x3.2 signal usage button
                                List<IParameter> currentSignalConsumers = this._connectionHelper.GetBinarySignalUsages(value);
                                if (currentSignalConsumers != null)
                                {
                                    Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateSignalUsageLabel(this.labelUsagesPin2, this.toolTipSignalUsagePin2, currentSignalConsumers, false);
                                }
                                this.toolTipButtonUsagesPin2.SetToolTip(this.buttonUsagesPin2, Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Resource.SelectOrRemoveSignalUsages);
                                this.label_TouchProbe.Visible = false;
                                this.DigitalInputPin2 = digitalInputFlow;
                            }
                            // pulse command
                            else if (x3_2__signalFlow is PulseIn pulseInFlow)
                            {
                                this.ledControl.ParameterMonitor = null; this.ledControl.Visible = false;
                                this.parameterControlDebounceTime.Visible = false;
                                this.buttonInvertPin2.Visible = false;
                                // x3.2 signal usage button
                                this.linkLabel.Visible = true;
                                this.linkLabel.Tag = "PdIdEncoderInterface";
                                this.linkLabel.Text = Defines.GetDisplayName("PdIdEncoderInterface");
                                List<IParameter> currentSignalConsumers = this._connectionHelper.GetBinarySignalUsages(value);
                                if (currentSignalConsumers != null)
                                {
                                    this.labelUsagesPin2.Visible = false;
                                    this.buttonUsagesPin2.Location = new Point(alternativeLocationXOfButtonUsages, this.buttonUsagesPin2.Location.Y);
                                    Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.EncControl.ShowOrHideUsageButton(this.buttonUsagesPin2, currentSignalConsumers, this.pictureBox);
                                }
                                this.toolTipButtonUsagesPin2.SetToolTip(this.buttonUsagesPin2, Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Resource.SelectOrRemoveSignalUsages);
                                this.label_TouchProbe.Visible = false;

                                this.PulseInPin2 = pulseInFlow;
                            }
                            // touch probe command
                            else if (x3_2__signalFlow is TouchProbe touchProbe)
                            {
                                this.ledControl.ParameterMonitor = null; this.ledControl.Visible = false;
                                this.parameterControlDebounceTime.Visible = false;
                                this.buttonInvertPin2.Visible = false;
                                // x3.2 signal usage button
                                this.linkLabel.Visible = true;
                                this.linkLabel.Tag = "PdIdPositioning";
                                this.linkLabel.Text = Defines.GetDisplayName("PdIdPositioning");
                                List<IParameter> currentSignalConsumers = this._connectionHelper.GetBinarySignalUsages(value);
                                if (currentSignalConsumers != null)
                                {
                                    this.labelUsagesPin2.Visible = false;
                                    this.buttonUsagesPin2.Location = new Point(alternativeLocationXOfButtonUsages, this.buttonUsagesPin2.Location.Y);
                                    Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.EncControl.ShowOrHideUsageButton(this.buttonUsagesPin2, currentSignalConsumers, this.pictureBox);
                                }
                                this.toolTipButtonUsagesPin2.SetToolTip(this.buttonUsagesPin2, Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Resource.SelectOrRemoveSignalUsages);

                                this.TouchProbePin2 = touchProbe;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            if (this.DigitalInputPin2 == null && this.PulseInPin2 == null && this.TouchProbePin2 == null)
            {
                this.ledControl.Visible = false;
                this.parameterControlDebounceTime.Visible = false;
                this.buttonInvertPin2.Visible = false;
                this.linkLabel.Visible = false;
                this.labelUsagesPin2.Visible = false;
                this.buttonUsagesPin2.Visible = false;
            }

            // load static picture for x3.1, x3.2, x.3, x3.4
            switch (terminalFunction.TerminalNumber)
            {
                case 1:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_1_terminal_750x150;
                    }
                    else if (34 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_1_touch_terminal_750x150;
                    }
                    break;
                case 2:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_2_DI_terminal_750x150;
                    }
                    else if (18 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_2_Pulse_in_terminal_750x150;
                    }
                    break;
                case 3:
                    if (3 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_3_DI_terminal_750x150;
                    }
                    else if (18 == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        this.pictureBox.Image = Resource.X3_3_Pulse_in_terminal_750x150;
                    }
                    break;
                case 4:
                    this.pictureBox.Image = Resource.X3_4_terminal_750x150;
                    break;
            }

            // start of code for monitoring
            parameterMonitorComponent.Initialize(device);

            if (this._terminalFunction == null)
            {
                this.Controls.Clear();
                return;
            }
            this.ioLinkStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(_device);
            if (this.ioLinkStrategy == null)
            {
                this.Controls.Clear();
                return;
            }

            this._binarySignalConsumer = ioLinkStrategy.GetBinaryIoLinkSignalConsumer(device);

            var deviceCapabilities = this.ioLinkStrategy.GetDeviceCapabilities(this._device);
            if (deviceCapabilities == null)
            {
                this.Controls.Clear();
                return;
            }

            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(this._terminalFunction.TerminalNumber);
            if (terminalCapabilities == null)
            {
                this.Controls.Clear();
                return;
            }

            PdUsage pdUsage = this._terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ProcessDataUsages?.FirstOrDefault();

            if (pdUsage?.ProcessDataInUsage?.SignalFlows != null)
            {
                var input = terminalCapabilities.Input;
                if (input != null)
                {
                    int binarySignalBlockIndex = 0;
                    int analogSignalBlockIndex = 0;
                    foreach (var signalFlow in pdUsage.ProcessDataInUsage.SignalFlows)
                    {
                        if (signalFlow?.SignalPool != null)
                        {
                            if (signalFlow.SignalPool.Type == SignalPoolType.Binary)
                            {
                                if (input.BinarySignalBlockList.Count > binarySignalBlockIndex)
                                {
                                    InputSignalBlock inputSignalBlock =
                                        input.BinarySignalBlockList[binarySignalBlockIndex++];
                                    if (inputSignalBlock != null)
                                    {
                                        var signalFlowControl = new BinaryInSignalFlowControl();
                                        this.GetInputSignalName(pdUsage.Id, signalFlow.SourceBitOffset, out string signalName, out string textualDescription);
                                        signalFlowControl.Initialize(_device, _connectionHelper, inputSignalBlock, signalName, textualDescription,
                                            GetSignalConsumer(inputSignalBlock),
                                            GetCurrentSignalConsumers(inputSignalBlock, _connectionHelper),
                                            _signalUsagesChangedCallback, this.viewOnlyMode);
                                        this.AddSignalFlowControl(signalFlowControl);
                                        this.binaryInSignFlowControlList.Add(inputSignalBlock, signalFlowControl);
                                    }
                                }
                            }
                            else if (signalFlow.SignalPool.Type == SignalPoolType.Analog)
                            {
                                if (input.AnalogSignalBlockList.Count > analogSignalBlockIndex)
                                {
                                    var inputSignalBlock = input.AnalogSignalBlockList[analogSignalBlockIndex++];
                                    if (inputSignalBlock != null)
                                    {
                                        var signalFlowControl = new AnalogInSignalFlowControl();
                                        this.GetInputSignalName(pdUsage.Id, signalFlow.SourceBitOffset, out string signalName, out string textualDescription);
                                        signalFlowControl.Initialize(_device, _connectionHelper, inputSignalBlock, signalName, textualDescription,
                                            GetSignalConsumer(inputSignalBlock),
                                            GetCurrentSignalConsumers(inputSignalBlock, _connectionHelper),
                                            _signalUsagesChangedCallback, this.viewOnlyMode, parameterManager);
                                        this.AddSignalFlowControl(signalFlowControl);
                                        this.analogInSignFlowControlList.Add(inputSignalBlock, signalFlowControl);
                                    }
                                }
                            }
                        }
                        else if (signalFlow?.DestinationParameter != null)
                        {
                            var mapToParameterControl = new AnalogInMapToParameterSignalFlowControl();
                            this.GetInputSignalName(pdUsage.Id, signalFlow.SourceBitOffset, out string signalName, out string textualDescription);
                            var destinationParameterText = this.GetMappedParameterText(this._parameterManager, signalFlow.DestinationParameter);
                            mapToParameterControl.Initialize(signalName, textualDescription, destinationParameterText);
                            this.AddSignalFlowControl(mapToParameterControl);
                        }
                    }
                }
            }

            if (pdUsage?.ProcessDataOutUsage?.SignalFlows != null)
            {
                var output = terminalCapabilities.Output;
                if (output != null)
                {
                    int binarySignalBlockIndex = 0;
                    int analogSignalBlockIndex = 0;
                    foreach (var signalFlow in pdUsage.ProcessDataOutUsage.SignalFlows)
                    {
                        if (signalFlow?.SignalPool != null)
                        {
                            if (signalFlow.SignalPool.Type == SignalPoolType.Binary)
                            {
                                if (output.BinarySignalBlockList.Count > binarySignalBlockIndex)
                                {
                                    OutputSignalBlock outputSignalBlock = output.BinarySignalBlockList[binarySignalBlockIndex++];
                                    if (outputSignalBlock != null)
                                    {
                                        var signalFlowControl = new BinaryOutSignalFlowControl();
                                        this.GetOutputSignalName(pdUsage.Id, signalFlow.DestinationBitOffsets[0], out string signalName, out string textualDescription);
                                        signalFlowControl.Initialize(_device, outputSignalBlock, signalName, textualDescription);
                                        this.AddSignalFlowControl(signalFlowControl);
                                        this.binaryOutSignFlowControlList.Add(signalFlowControl);
                                    }
                                }
                            }
                            else if (signalFlow.SignalPool.Type == SignalPoolType.Analog)
                            {
                                if (output.AnalogSignalBlockList.Count > analogSignalBlockIndex)
                                {
                                    OutputSignalBlock outputSignalBlock = output.AnalogSignalBlockList[analogSignalBlockIndex++];
                                    if (outputSignalBlock != null)
                                    {
                                        var signalFlowControl = new AnalogOutSignalFlowControl();
                                        this.GetOutputSignalName(pdUsage.Id, signalFlow.DestinationBitOffsets[0], out string signalName, out string textualDescription);
                                        signalFlowControl.Initialize(_device, outputSignalBlock, signalName, textualDescription, parameterManager);
                                        this.AddSignalFlowControl(signalFlowControl);
                                        this.analogOutSignFlowControlList.Add(signalFlowControl);
                                    }
                                }
                            }
                        }
                        else if (signalFlow?.SourceParameter != null)
                        {
                            var mapFromControl = new AnalogOutMapFromParameterSignalFlowControl();
                            this.GetOutputSignalName(pdUsage.Id, signalFlow.DestinationBitOffsets[0], out string signalName, out string textualDescription);
                            var sourceParameterText = this.GetMappedParameterText(this._parameterManager, signalFlow.SourceParameter);
                            mapFromControl.Initialize(signalName, textualDescription, sourceParameterText);
                            this.AddSignalFlowControl(mapFromControl);
                        }
                    }
                }
            }

            this.Size = new Size(this.Size.Width, Math.Max(this.actualControlHeight, this.Size.Height));

            // logoIcon

            var vendorLogo = terminalFunction.IoLinkDeviceDescription?.GetVendorIcon();
            if (vendorLogo != null)
            {
                this.pictureBoxVendorLogo.Visible = true;
                this.pictureBoxVendorLogo.Image = vendorLogo;
            }

            // productIcon

            var deviceIcon = terminalFunction.IoLinkDeviceDescription?.GetDeviceIcon(terminalFunction.ProductId);

            if (deviceIcon != null)
            {
                this.pictureBoxDeviceIcon.Visible = true;
                this.pictureBoxDeviceIcon.Image = deviceIcon;
            }
        }

        private void AddSignalFlowControl(Control signalFlowControl)
        {
            signalFlowControl.Location = new Point(0, this.yPositionInPanel);
            this.panelSignalFlows.Controls.Add(signalFlowControl);

            this.yPositionInPanel += signalFlowControl.Size.Height;
            this.panelSignalFlows.Size = new Size(panelSignalFlows.Size.Width, yPositionInPanel);
            this.actualControlHeight = Math.Max(this.panelSignalFlows.Location.Y + this.panelSignalFlows.Size.Height + 15,
                _initialHeightOfParentPanel);
        }

        private void GetInputSignalName(string processDataId, int bitOffset, out string signalName, out string textualDescription)
        {
            PdiSignalDescription signalDescription = _terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(processDataId)?.PdiInDescription?.GetSignalDescription(bitOffset);
            signalName = signalDescription != null ? signalDescription.Name : string.Format("Signal with offset {0}", bitOffset);
            textualDescription = signalDescription?.TextualDescription;
        }

        private void GetOutputSignalName(string processDataId, int bitOffset, out string signalName, out string textualDescription)
        {
            PdiSignalDescription signalDescription = _terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(processDataId)?.PdiOutDescription?.GetSignalDescription(bitOffset);
            signalName = signalDescription != null ? signalDescription.Name : string.Format("Signal with offset {0}", bitOffset);
            textualDescription = signalDescription?.TextualDescription;
        }

        private IEnumerable<IParameter> GetSignalConsumer(InputSignalBlock signalBlock)
        {
            if (signalBlock.Type == SignalPoolType.Binary)
            {
                return this._binarySignalConsumer ?? (this._binarySignalConsumer = this.ioLinkStrategy.GetBinaryIoLinkSignalConsumer(_device));
            }
            return this._analogSignalConsumer ?? (this._analogSignalConsumer = this.ioLinkStrategy.GetAnalogIoLinkSignalConsumer(_device));
        }

        private IEnumerable<IParameter> GetCurrentSignalConsumers(InputSignalBlock signalBlock, IoConnectionHelper connectionHelper)
        {
            var signalConsumers = new List<IParameter>();
            foreach (var signalConsumer in this.GetSignalConsumer(signalBlock))
            {
                if (!(signalConsumer.Id is IndexId index)) continue;

                try
                {
                    IParameterValue usageValue = connectionHelper.GetParameterValue(index);
                    if (usageValue?.DeviceValue != null && Convert.ToInt32(usageValue.DeviceValue) == signalBlock.DestinationUsageSelectionValue)
                    {
                        signalConsumers.Add(signalConsumer);
                    }
                }
                catch (Exception)
                {
                }
            }
            return signalConsumers;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            this.parameterMonitorComponent.Start();

            foreach (BinaryInSignalFlowControl signalFlowControl in this.binaryInSignFlowControlList.Values)
            {
                signalFlowControl.Start();
            }

            foreach (AnalogInSignalFlowControl signalFlowControl in this.analogInSignFlowControlList.Values)
            {
                signalFlowControl.Start();
            }

            foreach (BinaryOutSignalFlowControl signalFlowControl in this.binaryOutSignFlowControlList)
            {
                signalFlowControl.Start();
            }

            foreach (AnalogOutSignalFlowControl signalFlowControl in this.analogOutSignFlowControlList)
            {
                signalFlowControl.Start();
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            this.parameterMonitorComponent.Stop();

            foreach (BinaryInSignalFlowControl signalFlowControl in this.binaryInSignFlowControlList.Values)
            {
                signalFlowControl.Stop();
            }

            foreach (AnalogInSignalFlowControl signalFlowControl in this.analogInSignFlowControlList.Values)
            {
                signalFlowControl.Stop();
            }

            foreach (BinaryOutSignalFlowControl signalFlowControl in this.binaryOutSignFlowControlList)
            {
                signalFlowControl.Stop();
            }

            foreach (AnalogOutSignalFlowControl signalFlowControl in this.analogOutSignFlowControlList)
            {
                signalFlowControl.Stop();
            }
        }

        internal static string TextLengthCorrection(string text, Label label)
        {
            if (TextRenderer.MeasureText(text, label.Font).Width > label.Width)
            {
                int widthOfPoints = TextRenderer.MeasureText("...", label.Font).Width;

                for (int i = 1; i < text.Length; i++)
                {
                    if (TextRenderer.MeasureText(text.Substring(0, i), label.Font).Width + widthOfPoints > label.Width)
                    {
                        return text.Substring(0, i - 1) + "...";
                    }
                }
            }
            return text;
        }

        internal void UpdateSignalUsageTexts(IoConnectionHelper connectionHelper)
        {
            foreach (InputSignalBlock processDataSource in this.binaryInSignFlowControlList.Keys)
            {
                BinaryInSignalFlowControl signalFlowControl;
                if (this.binaryInSignFlowControlList.TryGetValue(processDataSource, out signalFlowControl))
                {
                    if (signalFlowControl != null)
                    {
                        IEnumerable<IParameter> currentSignalConsumers = this.GetCurrentSignalConsumers(processDataSource, connectionHelper);
                        signalFlowControl.UpdateCurrentSignalConsumer(currentSignalConsumers);
                    }
                }
            }

            foreach (InputSignalBlock processDataSource in this.analogInSignFlowControlList.Keys)
            {
                AnalogInSignalFlowControl signalFlowControl;
                if (this.analogInSignFlowControlList.TryGetValue(processDataSource, out signalFlowControl))
                {
                    if (signalFlowControl != null)
                    {
                        IEnumerable<IParameter> currentSignalConsumers = this.GetCurrentSignalConsumers(processDataSource, connectionHelper);
                        signalFlowControl.UpdateCurrentSignalConsumer(currentSignalConsumers);
                    }
                }
            }

            if (this.DigitalInputPin2?.PinsAndSignalSelectionValues != null &&
                this.DigitalInputPin2.PinsAndSignalSelectionValues.TryGetValue(2, out int diBinSignalState5))
            {
                List<IParameter> currentSignalConsumers = connectionHelper.GetBinarySignalUsages(diBinSignalState5);
                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateSignalUsageLabel(this.labelUsagesPin2, this.toolTipSignalUsagePin2, currentSignalConsumers, false);
            }
            else if (this.PulseInPin2?.PinsAndSignalSelectionValues != null &&
                this.PulseInPin2.PinsAndSignalSelectionValues.TryGetValue(2, out int pulseBinSignalState6))
            {
                List<IParameter> currentSignalConsumers = connectionHelper.GetBinarySignalUsages(pulseBinSignalState6);
                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateSignalUsageLabel(this.labelUsagesPin2, this.toolTipSignalUsagePin2, currentSignalConsumers, true);
                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.EncControl.ShowOrHideUsageButton(this.buttonUsagesPin2, currentSignalConsumers, this.pictureBox);
            }
            else if (this.TouchProbePin2?.PinsAndSignalSelectionValues != null &&
                this.TouchProbePin2.PinsAndSignalSelectionValues.TryGetValue(2, out int probeBinSignalState7))
            {
                List<IParameter> currentSignalConsumers = connectionHelper.GetBinarySignalUsages(probeBinSignalState7);
                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateSignalUsageLabel(this.labelUsagesPin2, this.toolTipSignalUsagePin2, currentSignalConsumers, true);
                Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.EncControl.ShowOrHideUsageButton(this.buttonUsagesPin2, currentSignalConsumers, this.pictureBox);
            }
        }

        private string GetMappedParameterText(IIndexParameterManager parameterManager, Parameter parameterAddress)
        {
            if (parameterManager == null || parameterAddress == null)
            {
                return string.Empty;
            }
            
            IIndexParameter indexParameter = parameterManager.GetIndexParameter(this._device, parameterAddress.Index,parameterAddress.SubIndex);

            if (indexParameter != null)
            {
                return string.Format("0x{0:X4}:{1:D} {2}", indexParameter.Index, indexParameter.SubIndex, indexParameter.DisplayName);
            }

            return string.Format("0x{0:X4}:{1:D}", parameterAddress.Index, parameterAddress.SubIndex);
        }

        #pragma warning disable S3220
        private void ButtonUsagesPin2_Click(object sender, EventArgs e)
        #pragma warning restore S3220
        {
            try
            {
                int value = 0;
                bool combinationFound = false;
                // there are only one of the three objects too; look also at not visible controls
                if (DigitalInputPin2?.PinsAndSignalSelectionValues != null)
                {
                    if (!this.DigitalInputPin2.PinsAndSignalSelectionValues.TryGetValue(2, out value))
                    {
                        return;
                    }
                    combinationFound = true;
                }
                else if (PulseInPin2?.PinsAndSignalSelectionValues != null)
                {
                    if (!this.PulseInPin2.PinsAndSignalSelectionValues.TryGetValue(2, out value))
                    {
                        return;
                    }
                    combinationFound = true;
                }
                else if (TouchProbePin2?.PinsAndSignalSelectionValues != null)
                {
                    if (!this.TouchProbePin2.PinsAndSignalSelectionValues.TryGetValue(2, out value))
                    {
                        return;
                    }
                    combinationFound = true;
                }

                if (!combinationFound)
                {
                    return;
                }

                List<IParameter> currentSignalConsumers = this._connectionHelper.GetBinarySignalUsages(value);
                var selectionForm = new SignalConsumerSelectionForm();
                selectionForm.Initialize(this._binarySignalConsumer, currentSignalConsumers, this.viewOnlyMode);
                if (DialogResult.OK == selectionForm.ShowDialog(this) && this.viewOnlyMode == false)
                {
                    var setForDi = new List<IParameter>();
                    IIndexParameterManager parameterManager = SystemManager.GetService<IIndexParameterManager>();
                    foreach (var signalConsumer in selectionForm.SelectedSignalConsumer)
                    {
                        IParseResult parseResult = parameterManager.Parse(signalConsumer, value.ToString(CultureInfo.InvariantCulture));
                        IParameterResult writeResult = parameterManager.Write(parseResult.Value);
                        if (writeResult.ParameterValue != null && !writeResult.HasError)
                        {
                            setForDi.Add(signalConsumer);
                            this._connectionHelper?.SetParameterValue(writeResult.ParameterValue);
                        }
                    }

                    foreach (var signalConsumer in currentSignalConsumers)
                    {
                        if (!setForDi.Contains(signalConsumer))
                        {
                            // for setting the function the corresponding combination of binary and analog-value  in a second commmand has to be parsed and written
                            IParseResult parseResult = parameterManager.Parse(signalConsumer, "0");
                            if (parseResult != null && parseResult.Successful && parseResult.Value.IsValid)
                            {
                                IParameterResult writeResult = parameterManager.Write(parseResult.Value);
                                if (writeResult.ParameterValue != null && !writeResult.HasError)
                                {
                                    this._connectionHelper?.SetParameterValue(writeResult.ParameterValue);
                                }
                            }
                            else
                            {
                                IParameterResult writeResult = parameterManager.Write(signalConsumer.DefaultValue);
                                if (writeResult.ParameterValue != null && !writeResult.HasError)
                                {
                                    this._connectionHelper?.SetParameterValue(writeResult.ParameterValue);
                                }
                            }
                        }
                    }
                    // update label
                    Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateSignalUsageLabel(this.labelUsagesPin2, null, setForDi, true);
                    // update button image scrolled or unscrolled
                    if (PulseInPin2 != null || TouchProbePin2 != null)
                    {
                        Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.EncControl.ShowOrHideUsageButton(this.buttonUsagesPin2, setForDi, this.pictureBox);
                    }
                }

                selectionForm.Dispose();

                if (this.viewOnlyMode == false)
                {
                    this._signalUsagesChangedCallback?.Invoke();
                }
            }
            catch
            {
            }
        }

        #pragma warning disable S3220
        private void ButtonInvertPin2_Click(object sender, EventArgs e)
        #pragma warning restore S3220
        {
            if (DigitalInputPin2?.Inversion == null || DigitalInputPin2.InversionParameter == null
                || this.viewOnlyMode == true)
            {
                return;
            }
            try
            {
                IParameterResult readResultDeviceValue = _parameterManager.Read(DigitalInputPin2.InversionParameter);
                if (readResultDeviceValue == null || ((readResultDeviceValue.ParameterValue?.DeviceValue == null) || readResultDeviceValue.HasError))
                {
                    return;
                }
                int newValue = Convert.ToInt32(readResultDeviceValue.ParameterValue.DeviceValue) == 0 ? 0x1 : 0x0;
                IParseResult parseResult = _parameterManager.Parse(DigitalInputPin2.InversionParameter, newValue.ToString(CultureInfo.InvariantCulture));
                if (parseResult?.Value == null || !parseResult.Successful)
                {
                    return;
                }
                IParameterResult writeResult = _parameterManager.Write(parseResult.Value);
                if (writeResult.HasError)
                {
                    return;
                }
                DigitalInputPin2.Inversion.DeviceValue = newValue;
            }
            catch
            {
            }
            Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows.DiAndDiControl.UpdateInvertButtonImage(this.buttonInvertPin2, DigitalInputPin2.Inversion, false);
        }

        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (sender == this.linkLabel)
            {
                string identifier = this.linkLabel.Tag as string;
                if (identifier != null && !String.IsNullOrEmpty(identifier))
                {
                    this._parameterDialogContainer.NavigateTo(identifier);
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.pictureBoxDeviceIcon?.Image != null)
                {
                    this.pictureBoxDeviceIcon.Image.Dispose();
                    this.pictureBoxDeviceIcon.Image = null;
                }

                if (this.pictureBoxVendorLogo?.Image != null)
                {
                    this.pictureBoxVendorLogo.Image.Dispose();
                    this.pictureBoxVendorLogo.Image = null;
                }

                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalWithActivatedIoLinkControl));
            this.pictureBox = new PictureBox();
            this.panelSignalFlows = new Panel();
            this.labelUsagesPin2 = new Label();
            this.buttonInvertPin2 = new Button();
            this.buttonUsagesPin2 = new Button();
            this.parameterControlDebounceTime = new ParameterControl();
            this.parameterMonitorComponent = new ParameterMonitorComponent(components);
            this.pictureBoxDeviceIcon = new PictureBox();
            this.pictureBoxVendorLogo = new PictureBox();
            this.toolTipInversionPin2 = new ToolTip(components);
            this.toolTipButtonUsagesPin2 = new ToolTip(components);
            this.toolTipSignalUsagePin2 = new ToolTip(components);
            this.ledControl = new LedControl();
            this.labelActivePdo = new Label();
            this.linkLabel = new LinkLabel();
            this.label_TouchProbe = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = Resource.X3_1_terminal_750x150;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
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
            // buttonInvertPin2
            // 
            resources.ApplyResources(this.buttonInvertPin2, "buttonInvertPin2");
            this.buttonInvertPin2.Name = "buttonInvertPin2";
            this.buttonInvertPin2.UseVisualStyleBackColor = true;
            this.buttonInvertPin2.Click += new System.EventHandler(this.ButtonInvertPin2_Click);
            // 
            // buttonUsagesPin2
            // 
            resources.ApplyResources(this.buttonUsagesPin2, "buttonUsagesPin2");
            this.buttonUsagesPin2.Name = "buttonUsagesPin2";
            this.buttonUsagesPin2.UseVisualStyleBackColor = true;
            this.buttonUsagesPin2.Click += new System.EventHandler(this.ButtonUsagesPin2_Click);
            // 
            // parameterControlDebounceTime
            // 
            this.parameterControlDebounceTime.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControlDebounceTime, "parameterControlDebounceTime");
            this.parameterControlDebounceTime.Name = "parameterControlDebounceTime";
            this.parameterControlDebounceTime.ParameterId = null;
            this.parameterControlDebounceTime.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxDeviceIcon
            // 
            resources.ApplyResources(this.pictureBoxDeviceIcon, "pictureBoxDeviceIcon");
            this.pictureBoxDeviceIcon.Name = "pictureBoxDeviceIcon";
            this.pictureBoxDeviceIcon.TabStop = false;
            // 
            // pictureBoxVendorLogo
            // 
            resources.ApplyResources(this.pictureBoxVendorLogo, "pictureBoxVendorLogo");
            this.pictureBoxVendorLogo.Name = "pictureBoxVendorLogo";
            this.pictureBoxVendorLogo.TabStop = false;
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
            // linkLabel
            // 
            resources.ApplyResources(this.linkLabel, "linkLabel");
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.TabStop = true;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // label_TouchProbe
            // 
            resources.ApplyResources(this.label_TouchProbe, "label_TouchProbe");
            this.label_TouchProbe.Name = "label_TouchProbe";
            // 
            // TerminalWithActivatedIoLinkControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.label_TouchProbe);
            this.Controls.Add(this.labelActivePdo);
            this.Controls.Add(this.ledControl);
            this.Controls.Add(this.buttonUsagesPin2);
            this.Controls.Add(this.buttonInvertPin2);
            this.Controls.Add(this.labelUsagesPin2);
            this.Controls.Add(this.parameterControlDebounceTime);
            this.Controls.Add(this.panelSignalFlows);
            this.Controls.Add(this.pictureBoxVendorLogo);
            this.Controls.Add(this.pictureBoxDeviceIcon);
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.pictureBox);
            this.Name = "TerminalWithActivatedIoLinkControl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private ParameterMonitorComponent parameterMonitorComponent;
        private PictureBox pictureBox;
        private Panel panelSignalFlows;
        private ParameterControl parameterControlDebounceTime;
        private Label labelUsagesPin2;
        private Button buttonInvertPin2;
        private Button buttonUsagesPin2;
        private System.Windows.Forms.PictureBox pictureBoxDeviceIcon;
        private System.Windows.Forms.PictureBox pictureBoxVendorLogo;
        private System.Windows.Forms.ToolTip toolTipInversionPin2;
        private System.Windows.Forms.ToolTip toolTipButtonUsagesPin2;
        private System.Windows.Forms.ToolTip toolTipSignalUsagePin2;
        private LedControl ledControl;
        private System.Windows.Forms.Label labelActivePdo;
        private System.Windows.Forms.LinkLabel linkLabel;
        private System.Windows.Forms.Label label_TouchProbe;
    }
}
