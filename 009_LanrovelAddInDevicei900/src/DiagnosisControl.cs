/*
 * Drives a diagnosis page for one device. Initialize binds the designer-built widgets to that
 * device, picks which parameter indices some of them read based on what the device offers, and
 * wires up help, error hints, thermometer thresholds and connection-state tracking. While the page
 * is shown, the shared parameterMonitor polls the device, and the ParameterResultNotified handlers
 * turn each value into LED states, colors, visibility and status or error texts. One of two
 * handlers fills the error text box, chosen once by placeholderAvailable. The option buttons open
 * modal diagnosis dialogs for the same Device, so Initialize must run before the page is shown or
 * clicked.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.AddIn.DeviceI900.DiagnosticDialogs;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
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
using Lanrovel.ParameterDialogs.Devicei900;

namespace Lanrovel.AddIn.DeviceI900
{
    [HelpContextType(HelpTargetContext.ParameterDialogState)]
    [HelpDialogReferenceName("HI_00000001")]
    public partial class DiagnosisControl : DiagnosisMainControl
    {
        #region Fields
        /// <summary>
        /// Set in the constructor and used to record exceptions caught in the 0x1018:2 handler.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Set once in Initialize from whether index 0x5810:1 resolves to a parameter. It later
        /// decides whether the 0x5810:1 widget may be made visible.
        /// </summary>
        private bool parameter_0x5810_1Exists;
        /// <summary>
        /// Set in Initialize. When true, only the 0x2010:7 handler writes the error text box; when
        /// false, only the 0x2010:5 handler does, so the two never both write it.
        /// </summary>
        private bool placeholderAvailable;
        private uint parameterValue0x2010Sub7;
        /// <summary>
        /// Kept as long so the starting -1 can never equal a uint value. This forces the first
        /// verified 0x2010:7 value, and the first one after a read error, to be processed.
        /// </summary>
        private long parameterValue0x2010Sub7Previous = -1;
        /// <summary>
        /// True from the start of each event-monitor upload until one succeeds. It lets a repeat of
        /// the same 0x2010:7 value trigger another upload after a failure.
        /// </summary>
        private bool retryFileRead;
        private ErrorTextHelper errorTextHelper;
        private IHelpManagerErrorHints _helpManagerErrorHints;
        /// <summary>
        /// This field and the next start at 0, so the PPI LED stays hidden until each parameter has
        /// reported the value 1.
        /// </summary>
        private int param0x2C65Sub1Value;
        private int param0x2C00Sub0Value;
        #endregion

        /// <summary>
        /// Gets the DataEventMonitor
        /// </summary>
        public DataEventMonitor DataEventMonitor { get; private set; }

        /// <summary>
        /// Set in Initialize before UpdateButtons runs, because GetTechnologyApplicationName reads
        /// through it.
        /// </summary>
        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Technology application name taken from 0x4000. Empty means the tab stays hidden and its
        /// option does nothing.
        /// </summary>
        private string ApplicationName { get; set; }

        #region Constructors and Destructors
        public DiagnosisControl()
        {
            tsFieldBus.Text = Strings.tsFieldBusText;
            tsFieldBus.ToolTipText = Strings.tsFieldBusToolTipText;

            // The tracing instance is fetched after the designer has built all child widgets.
            InitializeComponent();

            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// The add-in host embeds this control itself.
        /// </summary>
        public override Control AddInControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Subscribes the thermometer thresholds and then starts polling. OnHideAddInControl undoes
        /// the same steps in reverse order, stopping the monitor before unsubscribing.
        /// </summary>
        public override void OnShowAddInControl()
        {
            thermometer_0x2D84_1.SubscribeThresholdParameters();
            thermometer_0x2D49_5.SubscribeThresholdParameters();
            parameterMonitor.Start();

            base.OnShowAddInControl();
        }

        public override void OnHideAddInControl()
        {
            parameterMonitor.Stop();
            thermometer_0x2D84_1.UnsubscribeThresholdParameters();
            thermometer_0x2D49_5.UnsubscribeThresholdParameters();

            base.OnHideAddInControl();
        }

        private void OnFieldBusClicked()
        {
            // The using block disposes the dialog once the modal ShowDialog returns, with this
            // control as owner.
            using (NetworkDiagnosisForm dialog = new NetworkDiagnosisForm())
            {
                FormLayout.InitializeCloseDialog(dialog, true);
                dialog.Initialize(Device);
                dialog.Text = Strings.tsCommunicationText;
                dialog.ShowDialog(this);
            }
        }

        private void OnIOTerminalClicked()
        {
            using (IoDiagnosisForm dialog = new IoDiagnosisForm())
            {
                FormLayout.InitializeCloseDialog(dialog).BringToFront();
                dialog.Initialize(Device);
                dialog.Text = this.tsIOdiagnosis.Text;
                dialog.ShowDialog(this);
            }
        }

        private IDevice Device { get; set; }

        /// <summary>
        /// Must be called once before the page is shown. Device is assigned partway through. Every
        /// later step that passes Device, including UpdateButtons and the GetParameter lookups,
        /// comes after that assignment, so that order must be kept.
        /// </summary>
        public void Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            errorTextHelper = new ErrorTextHelper(device);
            ParameterManager = SystemManager.GetService<IParameterManager>();

            var applicationController = SystemManager.GetService<IApplicationController>();
            // The logbook is hidden when no application controller is available or the vendor
            // frame is running.
            if (applicationController == null ||
                applicationController.ApplicationFrame == ApplicationFrames.Vendor)
            {
                LogbookVisible = false;
            }

            // When a technology application exists, the three value widgets read subindices of
            // 0x500A; otherwise they read 0x6061, 0x6062 and 0x6064. The explanation control gets
            // the same id on both branches.
            if (Lanrovel.ParameterDialogs.Devicei900.Defines.ExistsTechnologyApplication(device))
            {
                parameter_24.ParameterId = "I0x500A:91";
                parameter_25.ParameterId = "I0x500A:14";
                parameter_26.ParameterId = "I0x500A:10";
                parameterValueExplanationControl_0x2010_Sub5.ParameterId = "I0x2010:5";
            }
            else
            {
                parameter_24.ParameterId = "I0x6061:0";
                parameter_25.ParameterId = "I0x6062:0";
                parameter_26.ParameterId = "I0x6064:0";
                parameterValueExplanationControl_0x2010_Sub5.ParameterId = "I0x2010:5";
            }

            // The first of 0x5030:110, 0x5040:110 and 0x5050:110 that exists becomes the source
            // for both the parameter display and the warning LED, falling back to 0x6041:0. The
            // safe-torque-off LED, the device-state LED and parameterValue_0x6041 keep their
            // designer binding.
            if (Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(device, new IndexId(0x5030, 110)))
            {
                parameter_21.ParameterId = "I0x5030:110";
                ledWarningActive_22.ParameterId = "I0x5030:110";
            }
            else if (Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(device, new IndexId(0x5040, 110)))
            {
                parameter_21.ParameterId = "I0x5040:110";
                ledWarningActive_22.ParameterId = "I0x5040:110";
            }
            else if (Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(device, new IndexId(0x5050, 110)))
            {
                parameter_21.ParameterId = "I0x5050:110";
                ledWarningActive_22.ParameterId = "I0x5050:110";
            }
            else
            {
                parameter_21.ParameterId = "I0x6041:0";
                ledWarningActive_22.ParameterId = "I0x6041:0";
            }

            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            this.HelpProvider = helpProviderFactory.GetDeviceHelpProvider(device);

            AddInControlDescription = controlDescription;
            Device = device;
            // The monitor is bound to the device before the multiplication controls are
            // initialized against it.
            parameterMonitor.Initialize(device);
            parameter_multi1.Initialize();
            parameter_multi2.Initialize();

            // Hints are loaded now so that GetExplanationText_0x2010_Sub5 can look them up for
            // each later value.
            _helpManagerErrorHints = SystemManager.GetService<IHelpManagerErrorHints>();
            _helpManagerErrorHints.LoadErrorHints(Device);

            // The delegate lets the explanation control ask this class for the text of each
            // 0x2010:5 value.
            var getExplanationText = new ParameterValueExplanationControl.GetExplanationText(GetExplanationText_0x2010_Sub5);
            parameterValueExplanationControl_0x2010_Sub5.Initialize(getExplanationText);

            var connectionManager = SystemManager.GetService<IConnectionManager>();
            // This subscription is removed in Dispose. The handler ignores events raised for other
            // devices.
            connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;

            IParameter parameter_0x5810_1 = ParameterManager.GetParameter(Device, new IndexId(0x5810, 1));
            if (parameter_0x5810_1 != null)
            {
                this.parameter_0x5810_1Exists = true;
            }
            else
            {
                this.parameter_0x5810_1Exists = false;
            }

            IParameter parameter_0x2010_0 = ParameterManager.GetParameter(Device, new IndexId(0x2010, 0));
            if (parameter_0x2010_0 != null)
            {
                // The label takes the device's display name for 0x2010:0 when that parameter
                // exists; otherwise it keeps its resource text.
                labelDeviceErrorInformation.Text = parameter_0x2010_0.DisplayName;
            }

            // 11652 is 0x2D84, so subindex 2 of the thermometer's own index is its only threshold.
            // The second threshold argument is null.
            IParameter limit0x2D84 = ParameterManager.GetParameter(Device, new IndexId(11652, 2));
            this.thermometer_0x2D84_1.AssignThresholdParameter(limit0x2D84, null);

            // 11593 is 0x2D49. Subindices 3 and 4 supply the two thresholds for the 0x2D49:5
            // thermometer.
            IParameter param_0x2D49 = ParameterManager.GetParameter(Device, new IndexId(11593, 3));
            IParameter param_0x2D49_MaxThreshold = ParameterManager.GetParameter(Device, new IndexId(11593, 4));
            this.thermometer_0x2D49_5.AssignThresholdParameter(param_0x2D49, param_0x2D49_MaxThreshold);

            // This one check decides, for the lifetime of the control, which of the two error-text
            // handlers is active.
            this.placeholderAvailable = SubstituteEventTextPlaceholder.CheckPlaceholderFeature(device);

            UpdateButtons();
            InitializeCustomPage(device);

            // Starting states before the first notification: warning icon hidden and LED off.
            this.warningPictureBox0x2825Sub0.Visible = false;
            this.ledControl0x2824Sub0.LedState = false;
            var index0x2824Sub0 = new IndexId(0x2824, 0);
            // Looks up the allowed-value text for 0, the value that turns this LED on in its
            // handler. The tooltip reads as id, name, "==" and that text, and a null lookup leaves
            // its part empty.
            string value0x2824Sub0 = GetParameterValueText(device, index0x2824Sub0, 0);
            var displayName0x2824Sub0 = Lanrovel.ParameterDialogs.Devicei900.Defines.GetParameterDisplayNameAfterColon(device, index0x2824Sub0);
            var parameterId0x2824Sub0 = index0x2824Sub0.IdString;
            this.ledControl0x2824Sub0.TooltipText = parameterId0x2824Sub0  + " " + displayName0x2824Sub0 + " == " + value0x2824Sub0;
        }

        /// <summary>
        /// Returns null for a missing value, for text that is not an integer, or when no hint
        /// exists for that number. For example, "1234" parses to 1234 and is looked up, while "abc"
        /// returns null.
        /// </summary>
        private string GetExplanationText_0x2010_Sub5(IParameterValue parameterValue)
        {
            if (parameterValue == null || parameterValue.Value == null)
            {
                return null;
            }

            int error;
            if (!Int32.TryParse(parameterValue.Value.ToString(), out error))
            {
                return null;
            }

            IErrorHint errorHint = _helpManagerErrorHints.GetErrorHintData(Device, error);
            if (errorHint == null)
            {
                return null;
            }

            // Builds three labelled blocks (cause, remedies, response), separated by blank lines.
            return Strings.CauseText + Environment.NewLine + errorHint.Cause + Environment.NewLine + Environment.NewLine
                    + Strings.RemediesText + Environment.NewLine + errorHint.Remedies + Environment.NewLine + Environment.NewLine
                    + Strings.ResponseText + Environment.NewLine + errorHint.Response;
        }

        /// <summary>
        /// Runs from Initialize and again on every connection-state change of this device. Each
        /// call reads 0x4000 from the device again through GetTechnologyApplicationName.
        /// </summary>
        private void UpdateButtons()
        {
            IConnectionManager cm = SystemManager.GetService<IConnectionManager>();
            var state = cm.GetConnectionState(Device);

            // The logbook is enabled only when Connected; Incompatible and every other state
            // disable it.
            if (state == ConnectionState.Connected)
            {
                LogbookEnabled = true;
            }
            else if (state == ConnectionState.Incompatible)
            {
                LogbookEnabled = false;
            }
            else
            {
                LogbookEnabled = false;
            }

            FieldBusDiagnosisVisible = true;
            IOTerminalVisible = true;

            DeviceIdentificationVisible = true;
            TimersAndCountersVisible = true;

            TechnologyApplicationVisible = false;
            ApplicationName = GetTechnologyApplicationName();

            // The technology application tab appears only when a non-empty name was read.
            if (!string.IsNullOrEmpty(ApplicationName))
            {
                TechnologyApplicationVisible = true;
            }

            SafetyDiagnosisVisible = false;
       }

        /// <summary>
        /// True if any of the seven indices exists. The checks run in order and stop at the first
        /// match.
        /// </summary>
        private bool CheckTechnologyApplicationExists()
        {
            if (Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5030, 200)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5030, 204)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5030, 208)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5040, 200)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5040, 206)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5050, 200)) ||
                Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(Device, new IndexId(0x5050, 220)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the empty string when no technology-application index exists, when 0x4000 is
        /// missing, or when the read fails or yields no value. Otherwise it returns the formatted
        /// value text.
        /// </summary>
        private string GetTechnologyApplicationName()
        {
            var technologyApplicationName = string.Empty;

            if (CheckTechnologyApplicationExists())
            {
                IParameter param1 = ParameterManager.GetParameter(Device, new IndexId(0x4000, 0));
                if (param1 != null)
                {
                    IParameterResult paramResult = ParameterManager.Read(param1);
                    if ((paramResult != null) && (!paramResult.HasError) && (paramResult.ParameterValue != null))
                    {
                        technologyApplicationName = GetFormattedTabName(paramResult.ParameterValue.ValueText);

                        int val = Convert.ToInt32(paramResult.ParameterValue.Value);

                        return technologyApplicationName;
                    }
                }
                return technologyApplicationName;
            }
            return technologyApplicationName;
        }

        /// <summary>
        /// Cuts the text before the first '['. For example, "Winder [3]" has '[' at 7 and gives
        /// "Winder " with its trailing space. Text with no '[' or with '[' at position 0 is
        /// returned whole.
        /// </summary>
        private string GetFormattedTabName(string parameterValueValueText)
        {
            int number = parameterValueValueText.IndexOf('[');

            if (number > 0)
            {
                return parameterValueValueText.Substring(0, number);
            }
            else
            {
                return parameterValueValueText;
            }
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Only events for this control's own Device refresh the buttons.
            if (deviceEventArgs.Device == this.Device)
            {
                this.UpdateButtons();
            }
        }

        /// <summary>
        /// The WPF window is owned by the main form, and ShowDialog blocks until it closes.
        /// </summary>
        private void OnLogbookClick()
        {
            Window dialog = new LogbookWindow(Device);
            WindowInteropProvider.SetOwnerFromMainForm(dialog);
            dialog.ShowDialog();
        }

        private void OnTimersAndCountersClicked()
        {
            using (TimerAndCountersForm dialog = new TimerAndCountersForm())
            {
                FormLayout.InitializeCloseDialog(dialog, true);
                dialog.Initialize(Device);
                dialog.ShowDialog(this);
            }
        }

        private void OnDeviceIdentificationClicked()
        {
            using (DeviceIdentificationForm dialog = new DeviceIdentificationForm())
            {
                FormLayout.InitializeCloseDialog(dialog, true);
                dialog.Initialize(Device);
                dialog.ShowDialog(this);
            }
        }

        private void OnTechnologyApplicationClicked()
        {
            // Does nothing unless UpdateButtons found an application name.
            if (!string.IsNullOrEmpty(ApplicationName))
            {
                using (TADiagnosisForm dialog = new TADiagnosisForm())
                {
                    FormLayout.InitializeCloseDialog(dialog);
                    dialog.Initialize(Device);
                    dialog.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// The logbook opens only while LogbookEnabled is true, which UpdateButtons allows only
        /// when connected. The other listed options open their dialogs unconditionally, and
        /// unlisted options do nothing.
        /// </summary>
        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            switch (option)
            {
                case DiagnosisOption.Logbook:
                    if (LogbookEnabled == true)
                    {
                        OnLogbookClick();
                    }
                    break;
                case DiagnosisOption.FieldBus:
                    OnFieldBusClicked();
                    break;
                case DiagnosisOption.IOTerminal:
                    OnIOTerminalClicked();
                    break;
                case DiagnosisOption.TimersAndCounter:
                    OnTimersAndCountersClicked();
                    break;
                case DiagnosisOption.DeviceIdentification:
                    OnDeviceIdentificationClicked();
                    break;
                case DiagnosisOption.TechnologyFunction:
                    OnTechnologyApplicationClicked();
                    break;
            }
        }

	#endregion

        /// <summary>
        /// The first block sets the state box background. A read error gets ReadError and empties
        /// the box. A cached value gets the read-only color and keeps the old text. A fresh device
        /// value gets the normal color and is cleared, to be refilled below.
        /// </summary>
        private void ParameterValue_0X6041ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                this.textBoxState.BackColor = Colors.ReadError;
                this.textBoxState.Text = string.Empty;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.Cache)
                {
                    this.textBoxState.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    this.textBoxState.BackColor = System.Drawing.SystemColors.Control;
                    this.textBoxState.Text = string.Empty;
                }
            }

            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                    && (e.ParameterResult.ParameterValue != null)
                    && (e.ParameterResult.ParameterValue.IsVerified)
                    && (e.ParameterResult.ParameterValue.Value != null))
            {
                // Convert.ToUInt16 throws for values outside 0 to 65535, and the result is widened
                // to int.
                int val = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

                // The LED is lit when bit 15 is clear. For example, 0x0027 lights it and 0x8027
                // does not.
                ledSafeTorqueOff.LedState = ((val & 0x8000) == 0);
                ledDeviceState.LedState = true;
                // The checks are tried in order, some with mask 0x006F and some with 0x004F. For
                // example, 0x0237 masks to 0x0027 and shows green "operation enabled". 0x0250
                // misses the first three checks, then masks with 0x004F to 0x0040 and shows
                // "switch on disabled". 0x0008 reaches the red fault branch.
                if ((val & 0x006F) == 0x0023) // Switched On
                {
                    ledDeviceState.LedColor = LedColorStyle.Green;
                    this.textBoxState.Text = Strings.SwitchedOn;
                }
                else if ((val & 0x006F) == 0x0027) // Operation enabled
                {
                    ledDeviceState.LedColor = LedColorStyle.Green;
                    this.textBoxState.Text = Strings.OperationEnabled;
                }
                else if ((val & 0x006F) == 0x0021) // Ready to switch on
                {
                    ledDeviceState.LedColor = LedColorStyle.Yellow;
                    this.textBoxState.Text = Strings.ReadyToSwitchOn;
                }
                else if ((val & 0x004F) == 0x0000) // Not ready to switch on
                {
                    ledDeviceState.LedColor = LedColorStyle.Yellow;
                    this.textBoxState.Text = Strings.NotReadyToSwitchOn;
                }
                else if ((val & 0x004F) == 0x0040) // Switch On Disabled
                {
                    ledDeviceState.LedColor = LedColorStyle.Yellow;
                    this.textBoxState.Text = Strings.SwitchOnDisabled;
                }
                else if ((val & 0x006F) == 0x0007) // Quick Stop Active
                {
                    ledDeviceState.LedColor = LedColorStyle.Yellow;
                    this.textBoxState.Text = Strings.QuickStopActive;
                }
                else if ((val & 0x004F) == 0x0008) // Fault Active
                {
                    ledDeviceState.LedColor = LedColorStyle.Red;
                    this.textBoxState.Text = Strings.FaultActive;
                }
                else if ((val & 0x004F) == 0x000F) // Fault Reaction Active
                {
                    ledDeviceState.LedColor = LedColorStyle.Red;
                    this.textBoxState.Text = Strings.FaultReactionActive;
                }
                else
                {
                    // An unmatched pattern turns the state LED off and shows the unknown text.
                    ledDeviceState.LedColor = LedColorStyle.Green;
                    this.ledDeviceState.LedState = false;
                    this.textBoxState.Text = Strings.Unknown;
                }
            }
            else
            {
                // An unusable result (error, unverified or null value) turns all three LEDs off.
                // The text box keeps whatever the first block left.
                this.ledDeviceState.LedState = false;
                this.ledSafeTorqueOff.LedState = false;
                this.ledWarningActive_22.LedState = false;
            }
        }

        /// <summary>
        /// Decides whether the 0x5810:1 widget is visible from 0x1018:2. A verified value whose TA
        /// number is 0 hides it. Otherwise the widget is shown only if 0x5810:1 still resolves and
        /// existed at Initialize. An unverified value can show it but never hides it, and a read
        /// error changes nothing.
        /// </summary>
        private void parameterValue_0x1018_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (!e.ParameterResult.HasError)
            {
                IParameterValue pv = e.ParameterResult.ParameterValue;
                try
                {
                    if (pv.IsVerified)
                    {
                        IProductCode productCode = SystemManager.GetService<IProductCode>();
                        // The (uint) cast unboxes and needs a boxed uint. Any other boxed type
                        // throws InvalidCastException, which the catch below traces, leaving
                        // visibility as it was.
                        if (productCode.GetTANumberFromProductCode((uint)pv.Value) == 0)
                        {
                            this.parameter_0x5810_1.Visible = false;
                        }
                        else
                        {
                            if ((ParameterManager.GetParameter(Device, new IndexId(0x5810, 1)) != null) && parameter_0x5810_1Exists)
                            {
                                this.parameter_0x5810_1.Visible = true;
                            }
                            else
                            {
                                this.parameter_0x5810_1.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        // When parameter not verified
                        if (this.parameter_0x5810_1Exists)
                        {
                            this.parameter_0x5810_1.Visible = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Searches the parameter's allowed-value list in order and returns the text of the first
        /// entry whose device value parses as a uint equal to value. Entries that do not parse are
        /// skipped. It returns null when the id, manager, parameter or list is missing, or when
        /// nothing matches.
        /// </summary>
        public string GetParameterValueText(IDevice device, ParameterId parameterId, uint value)
        {
            string res = null;
            if (parameterId == null)
            {
                return null;
            }

            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            if (parameterManager == null)
            {
                return null;
            }

            IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return null;
            }

            IAllowedValueList valueList = parameter.Option as IAllowedValueList;
            if (valueList == null)
            {
                return null;
            }

            foreach (var varAllowedValue in valueList.AllowedValues)
            {
                uint temp;
                if (uint.TryParse(varAllowedValue.Key.DeviceValue.ToString(), out temp))
                {
                    if (temp == value)
                    {
                        res = varAllowedValue.Key.ValueText;
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Active only when the placeholder feature is absent. The text starts as UnknownEvent and
        /// stays that way on a read error or when the verified value has no error text; an
        /// unverified value shows an empty box.
        /// </summary>
        private void parameterValueComponent0x2010Sub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.placeholderAvailable)
            {
                return;
            }

            var text = Strings.UnknownEvent;
            if (e.ParameterResult.HasError)
            {
                this.textBoxDeviceErrorInformation.BackColor = Colors.ReadError;
                this.textBoxDeviceErrorInformation.Text = String.Empty;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.Cache)
                {
                    this.textBoxDeviceErrorInformation.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    this.textBoxDeviceErrorInformation.BackColor = System.Drawing.SystemColors.Control;
                    this.textBoxDeviceErrorInformation.Text = String.Empty;
                }
            }

            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                    && (e.ParameterResult.ParameterValue != null))
            {
                if (e.ParameterResult.ParameterValue.IsVerified == false)
                {
                    // SHOW '' when asynchronous parameter read or substitute value
                    text = "";
                }
                else
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        // A verified value is passed straight to errorTextHelper, and a non-empty
                        // result replaces UnknownEvent.
                        uint val = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

                        var errorString = this.errorTextHelper.GetErrorText(val);
                        if (!string.IsNullOrEmpty(errorString))
                        {
                            text = errorString;
                        }
                    }
                }
            }

            // This final write always runs, so after a read error the box shows UnknownEvent even
            // though it was emptied above.
            this.textBoxDeviceErrorInformation.Text = text;
        }

        private void buttonDeviceErrorInformation_Click(object sender, EventArgs e)
        {
            // Opens a modal error-details dialog for the same device, wired to the button in the
            // designer.
            ErrorDetailsForm dlg = new ErrorDetailsForm();
            dlg.Initialize(this.Device);
            dlg.ShowDialog(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    // Disposing the container also releases the monitor and value components that
                    // were created with it.
                    this.components.Dispose();
                }

                var connectionManager = SystemManager.GetService<IConnectionManager>();
                // Removes the connection-state subscription added in Initialize.
                connectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Trace: the first verified value 5 differs from -1, so an upload runs; on success
        /// retryFileRead is false, and a later 5 returns early. If the upload fails, retryFileRead
        /// stays true and the next 5 uploads again. A read error resets the previous value to -1,
        /// so the next value is always processed.
        /// </summary>
        private void parameterValueComponent0x2010Sub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (!this.placeholderAvailable)
            {
                return;
            }

            var text = Strings.UnknownEvent;
            if (e.ParameterResult.HasError)
            {
                this.textBoxDeviceErrorInformation.BackColor = Colors.ReadError;
                this.textBoxDeviceErrorInformation.Text = String.Empty;
                this.parameterValue0x2010Sub7Previous = -1;
            }
            else
            {
                if (e.ParameterResult.DataSource == ParameterValueDataSource.Cache)
                {
                    this.textBoxDeviceErrorInformation.BackColor = Colors.DeviceReadOnlyValue;
                }
                else
                {
                    this.textBoxDeviceErrorInformation.BackColor = System.Drawing.SystemColors.Control;
                    this.textBoxDeviceErrorInformation.Text = String.Empty;
                }
            }

            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                && (e.ParameterResult.ParameterValue != null))
            {
                if (e.ParameterResult.ParameterValue.IsVerified == false)
                {
                    // SHOW '' when asynchronous parameter read or substitute value
                    text = "";
                }
                else
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        uint val = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                        this.parameterValue0x2010Sub7 = val;

                        // Returning here skips the final text write and leaves DataEventMonitor
                        // from the earlier upload in place.
                        if ((parameterValue0x2010Sub7Previous == this.parameterValue0x2010Sub7) && (!retryFileRead))
                        {
                            return;
                        }

                        parameterValue0x2010Sub7Previous = val;
                        // New error number, update diagnosis message
                        GetDeviceEventMonitor();
                        string localText = null;

                        if (DataEventMonitor != null)
                        {
                            // The text is looked up by the event number in the uploaded monitor,
                            // not by the 0x2010:7 value. ReplaceParameters then fills placeholders
                            // from that same monitor.
                            localText = this.errorTextHelper.GetErrorText(DataEventMonitor.EventNumber);
                        }

                        if (!string.IsNullOrEmpty(localText))
                        {
                            text = this.errorTextHelper.ReplaceParameters(localText, DataEventMonitor);
                        }
                    }
                }
            }

            this.textBoxDeviceErrorInformation.Text = text;
        }

        private void GetDeviceEventMonitor()
        {
            // Set before anything can fail, and cleared at the end only after a read whose data
            // and checksum are both valid.
            this.retryFileRead = true;

            var placeholder = new SubstituteEventTextPlaceholder();
            var fileData = placeholder.UploadDataEventMonitor(Device);

            // No uploaded data leaves DataEventMonitor null, so the caller keeps UnknownEvent.
            if (fileData == null)
            {
                DataEventMonitor = null;
                return;
            }

            var reader = SystemManager.GetService<IErrorManagement>().GetDataEventMonitorReader(CultureSettings.RegionalSettings);

            var valid = reader.ReadDataEventMonitor(fileData);
            var validChecksum = reader.CheckChecksum(fileData);

            DataEventMonitor = null;

            // Both checks have already run. If either fails, DataEventMonitor stays null.
            if (!valid | !validChecksum)
            {
                return;
            }

            DataEventMonitor = reader.DataEventMonitor;

            this.retryFileRead = false;
        }

        private void parameterValueComponent0x2C65Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                    && (e.ParameterResult.ParameterValue != null)
                    && (e.ParameterResult.ParameterValue.IsVerified)
                    && (e.ParameterResult.ParameterValue.Value != null))
            {
                // Stores the value and rechecks the pair. The visibility test is symmetric, so the
                // two callers passing their arguments in opposite order gives the same result.
                param0x2C65Sub1Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                SetLedPPIValid_Visibility(param0x2C65Sub1Value, param0x2C00Sub0Value);
            }
        }

        private void parameterValueComponent0x2C00Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {


            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                     && (e.ParameterResult.ParameterValue != null)
                     && (e.ParameterResult.ParameterValue.IsVerified)
                     && (e.ParameterResult.ParameterValue.Value != null))
            {
                this.param0x2C00Sub0Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                SetLedPPIValid_Visibility(param0x2C00Sub0Value, param0x2C65Sub1Value);
            }
        }

        /// <summary>
        /// The PPI LED is visible only when both values equal 1; any other pair, including the
        /// starting 0 and 0, hides it.
        /// </summary>
        private void SetLedPPIValid_Visibility(int paramValue, int dependentPramValue)
        {
            if (paramValue == 1 && dependentPramValue == 1)
            {
                this.ledControlPPIValid.Visible = true;
            }
            else
            {
                this.ledControlPPIValid.Visible = false;
            }
        }

        private void parameterValueComponent0x2825Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                && (e.ParameterResult.ParameterValue != null)
                && (e.ParameterResult.ParameterValue.IsVerified)
                && (e.ParameterResult.ParameterValue.Value != null))
            {
                var val = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // The warning icon is shown for any nonzero value. Unusable results leave it as it
                // was.
                this.warningPictureBox0x2825Sub0.Visible = val != 0;
            }
        }

        private void parameterValueComponent0x2824Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if ((e.ParameterResult != null) && (!e.ParameterResult.HasError)
                && (e.ParameterResult.ParameterValue != null)
                && (e.ParameterResult.ParameterValue.IsVerified)
                && (e.ParameterResult.ParameterValue.Value != null))
            {
                var val = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // The LED is on exactly when the value is 0, which is the value described by the
                // tooltip built in Initialize.
                this.ledControl0x2824Sub0.LedState = (val == 0);
            }
        }
    }
}
