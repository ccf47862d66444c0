/*
 * Displays and edits trigger source 1 of a bound data set: its type and source name, trigger
 * level, edge and delay. InitializeControl binds the data set, subscribes to its channel updates
 * and fills the edge list, and UpdateControl copies the stored trigger settings back into the
 * fields. Edits go through the Validating and SelectedIndexChanged handlers, which stop a running
 * online measurement before writing into the trigger specification; the Validated handlers then
 * call UpdateControl so the fields show what was actually stored. The initComponent and
 * updateActive flags are shared by the handlers to silence them during setup and to prevent nested
 * refreshes. Error paths, the source dialog and ValidateTriggerControl use the session, so
 * SetSession has to be called with a session before they run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core.Dialogs;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Core.Controls
{
    public partial class TriggerControl : UserControl
    {
        #region Members and Constants

        /// <summary>
        /// Index of the trigger source this control works on; it is passed to GetTriggerSource,
        /// UpdateTriggerSource and the source dialog, so every read and write targets the same
        /// slot.
        /// </summary>
        public const int TriggerSource1 = 1;
        /// <summary>
        /// Bound data set. InitializeControl sets it and moves the ChannelsUpdated subscription to
        /// it; the DataSet property setter only assigns it, with no subscription and no refresh.
        /// </summary>
        private IDataSet dataSet;
        /// <summary>
        /// Created once in the constructor so the same delegate is attached to a new data set and
        /// detached from the previous one in InitializeControl.
        /// </summary>
        private EventHandler<Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs> channelsUpdatedHandler;
        /// <summary>
        /// Null until SetSession receives a non-null session; every service lookup, including those
        /// in the catch blocks, goes through it.
        /// </summary>
        private ISession currentSession;
        /// <summary>
        /// Shows the full content of txtForcetrigger as a tooltip, refreshed at the end of each
        /// UpdateControl pass.
        /// </summary>
        private ToolTip triggerToolTip;
        /// <summary>
        /// While true, the click, edge-change and validating handlers return at once, so controls
        /// filled by code are not written back into the trigger specification. After
        /// InitializeControl(null) it stays true, so those handlers remain inactive until a later
        /// call with a data set.
        /// </summary>
        private bool initComponent;
        /// <summary>
        /// Re-entry guard. It is set during UpdateControl and during txtBxTriggerValue_Validating;
        /// while it is set, UpdateControl and txtBxTriggerValue_Enter return without changing any
        /// field.
        /// </summary>
        private bool updateActive;
        /// <summary>
        /// Inclusive delay range checked in txtBxDelay_Validating and ValidateTriggerControl: with
        /// these bounds, -100 and 400 are accepted, while -101 and 401 are rejected.
        /// </summary>
        private const int TriggerDelayMinimum = -100;
        private const int TriggerDelayMaximum = 400;
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor sets initComponent around InitializeComponent, so any handler raised
        /// while the designer code sets properties returns early. The flag is cleared only once the
        /// handler delegate and the tooltip exist.
        /// </summary>
        public TriggerControl()
        {
            initComponent = true;
            InitializeComponent();
            channelsUpdatedHandler = Channels_ChannelsUpdated;
            triggerToolTip = new ToolTip();
            initComponent = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the data set.
        /// </summary>
        /// <value>The data set.</value>
        public IDataSet DataSet
        {
            get { return dataSet; }
            // Assigning here does not subscribe to ChannelsUpdated and does not refresh the
            // fields; UpdateControl has to run afterwards for the display to follow.
            set { dataSet = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        public void InitializeControl(IDataSet dataSet)
        {
            // Any failure during binding is reported through the session's exception service, so a
            // session must already be set.
            try
            {

                // Clearing and refilling cmbEdge can change its selection; with the flag set,
                // cmbEdge_SelectedIndexChanged returns before it reads the trigger specification.
                initComponent = true;
                // With no data set, the control is disabled and its fields are blanked. The
                // previously bound data set, if there is one, stays in the field and keeps its
                // subscription, and initComponent stays true because the method returns before
                // resetting it.
                if (dataSet == null)
                {
                    Enabled = false;
                    txtBxDelay.Text = string.Empty;
                    cmbEdge.Items.Clear();
                    txtBxTriggerValue.Text = string.Empty;
                    txtForcetrigger.Text = string.Empty;
                    return;
                }
                // The handler is detached from the old data set before rebinding. Binding the same
                // data set again detaches and then reattaches it, so the handler is attached only
                // once.
                if (this.dataSet != null)
                {
                    this.dataSet.Channels.ChannelsUpdated -= channelsUpdatedHandler;
                }
                this.dataSet = dataSet;
                this.dataSet.Channels.ChannelsUpdated += channelsUpdatedHandler;
                // Only an OnlineDataSet is editable; any other data set is shown read-only.
                // Changing Enabled also raises EnabledChanged, which recolors the fields.
                if (this.dataSet is OnlineDataSet)
                {
                    Enabled = true;
                }
                else
                {
                    Enabled = false;
                }
                // The edge list is rebuilt on each call in the order Positive, Negative, Any.
                // UpdateControl later selects the entry whose Value matches the stored edge, not
                // an entry by index.
                cmbEdge.Items.Clear();
                cmbEdge.Items.Add(new ComboBoxItem(TriggerEdge.Positive, Strings.PosEdge));
                cmbEdge.Items.Add(new ComboBoxItem(TriggerEdge.Negative, Strings.NegEdge));
                cmbEdge.Items.Add(new ComboBoxItem(TriggerEdge.Any, Strings.ChangeEdge));
                // The flag is cleared before UpdateControl. Its SelectedItem assignment then
                // reaches cmbEdge_SelectedIndexChanged, which finds the edge unchanged and
                // returns.
                initComponent = false;
                UpdateControl();
            }
            catch (Exception)
            {
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.TriggerInitError);
            }
        }
        /// <summary>
        /// Handles the Click event of the btnChangeForceTrigger control.
        /// Triggers can be changed with the dialog 'EditTriggerSourceDialog'
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnChangeForceTrigger_Click(object sender, EventArgs e)
        {
            // Clicks during initialization are ignored; the check sits inside the try, so any
            // later failure ends in the message box below.
            IDeviceOperations deviceOperation = null;
            try
            {
                if (initComponent)
                {
                    return;
                }
                // The dialog receives the session and is preloaded from the data set's trigger
                // source 1.
                EditTriggerSourceDialog editTriggerSource = new EditTriggerSourceDialog(currentSession);
                editTriggerSource.InitializeControls(dataSet, TriggerSource1);
                // Nothing changes unless the dialog closes with OK; cancelling leaves the
                // specification and the measurement untouched.
                if ((DialogResult.OK == editTriggerSource.ShowDialog()))
                {
                    //Stop any transfer before applying changes
                    if (dataSet is OnlineDataSet)
                    {
                        OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                        // A running measurement is stopped before the trigger source is replaced;
                        // it is not restarted by this method.
                        if (onlineDataSet.IsMeasuring)
                        {
                            onlineDataSet.StopDatalogger();
                        }
                    }
                    ITriggerSource triggerSource = null;
                    deviceOperation = currentSession.GetSystemService<IDeviceOperations>();
                    // Maps the dialog's choice to a trigger source object from the device
                    // operations service. None, and any type not listed, yields a source created
                    // with a null argument, which the display treats as a forced trigger.
                    switch (editTriggerSource.SelectedTriggerType)
                    {
                        case TriggerType.Channel:
                            triggerSource = deviceOperation.GetTriggerSource(TriggerType.Channel, editTriggerSource.SelectedChannel);
                            break;
                        case TriggerType.Variable:
                            triggerSource = deviceOperation.GetTriggerSource(TriggerType.Variable, editTriggerSource.SelectedVariable);
                            break;
                        case TriggerType.None:
                        default:
                            triggerSource = deviceOperation.GetTriggerSource(TriggerType.None, null);
                            break;
                    }
                    // Replaces trigger source 1 in the specification; the edge and level below are
                    // then set on the same object.
                    dataSet.TriggerSpecifications.UpdateTriggerSource(TriggerSource1, triggerSource);

                    #region TriggerEdge
                    // Only channel and variable sources receive an edge; a forced trigger keeps
                    // the edge it was created with.
                    if (triggerSource.TriggerType == TriggerType.Channel || triggerSource.TriggerType == TriggerType.Variable)
                    {
                        // When no edge is selected, the source defaults to a positive edge;
                        // otherwise it takes the Value of the selected combo item.
                        if (cmbEdge.SelectedItem == null)
                        {
                            triggerSource.TriggerEdge = TriggerEdge.Positive;
                        }
                        else
                        {
                            triggerSource.TriggerEdge = (TriggerEdge)((ComboBoxItem)cmbEdge.SelectedItem).Value;
                        }
                        // For a boolean source, the level follows the edge: Negative gives 0 and
                        // Positive gives 1. Any is not kept, so a boolean channel chosen while the
                        // combo shows Any ends up with a Positive edge and level 1.
                        if (triggerSource.SystemMappedDataType == typeof(bool))
                        {
                            if (triggerSource.TriggerEdge == TriggerEdge.Negative)
                            {
                                triggerSource.TriggerValueIntern = 0;
                            }
                            else if (triggerSource.TriggerEdge == TriggerEdge.Positive)
                            {
                                triggerSource.TriggerValueIntern = 1;
                            }
                            else
                            {
                                triggerSource.TriggerValueIntern = 1;
                                triggerSource.TriggerEdge = TriggerEdge.Positive;
                            }
                        }
                        // No UpdateControl call follows here; the fields show the new source once
                        // UpdateControl runs again, for example from a Validated handler or a
                        // ChannelsUpdated notification.
                        txtBxDelay.Select();
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the dialog or the device operations service, is
                // shown with its message in a box owned by the engineer service's parent form.
                MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, ex.Message, Strings.Trend,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Channels the channels updated.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Channels_ChannelsUpdated(object sender, Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs e)
        {
            // Refreshes the fields whenever the bound data set reports channel changes. A trigger
            // channel that no longer resolves is then shown as channel "0" with an empty level.
            // Errors are shown but not passed on.
            try
            {
                UpdateControl();
            }
            catch (Exception)
            {
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError("Error in updating trigger settings.");
            }
        }
        /// <summary>
        /// Triggers the control_ enabled changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TriggerControl_EnabledChanged(object sender, EventArgs e)
        {
            // Enabled fields use the Window background. When disabled, the text boxes turn
            // ControlLight and the combo turns Control. UpdateControl also sets the combo's
            // background, so whichever of the two runs last decides it.
            if (Enabled)
            {
                txtForcetrigger.BackColor = System.Drawing.SystemColors.Window;
                txtBxTriggerValue.BackColor = System.Drawing.SystemColors.Window;
                txtBxDelay.BackColor = System.Drawing.SystemColors.Window;
                cmbEdge.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                txtForcetrigger.BackColor = System.Drawing.SystemColors.ControlLight;
                txtBxTriggerValue.BackColor = System.Drawing.SystemColors.ControlLight;
                txtBxDelay.BackColor = System.Drawing.SystemColors.ControlLight;
                cmbEdge.BackColor = System.Drawing.SystemColors.Control;
            }
        }
        /// <summary>
        /// Sets the session.
        /// </summary>
        /// <param name="session">The session.</param>
        public void SetSession(ISession session)
        {
            // A null session is ignored and the previous one is kept; before the first non-null
            // call, no session is present.
            if (session != null)
            {
                currentSession = session;
            }
        }
        /// <summary>
        /// Sets user unit in label
        /// </summary>
        /// <param name="variable">Variable</param>
        private void SetUserUnit(IVariable variable)
        {
            try
            {
                // The label is cleared first, so a variable without a unit, or with a
                // whitespace-only unit, leaves it empty instead of showing the previous unit.
                lblTriggerValueUnit.Text = String.Empty;
                if (variable != null && variable.UserUnit != null && !String.IsNullOrEmpty(variable.UserUnit.Trim()))
                {
                    // Wraps the unit in brackets; for example, a UserUnit of "mV" is displayed as
                    // "[mV]". Any exception here is swallowed and leaves the label empty.
                    lblTriggerValueUnit.Text = String.Format(CultureSettings.RegionalSettings, "[{0}]", variable.UserUnit);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Handles the KeyDown event of the txtBxTriggerValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        void OnCommanKeyDown(object sender, KeyEventArgs e)
        {
            // On Enter, validation runs directly with a fresh CancelEventArgs whose Cancel result
            // is ignored, so focus stays in the box. The UpdateControl that follows shows the
            // stored level: with a channel range of 0 to 10, typing 15 stores nothing and the box
            // reverts to the old value.
            if (e.KeyCode == Keys.Enter)
            {
                // Initiate Validating event
                this.txtBxTriggerValue_Validating(sender, new CancelEventArgs());
                // if the validating event is true, then the focus is lost and hence original data will be restored, and UpdateControl is applicable only for Invalid input.
                this.UpdateControl();
            }
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the cmbEdge control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cmbEdge_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made while initComponent is set, such as clearing and refilling
            // the items, are not applied.
            if (initComponent)
            {
                return;
            }
            ComboBoxItem selectedItemData = null;
            selectedItemData = (ComboBoxItem)cmbEdge.SelectedItem;
            ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource(TriggerSource1);
            // Returns when the chosen edge is already stored. This is what makes UpdateControl's
            // own SelectedItem assignment harmless, and it avoids stopping a measurement for no
            // change.
            if (triggerSource.TriggerEdge == (TriggerEdge)selectedItemData.Value)
            {
                return;
            }

            //Stop any transfer before applying changes
            if (dataSet is OnlineDataSet)
            {
                OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                // A running online measurement is stopped before the new edge is written.
                if (onlineDataSet.IsMeasuring)
                {
                    onlineDataSet.StopDatalogger();
                }
            }

            #region Variable
            // For a variable source, the edge is always stored. If the variable is boolean, the
            // level follows it: Negative sets 0 and Positive sets 1, while Any leaves the level as
            // it was.
            if (triggerSource.TriggerType == TriggerType.Variable)
            {
                triggerSource.TriggerEdge = (TriggerEdge)selectedItemData.Value;
                if (((TriggerEdge)selectedItemData.Value == TriggerEdge.Negative) && (triggerSource.Variable.SystemMappedDataType == typeof(bool)))
                {
                    triggerSource.TriggerValueIntern = 0;
                }
                else if (((TriggerEdge)selectedItemData.Value == TriggerEdge.Positive) && (triggerSource.Variable.SystemMappedDataType == typeof(bool)))
                {
                    triggerSource.TriggerValueIntern = 1;
                }
            }
                #endregion
                #region Channel
            else if (triggerSource.TriggerType == TriggerType.Channel)
            {
                // For a channel source, the edge is stored even when the channel number no longer
                // resolves; the boolean level adjustment is applied only when the channel is
                // found.
                IChannel triggerChannel = null;
                triggerSource.TriggerEdge = (TriggerEdge)selectedItemData.Value;
                triggerChannel = dataSet.Channels.GetChannel(triggerSource.ChannelNumber);
                if (triggerChannel != null)
                {
                    if (((TriggerEdge)selectedItemData.Value == TriggerEdge.Negative) && (triggerChannel.Variable.SystemMappedDataType == typeof(bool)))
                    {
                        triggerSource.TriggerValueIntern = 0;
                    }
                    else if (((TriggerEdge)selectedItemData.Value == TriggerEdge.Positive) && (triggerChannel.Variable.SystemMappedDataType == typeof(bool)))
                    {
                        triggerSource.TriggerValueIntern = 1;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Handles the Validating event of the txtBxDelay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void txtBxDelay_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Programmatic text changes during initialization are not validated.
                if (initComponent) return;

                // Text that is not an integer only produces a plain message; e.Cancel is not set,
                // so focus can leave, and txtBxDelay_Validated restores the stored delay through
                // UpdateControl.
                if (Utility.IsInt(txtBxDelay.Text))
                {
                    int triggerDelay = Convert.ToInt32(txtBxDelay.Text, CultureSettings.RegionalSettings);
                    // An unchanged delay is neither rewritten nor a reason to stop the
                    // measurement.
                    if (dataSet.TriggerSpecifications.TriggerDelay == triggerDelay)
                    {
                        return;
                    }

                    // The range check is inclusive: -100 is stored, while -101 shows a warning
                    // with both limits. The stored delay is kept and e.Cancel is not set, so the
                    // following UpdateControl puts the old value back.
                    if (triggerDelay >= TriggerDelayMinimum && triggerDelay <= TriggerDelayMaximum)
                    {
                        //Stop any transfer before applying changes
                        if (dataSet is OnlineDataSet)
                        {
                            OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                            if (onlineDataSet.IsMeasuring)
                            {
                                onlineDataSet.StopDatalogger();
                            }
                        }
                        // The delay is written only after any running measurement has been
                        // stopped.
                        dataSet.TriggerSpecifications.TriggerDelay = triggerDelay;
                    }
                    else
                    {
                        MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                            String.Format(CultureSettings.RegionalSettings, Strings.TrigLimit,
                                          TriggerDelayMinimum.ToString(CultureSettings.RegionalSettings), TriggerDelayMaximum.ToString(CultureSettings.RegionalSettings)),
                                          Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                                    "Input string is not in a correct format.");
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged and shown, and validation is cancelled so that
                // focus stays in the delay box.
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError("Error validating input.", ex);
                MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.TrigDelayFaulty,
                                Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Handles the Validating event of the txtBxTriggerValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void txtBxTriggerValue_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (initComponent) return;

                // The flag is held for the whole method and cleared in finally, including on the
                // early returns. Any UpdateControl reached while the level is being written, for
                // example from a ChannelsUpdated notification, therefore returns without touching
                // the fields.
                updateActive = true;

                ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource(TriggerSource1);
                // Text that does not parse as a double is ignored without a message; the Validated
                // refresh then shows the stored level again.
                if (Utility.IsDouble(txtBxTriggerValue.Text))
                {
                    double triggerValue = Convert.ToDouble(txtBxTriggerValue.Text, CultureSettings.RegionalSettings);
                    // The comparison is an exact double comparison against the stored user value.
                    // An equal value causes no write and no measurement stop.
                    if (triggerSource.TriggerValueUser == triggerValue)
                    {
                        return;
                    }
                    // A channel source is checked against its channel variable's user range. If
                    // the channel cannot be found, nothing is stored.
                    if (triggerSource.TriggerType == TriggerType.Channel)
                    {
                        IChannel channel = null;
                        channel = dataSet.Channels.GetChannel(triggerSource.ChannelNumber);
                        if (channel == null)
                        {
                            return;
                        }
                        // The range is inclusive: with UserMinValue 0 and UserMaxValue 10, the
                        // value 10 is stored, while 10.5 is dropped silently, with no message and
                        // no cancel.
                        if ((triggerValue <= channel.Variable.UserMaxValue) && (triggerValue >= channel.Variable.UserMinValue))
                        {
                            //Stop any transfer before applying changes
                            if (dataSet is OnlineDataSet)
                            {
                                OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                                if (onlineDataSet.IsMeasuring)
                                {
                                    onlineDataSet.StopDatalogger();
                                }
                            }
                            triggerSource.TriggerValueUser = triggerValue;
                        }
                    }
                    else if ((triggerSource.TriggerType == TriggerType.Variable) && (triggerValue <= triggerSource.Variable.UserMaxValue) && (triggerValue >= triggerSource.Variable.UserMinValue))
                    {
                        //Stop any transfer before applying changes
                        if (dataSet is OnlineDataSet)
                        {
                            OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                            if (onlineDataSet.IsMeasuring)
                            {
                                onlineDataSet.StopDatalogger();
                            }
                        }
                        // A variable source uses the variable's own user range. A value outside
                        // that range, or any source of type None, leaves the stored level
                        // unchanged.
                        triggerSource.TriggerValueUser = triggerValue;
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion or write failures are logged and shown, and the box keeps focus
                // because validation is cancelled.
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.InputError, ex);
                MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, ex.Message, Strings.TrigLevel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            finally
            {
                // Clearing the flag in finally means a failed write cannot leave UpdateControl and
                // the Enter handler permanently disabled.
                updateActive = false;
            }
        }
        /// <summary>
        /// Handles the Validated event of the txtBxTriggerValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtBxTriggerValue_Validated(object sender, EventArgs e)
        {
            //Never put the updatecontrol inside a loop.Otherwise, Cmbedge selectedindexchanged,
            //trigger delay updated events also will be fired via update control.
            this.UpdateControl();
        }
        /// <summary>
        /// Handles the Enter event of the txtBxTriggerValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtBxTriggerValue_Enter(object sender, EventArgs e)
        {
            // When the box gains focus, the display produced by UpdateControl with Utility.GetEng
            // is replaced by the rounded value formatted with ToString and the regional settings,
            // the same settings that txtBxTriggerValue_Validating parses with. This is skipped
            // while a validation or refresh is running.
            if (dataSet == null || updateActive)
            {
                return;
            }
            ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource(TriggerSource1);
            if (triggerSource != null)
            {
                if (triggerSource.TriggerType == TriggerType.Channel)
                {
                    IChannel channel = dataSet.Channels.GetChannel(triggerSource.ChannelNumber, false);
                    if (channel != null)
                    {
                        // A channel level is rounded using the channel's user decimal position.
                        double dVal = Utility.GetRoundedValue(triggerSource.TriggerValueUser, channel.UserDecimalPosition);
                        txtBxTriggerValue.Text = dVal.ToString(CultureSettings.RegionalSettings);
                    }
                }
                else if (triggerSource.TriggerType == TriggerType.Variable)
                {
                    // A variable whose user range differs from its data type range is scaled: the
                    // resolution is the absolute ratio of the two spans. For example, a user range
                    // of 0 to 100 on a data type range of 0 to 1000 gives 0.1. Identical ranges
                    // give 1.
                    double baseResolution = 1;
                    double userResolution;
                    if ((triggerSource.Variable.UserMaxValue != triggerSource.Variable.DataTypeMaxValue) ||
                        (triggerSource.Variable.UserMinValue != triggerSource.Variable.DataTypeMinValue))
                    {
                        userResolution = (triggerSource.Variable.UserMaxValue - triggerSource.Variable.UserMinValue) /
                        (triggerSource.Variable.DataTypeMaxValue - triggerSource.Variable.DataTypeMinValue);
                        userResolution = Math.Abs(userResolution);
                    }
                    else
                    {
                        userResolution = 1;
                    }
                    // The resolution, together with the variable's DefaultAfterComma, is turned
                    // into the decimal position used for rounding; UpdateControl repeats the same
                    // calculation.
                    baseResolution = Utility.GetUserDecimalPosition(userResolution, triggerSource.Variable.DefaultAfterComma);
                    double dVal = Utility.GetRoundedValue(triggerSource.TriggerValueUser, baseResolution);
                    txtBxTriggerValue.Text = dVal.ToString(CultureSettings.RegionalSettings);
                }
            }
        }
        /// <summary>
        /// Handles the Validated event of the txtBxDelay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtBxDelay_Validated(object sender, EventArgs e)
        {
            //Never put the updatecontrol inside a loop.Otherwise, Cmbedge selectedindexchanged,
            //trigger channel and variable selections updated events also will be fired via update control
            this.UpdateControl();
        }
        /// <summary>
        /// Handles the Validated event of the cmbEdge control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cmbEdge_Validated(object sender, EventArgs e)
        {
            //Never put the updatecontrol inside a loop.Otherwise, Cmbedge selectedindexchanged,
            //trigger delay updated events also will be fired via update control.
            this.UpdateControl();
        }
        /// <summary>
        /// Handles the KeyDown event of the txtBxDelay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void txtBxDelay_KeyDown(object sender, KeyEventArgs e)
        {
            // On Enter, the delay is validated directly and the Cancel result is ignored.
            // UpdateControl then shows the stored delay, so typing 500 shows the range warning and
            // the box reverts to the previous value.
            if (e.KeyCode == Keys.Enter)
            {
                // Initiate Validating event
                this.txtBxDelay_Validating(sender, new CancelEventArgs());
                // if the validating event is true, then the focus is lost and hence original data will be restored, and UpdateControl is applicable only for Invalid input.
                this.UpdateControl();
            }
        }
        /// <summary>
        /// Updates the control.
        /// </summary>
        public void UpdateControl()
        {
            // Without a bound data set, or while a refresh or level validation is running, nothing
            // is redrawn.
            if (dataSet == null || updateActive)
            {
                return;
            }
            try
            {
                // The guard is set before the source lookup and cleared in finally, so the early
                // return for a missing source also releases it.
                updateActive = true;
                ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource(TriggerSource1);
                if (triggerSource == null)
                {
                    // If trigger source 1 does not exist, the fields keep their current content.
                    return;
                }
                // The delay box is enabled for every source type here, and the forced-trigger
                // branch disables it again.
                txtBxDelay.Enabled = true;
                switch (triggerSource.TriggerType)
                {
                    case TriggerType.Channel:
                        IChannel channel = dataSet.Channels.GetChannel(triggerSource.ChannelNumber, false);
                        // A channel number that no longer resolves is shown as "0" with an empty
                        // level, and both the level and the edge stay editable.
                        if (channel == null)
                        {
                            lblSourceType.Text = Strings.Channel;
                            txtForcetrigger.Text = "0";
                            txtBxTriggerValue.Enabled = true;
                            txtBxTriggerValue.Text = string.Empty;
                            cmbEdge.Enabled = true;
                            cmbEdge.BackColor = SystemColors.Window;
                        }
                        else
                        {
                            lblSourceType.Text = Strings.Channel;
                            txtForcetrigger.Text = triggerSource.ChannelNumber.ToString(CultureSettings.RegionalSettings);
                            txtBxTriggerValue.Enabled = true;
                            // The level is rounded to the channel's decimal position and then
                            // formatted by Utility.GetEng; txtBxTriggerValue_Enter switches the
                            // text back to a plain number when the box gains focus.
                            double dVal = Utility.GetRoundedValue(triggerSource.TriggerValueUser,
                                                                  channel.UserDecimalPosition);
                            string text=Utility.GetEng(dVal);
                            txtBxTriggerValue.Text = text;
                            lblTriggerValueUnit.Visible = true;
                            SetUserUnit(channel.Variable);
                            // For a bit variable (BitNumber 0 or above), the level cannot be
                            // edited and is derived from the edge: Negative shows "1" and stores
                            // 1, while any other edge shows "0" and stores 0. This display pass
                            // therefore also writes TriggerValueIntern into the trigger source.
                            if (channel.Variable.BitNumber >= 0)
                            {
                                txtBxTriggerValue.Enabled = false;
                                if (triggerSource.TriggerEdge == TriggerEdge.Negative)
                                {
                                    txtBxTriggerValue.Text = "1";
                                    triggerSource.TriggerValueIntern = 1;
                                }
                                else
                                {
                                    txtBxTriggerValue.Text = "0";
                                    triggerSource.TriggerValueIntern = 0;
                                }
                            }
                            else
                            {
                                txtBxTriggerValue.Enabled = true;
                            }
                            cmbEdge.Enabled = true;
                            cmbEdge.BackColor = SystemColors.Window;
                        }
                        break;
                    case TriggerType.Variable:
                        lblSourceType.Text = Strings.Variable;
                        // A variable source shows its display name where a channel source shows
                        // its number.
                        txtForcetrigger.Text = triggerSource.Variable.DisplayName;
                        double baseResolution = 1;
                        double userResolution;
                        // This is the same resolution calculation as in txtBxTriggerValue_Enter;
                        // for example, a user range of 0 to 100 on a data type range of 0 to 1000
                        // rounds at a resolution of 0.1.
                        if ((triggerSource.Variable.UserMaxValue != triggerSource.Variable.DataTypeMaxValue) ||
                            (triggerSource.Variable.UserMinValue != triggerSource.Variable.DataTypeMinValue))
                        {
                            userResolution = (triggerSource.Variable.UserMaxValue - triggerSource.Variable.UserMinValue) /
                            (triggerSource.Variable.DataTypeMaxValue - triggerSource.Variable.DataTypeMinValue);
                            userResolution = Math.Abs(userResolution);
                        }
                        else
                        {
                            userResolution = 1;
                        }
                        baseResolution = Utility.GetUserDecimalPosition(userResolution, triggerSource.Variable.DefaultAfterComma);
                        txtBxTriggerValue.Enabled = true;
                        double value = Utility.GetRoundedValue(triggerSource.TriggerValueUser,baseResolution);
                        string bText=Utility.GetEng(value);
                        txtBxTriggerValue.Text = bText;
                        lblTriggerValueUnit.Visible = true;
                        SetUserUnit(triggerSource.Variable);
                        // A bit variable gets the same fixed level as a bit channel: "1" for a
                        // Negative edge and "0" otherwise, with the value also stored in
                        // TriggerValueIntern.
                        if (triggerSource.Variable.BitNumber >= 0)
                        {
                            txtBxTriggerValue.Enabled = false;
                            if (triggerSource.TriggerEdge == TriggerEdge.Negative)
                            {
                                txtBxTriggerValue.Text = "1";
                                triggerSource.TriggerValueIntern = 1;
                            }
                            else
                            {
                                txtBxTriggerValue.Text = "0";
                                triggerSource.TriggerValueIntern = 0;
                            }
                        }
                        else
                        {
                            txtBxTriggerValue.Enabled = true;
                        }
                        cmbEdge.Enabled = true;
                        cmbEdge.BackColor = SystemColors.Window;
                        break;
                    case TriggerType.None:
                    default:
                        // A None source, or any unlisted type, is shown as a forced trigger: the
                        // source and level show "-", the level, edge and delay are disabled, and
                        // the stored delay is reset to 0. Displaying a forced trigger therefore
                        // also modifies the specification.
                        lblSourceType.Text = Strings.ForcedTrigger;
                        txtForcetrigger.Text = "-";
                        txtBxTriggerValue.Text = "-";
                        txtBxTriggerValue.Enabled = false;
                        lblTriggerValueUnit.Text=String.Empty;
                        lblTriggerValueUnit.Visible = false;
                        txtBxDelay.Enabled = false;
                        dataSet.TriggerSpecifications.TriggerDelay = 0;
                        cmbEdge.Enabled = false;
                        cmbEdge.BackColor = SystemColors.Control;
                        break;
                }
                //Update tooltip
                triggerToolTip.SetToolTip(txtForcetrigger, txtForcetrigger.Text);

                //Fill other fields
                txtBxDelay.Text = dataSet.TriggerSpecifications.TriggerDelay.ToString(CultureSettings.RegionalSettings);
                // Selects the combo item whose Value equals the stored edge. The
                // SelectedIndexChanged this raises finds the edge unchanged and returns. If no
                // item matches, the selection stays as it was.
                foreach (ComboBoxItem item in cmbEdge.Items)
                {
                    if (triggerSource.TriggerEdge == (TriggerEdge)item.Value)
                    {
                        cmbEdge.SelectedItem = item;
                        break;
                    }
                }
            }
            finally
            {
                updateActive = false;
            }
        }

        /// <summary>
        /// Checks bounds's of trigger like level , edge and delay
        /// </summary>
        /// <returns>true, if valid</returns>
        public bool ValidateTriggerControl()
        {
            // Unlike the handlers, this method has no null checks for the session or the data set;
            // both must be set before it is called.
            IEngineerService engService = currentSession.GetSystemService<IEngineerService>();
            ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource(TriggerSource1);
            // A missing trigger source 1 is reported and fails validation.
            if (triggerSource == null)
            {
                MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InvalidTriggerSource,
                    Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // A channel source passes only if the channel exists, its variable is known to the
            // engineer service, the level lies within the variable's user range and the delay lies
            // within -100 to 400.
            if (triggerSource.TriggerType == TriggerType.Channel)
            {
                IChannel selectChannel = null;
                selectChannel = dataSet.Channels.GetChannel(triggerSource.ChannelNumber);
                if (selectChannel == null)
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.TrigChanNotAvailable,
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (!engService.IsParameterExists(selectChannel.Variable))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, String.Format(CultureSettings.RegionalSettings, Strings.ChannelVarNotAvl, selectChannel.Variable.DisplayName),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                double triggerValue = triggerSource.TriggerValueUser;

                // The bounds are inclusive, so the level may equal either limit; with a range of
                // -5 to 5, a level of 6 fails with the limits shown in the message.
                if ((triggerValue > selectChannel.Variable.UserMaxValue) ||
                    (triggerValue < selectChannel.Variable.UserMinValue))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                        String.Format(CultureSettings.RegionalSettings, Strings.TrigLimit, selectChannel.Variable.UserMinValue, selectChannel.Variable.UserMaxValue),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // This check repeats the delay range enforced in txtBxDelay_Validating, covering
                // delays that were stored without passing through the text box.
                if ((dataSet.TriggerSpecifications.TriggerDelay < TriggerDelayMinimum) ||
                    (dataSet.TriggerSpecifications.TriggerDelay > TriggerDelayMaximum))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                        String.Format(CultureSettings.RegionalSettings, Strings.TrigDelayLimits, TriggerDelayMinimum, TriggerDelayMaximum),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else if (triggerSource.TriggerType == TriggerType.Variable)
            {
                // A variable source gets the same checks except the channel lookup: the variable
                // must exist, and both the level and the delay must be within range.
                if (!engService.IsParameterExists(triggerSource.Variable))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm, String.Format(CultureSettings.RegionalSettings, Strings.TriggerVariableNotAvailable, triggerSource.Variable.DisplayName),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                double triggerValue = triggerSource.TriggerValueUser;

                if ((triggerValue > triggerSource.Variable.UserMaxValue) ||
                    (triggerValue < triggerSource.Variable.UserMinValue))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                        String.Format(CultureSettings.RegionalSettings, Strings.TrigLimit, triggerSource.Variable.UserMinValue, triggerSource.Variable.UserMaxValue),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if ((dataSet.TriggerSpecifications.TriggerDelay < TriggerDelayMinimum) ||
                    (dataSet.TriggerSpecifications.TriggerDelay > TriggerDelayMaximum))
                {
                    MessageBox.Show(currentSession.GetSystemService<IEngineerService>().ParentForm,
                        String.Format(CultureSettings.RegionalSettings, Strings.TrigDelayLimits, TriggerDelayMinimum, TriggerDelayMaximum),
                        Strings.EngineerDatalogger, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            // A forced trigger, meaning a None source or any unlisted type, reaches this point
            // without any check and is reported as valid.
            return true;
        }
        #endregion


    }
}
