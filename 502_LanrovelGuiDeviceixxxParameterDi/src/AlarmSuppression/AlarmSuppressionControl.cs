/*
 * A WinForms user control shows and edits the alarm suppression settings of one device. These
 * settings are held in ten parameters whose IDs are built from 10332 and 1 through 10. After
 * construction, Initialize must run: it builds the row list bound to the grid, subscribes the
 * control to the parameter manager, and hooks connection and write-protection events that recolor
 * the value column and enable or disable the radio buttons. Values reach the rows only through
 * Notify, which fills each row's hex text and fault message from the error list, and the tenth
 * parameter's value decides which radio button is checked. Clicking a radio button writes all bits
 * set or zero to that tenth parameter, the Edit dialog writes changed rows back one by one, and
 * Dispose removes the subscription and the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DorsaVo;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    /// <summary>
    /// Control class in which alarm suppression of the device will managed.
    /// </summary>
    internal class AlarmSuppressionControl : UserControl, IParameterSubscriber
    {
        /// <summary>
        /// Set by Initialize; every event handler and every write reads state for this device, so
        /// Initialize must run before the control receives events or clicks.
        /// </summary>
        private IDevice device;

        /// <summary>
        /// Created in Initialize from the device and used both for looking up the ten parameters
        /// and for every write this control makes.
        /// </summary>
        private ParameterOperationsHelper parameterOperationsHelper;
        /// <summary>
        /// Taken once in Initialize as "anything but Disconnected" and never updated afterwards, so
        /// an offline control ignores later connection events and shows read errors from Notify,
        /// while an online one stays silent on them.
        /// </summary>
        private bool isOnlineDevice;
        /// <summary>
        /// Mirror of the tenth parameter's value, updated only in Notify; it starts at 0, so before
        /// the first notification a click on "suppress selected" writes nothing.
        /// </summary>
        private uint lastAlarmSuppressionParameterValue;

        /// <summary>
        /// Error definitions matched by Number in RefreshSuppressedAlarm to turn a parameter value
        /// into a fault message; also handed to the edit form.
        /// </summary>
        private IEnumerable<LXDError> errorList;

        /// <summary>
        /// Ten rows, one per parameter and in the same order as alarmSuppressionParameters; this
        /// same list is the grid's data source and is passed to the edit form.
        /// </summary>
        private List<SuppressedAlarm> suppressedAlarms;
        private List<IParameter> alarmSuppressionParameters;

        /// <summary>
        /// The two ends of the uint range: 0 in a row means the slot holds no alarm and, in the
        /// tenth parameter, selects the "selected alarms" mode; 4294967295 (uint.MaxValue) in the
        /// tenth parameter selects "suppress all alarms".
        /// </summary>
        private const uint MinimumHexValue = 0u;
        private const uint MaximumHexValue = 4294967295u;

        /// <summary>
        /// Same ID as the tenth row built in InitializeSuppressedAlarmsAndParameters; its value
        /// alone decides the checked radio button, and it is the parameter the radio button clicks
        /// write.
        /// </summary>
        readonly ParameterId lastAlarmSuppressionParameterId = new IndexId(10332, 10);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.RadioButton radioButtonSuppressAllAlarms;
        private System.Windows.Forms.RadioButton radioButtonSuppressSelectedAlarms;
        private System.Windows.Forms.BindingSource bindingSourceSuppressedAlarmsDataGridView;
        /// <summary>
        /// These four columns are created and styled in InitializeComponent but are not added to
        /// the grid's column collection.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Panel panelSuppressSelectedAlarms;
        private System.Windows.Forms.DataGridView dataGridViewSuppressedAlarms;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnAddress;
        /// <summary>
        /// UpdateValueColumnsBackColor finds this column by the name string "HexValue", so renaming
        /// the column breaks the color updates.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn HexValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnFaultMessage;

        #region Engineering resources dependency injection

        /// <summary>
        /// Each service property resolves its service from SystemManager on first read and caches
        /// it in the backing field below, so later reads return the same instance.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        private IApplicationController ApplicationController =>
            applicationController ?? (applicationController = Lanrovel.Engineering.SystemManager.GetService<IApplicationController>());
        private IApplicationController applicationController;

        [Microsoft.Practices.Unity.Dependency]
        private IParameterManager ParameterManager => parameterManager ?? (parameterManager = Lanrovel.Engineering.SystemManager.GetService<IParameterManager>());
        private IParameterManager parameterManager;

        [Microsoft.Practices.Unity.Dependency]
        private IConnectionManager ConnectionManager => connectionManager ?? (connectionManager = Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>());
        private IConnectionManager connectionManager;

        [Microsoft.Practices.Unity.Dependency]
        private IWriteAccessProtectionManager WriteAccessProtectionManager => writeAccessProtectionManager ?? (writeAccessProtectionManager = Lanrovel.Engineering.SystemManager.GetService<IWriteAccessProtectionManager>());
        private IWriteAccessProtectionManager writeAccessProtectionManager;

        #endregion


        /// <summary>
        /// Control class constructor.
        /// </summary>
        public AlarmSuppressionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the control instances.
        /// </summary>
        /// <param name="currentDevice"></param>
        /// <param name="currentErrorList"></param>
        public void Initialize(IDevice currentDevice, IEnumerable<LXDError> currentErrorList)
        {
            this.device = currentDevice;
            this.errorList = currentErrorList;

            // Needs the device field already set, because the helper is built for that device.
            parameterOperationsHelper = new ParameterOperationsHelper(this.device);

            ConnectionState connectionState = ConnectionManager.GetConnectionState(this.device);
            // Connecting also counts as online here; only Disconnected makes the control offline.
            isOnlineDevice = (connectionState != ConnectionState.Disconnected);

            // Must follow the isOnlineDevice assignment, which the color choice reads.
            InitializeValueColumnsBackColor(connectionState);

            // Dispose detaches both of these handlers.
            ConnectionManager.ConnectionStateChanged += ConnectionManager_OnConnectionStateChanged;
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManager_OnWriteAccessProtectionStateChanged;

            // Rows start with only Number, Address and ParameterId filled; values and fault
            // messages arrive through Notify.
            InitializeSuppressedAlarmsAndParameters();
            // Runs last and can only disable the buttons; enabling happens later, in the
            // write-protection event handler.
            InitializeRadiobuttons();
        }

        /// <summary>
        /// Initializes the back color of cells of the value columns based on connection state.
        /// </summary>
        /// <param name="connectionState"></param>
        private void InitializeValueColumnsBackColor(ConnectionState connectionState)
        {
            // Trace: Connected keeps the Khaki default set in InitializeComponent, Connecting gets
            // Colors.ReadError, and Disconnected (offline) gets Control.DefaultBackColor.
            if (isOnlineDevice)
            {
                switch (connectionState)
                {
                    case ConnectionState.Connected:
                        break;
                    default:
                        UpdateValueColumnsBackColor(Colors.ReadError);
                        break;
                }
            }
            else
                UpdateValueColumnsBackColor(Control.DefaultBackColor);
        }

        /// <summary>
        /// Updates color of value column depending on color pass in as parameter.
        /// </summary>
        /// <param name="color"></param>
        private void UpdateValueColumnsBackColor(Color color)
        {
            dataGridViewSuppressedAlarms.Columns["HexValue"].DefaultCellStyle.BackColor = color;
        }

        /// <summary>
        /// Changes the color of the value columns depending on connection state event.
        /// </summary>
        private void ConnectionManager_OnConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Offline controls ignore this event because isOnlineDevice is not refreshed; the
            // state is read for this control's own device, and states not listed leave the color
            // unchanged.
            if (isOnlineDevice)
            {
                switch (ConnectionManager.GetConnectionState(device))
                {
                    case ConnectionState.Disconnected:
                    case ConnectionState.Connecting:
                        UpdateValueColumnsBackColor(Colors.ReadError);
                        break;
                    case ConnectionState.Connected:
                        UpdateValueColumnsBackColor(Colors.DeviceReadOnlyValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Enables or disables the editing of radiobuttons depending on the write access protection state.
        /// </summary>
        private void WriteAccessProtectionManager_OnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Only the Disabled state enables the buttons and any other protection state disables
            // them; the state is read for this control's device, not taken from the event
            // arguments.
            if (WriteAccessProtectionManager.GetWriteAccessProtectionState(device) == WriteProtectionState.Disabled)
                EnableRadioButtons();
            else
                DisableRadioButtons();
        }

        /// <summary>
        /// Enables the editing of radiobuttons.
        /// </summary>
        private void EnableRadioButtons()
        {
            // The chained assignment sets the same value on both buttons.
            radioButtonSuppressAllAlarms.Enabled = radioButtonSuppressSelectedAlarms.Enabled = true;
        }

        /// <summary>
        /// Disables the editing of radiobuttons.
        /// </summary>
        private void DisableRadioButtons()
        {
            radioButtonSuppressAllAlarms.Enabled = radioButtonSuppressSelectedAlarms.Enabled = false;
        }

        /// <summary>
        /// Initializes the list of alarm suppression parameters and their corresponding suppressed alarms. Also subscribes the instance of AlarmSuppressionControl to be aware
        /// of changes in alarm suppression parameter values.
        /// </summary>
        private void InitializeSuppressedAlarmsAndParameters()
        {
            suppressedAlarms = new List<SuppressedAlarm>();
            alarmSuppressionParameters = new List<IParameter>();

            // Builds exactly ten entries, index 1 through 10; each row's Number equals its index
            // and its Address is the ID string.
            for (int index = 1; index <= 10; index++)
            {
                var id = new IndexId(10332, index);

                suppressedAlarms.Add(new SuppressedAlarm { Number = index, Address = id.IdString, ParameterId = id });
                // Parameters are added in the same order as the rows, so position n in both lists
                // refers to the same ID.
                alarmSuppressionParameters.Add(parameterOperationsHelper.GetParameter(id));
            }

            // The grid is bound to the list object itself, so changes to row properties appear
            // only after a ResetBindings call, as Notify makes.
            bindingSourceSuppressedAlarmsDataGridView.DataSource = suppressedAlarms;
            // From here Notify receives results for the ten parameters; Dispose unsubscribes with
            // this same list.
            ParameterManager.Subscribe(this, alarmSuppressionParameters);
        }

        /// <summary>
        /// Runs each time the value of a alarm suppression parameter changes. Parameter value changes may be related to progressive write/read processes or have been made
        /// from Engineering itself via firing X-Pkts or other devices in the project. Therefore, depending on the situation, the previously selected
        /// radiobutton may remain selected, or the other one may be selected.
        /// </summary>
        /// <param name="parameterResult"></param>
        public void Notify(IParameterResult parameterResult)
        {
            // On a read error an online control returns without a message, while an offline one
            // shows a message box naming the failed parameter.
            if (parameterResult.HasError)
            {
                if (isOnlineDevice)
                    return;

                ShowErrorMessage(OperationType.Read, parameterResult.Parameter.Id);
            }
            else
            {
                // The row is matched by ParameterId among the ten rows built at initialization.
                SuppressedAlarm updatedAlarm = suppressedAlarms.Find(alarm => alarm.ParameterId == parameterResult.Parameter.Id);

                RefreshSuppressedAlarm(updatedAlarm, parameterResult);
                // ResetBindings(false) makes the grid reread every row; false means the set of
                // properties is unchanged.
                bindingSourceSuppressedAlarmsDataGridView.ResetBindings(false);

                // Only the tenth parameter drives the radio buttons; every other row stops here
                // after its grid update.
                if (updatedAlarm.ParameterId != lastAlarmSuppressionParameterId)
                    return;

                lastAlarmSuppressionParameterValue = updatedAlarm.Value;
                // Setting Checked from code raises CheckedChanged but not Click, so this does not
                // run the Click handlers' writes.
                CheckAppropriateRadioButton();
            }
        }

        /// <summary>
        /// Checks the radiobutton with the corresponding value of the last alarm suppression parameter. Also, changes the visibility of quick-access panel
        /// based on value of the last alarm suppression parameter.
        /// </summary>
        private void CheckAppropriateRadioButton()
        {
            // Example: 4294967295 checks "suppress all" and hides the panel; 0 or any other value
            // checks "suppress selected" and shows it.
            if (lastAlarmSuppressionParameterValue.Equals(MaximumHexValue))
                radioButtonSuppressAllAlarms.Checked = true;
            else
                radioButtonSuppressSelectedAlarms.Checked = true;

            SetSuppressedSelectedAlarmsPanelVisibility();
        }

        /// <summary>
        /// Updates value of hex and hex value fields of SuppressedAlarm instance considering the PkvStatus of associated ParameterValue.
        /// </summary>
        /// <param name="suppressedAlarm"></param>
        /// <param name="result"></param>
        private void RefreshSuppressedAlarm(SuppressedAlarm suppressedAlarm, IParameterResult result)
        {
            // Convert.ToUInt32 throws if the raw value is negative, larger than uint.MaxValue or
            // not convertible.
            uint value = Convert.ToUInt32(result.ParameterValue.Value);

            suppressedAlarm.Value = value;
            // The hex column shows ValueText as the parameter delivers it, while Value stays
            // numeric for the error lookup and for writes.
            suppressedAlarm.HexValue = result.ParameterValue.ValueText;

            // Zero means the slot holds no alarm: it shows "-" and skips the error lookup.
            if (value == MinimumHexValue)
            {
                suppressedAlarm.FaultMessage = "-";
                return;
            }

            // Takes the first error whose Number equals the value; if none matches, the row shows
            // Resource.UnknownFault.
            LXDError lxdError = errorList.FirstOrDefault(error => error.Number == value);
            suppressedAlarm.FaultMessage = lxdError != null ? lxdError.GetLocalizedCDATA(CultureInfo.CurrentUICulture) : Resource.UnknownFault;
        }

        /// <summary>
        /// Disables the editing of radiobuttons if certain application switches or write access conditions are in effect.
        /// </summary>
        private void InitializeRadiobuttons()
        {
            bool isDeviceReplacementSwitchSet = ApplicationController.IsSwitchSet(ApplicationSwitches.DeviceReplacementDetected);
            bool isWriteAccessProtected = WriteAccessProtectionManager.GetWriteAccessProtectionState(device) != WriteProtectionState.Disabled;

            // Either condition disables both buttons; otherwise they keep the enabled state they
            // had at construction.
            if (isDeviceReplacementSwitchSet || isWriteAccessProtected)
                DisableRadioButtons();
        }

        /// <summary>
        /// Overridden method that dispose the parameters and subscribers when the dialog is closing.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container owns the binding source created in InitializeComponent.
                components?.Dispose();

                // The list is null when Initialize never ran, and Unsubscribe is skipped in that
                // case.
                if (alarmSuppressionParameters != null)
                    ParameterManager.Unsubscribe(this, alarmSuppressionParameters);

                // Removing a handler that was never attached has no effect in C#, but these lines
                // still resolve the services through the lazy properties.
                ConnectionManager.ConnectionStateChanged -= ConnectionManager_OnConnectionStateChanged;
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_OnWriteAccessProtectionStateChanged;
            }

            base.Dispose(disposing);
        }

        #region Events

        /// <summary>
        /// Writes the value that suppresses all alarms and displays an error window if the write operation fails.
        /// </summary>
        private void RadioButtonSuppressAllAlarms_Click(object sender, EventArgs e)
        {
            // Click runs after the button has become checked; the write happens only when the
            // stored value differs, so clicking the already checked button writes nothing, and the
            // stored value itself changes only through Notify.
            if (radioButtonSuppressAllAlarms.Checked && lastAlarmSuppressionParameterValue != MaximumHexValue)
            {
                if (parameterOperationsHelper.WriteParameter(lastAlarmSuppressionParameterId, MaximumHexValue).HasError)
                    ShowErrorMessage(OperationType.Write, lastAlarmSuppressionParameterId);
            }

            // Panel visibility follows the checked state whether or not the write succeeded.
            SetSuppressedSelectedAlarmsPanelVisibility();
        }

        /// <summary>
        /// Sets the visibility of the panel to the checked state of its corresponding radiobutton.
        /// </summary>
        private void SetSuppressedSelectedAlarmsPanelVisibility()
        {
            panelSuppressSelectedAlarms.Visible = radioButtonSuppressSelectedAlarms.Checked;
        }

        /// <summary>
        /// Writes the value that allows suppressing selected alarms and displays an error window if the write operation fails.
        /// </summary>
        private void RadioButtonSuppressSelectedAlarms_Click(object sender, EventArgs e)
        {
            // Example: with a stored 4294967295 a click writes 0 to the tenth parameter; with a
            // stored 0 nothing is written.
            if (radioButtonSuppressSelectedAlarms.Checked && lastAlarmSuppressionParameterValue != MinimumHexValue)
            {
                if (parameterOperationsHelper.WriteParameter(lastAlarmSuppressionParameterId, MinimumHexValue).HasError)
                    ShowErrorMessage(OperationType.Write, lastAlarmSuppressionParameterId);
            }

            SetSuppressedSelectedAlarmsPanelVisibility();
        }

        /// <summary>
        /// Opens the form responsible for editing alarm suppression instances of each parameter when edit button is clicked.
        /// </summary>
        private void ButtonEdit_Click(object sender, EventArgs e)
        {
            // The form receives the live row list; the alarms to write come back from
            // GetUpdatedAlarms.
            var alarmSuppressionEditForm = new AlarmSuppressionEditForm(device, suppressedAlarms, errorList);

            DialogResult dialogResult = alarmSuppressionEditForm.ShowDialog();
            // The switch is read after the dialog closes, so if it is set while the dialog is
            // open, nothing is written.
            bool isDeviceReplacementSwitchSet = ApplicationController.IsSwitchSet(ApplicationSwitches.DeviceReplacementDetected);

            if (dialogResult == DialogResult.OK && !isDeviceReplacementSwitchSet)
                UpdateSuppressedAlarms(alarmSuppressionEditForm.GetUpdatedAlarms());
        }

        /// <summary>
        /// Updates the value of suppressed parameters and suppressed alarms selected by users through the edit form. Then shows an error message
        /// listing the parameters whose write operation failed.
        /// </summary>
        /// <param name="updatedAlarms"></param>
        private void UpdateSuppressedAlarms(IEnumerable<SuppressedAlarm> updatedAlarms)
        {
            // Each alarm is written separately; a failure does not stop the remaining writes, and
            // one message lists every failed ID.
            var erroneousParameterIds = new List<ParameterId>();

            foreach (SuppressedAlarm updatedAlarm in updatedAlarms)
            {
                if (parameterOperationsHelper.WriteParameter(updatedAlarm.ParameterId, updatedAlarm.Value).HasError)
                    erroneousParameterIds.Add(updatedAlarm.ParameterId);
            }

            // No message appears when every write succeeds or when the form returned no alarms.
            if (erroneousParameterIds.Any())
                ShowErrorMessage(OperationType.Write, erroneousParameterIds);
        }

        #endregion

        #region Message Boxes

        /// <summary>
        /// Displays an error message notifying the failure of operation on a certain parameter.
        /// </summary>
        private static void ShowErrorMessage(OperationType operationType, ParameterId erroneousParameterId)
        {
            // OperationType picks the message text, and the failed parameter's ID string follows
            // on the next line.
            string errorMessage = operationType == OperationType.Read ? Resource.ReadOperationErrorMessage : Resource.WriteOperationErrorMessage;

            MessageBox.Show(
                $"{errorMessage}\n{erroneousParameterId.IdString}",
                Resource.ParameterError, MessageBoxButtons.OK, MessageBoxIcon.Error
            );
        }

        /// <summary>
        /// Displays an error message notifying the failure of operation on defined parameters. The message includes the index of the record that has been failed to set.
        /// </summary>
        private static void ShowErrorMessage(OperationType operationType, IList<ParameterId> erroneousParameterIds)
        {
            string errorMessage = operationType == OperationType.Read ? Resource.ReadOperationErrorMessage : Resource.WriteOperationErrorMessage;

            // 200 is only the initial capacity; the builder grows if the list is longer.
            var erroneousParameterIdBuilder = new StringBuilder(200);
            erroneousParameterIdBuilder.AppendLine(errorMessage);

            // Trace: IDs A to G give "A, B, C, D, E," then a line break, then "F, G"; three IDs
            // give "A, B, C". So at most five IDs fit on the first line, and every ID from the
            // sixth on goes on the second.
            for (int item = 0; item < erroneousParameterIds.Count; item++)
            {
                if (item > 0)
                {
                    if (item == 4)
                        erroneousParameterIdBuilder.AppendLine(", " + erroneousParameterIds[item].IdString + ",");
                    else if (item == 5)
                        erroneousParameterIdBuilder.Append(erroneousParameterIds[item].IdString);
                    else
                        erroneousParameterIdBuilder.Append(", " + erroneousParameterIds[item].IdString);
                }
                else
                    erroneousParameterIdBuilder.Append(erroneousParameterIds[item].IdString);
            }

            // The message box is modal and blocks until the user confirms it.
            MessageBox.Show(erroneousParameterIdBuilder.ToString(), Resource.ParameterError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the child controls and applies localized layout from resources; the grid is
        /// read-only and generates no columns itself, its four columns bind to SuppressedAlarm
        /// properties by DataPropertyName, and the HexValue column's Khaki background set here is
        /// the color kept while a device is Connected at Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmSuppressionControl));
            System.Windows.Forms.DataGridViewCellStyle alternatingRowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle hexValueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.labelHeading = new System.Windows.Forms.Label();
            this.radioButtonSuppressAllAlarms = new System.Windows.Forms.RadioButton();
            this.radioButtonSuppressSelectedAlarms = new System.Windows.Forms.RadioButton();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.panelSuppressSelectedAlarms = new System.Windows.Forms.Panel();
            this.dataGridViewSuppressedAlarms = new System.Windows.Forms.DataGridView();
            this.columnNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HexValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnFaultMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSourceSuppressedAlarmsDataGridView = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelSuppressSelectedAlarms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSuppressedAlarms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSuppressedAlarmsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHeading
            // 
            resources.ApplyResources(this.labelHeading, "labelHeading");
            this.labelHeading.Name = "labelHeading";
            // 
            // radioButtonSuppressAllAlarms
            // 
            resources.ApplyResources(this.radioButtonSuppressAllAlarms, "radioButtonSuppressAllAlarms");
            this.radioButtonSuppressAllAlarms.Name = "radioButtonSuppressAllAlarms";
            this.radioButtonSuppressAllAlarms.TabStop = true;
            this.radioButtonSuppressAllAlarms.UseVisualStyleBackColor = true;
            this.radioButtonSuppressAllAlarms.Click += new System.EventHandler(this.RadioButtonSuppressAllAlarms_Click);
            // 
            // radioButtonSuppressSelectedAlarms
            // 
            resources.ApplyResources(this.radioButtonSuppressSelectedAlarms, "radioButtonSuppressSelectedAlarms");
            this.radioButtonSuppressSelectedAlarms.Name = "radioButtonSuppressSelectedAlarms";
            this.radioButtonSuppressSelectedAlarms.TabStop = true;
            this.radioButtonSuppressSelectedAlarms.UseVisualStyleBackColor = true;
            this.radioButtonSuppressSelectedAlarms.Click += new System.EventHandler(this.RadioButtonSuppressSelectedAlarms_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.ButtonEdit_Click);
            // 
            // panelSuppressSelectedAlarms
            // 
            this.panelSuppressSelectedAlarms.Controls.Add(this.dataGridViewSuppressedAlarms);
            this.panelSuppressSelectedAlarms.Controls.Add(this.buttonEdit);
            resources.ApplyResources(this.panelSuppressSelectedAlarms, "panelSuppressSelectedAlarms");
            this.panelSuppressSelectedAlarms.Name = "panelSuppressSelectedAlarms";
            // 
            // dataGridViewSuppressedAlarms
            // 
            this.dataGridViewSuppressedAlarms.AllowUserToAddRows = false;
            this.dataGridViewSuppressedAlarms.AllowUserToDeleteRows = false;
            this.dataGridViewSuppressedAlarms.AllowUserToResizeRows = false;
            alternatingRowsCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSuppressedAlarms.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
            this.dataGridViewSuppressedAlarms.AutoGenerateColumns = false;
            this.dataGridViewSuppressedAlarms.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewSuppressedAlarms.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            this.dataGridViewSuppressedAlarms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewSuppressedAlarms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnNumber,
            this.columnAddress,
            this.HexValue,
            this.columnFaultMessage});
            this.dataGridViewSuppressedAlarms.DataSource = this.bindingSourceSuppressedAlarmsDataGridView;
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSuppressedAlarms.DefaultCellStyle = defaultCellStyle;
            resources.ApplyResources(this.dataGridViewSuppressedAlarms, "dataGridViewSuppressedAlarms");
            this.dataGridViewSuppressedAlarms.MultiSelect = false;
            this.dataGridViewSuppressedAlarms.Name = "dataGridViewSuppressedAlarms";
            this.dataGridViewSuppressedAlarms.ReadOnly = true;
            this.dataGridViewSuppressedAlarms.RowHeadersVisible = false;
            this.dataGridViewSuppressedAlarms.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSuppressedAlarms.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // columnNumber
            // 
            this.columnNumber.DataPropertyName = "Number";
            this.columnNumber.DividerWidth = 1;
            resources.ApplyResources(this.columnNumber, "columnNumber");
            this.columnNumber.Name = "columnNumber";
            this.columnNumber.ReadOnly = true;
            // 
            // columnAddress
            // 
            this.columnAddress.DataPropertyName = "Address";
            this.columnAddress.DividerWidth = 1;
            resources.ApplyResources(this.columnAddress, "columnAddress");
            this.columnAddress.Name = "columnAddress";
            this.columnAddress.ReadOnly = true;
            // 
            // HexValue
            // 
            this.HexValue.DataPropertyName = "HexValue";
            hexValueCellStyle.BackColor = System.Drawing.Color.Khaki;
            this.HexValue.DefaultCellStyle = hexValueCellStyle;
            this.HexValue.DividerWidth = 1;
            resources.ApplyResources(this.HexValue, "HexValue");
            this.HexValue.Name = "HexValue";
            this.HexValue.ReadOnly = true;
            // 
            // columnFaultMessage
            // 
            this.columnFaultMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnFaultMessage.DataPropertyName = "FaultMessage";
            this.columnFaultMessage.DividerWidth = 1;
            resources.ApplyResources(this.columnFaultMessage, "columnFaultMessage");
            this.columnFaultMessage.Name = "columnFaultMessage";
            this.columnFaultMessage.ReadOnly = true;
            // 
            // bindingSourceSuppressedAlarmsDataGridView
            // 
            this.bindingSourceSuppressedAlarmsDataGridView.DataSource = typeof(SuppressedAlarm);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DividerWidth = 1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DividerWidth = 1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DividerWidth = 1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DividerWidth = 1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // AlarmSuppressionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonSuppressSelectedAlarms);
            this.Controls.Add(this.radioButtonSuppressAllAlarms);
            this.Controls.Add(this.labelHeading);
            this.Controls.Add(this.panelSuppressSelectedAlarms);
            this.Name = "AlarmSuppressionControl";
            this.panelSuppressSelectedAlarms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSuppressedAlarms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSuppressedAlarmsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
