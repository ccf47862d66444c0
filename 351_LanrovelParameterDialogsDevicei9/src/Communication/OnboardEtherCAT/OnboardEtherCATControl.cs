/*
 * A WinForms parameter dialog page that shows the onboard EtherCAT state of a device and offers
 * three commands, all written to parameter 0x5850:1. Initialize resolves the parameter, connection
 * and action services, labels the buttons and LEDs from that parameter's value names, and hides
 * any option whose name lookup returns "???". Parameter value components raise result
 * notifications, and their handlers switch which status, matrix, error and safety panels are
 * visible and which LED is lit. The three buttons are enabled only when the device is online, the
 * action manager is Ready and the dialog is changeable. Initialize must run before OnShow, because
 * OnShow uses the connection manager that Initialize stores; OnShow and OnHide add and remove the
 * connection-state subscription in pairs.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Common;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.OnboardEtherCAT
{
    /// <summary>
    /// Lifecycle: the constructor builds the controls, Initialize binds them to a device, and
    /// OnShow/OnHide may then alternate any number of times before Dispose.
    /// </summary>
    public class OnboardEtherCATControl : ParameterDialogBase
    {
        #region data members

        /// <summary>
        /// Set in Initialize; the click handlers return early while it is still null.
        /// </summary>
        private IIndexParameterManager _indexParameterManager;
        private IConnectionManager  _connectionManager;
        /// <summary>
        /// Cached connection state, read in Initialize, OnShow and on ConnectionStateChanged, and
        /// used by RefreshControls and the disabled-button tooltip.
        /// </summary>
        private ConnectionState     _connectionState;
        IActionManager              _actionManager;
        /// <summary>
        /// True while the offline tooltip is on screen, so repeated MouseMove events do not show it
        /// again on every pixel.
        /// </summary>
        private bool tooltipShown;

        /// <summary>
        /// Resolves the action manager service on first access and reuses the cached instance
        /// afterwards.
        /// </summary>
        IActionManager ActionManager
        {
            get { return _actionManager ?? (_actionManager = SystemManager.GetService<IActionManager>()); }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Only builds the control tree; no device or service is bound until Initialize.
        /// </summary>
        public OnboardEtherCATControl()
        {
            InitializeComponent();
        }
        #endregion constructors

        #region ParameterDialogBase Overrides

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);

            // Zeilenumbruch bei Beschriftung Oberfläche
            label10.Text = Resource.OnboardEtherCATText1 + Environment.NewLine + Resource.OnboardEtherCATText2;
            _indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

            // The visualization control gets the same device, and OnShow/OnHide forward to it.
            devicei900VisualizationControl.Initialize(device);

            _connectionManager = SystemManager.GetService<IConnectionManager>();
            // Read once here only to decide whether the info icon stays visible; button enabling
            // is not computed until OnShow calls RefreshControls.
            _connectionState = _connectionManager.GetConnectionState(device);
            if(_connectionState != ConnectionState.Online)
            {
                pictureBoxInfoTooltip.Visible = false;
            }

            // Any change of execution level re-evaluates button enabling; this handler is removed
            // only in Dispose.
            ActionManager.ExecutionLevelChanged += ActionManager_ExecutionLevelChanged;

            // The tag is the navigation target that linkLabel_LinkClicked passes to the container.
            linkLabelSystembus.Tag = "PdIdSystembus";

            panelMatrix.Visible = false;
            // The matrix panel takes panelSlave1's position, so the 0x2371:9 handler can swap the
            // two in the same spot.
            panelMatrix.Location = panelSlave1.Location;

            // Each LED tooltip names the parameter and the value that lights it, e.g. "(name) =
            // 10" for the in-progress LED; these tooltips are skipped when the parameter does not
            // exist.
            IParameter parameter = _indexParameterManager.GetParameter(device, new IndexId(0x5850, 1));
            if (parameter != null)
            {
                ledControlInProgress.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 10));
                ledControlCanceled.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 11));
                ledControlError.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 12));
            }

            // Value 1 is the same code the click handler writes; "???" is treated as a missing
            // value name, and then the button's whole panel is hidden.
            buttonRestartCurrentValues.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 1);
            if (buttonRestartCurrentValues.Text == "???")
            {
                panelbuttonRestartCurrentValues.Visible = false;
            }
            buttonRestartDefaultValues.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 2);
            if (buttonRestartDefaultValues.Text == "???")
            {
                panelbuttonRestartDefaultValues.Visible = false;
            }
            buttonStopCommunication.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 5);
            if (buttonStopCommunication.Text == "???")
            {
                panelbuttonStopCommunication.Visible = false;
            }

            // Values 10, 11 and 12 match the cases in the 0x5850:1 notification handler; a missing
            // name hides both the label and its LED.
            label6.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 10);
            if (label6.Text == "???")
            {
                ledControlInProgress.Visible = false;
                label6.Visible = false;
            }
            label4.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 11);
            if (label4.Text == "???")
            {
                ledControlCanceled.Visible = false;
                label4.Visible = false;
            }
            label5.Text = Defines.GetParameterValueName(device, new IndexId(0x5850, 1), 12);
            if (label5.Text == "???")
            {
                ledControlError.Visible = false;
                label5.Visible = false;
            }

            // Starts collapsed, so the diagnostic table is initialized only when the user expands
            // it (see expandablePanelDetailDiagnose_ExpandedChanged).
            expandablePanelDetailDiagnose.IsExpanded = false;

            // Does a synchronous read of 0x2128:0 so the safety panel is correct before the first
            // notification arrives.
            CheckVisibilityAndDisplaySafetyPanel();
        }

        /// <summary>
        /// Switches between slave and master views from 0x2372:9. A missing value or an error
        /// returns and leaves the panels unchanged.
        /// </summary>
        private void parameterValueComponent0x2372Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null )
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // A verified 0 shows the slave status and hides the master status, detail diagnose and
            // the button/LED row; a verified 1 does the reverse. Any other verified value changes
            // nothing.
            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                int value = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);

                if (value == 0)
                {
                    panelStatusSlave.Visible = true;
                    panelStatusMaster.Visible = false;
                    expandablePanelDetailDiagnose.Visible = false;
                    flowLayoutPanel1.Visible = false;
                }
                else if (value == 1)
                {
                    panelStatusSlave.Visible = false;
                    panelStatusMaster.Visible = true;
                    expandablePanelDetailDiagnose.Visible = true;
                    flowLayoutPanel1.Visible = true;
                }
            }
            else
            {
                // An unverified value falls back to the slave view, but flowLayoutPanel1 keeps its
                // current visibility.
                panelStatusMaster.Visible = false;
                panelStatusSlave.Visible = true;
                expandablePanelDetailDiagnose.Visible = false;
            }
        }

        /// <summary>
        /// Swaps panelSlave1 and panelMatrix from 0x2371:9. panelErrorSlave is hidden first, so
        /// every early return and every value other than 0 leaves it hidden.
        /// </summary>
        private void parameterValueComponent0x2371Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            panelErrorSlave.Visible = false;
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                int value = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);

                if (value == 0)
                {
                    panelSlave1.Visible = true;
                    panelErrorSlave.Visible = true;
                    panelMatrix.Visible = false;
                }
                else if (value == 1)
                {
                    panelSlave1.Visible = false;
                    panelErrorSlave.Visible = false;
                    panelMatrix.Visible = true;
                }
            }
        }

        /// <summary>
        /// Every expand re-initializes the table with Device and subscribes to its progress;
        /// collapsing hides it and unsubscribes, so each expand is balanced by one removal.
        /// </summary>
        private void expandablePanelDetailDiagnose_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelDetailDiagnose.IsExpanded)
            {
                // show page
                etherCatTableControl.Initialize(Device);
                etherCatTableControl.OnShow();
                etherCatTableControl.ReadDataProgress += EtherCatTableControlOnReadDataProgress;
            }
            else
            {
                // hide page
                etherCatTableControl.OnHide();
                // Removing a handler that is not attached is a no-op, so this and the removal in
                // OnHide can both run safely in either order.
                etherCatTableControl.ReadDataProgress -= EtherCatTableControlOnReadDataProgress;
            }
        }

        /// <summary>
        /// Shows row progress in the panel header while reading, e.g. row 3 of 10 formats
        /// DetailDiagnoseReadRow with 3 and 10. When CurrentRow reaches TotalNumberOfRows (10 of
        /// 10), the plain title is restored.
        /// </summary>
        private void EtherCatTableControlOnReadDataProgress(object sender, ReadDataProgressEventArgs args)
        {
            if (args.CurrentRow == args.TotalNumberOfRows)
            {
                expandablePanelDetailDiagnose.Text = Resource.DetailDiagnose;
            }
            else
            {
                expandablePanelDetailDiagnose.Text = string.Format(Resource.DetailDiagnoseReadRow, args.CurrentRow, args.TotalNumberOfRows);
            }
        }

        /// <summary>
        /// Parses valueString with the invariant culture and writes it, stopping at the first
        /// failing step. Each failure returns a null value with a message: a missing parameter, the
        /// parse message, or the write error. On success it returns the written value.
        /// </summary>
        IResult<IParameterValue> WriteParameterValue(IParameter parameter, string valueString)
        {
            if (parameter == null)
            {
                return new Result<IParameterValue>(null, "Parameter not found.");
            }

            var parseResult = _indexParameterManager.Parse(parameter, valueString, CultureInfo.InvariantCulture);
            if (!parseResult.Successful)
            {
                return new Result<IParameterValue>(null, parseResult.Message);
            }

            var parameterResult = _indexParameterManager.Write(parseResult.Value);
            if (parameterResult.HasError)
            {
                return new Result<IParameterValue>(null, parameterResult.Error);
            }

            return new Result<IParameterValue>(parameterResult.ParameterValue, parameterResult.Error);
        }

        #endregion

        #region Click-Handler

        /// <summary>
        /// Writes "1" to 0x5850:1, the code whose value name labels this button; the returned
        /// result is not inspected.
        /// </summary>
        private void buttonRestartCurrentValues_Click(object sender, EventArgs e)
        {
            if (_indexParameterManager == null)
            {
                return;
            }
            var parameter = _indexParameterManager.GetIndexParameter(Device, 0x5850, 1);
            WriteParameterValue(parameter, "1");
        }

        private void buttonRestartDefaultValues_Click(object sender, EventArgs e)
        {
            if (_indexParameterManager == null)
            {
                return;
            }
            var parameter = _indexParameterManager.GetIndexParameter(Device, 0x5850, 1);
            // Code 2 is the value name shown on this button in Initialize.
            WriteParameterValue(parameter, "2");
        }

        private void buttonStopCommunication_Click(object sender, EventArgs e)
        {
            if (_indexParameterManager == null)
            {
                return;
            }
            var parameter = _indexParameterManager.GetIndexParameter(Device, 0x5850, 1);
            // Code 5 is the value name shown on this button in Initialize.
            WriteParameterValue(parameter, "5");
        }

        #endregion

        #region Show - Hide

        /// <summary>
        /// The state is re-read because it may have changed while the page was hidden. Button
        /// enabling and the safety panel are recomputed before listening for further changes. Each
        /// call adds one handler, so OnShow must alternate with OnHide or RefreshControls would run
        /// once per duplicate subscription.
        /// </summary>
        public override void OnShow()
        {
            devicei900VisualizationControl.OnShow();
            base.OnShow();
            _connectionState = _connectionManager.GetConnectionState(Device);
            RefreshControls();
            CheckVisibilityAndDisplaySafetyPanel();
            _connectionManager.ConnectionStateChanged += connectionManager_ConnectionStateChanged;
        }

        /// <summary>
        /// Removes both subscriptions that are taken while visible. The table's progress handler is
        /// also dropped in case the panel was left expanded.
        /// </summary>
        public override void OnHide()
        {
            devicei900VisualizationControl.OnHide();
            base.OnHide();
            _connectionManager.ConnectionStateChanged -= connectionManager_ConnectionStateChanged;
            etherCatTableControl.ReadDataProgress -= EtherCatTableControlOnReadDataProgress;
        }

        /// <summary>
        /// The state is queried again for Device rather than taken from the event arguments.
        /// </summary>
        private void connectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            _connectionState = _connectionManager.GetConnectionState(Device);
            RefreshControls();
        }

        private void ActionManager_ExecutionLevelChanged(object sender, ActionManagerEventArgs e)
        {
            RefreshControls();
        }

        public override void OnUpdateWriteProtectionState()
        {
            base.OnUpdateWriteProtectionState();
            RefreshControls();
        }

        /// <summary>
        /// All three conditions must hold at once; for example, being online while an action is
        /// running (level not Ready) still disables every button. Only Enabled is changed here;
        /// visibility is set by Initialize and the notification handlers.
        /// </summary>
        private void RefreshControls()
        {
            if (_connectionState == ConnectionState.Online && ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.Ready) && ParameterDialogContainer.WriteProtectionState == WriteProtectionState.Changeable)
            {
                buttonRestartCurrentValues.Enabled = true;
                buttonRestartDefaultValues.Enabled = true;
                buttonStopCommunication.Enabled = true;
            }
            else
            {
                buttonRestartCurrentValues.Enabled = false;
                buttonRestartDefaultValues.Enabled = false;
                buttonStopCommunication.Enabled = false;
            }
        }

        #endregion

        #region ParameterResultNotified-Handler

        /// <summary>
        /// Maps the 0x5850:1 state to exactly one lit LED. All LEDs are cleared first, so a missing
        /// value or an error leaves them all off.
        /// </summary>
        private void parameterValueComponent_0x5850Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Hide all LED if the parameter is not visible
            ledControlInProgress.LedState = false;
            ledControlCanceled.LedState = false;
            ledControlError.LedState = false;
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }
            if (e.ParameterResult.HasError)
            {
                return;
            }
            // -1 marks an unverified value; it reaches the default case and keeps every LED off.
            var value = -1;
            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
            }
            switch (value)
            {
                case 10:
                    ledControlInProgress.LedState = true;
                    ledControlCanceled.LedState = false;
                    ledControlError.LedState = false;
                    break;
                case 11:
                    ledControlInProgress.LedState = false;
                    ledControlCanceled.LedState = true;
                    ledControlError.LedState = false;
                    break;
                case 12:
                    ledControlInProgress.LedState = false;
                    ledControlCanceled.LedState = false;
                    ledControlError.LedState = true;
                    break;
                default:
                    ledControlInProgress.LedState = false;
                    ledControlCanceled.LedState = false;
                    ledControlError.LedState = false;
                    break;
            }

        }
        #endregion //ParameterResultNotified-Handler

        #region LinkLabel_LinkClicked

        /// <summary>
        /// Navigates to the dialog id stored in the sender's Tag. It does nothing when the sender
        /// is not a LinkLabel or has no tag.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (sender==null)
            {
                return;
            }

            var linkLabel = sender as LinkLabel;

            if (linkLabel == null)
            {
                return;
            }

            if (linkLabel.Tag == null)
            {
                return;
            }
            ParameterDialogContainer.NavigateTo(linkLabel.Tag.ToString());
        }
        #endregion

        private void parameterControl0x10F1Sub2_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The handler is attached to each button's wrapping panel and finds the button under the
        /// cursor with GetChildAtPoint, skipping invisible and transparent children. While offline,
        /// it explains the disabled buttons.
        /// </summary>
        private void panelbutton_MouseMove(object sender, MouseEventArgs e)
        {
            var panelButton = sender as Panel;

            if (panelButton == null)
            {
                return;
            }

            var ctrl = panelButton.GetChildAtPoint(e.Location, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);
            if (ctrl != null)
            {
                if (ctrl == buttonRestartCurrentValues || ctrl == buttonRestartDefaultValues || ctrl == buttonStopCommunication)
                {
                    // Only the offline case shows the tooltip; buttons disabled by the action
                    // level or by write protection get no explanation.
                    if (_connectionState != ConnectionState.Online)
                    {
                        if (tooltipShown)
                        {
                            return;
                        }

                        if (!ctrl.Visible)
                        {
                            return;
                        }

                        toolTipForDisabledButtons.ShowAlways = true;
                        // Shown 18 px below the mouse position for 5000 ms. The flag set below
                        // blocks another Show until the cursor leaves the button.
                        toolTipForDisabledButtons.Show(Resource.OnlineConnectionNecessary, ctrl,
                                                        e.Location.X, e.Location.Y + 18, 5000);
                        tooltipShown = true;
                        return;
                    }
                }
            }
            // Reached when the cursor is off the buttons or the device is online; the tooltip is
            // hidden and the flag reset so it can show again later.
            toolTipForDisabledButtons.Hide(buttonRestartCurrentValues);           
            toolTipForDisabledButtons.Hide(buttonRestartDefaultValues);
            toolTipForDisabledButtons.Hide(buttonStopCommunication);
            tooltipShown = false;
        }

        /// <summary>
        /// Leaving a wrapping panel always hides the tooltip and re-arms it for the next hover.
        /// </summary>
        private void panelbutton_MouseLeave(object sender, EventArgs e)
        {
            var panelButton = sender as Panel;

            if (panelButton == null)
            {
                return;
            }

            toolTipForDisabledButtons.Hide(buttonRestartCurrentValues);
            toolTipForDisabledButtons.Hide(buttonRestartDefaultValues);
            toolTipForDisabledButtons.Hide(buttonStopCommunication);
            tooltipShown = false;
        }

        /// <summary>
        /// Unlike CheckVisibilityAndDisplaySafetyPanel, this does not check that 0xE900:1 exists or
        /// set labelEA00. It reads Value rather than DeviceValue and does not look at IsVerified.
        /// </summary>
        private void parameterValueComponent0x2128Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            //value 11 = STO safety controller
            if (Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 11)
            {
                panelSafety.Visible = true;
            }
            else
            {
                panelSafety.Visible = false; 
            }
        }

        /// <summary>
        /// Makes the safety panel visible only when 0xE900:1 exists and a synchronous read of
        /// 0x2128:0 gives 11. A missing parameter or an empty read leaves parameterValue null, and
        /// null == 11 is false.
        /// </summary>
        private void CheckVisibilityAndDisplaySafetyPanel()
        {
            var parameter = _indexParameterManager.GetIndexParameter(Device, 0x2128, 0);
            IParameterResult parameterResult = null;
            if (parameter != null)
            {
                parameterResult = _indexParameterManager.Read(parameter);
            }

            int? parameterValue = null;

            if (parameterResult != null)
            {
                if (parameterResult.ParameterValue?.Value != null)
                {
                    parameterValue = Convert.ToInt32(parameterResult.ParameterValue.Value);
                }
            }

            //value 11 = STO safety controller
            if (Defines.ExistsParameter(Device, (ParameterId)new IndexId(0xE900, 1)) && parameterValue == 11)
            {
                panelSafety.Visible = true;
                var etherCatActualParameter = _indexParameterManager.GetParameter(Device, (ParameterId)new IndexId(0xE900, 1));
                // Uses the display name up to its first colon, e.g. "Name: text" becomes "Name"; a
                // name without a colon is used whole.
                labelEA00.Text = etherCatActualParameter.DisplayName.Split(':')[0];
            }
            else
            {
                panelSafety.Visible = false;
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelMain;
        /// <summary>
        /// Bound to I2372:9; its notifications switch between the slave and master views.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2372Sub9;
        /// <summary>
        /// Bound to I2371:9; its notifications swap panelSlave1 and panelMatrix.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2371Sub9;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelDetailDiagnose;
        private Lanrovel.ParameterDialogs.Devicei900.Common.EtherCatTableControl etherCatTableControl;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub6;
        private System.Windows.Forms.Label label9;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub5;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Bound to I5850:1; its notifications drive the three state LEDs.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_0x5850Sub1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonRestartCurrentValues;
        private System.Windows.Forms.Button buttonRestartDefaultValues;
        private System.Windows.Forms.Button buttonStopCommunication;
        private System.Windows.Forms.Panel panelInProgressLed;
        private System.Windows.Forms.Label label6;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlInProgress;
        private System.Windows.Forms.Panel panelCanceledLed;
        private System.Windows.Forms.Label label4;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlCanceled;
        private System.Windows.Forms.Panel panelErrorLed;
        private System.Windows.Forms.Label label5;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlError;
        private System.Windows.Forms.Panel panelMatrix;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.LinkLabel linkLabelSystembus;
        private System.Windows.Forms.Panel panelStatusMaster;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5851Sub1;
        private System.Windows.Forms.Panel panelStatusSlave;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2379Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2378Sub0;
        private System.Windows.Forms.Panel panelErrorSlave;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x10F1Sub2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelSlave1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2020Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2372Sub9;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2371Sub9;
        private System.Windows.Forms.Label label3;
        private Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl devicei900VisualizationControl;
        private System.Windows.Forms.PictureBox pictureBoxRJ45;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.PictureBox pictureBoxInfoTooltip;
        /// <summary>
        /// Used only for the offline hint on the three command buttons.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipForDisabledButtons;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelSafety;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label labelEA00;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl1;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2128Sub0;
        private System.Windows.Forms.Panel panelbuttonStopCommunication;
        private System.Windows.Forms.Panel panelbuttonRestartDefaultValues;
        private System.Windows.Forms.Panel panelbuttonRestartCurrentValues;

        /// <summary>
        /// ExecutionLevelChanged is removed only on the disposing path, and only when components
        /// exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                ActionManager.ExecutionLevelChanged -= ActionManager_ExecutionLevelChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and binds each ParameterControl and ParameterValueComponent to
        /// its id string and the parameter monitor. The four value components'
        /// ParameterResultNotified events are wired to the handlers above, and the button panels'
        /// MouseMove/MouseLeave events to the tooltip handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnboardEtherCATControl));
            this.panelMain = new System.Windows.Forms.Panel();
            this.expandablePanelDetailDiagnose = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.etherCatTableControl = new Lanrovel.ParameterDialogs.Devicei900.Common.EtherCatTableControl();
            this.parameterControl0x5851Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5851Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label9 = new System.Windows.Forms.Label();
            this.parameterControl0x5851Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5851Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label8 = new System.Windows.Forms.Label();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelSafety = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelEA00 = new System.Windows.Forms.Label();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxInfoTooltip = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelbuttonRestartCurrentValues = new System.Windows.Forms.Panel();
            this.buttonRestartCurrentValues = new System.Windows.Forms.Button();
            this.panelbuttonRestartDefaultValues = new System.Windows.Forms.Panel();
            this.buttonRestartDefaultValues = new System.Windows.Forms.Button();
            this.panelbuttonStopCommunication = new System.Windows.Forms.Panel();
            this.buttonStopCommunication = new System.Windows.Forms.Button();
            this.panelInProgressLed = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.ledControlInProgress = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panelCanceledLed = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.ledControlCanceled = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panelErrorLed = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.ledControlError = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panelMatrix = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.linkLabelSystembus = new System.Windows.Forms.LinkLabel();
            this.panelStatusMaster = new System.Windows.Forms.Panel();
            this.parameterControl0x5851Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5851Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelStatusSlave = new System.Windows.Forms.Panel();
            this.parameterControl0x2379Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2378Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelErrorSlave = new System.Windows.Forms.Panel();
            this.parameterControl0x10F1Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label2 = new System.Windows.Forms.Label();
            this.panelSlave1 = new System.Windows.Forms.Panel();
            this.parameterControl0x2020Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2020Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2020Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2020Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2020Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2020Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2372Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2371Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label3 = new System.Windows.Forms.Label();
            this.devicei900VisualizationControl = new Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl();
            this.pictureBoxRJ45 = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2372Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2371Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x5850Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipForDisabledButtons = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x2128Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panelMain.SuspendLayout();
            this.expandablePanelDetailDiagnose.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelSafety.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfoTooltip)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelbuttonRestartCurrentValues.SuspendLayout();
            this.panelbuttonRestartDefaultValues.SuspendLayout();
            this.panelbuttonStopCommunication.SuspendLayout();
            this.panelInProgressLed.SuspendLayout();
            this.panelCanceledLed.SuspendLayout();
            this.panelErrorLed.SuspendLayout();
            this.panelMatrix.SuspendLayout();
            this.panelStatusMaster.SuspendLayout();
            this.panelStatusSlave.SuspendLayout();
            this.panelErrorSlave.SuspendLayout();
            this.panelSlave1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRJ45)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.expandablePanelDetailDiagnose);
            this.panelMain.Controls.Add(this.panelTop);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // expandablePanelDetailDiagnose
            // 
            this.expandablePanelDetailDiagnose.Controls.Add(this.etherCatTableControl);
            this.expandablePanelDetailDiagnose.Controls.Add(this.parameterControl0x5851Sub7);
            this.expandablePanelDetailDiagnose.Controls.Add(this.parameterControl0x5851Sub6);
            this.expandablePanelDetailDiagnose.Controls.Add(this.label9);
            this.expandablePanelDetailDiagnose.Controls.Add(this.parameterControl0x5851Sub2);
            this.expandablePanelDetailDiagnose.Controls.Add(this.parameterControl0x5851Sub5);
            this.expandablePanelDetailDiagnose.Controls.Add(this.label8);
            resources.ApplyResources(this.expandablePanelDetailDiagnose, "expandablePanelDetailDiagnose");
            this.expandablePanelDetailDiagnose.ExpandedHeight = 570;
            this.expandablePanelDetailDiagnose.Name = "expandablePanelDetailDiagnose";
            this.expandablePanelDetailDiagnose.ExpandedChanged += new System.EventHandler(this.expandablePanelDetailDiagnose_ExpandedChanged);
            // 
            // etherCatTableControl
            // 
            resources.ApplyResources(this.etherCatTableControl, "etherCatTableControl");
            this.etherCatTableControl.Name = "etherCatTableControl";
            this.etherCatTableControl.Title = null;
            // 
            // parameterControl0x5851Sub7
            // 
            this.parameterControl0x5851Sub7.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub7, "parameterControl0x5851Sub7");
            this.parameterControl0x5851Sub7.Name = "parameterControl0x5851Sub7";
            this.parameterControl0x5851Sub7.ParameterId = "I5851:7";
            this.parameterControl0x5851Sub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub6
            // 
            this.parameterControl0x5851Sub6.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub6, "parameterControl0x5851Sub6");
            this.parameterControl0x5851Sub6.Name = "parameterControl0x5851Sub6";
            this.parameterControl0x5851Sub6.ParameterId = "I5851:6";
            this.parameterControl0x5851Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label9
            // 
            this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            this.label9.UseCompatibleTextRendering = true;
            // 
            // parameterControl0x5851Sub2
            // 
            this.parameterControl0x5851Sub2.AllowEdit = false;
            this.parameterControl0x5851Sub2.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl0x5851Sub2, "parameterControl0x5851Sub2");
            this.parameterControl0x5851Sub2.Name = "parameterControl0x5851Sub2";
            this.parameterControl0x5851Sub2.ParameterId = "I5851:2";
            this.parameterControl0x5851Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub5
            // 
            this.parameterControl0x5851Sub5.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub5, "parameterControl0x5851Sub5");
            this.parameterControl0x5851Sub5.Name = "parameterControl0x5851Sub5";
            this.parameterControl0x5851Sub5.ParameterId = "I5851:5";
            this.parameterControl0x5851Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label8
            // 
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.label8.UseCompatibleTextRendering = true;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panelSafety);
            this.panelTop.Controls.Add(this.pictureBox1);
            this.panelTop.Controls.Add(this.pictureBoxInfoTooltip);
            this.panelTop.Controls.Add(this.label10);
            this.panelTop.Controls.Add(this.flowLayoutPanel1);
            this.panelTop.Controls.Add(this.panelMatrix);
            this.panelTop.Controls.Add(this.linkLabelSystembus);
            this.panelTop.Controls.Add(this.panelStatusMaster);
            this.panelTop.Controls.Add(this.panelStatusSlave);
            this.panelTop.Controls.Add(this.panelErrorSlave);
            this.panelTop.Controls.Add(this.panelSlave1);
            this.panelTop.Controls.Add(this.parameterControl0x2372Sub9);
            this.panelTop.Controls.Add(this.parameterControl0x2371Sub9);
            this.panelTop.Controls.Add(this.label3);
            this.panelTop.Controls.Add(this.devicei900VisualizationControl);
            this.panelTop.Controls.Add(this.pictureBoxRJ45);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // panelSafety
            // 
            this.panelSafety.Controls.Add(this.pictureBox2);
            this.panelSafety.Controls.Add(this.labelEA00);
            this.panelSafety.Controls.Add(this.parameterControl1);
            resources.ApplyResources(this.panelSafety, "panelSafety");
            this.panelSafety.Name = "panelSafety";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resource.ic_safety_over_ethercat_logo_150x75;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // labelEA00
            // 
            resources.ApplyResources(this.labelEA00, "labelEA00");
            this.labelEA00.Name = "labelEA00";
            // 
            // parameterControl1
            // 
            this.parameterControl1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "IEA00:1";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.ic_ethercat_logo_150x751;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // pictureBoxInfoTooltip
            // 
            this.pictureBoxInfoTooltip.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBoxInfoTooltip, "pictureBoxInfoTooltip");
            this.pictureBoxInfoTooltip.Name = "pictureBoxInfoTooltip";
            this.pictureBoxInfoTooltip.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxInfoTooltip, resources.GetString("pictureBoxInfoTooltip.ToolTip"));
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panelbuttonRestartCurrentValues);
            this.flowLayoutPanel1.Controls.Add(this.panelbuttonRestartDefaultValues);
            this.flowLayoutPanel1.Controls.Add(this.panelbuttonStopCommunication);
            this.flowLayoutPanel1.Controls.Add(this.panelInProgressLed);
            this.flowLayoutPanel1.Controls.Add(this.panelCanceledLed);
            this.flowLayoutPanel1.Controls.Add(this.panelErrorLed);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // panelbuttonRestartCurrentValues
            // 
            this.panelbuttonRestartCurrentValues.Controls.Add(this.buttonRestartCurrentValues);
            resources.ApplyResources(this.panelbuttonRestartCurrentValues, "panelbuttonRestartCurrentValues");
            this.panelbuttonRestartCurrentValues.Name = "panelbuttonRestartCurrentValues";
            this.panelbuttonRestartCurrentValues.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
            this.panelbuttonRestartCurrentValues.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
            // 
            // buttonRestartCurrentValues
            // 
            resources.ApplyResources(this.buttonRestartCurrentValues, "buttonRestartCurrentValues");
            this.buttonRestartCurrentValues.Name = "buttonRestartCurrentValues";
            this.buttonRestartCurrentValues.UseVisualStyleBackColor = true;
            this.buttonRestartCurrentValues.Click += new System.EventHandler(this.buttonRestartCurrentValues_Click);
            // 
            // panelbuttonRestartDefaultValues
            // 
            this.panelbuttonRestartDefaultValues.Controls.Add(this.buttonRestartDefaultValues);
            resources.ApplyResources(this.panelbuttonRestartDefaultValues, "panelbuttonRestartDefaultValues");
            this.panelbuttonRestartDefaultValues.Name = "panelbuttonRestartDefaultValues";
            this.panelbuttonRestartDefaultValues.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
            this.panelbuttonRestartDefaultValues.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
            // 
            // buttonRestartDefaultValues
            // 
            resources.ApplyResources(this.buttonRestartDefaultValues, "buttonRestartDefaultValues");
            this.buttonRestartDefaultValues.Name = "buttonRestartDefaultValues";
            this.buttonRestartDefaultValues.UseVisualStyleBackColor = true;
            this.buttonRestartDefaultValues.Click += new System.EventHandler(this.buttonRestartDefaultValues_Click);
            // 
            // panelbuttonStopCommunication
            // 
            this.panelbuttonStopCommunication.Controls.Add(this.buttonStopCommunication);
            resources.ApplyResources(this.panelbuttonStopCommunication, "panelbuttonStopCommunication");
            this.panelbuttonStopCommunication.Name = "panelbuttonStopCommunication";
            this.panelbuttonStopCommunication.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
            this.panelbuttonStopCommunication.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
            // 
            // buttonStopCommunication
            // 
            resources.ApplyResources(this.buttonStopCommunication, "buttonStopCommunication");
            this.buttonStopCommunication.Name = "buttonStopCommunication";
            this.buttonStopCommunication.UseVisualStyleBackColor = true;
            this.buttonStopCommunication.Click += new System.EventHandler(this.buttonStopCommunication_Click);
            // 
            // panelInProgressLed
            // 
            this.panelInProgressLed.Controls.Add(this.label6);
            this.panelInProgressLed.Controls.Add(this.ledControlInProgress);
            resources.ApplyResources(this.panelInProgressLed, "panelInProgressLed");
            this.panelInProgressLed.Name = "panelInProgressLed";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // ledControlInProgress
            // 
            this.ledControlInProgress.BitExpression = null;
            resources.ApplyResources(this.ledControlInProgress, "ledControlInProgress");
            this.ledControlInProgress.Name = "ledControlInProgress";
            this.ledControlInProgress.ParameterId = null;
            this.ledControlInProgress.TextRequired = false;
            // 
            // panelCanceledLed
            // 
            this.panelCanceledLed.Controls.Add(this.label4);
            this.panelCanceledLed.Controls.Add(this.ledControlCanceled);
            resources.ApplyResources(this.panelCanceledLed, "panelCanceledLed");
            this.panelCanceledLed.Name = "panelCanceledLed";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ledControlCanceled
            // 
            this.ledControlCanceled.BitExpression = null;
            this.ledControlCanceled.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControlCanceled, "ledControlCanceled");
            this.ledControlCanceled.Name = "ledControlCanceled";
            this.ledControlCanceled.ParameterId = null;
            this.ledControlCanceled.TextRequired = false;
            // 
            // panelErrorLed
            // 
            this.panelErrorLed.Controls.Add(this.label5);
            this.panelErrorLed.Controls.Add(this.ledControlError);
            resources.ApplyResources(this.panelErrorLed, "panelErrorLed");
            this.panelErrorLed.Name = "panelErrorLed";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // ledControlError
            // 
            this.ledControlError.BitExpression = null;
            this.ledControlError.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControlError, "ledControlError");
            this.ledControlError.Name = "ledControlError";
            this.ledControlError.ParameterId = null;
            this.ledControlError.TextRequired = false;
            // 
            // panelMatrix
            // 
            this.panelMatrix.Controls.Add(this.label7);
            resources.ApplyResources(this.panelMatrix, "panelMatrix");
            this.panelMatrix.Name = "panelMatrix";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // linkLabelSystembus
            // 
            resources.ApplyResources(this.linkLabelSystembus, "linkLabelSystembus");
            this.linkLabelSystembus.Name = "linkLabelSystembus";
            this.linkLabelSystembus.TabStop = true;
            this.linkLabelSystembus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // panelStatusMaster
            // 
            this.panelStatusMaster.Controls.Add(this.parameterControl0x5851Sub3);
            this.panelStatusMaster.Controls.Add(this.parameterControl0x5851Sub1);
            resources.ApplyResources(this.panelStatusMaster, "panelStatusMaster");
            this.panelStatusMaster.Name = "panelStatusMaster";
            // 
            // parameterControl0x5851Sub3
            // 
            this.parameterControl0x5851Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x5851Sub3, "parameterControl0x5851Sub3");
            this.parameterControl0x5851Sub3.Name = "parameterControl0x5851Sub3";
            this.parameterControl0x5851Sub3.ParameterId = "I5851:3";
            this.parameterControl0x5851Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub1
            // 
            this.parameterControl0x5851Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x5851Sub1, "parameterControl0x5851Sub1");
            this.parameterControl0x5851Sub1.Name = "parameterControl0x5851Sub1";
            this.parameterControl0x5851Sub1.ParameterId = "I5851:1";
            this.parameterControl0x5851Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelStatusSlave
            // 
            this.panelStatusSlave.Controls.Add(this.parameterControl0x2379Sub0);
            this.panelStatusSlave.Controls.Add(this.parameterControl0x2378Sub0);
            resources.ApplyResources(this.panelStatusSlave, "panelStatusSlave");
            this.panelStatusSlave.Name = "panelStatusSlave";
            // 
            // parameterControl0x2379Sub0
            // 
            this.parameterControl0x2379Sub0.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2379Sub0, "parameterControl0x2379Sub0");
            this.parameterControl0x2379Sub0.Name = "parameterControl0x2379Sub0";
            this.parameterControl0x2379Sub0.ParameterId = "I2379:0";
            this.parameterControl0x2379Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2378Sub0
            // 
            this.parameterControl0x2378Sub0.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2378Sub0, "parameterControl0x2378Sub0");
            this.parameterControl0x2378Sub0.Name = "parameterControl0x2378Sub0";
            this.parameterControl0x2378Sub0.ParameterId = "I2378:0";
            this.parameterControl0x2378Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelErrorSlave
            // 
            this.panelErrorSlave.Controls.Add(this.parameterControl0x10F1Sub2);
            this.panelErrorSlave.Controls.Add(this.label2);
            resources.ApplyResources(this.panelErrorSlave, "panelErrorSlave");
            this.panelErrorSlave.Name = "panelErrorSlave";
            // 
            // parameterControl0x10F1Sub2
            // 
            resources.ApplyResources(this.parameterControl0x10F1Sub2, "parameterControl0x10F1Sub2");
            this.parameterControl0x10F1Sub2.Name = "parameterControl0x10F1Sub2";
            this.parameterControl0x10F1Sub2.ParameterId = "I10F1:2";
            this.parameterControl0x10F1Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x10F1Sub2.Load += new System.EventHandler(this.parameterControl0x10F1Sub2_Load);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panelSlave1
            // 
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub6);
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub5);
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub1);
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub4);
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub3);
            this.panelSlave1.Controls.Add(this.parameterControl0x2020Sub2);
            resources.ApplyResources(this.panelSlave1, "panelSlave1");
            this.panelSlave1.Name = "panelSlave1";
            // 
            // parameterControl0x2020Sub6
            // 
            this.parameterControl0x2020Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub6, "parameterControl0x2020Sub6");
            this.parameterControl0x2020Sub6.Name = "parameterControl0x2020Sub6";
            this.parameterControl0x2020Sub6.ParameterId = "I2020:6";
            this.parameterControl0x2020Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2020Sub5
            // 
            this.parameterControl0x2020Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub5, "parameterControl0x2020Sub5");
            this.parameterControl0x2020Sub5.Name = "parameterControl0x2020Sub5";
            this.parameterControl0x2020Sub5.ParameterId = "I2020:5";
            this.parameterControl0x2020Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2020Sub1
            // 
            this.parameterControl0x2020Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub1, "parameterControl0x2020Sub1");
            this.parameterControl0x2020Sub1.Name = "parameterControl0x2020Sub1";
            this.parameterControl0x2020Sub1.ParameterId = "I2020:1";
            this.parameterControl0x2020Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2020Sub4
            // 
            this.parameterControl0x2020Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub4, "parameterControl0x2020Sub4");
            this.parameterControl0x2020Sub4.Name = "parameterControl0x2020Sub4";
            this.parameterControl0x2020Sub4.ParameterId = "I2020:4";
            this.parameterControl0x2020Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2020Sub3
            // 
            this.parameterControl0x2020Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub3, "parameterControl0x2020Sub3");
            this.parameterControl0x2020Sub3.Name = "parameterControl0x2020Sub3";
            this.parameterControl0x2020Sub3.ParameterId = "I2020:3";
            this.parameterControl0x2020Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2020Sub2
            // 
            this.parameterControl0x2020Sub2.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2020Sub2, "parameterControl0x2020Sub2");
            this.parameterControl0x2020Sub2.Name = "parameterControl0x2020Sub2";
            this.parameterControl0x2020Sub2.ParameterId = "I2020:2";
            this.parameterControl0x2020Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2372Sub9
            // 
            this.parameterControl0x2372Sub9.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2372Sub9, "parameterControl0x2372Sub9");
            this.parameterControl0x2372Sub9.Name = "parameterControl0x2372Sub9";
            this.parameterControl0x2372Sub9.ParameterId = "I2372:9";
            this.parameterControl0x2372Sub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2371Sub9
            // 
            this.parameterControl0x2371Sub9.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2371Sub9, "parameterControl0x2371Sub9");
            this.parameterControl0x2371Sub9.Name = "parameterControl0x2371Sub9";
            this.parameterControl0x2371Sub9.ParameterId = "I2371:9";
            this.parameterControl0x2371Sub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // devicei900VisualizationControl
            // 
            resources.ApplyResources(this.devicei900VisualizationControl, "devicei900VisualizationControl");
            this.devicei900VisualizationControl.Name = "devicei900VisualizationControl";
            // 
            // pictureBoxRJ45
            // 
            this.pictureBoxRJ45.Image = Resource.RJ45_R_125x125;
            resources.ApplyResources(this.pictureBoxRJ45, "pictureBoxRJ45");
            this.pictureBoxRJ45.Name = "pictureBoxRJ45";
            this.pictureBoxRJ45.TabStop = false;
            // 
            // parameterValueComponent0x2372Sub9
            // 
            this.parameterValueComponent0x2372Sub9.ParameterId = "I2372:9";
            this.parameterValueComponent0x2372Sub9.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2372Sub9.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x2372Sub9_ParameterResultNotified);
            // 
            // parameterValueComponent0x2371Sub9
            // 
            this.parameterValueComponent0x2371Sub9.ParameterId = "I2371:9";
            this.parameterValueComponent0x2371Sub9.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2371Sub9.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x2371Sub9_ParameterResultNotified);
            // 
            // parameterValueComponent_0x5850Sub1
            // 
            this.parameterValueComponent_0x5850Sub1.ParameterId = "I5850:1";
            this.parameterValueComponent_0x5850Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x5850Sub1.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_0x5850Sub1_ParameterResultNotified);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // parameterValueComponent0x2128Sub0
            // 
            this.parameterValueComponent0x2128Sub0.ParameterId = "I2128:0";
            this.parameterValueComponent0x2128Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2128Sub0.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x2128Sub0_ParameterResultNotified);
            // 
            // OnboardEtherCATControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "OnboardEtherCATControl";
            this.Controls.SetChildIndex(this.panelMain, 0);
            this.panelMain.ResumeLayout(false);
            this.expandablePanelDetailDiagnose.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelSafety.ResumeLayout(false);
            this.panelSafety.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfoTooltip)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panelbuttonRestartCurrentValues.ResumeLayout(false);
            this.panelbuttonRestartDefaultValues.ResumeLayout(false);
            this.panelbuttonStopCommunication.ResumeLayout(false);
            this.panelInProgressLed.ResumeLayout(false);
            this.panelInProgressLed.PerformLayout();
            this.panelCanceledLed.ResumeLayout(false);
            this.panelCanceledLed.PerformLayout();
            this.panelErrorLed.ResumeLayout(false);
            this.panelErrorLed.PerformLayout();
            this.panelMatrix.ResumeLayout(false);
            this.panelMatrix.PerformLayout();
            this.panelStatusMaster.ResumeLayout(false);
            this.panelStatusSlave.ResumeLayout(false);
            this.panelErrorSlave.ResumeLayout(false);
            this.panelErrorSlave.PerformLayout();
            this.panelSlave1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRJ45)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
