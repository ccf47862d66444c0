/*
 * Shows the diagnosis page for one device, on top of the DiagnosisMainControl base. Initialize
 * stores the device and its services, adjusts parameter ids, assigns thermometer thresholds, loads
 * error hints and subscribes to connection-state changes. The handlers read errorTextHelper,
 * Device and the hints, so Initialize is expected to run before the control is shown.
 * OnShowAddInControl and OnHideAddInControl start and stop the shared parameterMonitor, which
 * feeds every designer-bound control and the ParameterResultNotified handlers. Those handlers set
 * the state text and LED, the error text, the PPI LED and the warning icon. Option buttons reach
 * modal dialogs through OnDiagnosisOptionButtonClick.
 */
namespace Lanrovel.AddIn.DeviceI750
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using Lanrovel.AddIn.DeviceI900;
    using Lanrovel.AddIn.DeviceI900.DiagnosticDialogs;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
    using Lanrovel.Engineering.Gui.Common;
    using Lanrovel.Engineering.HelpManager.Contracts.Model;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Gui.Common;
    using Lanrovel.Gui.DiagnosisControl;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.GUI.HelpManager;
    using Lanrovel.GuiToolbox;
    using Lanrovel.Model.Device;

    using Window = System.Windows.Window;

    [HelpDialogReferenceName("HI_00000001")]
    [HelpContextType(HelpTargetContext.DeviceElement)]
    public partial class DiagnosisControl : DiagnosisMainControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisControl" /> class.
        /// </summary>
        public DiagnosisControl()
        {
            // tsFieldBus is not created by InitializeComponent here, so its text and tooltip can
            // be set from this add-in's Strings resources before the designer code runs.
            this.tsFieldBus.Text = Strings.tsFieldBusText;
            this.tsFieldBus.ToolTipText = Strings.tsFieldBusToolTipText;

            // Builds the panel and binds each parameter control to parameterMonitor. The designer
            // sets FieldBusDiagnosisVisible and IOTerminalVisible to false, and UpdateButtons
            // later sets both to true.
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Set once in Initialize. It decides which error-text handler writes
        /// textBoxDeviceErrorInformation: the 0x2010 sub 5 handler runs only when this is false,
        /// and the sub 7 handler only when it is true.
        /// </summary>
        private bool placeholderAvailable;

        /// <summary>
        /// Last verified value of 0x2010 sub 7, compared against parameterValue0X2010Sub7Previous
        /// to decide whether the event monitor is uploaded again.
        /// </summary>
        private uint parameterValue0X2010Sub7;

        /// <summary>
        /// Starts at -1, which no uint value widened to long can equal, so the first verified sub 7
        /// value triggers an upload. It is reset to -1 after a read error so the next good value
        /// uploads again.
        /// </summary>
        private long parameterValue0X2010Sub7Previous = -1;

        /// <summary>
        /// True from the start of each GetDeviceEventMonitor call until a read passes both decoding
        /// and the checksum. While it stays true, an unchanged sub 7 value still causes a fresh
        /// upload.
        /// </summary>
        private bool retryFileRead;

        /// <summary>
        /// Error-hint service, loaded for the device in Initialize and queried by
        /// GetExplanationText_0x2010_Sub5.
        /// </summary>
        private IHelpManagerErrorHints _helpManagerErrorHints;

        /// <summary>
        /// Built from the device in Initialize and used by both error-text handlers to turn a
        /// numeric code into text.
        /// </summary>
        private ErrorTextHelper errorTextHelper;

        /// <summary>
        /// Device passed to Initialize. Every dialog, parameter lookup and event-monitor upload
        /// uses it.
        /// </summary>
        private IDevice Device;

        /// <summary>
        /// Latest verified value of 0x2C65 sub 1. It starts at 0, so the PPI LED stays hidden until
        /// both inputs have reported 1.
        /// </summary>
        private int param0x2C65Sub1Value;

        /// <summary>
        /// Latest verified value of 0x2C00. It pairs with param0x2C65Sub1Value in
        /// SetLedPPIValid_Visibility.
        /// </summary>
        private int param0x2C00Sub0Value;

        #region Properties

        /// <inheritdoc />
        public override Control AddInControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Decoded event-monitor content from the last upload. It is null when the upload returned
        /// nothing or when decoding or the checksum failed, and GetDeviceEventMonitor rebuilds it
        /// on each upload.
        /// </summary>
        public DataEventMonitor DataEventMonitor { get; private set; }

        /// <summary>Gets or sets the parameter manager.</summary>
        private IParameterManager ParameterManager { get; set; }

        #endregion

        #region OnStart

        /// <summary>
        /// The on show add in control.
        /// </summary>
        public override void OnShowAddInControl()
        {
            // Threshold parameters are assigned in Initialize. They are subscribed here before the
            // monitor starts so the thermometers track them from the first update.
            this.thermometer_0x2D84_1.SubscribeThresholdParameters();
            this.thermometer_0x2D49_5.SubscribeThresholdParameters();

            this.parameterMonitor.Start();

            base.OnShowAddInControl();
        }

        /// <summary>
        /// The on hide add in control.
        /// </summary>
        public override void OnHideAddInControl()
        {
            // Hiding reverses the show order: the monitor stops first, then the threshold
            // subscriptions are dropped.
            this.parameterMonitor.Stop();
            this.thermometer_0x2D84_1.UnsubscribeThresholdParameters();
            this.thermometer_0x2D49_5.UnsubscribeThresholdParameters();

            base.OnHideAddInControl();
        }

        #endregion


        private void OnFieldBusClicked()
        {
            // The dialog is modal and the using block disposes it when ShowDialog returns.
            using (NetworkDiagnosisForm networkDiagnosisForm = new NetworkDiagnosisForm())
            {
                FormLayout.InitializeCloseDialog(networkDiagnosisForm, true);
                networkDiagnosisForm.Initialize(this.Device);
                networkDiagnosisForm.Text = Strings.tsCommunicationText;
                networkDiagnosisForm.ShowDialog(this);
            }
        }

        private void OnIOTerminalClicked()
        {
            using (IoDiagnosisForm dialog = new IoDiagnosisForm())
            {
                // Initialisation of the configuration form.
                FormLayout.InitializeCloseDialog(dialog).BringToFront();
                dialog.Initialize(this.Device);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The on initialize add in control.
        /// </summary>
        /// <param name="controlDescription">The control description.</param>
        /// <param name="device">The device.</param>
        public void Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            // Created first because both error-text handlers depend on it.
            this.errorTextHelper = new ErrorTextHelper(device);

            this.ParameterManager = SystemManager.GetService<IParameterManager>();

            IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
            // A missing application controller is handled the same as the Target frame: the
            // logbook button is hidden.
            if (applicationController == null || applicationController.ApplicationFrame == ApplicationFrames.Target)
            {
                // DataDevice or Dialog
                this.LogbookVisible = false;
            }

            // These override the designer ids, which lack a sub-index, with explicit ':0' forms.
            // ledSafeTorqueOff and ledDeviceState keep the designer id "I0x6041".
            this.parameter_24.ParameterId = "I0x6061:0";
            this.parameter_25.ParameterId = "I0x6062:0";
            this.parameter_26.ParameterId = "I0x6064:0";

            this.parameter_21.ParameterId = "I0x6041:0";
            this.ledWarningActive_22.ParameterId = "I0x6041:0";

            // Set on ledDeviceState only. Its state and colour are set in code by
            // ParameterValue_0X6041ParameterResultNotified.
            this.ledDeviceState.SkipLedStateViaNotify = true;

            IHelpProviderFactory helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            this.HelpProvider = helpProviderFactory.GetDeviceHelpProvider(device);

            this.AddInControlDescription = controlDescription;
            this.Device = device;
            // The monitor gets the device here, and OnShowAddInControl starts it later.
            this.parameterMonitor.Initialize(device);
            this.parameter_multi1.Initialize();
            this.parameter_multi2.Initialize();

            _helpManagerErrorHints = SystemManager.GetService<IHelpManagerErrorHints>();
            // Hints must be loaded for the device before GetExplanationText_0x2010_Sub5 asks for
            // them.
            _helpManagerErrorHints.LoadErrorHints(Device);

            // The explanation control calls this delegate with each value of 0x2010 sub 5 to get
            // the text it shows.
            ParameterValueExplanationControl.GetExplanationText getTextFunction = GetExplanationText_0x2010_Sub5;
            this.parameterValueExplanationControl_0x2010_Sub5.Initialize(getTextFunction);

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            // The handler is removed again in Dispose.
            connectionManager.ConnectionStateChanged += this.ConnectionManagerOnConnectionStateChanged;

            IParameter param0x2010Sub0 = this.ParameterManager.GetParameter(Device, new IndexId(0x2010, 0x00));
            // If the parameter is not found, the label keeps its designer text.
            if (param0x2010Sub0 != null)
            {
                this.labelDeviceErrorInformation.Text = param0x2010Sub0.DisplayName;
            }

            IParameter param0x2D84Sub2 = ParameterManager.GetParameter(Device, new IndexId(0x2D84, 0x02));
            // The 0x2D84 thermometer gets one threshold (sub 2) and null as the second. The 0x2D49
            // thermometer gets subs 3 and 4.
            this.thermometer_0x2D84_1.AssignThresholdParameter(param0x2D84Sub2, null);
            IParameter param0x2D49Sub3 = ParameterManager.GetParameter(Device, new IndexId(0x2D49, 0x03));
            IParameter param0x2D49Sub4 = ParameterManager.GetParameter(Device, new IndexId(0x2D49, 0x04));
            this.thermometer_0x2D49_5.AssignThresholdParameter(param0x2D49Sub3, param0x2D49Sub4);

            // Check Errormonitor content
            this.placeholderAvailable = SubstituteEventTextPlaceholder.CheckPlaceholderFeature(device);

            // Sets the button states for the current connection state.
            // ConnectionManagerOnConnectionStateChanged repeats this call on later changes.
            this.UpdateButtons();

            // Custom DiagnosisPage
            this.InitializeCustomPage(device);

            // The icon and LED start in their idle state until the 0x2825 and 0x2824 handlers
            // receive verified values.
            warningPictureBox0x2825Sub0.Visible = false;
            ledControl0x2824Sub0.LedState = false;

            IndexId warningWordParameterId = new IndexId(0x2824, 0x0);
            // Looks up the allowed-value text of 0 for 0x2824. The tooltip reads as index, name,
            // "==", then that text, which matches the handler turning the LED on when the value is
            // 0. If no text is found, null concatenates as an empty string.
            string valueText = this.GetParameterValueText(device, warningWordParameterId, 0x0);
            string parameterDisplayName = GetParameterDisplayNameAfterColon(device, warningWordParameterId);
            string indexSubIndexText = warningWordParameterId.IdString;

            ledControl0x2824Sub0.TooltipText = indexSubIndexText + " " + parameterDisplayName + " == " + valueText;
        }

        private string GetExplanationText_0x2010_Sub5(IParameterValue parameterValue)
        {
            // Returns null when there is no value, when the value is not an integer, or when no
            // hint exists, so the caller gets no explanation in any of these cases.
            if (parameterValue == null || parameterValue.Value == null)
            {
                return null;
            }

            int errorCode;
            // Parses the value's string form. For example, a value whose text is "8" gives
            // errorCode 8, and non-numeric text returns null.
            if (!int.TryParse(parameterValue.Value.ToString(), out errorCode))
            {
                return null;
            }

            IErrorHint errorHint = _helpManagerErrorHints.GetErrorHintData(Device, errorCode);
            if (errorHint == null)
            {
                return null;
            }

            // Builds three captioned sections (cause, remedies, response), each caption on its own
            // line above its text and each section separated by a blank line.
            return Strings.CauseText + Environment.NewLine + errorHint.Cause + Environment.NewLine + Environment.NewLine + Strings.RemediesText + Environment.NewLine + errorHint.Remedies + Environment.NewLine + Environment.NewLine + Strings.ResponseText + Environment.NewLine + errorHint.Response;
        }

        private void UpdateButtons()
        {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            ConnectionState connectionState = connectionManager.GetConnectionState(this.Device);

            // The logbook is enabled only when the device is Online. Offline and any other state
            // disable it.
            if (connectionState == ConnectionState.Online)
            {
                this.LogbookEnabled = true;
            }
            else if (connectionState == ConnectionState.Offline)
            {
                this.LogbookEnabled = false;
            }
            else
            {
                this.LogbookEnabled = false;
            }

            // These visibility flags are set the same way on every call, whatever the connection
            // state.
            this.FieldBusDiagnosisVisible = true;
            this.IOTerminalVisible = true;
            this.DeviceIdentificationVisible = true;
            this.TimersAndCountersVisible = true;

            this.TechnologyApplicationVisible = false;
            this.TechnologyApplicationVisible = false;
            
            this.SafetyDiagnosisVisible = false;
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // The event is raised for connection changes of any device, so only changes to this
            // control's device refresh the buttons.
            if (deviceEventArgs.Device == this.Device)
            {
                this.UpdateButtons();
            }
        }

        private void OnLogbookClick()
        {
            // A WPF window owned by the main form and shown modally.
            Window logbookWindow = new LogbookWindow(Device);
            logbookWindow.SetOwnerFromMainForm();
            logbookWindow.ShowDialog();
        }

        private void OnTimersAndCountersClicked()
        {
            using (TimerAndCountersForm dialog = new TimerAndCountersForm())
            {
                FormLayout.InitializeCloseDialog(dialog);
                dialog.Initialize(this.Device);
                dialog.ShowDialog(this);
            }
        }

        private void OnDeviceIdentificationClicked()
        {
            using (DeviceIdentificationForm deviceIdentificationForm = new DeviceIdentificationForm())
            {
                FormLayout.InitializeCloseDialog(deviceIdentificationForm);
                deviceIdentificationForm.Initialize(this.Device);
                deviceIdentificationForm.Text = Strings.tsInfoText;

                deviceIdentificationForm.ShowDialog(this);
            }
        }

        private void OnTechnologyApplicationClicked()
        {
        }

        private void OnSafetyDiagnosisClicked()
        {
        }

        /// <param name="option">Option of the button that has been clicked.</param>
        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            switch (option)
            {
                case DiagnosisOption.Logbook:
                    // A logbook click is ignored while the logbook is disabled, that is, while the
                    // device is not Online.
                    if (this.LogbookEnabled)
                    {
                        this.OnLogbookClick();
                    }
                    break;

                case DiagnosisOption.Communication:
                    this.OnFieldBusClicked();
                    break;

                case DiagnosisOption.IOTerminal:
                    this.OnIOTerminalClicked();
                    break;

                case DiagnosisOption.TimerAndCounters:
                    this.OnTimersAndCountersClicked();
                    break;

                case DiagnosisOption.DeviceIdentification:
                    this.OnDeviceIdentificationClicked();
                    break;

                case DiagnosisOption.SafetyEngineering:
                    this.OnSafetyDiagnosisClicked();
                    break;

                case DiagnosisOption.TechnologyApplication:
                    this.OnTechnologyApplicationClicked();
                    break;
            }
        }

        /// <summary>
        /// Works in two steps. First the text box background is set from the error flag and data
        /// source; the text is cleared except for UploadOnline results. Then a verified value of
        /// 0x6041 is decoded into the state text and the LED colour.
        /// </summary>
        private void ParameterValue_0X6041ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Error
            if (e.ParameterResult.HasError)
            {
                this.textBoxState.BackColor = Colors.ReadError;
                this.textBoxState.Text = string.Empty;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.UploadOnline)
                {
                    // Write Protected
                    this.textBoxState.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    // Default
                    this.textBoxState.BackColor = SystemColors.Control;
                    this.textBoxState.Text = string.Empty;
                }
            }

            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null 
                && e.ParameterResult.ParameterValue.IsVerified && e.ParameterResult.ParameterValue.Value != null)
            {
                // The status word is read as 16 bits. The masks below pick out the state bits, and
                // the test order matters because the 0x6F tests come before the looser 0x4F tests.
                UInt16 status = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

                // Set LED visible if we have a value
                this.ledDeviceState.LedState = true;

                // Device state
                if ((status & 0x6F) == 0x23)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Green;
                    this.textBoxState.Text = Strings.SwitchedOn;
                }
                else if ((status & 0x6F) == 0x27)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Green;
                    this.textBoxState.Text = Strings.OperationEnabled;
                }
                else if ((status & 0x6F) == 0x21)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Orange;
                    this.textBoxState.Text = Strings.ReadyToSwitchOn;
                }
                else if ((status & 0x4f) == 0x0)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Orange;
                    this.textBoxState.Text = Strings.NotReadyToSwitchOn;
                }
                else if ((status & 0x004F) == 0x0040)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Orange;
                    this.textBoxState.Text = Strings.SwitchOnDisabled;
                }
                else if ((status & 0x6F) == 0x07)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Orange;
                    this.textBoxState.Text = Strings.QuickStopActive;
                }
                else if ((status & 0x4F) == 0x08)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Red;
                    this.textBoxState.Text = Strings.FaultActive;
                }
                else if ((status & 0x4F) == 0x0F)
                {
                    this.ledDeviceState.LedColor = LedColorStyle.Red;
                    this.textBoxState.Text = Strings.FaultReactionActive;
                }
                else
                {
                    // No pattern matched: the LED is switched off and the text reads Unknown.
                    this.ledDeviceState.LedColor = LedColorStyle.Green;
                    this.ledDeviceState.LedState = false;
                    this.textBoxState.Text = Strings.Unknown;
                }
            }
            else
            {
                // Without a verified value both LEDs go off. The text box keeps whatever the first
                // step left in it.
                this.ledDeviceState.LedState = false;
                this.ledWarningActive_22.LedState = false;
            }
        }

        private void parameterValueComponent0x2010Sub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Placeholder-capable devices get their error text from the sub 7 handler instead.
            if (this.placeholderAvailable)
            {
                // The placeholder is used, so suppress displaying errorcode in textbox.
                return;
            }

            // Stays UnknownEvent for read errors, missing values, and codes with no text. Only an
            // unverified value clears it to empty.
            string resultText = Strings.UnknownEvent;

            // Error
            if (e.ParameterResult.HasError)
            {
                this.textBoxDeviceErrorInformation.BackColor = Colors.ReadError;
                this.textBoxDeviceErrorInformation.Text = string.Empty;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.UploadOnline)
                {
                    // Write Protected
                    this.textBoxDeviceErrorInformation.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    // Default
                    this.textBoxDeviceErrorInformation.BackColor = SystemColors.Control;
                    this.textBoxDeviceErrorInformation.Text = string.Empty;
                }
            }

            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null)
            {
                if (!e.ParameterResult.ParameterValue.IsVerified)
                {
                    // Not Available/Verified
                    resultText = "";
                }
                else if (e.ParameterResult.ParameterValue.Value != null)
                {
                    uint value = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                    // A null or empty text from the helper leaves UnknownEvent in place.
                    string text = this.errorTextHelper.GetErrorText(value);
                    if (!string.IsNullOrEmpty(text))
                    {
                        resultText = text;
                    }
                }
            }

            // Runs on every path, so it replaces the text set in the colour step above.
            this.textBoxDeviceErrorInformation.Text = resultText;
        }

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the designer components, including the parameter monitor and the value
                // components.
                this.components?.Dispose();

                // do not forget to Un-register the event handler!
                IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
                // Removes the handler added in Initialize, so the connection manager stops calling
                // into this control once it is disposed.
                connectionManager.ConnectionStateChanged -= this.ConnectionManagerOnConnectionStateChanged;
            }

            base.Dispose(disposing);
        }


        private void parameterValueComponent0x2010Sub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Only placeholder-capable devices use this handler; the others use the sub 5 handler.
            if (!this.placeholderAvailable)
            {
                return;
            }

            string resultText = Strings.UnknownEvent;

            // Error
            if (e.ParameterResult.HasError)
            {
                this.textBoxDeviceErrorInformation.BackColor = Colors.ReadError;
                this.textBoxDeviceErrorInformation.Text = string.Empty;
                parameterValue0X2010Sub7Previous = -1;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.UploadOnline)
                {
                    // Write Protected
                    this.textBoxDeviceErrorInformation.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    // Default
                    this.textBoxDeviceErrorInformation.BackColor = SystemColors.Control;
                    this.textBoxDeviceErrorInformation.Text = string.Empty;
                }
            }

            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null)
            {
                if (!e.ParameterResult.ParameterValue.IsVerified)
                {
                    // Not Available/Verified
                    resultText = "";
                }
                else if (e.ParameterResult.ParameterValue.Value != null)
                {
                    uint value = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                    this.parameterValue0X2010Sub7 = value;
                    
                    // Example: first value 5 with previous -1, so previous becomes 5 and an upload
                    // runs. Another 5 with the read succeeded returns here. If the read failed,
                    // retryFileRead is still true and 5 uploads again.
                    if (this.parameterValue0X2010Sub7Previous == this.parameterValue0X2010Sub7 && !retryFileRead)
                    {
                        // The parameter 0x2010 Sub 7(ActualError) hasn't changed,
                        // and the DataEventMonitor file reading is not needed.
                        return;
                    }

                    this.parameterValue0X2010Sub7Previous = value;
                    GetDeviceEventMonitor();

                    string eventText = null;

                    // A null monitor leaves eventText null, so the result stays UnknownEvent.
                    if (DataEventMonitor != null)
                    {
                        eventText = errorTextHelper.GetErrorText(DataEventMonitor.EventNumber);
                    }

                    if (!string.IsNullOrEmpty(eventText))
                    {
                        // Substitutes placeholders in the event text with values from the uploaded
                        // monitor.
                        resultText = errorTextHelper.ReplaceParameters(eventText, DataEventMonitor);
                    }
                }
            }

            this.textBoxDeviceErrorInformation.Text = resultText;
        }

        private void GetDeviceEventMonitor()
        {
            // Set first so that every early exit below leaves a retry pending for the next sub 7
            // value.
            retryFileRead = true;

            // Read DataEventMonitor content
            SubstituteEventTextPlaceholder substituteEventTextPlaceholder = new SubstituteEventTextPlaceholder();
            byte[] bytes = substituteEventTextPlaceholder.UploadDataEventMonitor(Device);
            if (bytes == null)
            {
                // Nothing was uploaded, so any earlier content is dropped.
                DataEventMonitor = null;
                return;
            }

            // Decode and check DataEventMonitor content
            IDataEventMonitorReader dataEventMonitorReader = SystemManager.GetService<IErrorManagement>().GetDataEventMonitorReader(CultureSettings.RegionalSettings);

            // Both the read and the checksum check run before either result is tested.
            bool readSuccess = dataEventMonitorReader.ReadDataEventMonitor(bytes);
            bool checksumOk = dataEventMonitorReader.CheckChecksum(bytes);

            // Reset DataEventMonitor variable to NULL in case the variable is unavailable for current error text
            DataEventMonitor = null;
            if (!readSuccess || !checksumOk)
            {
                return;
            }

            DataEventMonitor = dataEventMonitorReader.DataEventMonitor;

            // Data is valid, so a new upload is prevented
            retryFileRead = false;
        }

        private void parameterValueComponent0x2C65Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null 
                && e.ParameterResult.ParameterValue.IsVerified && e.ParameterResult.ParameterValue.Value != null)
            {
                // Stores this value, then passes the stored pair on. A failed or unverified read
                // keeps the last good value.
                param0x2C65Sub1Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                SetLedPPIValid_Visibility(param0x2C65Sub1Value, param0x2C00Sub0Value);
            }
        }

        private void parameterValueComponent0x2C00Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null
                && e.ParameterResult.ParameterValue.IsVerified && e.ParameterResult.ParameterValue.Value != null)
            {
                param0x2C00Sub0Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                // The arguments are in the reverse order of the 0x2C65 handler. The check treats
                // both alike, so the order does not matter.
                SetLedPPIValid_Visibility(param0x2C00Sub0Value, param0x2C65Sub1Value);
            }            
        }

        private void SetLedPPIValid_Visibility(int paramValue, int dependentPramValue)
        {
            // Visible only when both values equal 1. Example: 0x2C65 sub 1 = 1 with 0x2C00 = 0
            // hides the LED; a later 0x2C00 = 1 shows it.
            if (paramValue == 1 && dependentPramValue == 1)
            {
                this.ledControlPPIValid.Visible = true;
            }
            else
            {
                this.ledControlPPIValid.Visible = false;
            }
        }

        private void buttonDeviceErrorInformation_Click(object sender, EventArgs e)
        {
            // Modal dialog, disposed when it closes.
            using (ErrorDetailsForm errorInformationForm = new ErrorDetailsForm())
            {
                errorInformationForm.Initialize(this.Device);
                errorInformationForm.ShowDialog(this);
            }
        }

        private void parameterValueComponent0x2825Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null
                && e.ParameterResult.ParameterValue.IsVerified && e.ParameterResult.ParameterValue.Value != null)
            {
                Int32 state = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // Any nonzero value of 0x2825 shows the warning icon, and 0 hides it. Unverified
                // or failed reads leave it as it was.
                warningPictureBox0x2825Sub0.Visible = state == 0 ? false : true;
            }
        }

        private void parameterValueComponent0x2824Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult != null && !e.ParameterResult.HasError && e.ParameterResult.ParameterValue != null
                && e.ParameterResult.ParameterValue.IsVerified && e.ParameterResult.ParameterValue.Value != null)
            {
                Int32 state = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // The LED is on when 0x2824 is 0 and off for any other value, which is the
                // condition the tooltip set in Initialize describes.
                ledControl0x2824Sub0.LedState = state == 0 ? true : false;
            }
        }

        public static string GetParameterDisplayNameAfterColon(IDevice device, ParameterId parameterId)
        {
            // Delegates to the formatter service.
            IParameterFormater parameterFormater = SystemManager.GetService<IParameterFormater>();
            return parameterFormater.GetParameterDisplayNameAfterColon(device, parameterId);
        }

        public string GetParameterValueText(IDevice device, ParameterId parameterId, uint value)
        {
            // Returns null when the id is null, the manager or parameter is missing, the parameter
            // has no allowed-value list, or no entry matches.
            string text = null;

            if (parameterId == null)
            {
                return null;
            }

            IParameterManager pm = SystemManager.GetService<IParameterManager>();
            if (pm == null)
            {
                return null;
            }

            IParameter parameter = pm.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return null;
            }

            IAllowedValueList allowedList = parameter.Option as IAllowedValueList;
            if (allowedList == null)
            {
                return null;
            }

            foreach (KeyValuePair<IParameterValue, string> avalue in allowedList.AllowedValues)
            {
                uint numericvalue = 0u;
                // Device values that do not parse as uint are skipped. The first entry whose value
                // equals the argument wins; for example, DeviceValue "0" with value 0 returns that
                // entry's ValueText.
                if (uint.TryParse(avalue.Key.DeviceValue.ToString(), out numericvalue) && numericvalue == value)
                {
                    text = avalue.Key.ValueText;
                    break;
                }
            }

            return text;
        }
    }
}
