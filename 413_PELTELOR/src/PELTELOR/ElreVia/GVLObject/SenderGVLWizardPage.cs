/*
 * Collects the settings for a sender network variable list in a wizard page: the object name, the
 * task, the transmission modes, the list identifier, the network protocol and its parameters.
 * Every control handler writes its value straight into one INetVarProperties4 object, which Reset
 * replaces with fresh defaults and Initialize (run on Load) follows by filling the task and
 * protocol lists from the application and the target settings. After most changes CheckInputs sets
 * or clears ErrorProvider messages, and Validate later reads those messages back to decide whether
 * the page may be left. Choosing a protocol inserts its library into the application, which
 * decides whether the parameter dialog button is enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// User control for the first page of the sender GVL wizard.
	/// </summary>
	public class SenderGVLWizardPage : UserControl, IValidateableControl, IHasAssociatedOnlineHelpTopic
	{
		#region Fields

		/// <summary>
		/// Shared by every instance of the page; CheckDuration re-initializes it with the text to
		/// scan on each call, so no scan state carries over between calls.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);

        /// <summary>
        /// Key for the NetVarSetting 'Broadcast Address' for non-IEC/NET variable lists.
        /// </summary>
        public static string NETVARSETTING_BROADCAST_ADR = "Broadcast Adr.";

        private TextBox _nameTextBox;
        private Label _nameLabel;
        private Label _labelTask;
        private ComboBox _comboBoxTask;
        private TextBox _textBoxVariable;
        private Label _labelVariable;
        private TextBox _textBoxMinimumGap;
        private Label _labelMinimumGap;
        private TextBox _textBoxInterval;
        private Label _labelInterval;
        private CheckBox _checkBoxTransmitOnEvent;
        private CheckBox _checkBoxTransmitOnChange;
        private CheckBox _checkBoxCyclecTransmission;
        private CheckBox _checkBoxAcknowledgement;
        private CheckBox _checkBoxTransmitChecksum;
        private CheckBox _checkBoxPackVariables;
        private TextBox _textBoxListIdentifier;
        private Label _labelListIdentifier;
        private Button _buttonNetworkSettings;
        private ComboBox _comboBoxNetworktype;
        private Label _labelNetworktype;
        private IContainer components;

        /// <summary>
        /// Besides showing icons, its messages act as the page's validation state: Validate treats
        /// any control with a non-empty error as a reason to refuse the page.
        /// </summary>
        private ErrorProvider _errorProvider;

        /// <summary>
        /// Read by task lookup, event variable lookup, library insertion and the remembered
        /// broadcast address, so it is expected to be set before the page loads.
        /// </summary>
        private IApplicationObject2 _application;
        private INetVarTargetSetting2 _nwTS;
        /// <summary>
        /// Replaced by Reset on construction and again on each Load; the handlers write into it and
        /// callers read the result through NetVarProperties.
        /// </summary>
        private INetVarProperties4 _nwProps;

        /// <summary>
        /// True only while Reset pushes defaults into the controls, so the change handlers return
        /// early instead of writing back into the properties or running CheckInputs.
        /// </summary>
        private bool _bDuringReload;

        #endregion

        #region Properties

        public IApplicationObject2 Application
        {
            set { _application = value; }
        }

        public INetVarTargetSetting2 NetVarTargetSettings
        {
            set { _nwTS = value; }
        }

        public INetVarProperties4 NetVarProperties
        {
            get { return _nwProps; }
            set { _nwProps = value; }
        }

        /// <summary>
        /// Gets the empty TextBox at the bottom of the wizard where the user can enter the object name.
        /// </summary>
        public Control ObjectNameControl
        {
            get { return _nameTextBox; }
        }

        /// <summary>
        /// Whether the page was loaded the first time.
        /// </summary>
        public bool Loaded
        {
            get;
            private set;
        }

        #endregion

        #region Initialization

        /// <summary>
		/// Constructor.
		/// </summary>
		public SenderGVLWizardPage()
		{
			// InitializeComponent must run first because Reset writes into the controls it
			// creates; Reset then ensures the properties object exists even before the page is
			// loaded.
			this.InitializeComponent();
            this.Reset();

        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Initialize calls Reset again, so every Load starts from new default properties with
            // new slot GUIDs, discarding earlier edits.
            this.Initialize();

            this.Loaded = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the page.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SenderGVLWizardPage));
            this._nameTextBox = new TextBox();
            this._nameLabel = new Label();
            this._labelTask = new Label();
            this._comboBoxTask = new ComboBox();
            this._textBoxVariable = new TextBox();
            this._labelVariable = new Label();
            this._textBoxMinimumGap = new TextBox();
            this._labelMinimumGap = new Label();
            this._textBoxInterval = new TextBox();
            this._labelInterval = new Label();
            this._checkBoxTransmitOnEvent = new CheckBox();
            this._checkBoxTransmitOnChange = new CheckBox();
            this._checkBoxCyclecTransmission = new CheckBox();
            this._checkBoxAcknowledgement = new CheckBox();
            this._checkBoxTransmitChecksum = new CheckBox();
            this._checkBoxPackVariables = new CheckBox();
            this._textBoxListIdentifier = new TextBox();
            this._labelListIdentifier = new Label();
            this._buttonNetworkSettings = new Button();
            this._comboBoxNetworktype = new ComboBox();
            this._labelNetworktype = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _labelTask
            // 
            resources.ApplyResources(this._labelTask, "_labelTask");
            this._labelTask.Name = "_labelTask";
            // 
            // _comboBoxTask
            // 
            this._comboBoxTask.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboBoxTask, "_comboBoxTask");
            this._comboBoxTask.Name = "_comboBoxTask";
            this._comboBoxTask.SelectedIndexChanged += new EventHandler(this._comboBoxTask_SelectedIndexChanged);
            // 
            // _textBoxVariable
            // 
            resources.ApplyResources(this._textBoxVariable, "_textBoxVariable");
            this._textBoxVariable.Name = "_textBoxVariable";
            this._textBoxVariable.TextChanged += new EventHandler(this._textBoxVariable_TextChanged);
            // 
            // _labelVariable
            // 
            resources.ApplyResources(this._labelVariable, "_labelVariable");
            this._labelVariable.Name = "_labelVariable";
            // 
            // _textBoxMinimumGap
            // 
            resources.ApplyResources(this._textBoxMinimumGap, "_textBoxMinimumGap");
            this._textBoxMinimumGap.Name = "_textBoxMinimumGap";
            this._textBoxMinimumGap.TextChanged += new EventHandler(this._textBoxMinimumGap_TextChanged);
            // 
            // _labelMinimumGap
            // 
            resources.ApplyResources(this._labelMinimumGap, "_labelMinimumGap");
            this._labelMinimumGap.Name = "_labelMinimumGap";
            // 
            // _textBoxInterval
            // 
            resources.ApplyResources(this._textBoxInterval, "_textBoxInterval");
            this._textBoxInterval.Name = "_textBoxInterval";
            this._textBoxInterval.TextChanged += new EventHandler(this._textBoxInterval_TextChanged);
            // 
            // _labelInterval
            // 
            resources.ApplyResources(this._labelInterval, "_labelInterval");
            this._labelInterval.Name = "_labelInterval";
            // 
            // _checkBoxTransmitOnEvent
            // 
            resources.ApplyResources(this._checkBoxTransmitOnEvent, "_checkBoxTransmitOnEvent");
            this._checkBoxTransmitOnEvent.Name = "_checkBoxTransmitOnEvent";
            this._checkBoxTransmitOnEvent.CheckedChanged += new EventHandler(this._checkBoxTransmitOnEvent_CheckedChanged);
            // 
            // _checkBoxTransmitOnChange
            // 
            resources.ApplyResources(this._checkBoxTransmitOnChange, "_checkBoxTransmitOnChange");
            this._checkBoxTransmitOnChange.Name = "_checkBoxTransmitOnChange";
            this._checkBoxTransmitOnChange.CheckedChanged += new EventHandler(this._checkBoxTransmitOnChange_CheckedChanged);
            // 
            // _checkBoxCyclecTransmission
            // 
            resources.ApplyResources(this._checkBoxCyclecTransmission, "_checkBoxCyclecTransmission");
            this._checkBoxCyclecTransmission.Name = "_checkBoxCyclecTransmission";
            this._checkBoxCyclecTransmission.CheckedChanged += new EventHandler(this._checkBoxCyclecTransmission_CheckedChanged);
            // 
            // _checkBoxAcknowledgement
            // 
            resources.ApplyResources(this._checkBoxAcknowledgement, "_checkBoxAcknowledgement");
            this._checkBoxAcknowledgement.Name = "_checkBoxAcknowledgement";
            this._checkBoxAcknowledgement.CheckedChanged += new EventHandler(this._checkBoxAcknowledgement_CheckedChanged);
            // 
            // _checkBoxTransmitChecksum
            // 
            resources.ApplyResources(this._checkBoxTransmitChecksum, "_checkBoxTransmitChecksum");
            this._checkBoxTransmitChecksum.Name = "_checkBoxTransmitChecksum";
            this._checkBoxTransmitChecksum.CheckedChanged += new EventHandler(this._checkBoxTransmitChecksum_CheckedChanged);
            // 
            // _checkBoxPackVariables
            // 
            resources.ApplyResources(this._checkBoxPackVariables, "_checkBoxPackVariables");
            this._checkBoxPackVariables.Name = "_checkBoxPackVariables";
            this._checkBoxPackVariables.CheckedChanged += new EventHandler(this._checkBoxPackVariables_CheckedChanged);
            // 
            // _textBoxListIdentifier
            // 
            resources.ApplyResources(this._textBoxListIdentifier, "_textBoxListIdentifier");
            this._textBoxListIdentifier.Name = "_textBoxListIdentifier";
            this._textBoxListIdentifier.TextChanged += new EventHandler(this._textBoxListIdentifier_TextChanged);
            // 
            // _labelListIdentifier
            // 
            resources.ApplyResources(this._labelListIdentifier, "_labelListIdentifier");
            this._labelListIdentifier.Name = "_labelListIdentifier";
            // 
            // _buttonNetworkSettings
            // 
            resources.ApplyResources(this._buttonNetworkSettings, "_buttonNetworkSettings");
            this._buttonNetworkSettings.Name = "_buttonNetworkSettings";
            this._buttonNetworkSettings.Click += new EventHandler(this._buttonNetworkSettings_Click);
            // 
            // _comboBoxNetworktype
            // 
            this._comboBoxNetworktype.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboBoxNetworktype, "_comboBoxNetworktype");
            this._comboBoxNetworktype.Name = "_comboBoxNetworktype";
            this._comboBoxNetworktype.SelectedIndexChanged += new EventHandler(this._comboBoxNetworktype_SelectedIndexChanged);
            // 
            // _labelNetworktype
            // 
            resources.ApplyResources(this._labelNetworktype, "_labelNetworktype");
            this._labelNetworktype.Name = "_labelNetworktype";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // SenderGVLWizardPage
            // 
            this.Controls.Add(this._labelTask);
            this.Controls.Add(this._comboBoxTask);
            this.Controls.Add(this._textBoxVariable);
            this.Controls.Add(this._labelVariable);
            this.Controls.Add(this._textBoxMinimumGap);
            this.Controls.Add(this._labelMinimumGap);
            this.Controls.Add(this._textBoxInterval);
            this.Controls.Add(this._labelInterval);
            this.Controls.Add(this._checkBoxTransmitOnEvent);
            this.Controls.Add(this._checkBoxTransmitOnChange);
            this.Controls.Add(this._checkBoxCyclecTransmission);
            this.Controls.Add(this._checkBoxAcknowledgement);
            this.Controls.Add(this._checkBoxTransmitChecksum);
            this.Controls.Add(this._checkBoxPackVariables);
            this.Controls.Add(this._textBoxListIdentifier);
            this.Controls.Add(this._labelListIdentifier);
            this.Controls.Add(this._buttonNetworkSettings);
            this.Controls.Add(this._comboBoxNetworktype);
            this.Controls.Add(this._labelNetworktype);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "SenderGVLWizardPage";
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Methods

        /// <summary>
		/// Validates the entered values and confirms, that it is possible to create a GVL with these values.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The name is checked first and on its own, so an invalid name is reported even when
			// no transmission mode is enabled.
			if(!Common.CheckIdentifier(this._nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.GVLObject.Strings), "NameMustBeIdentifier");
				failedControl = this._nameTextBox;
				return false;
			}

            // The remaining checks apply only when at least one transmission mode is on; with all
            // three unchecked, a valid name is enough.
            if (NetVarsEnabled())
            {
                // The first control, in Controls order, that carries an error message from
                // CheckInputs is reported and gets the focus hint.
                foreach (Control ctrl in this.Controls)
                {
                    if (!string.IsNullOrEmpty(this._errorProvider.GetError(ctrl)))
                    {
                        stMessage = I18N("CanNotAddNVL");
                        failedControl = ctrl;
                        return false;
                    }
                }

                // The button is enabled only after a library was inserted for the selected
                // protocol and that library has parameters; otherwise a named protocol yields the
                // library insertion message and a blank one the generic message.
                if (!this._buttonNetworkSettings.Enabled)
                {
                    if (!string.IsNullOrEmpty(this._comboBoxNetworktype.Text))
                    {
                        stMessage = I18N("ErrorInsertingNetVarLibrary", this._nwTS.GetLibrary(this._comboBoxNetworktype.Text));
                        failedControl = this._comboBoxNetworktype;
                        return false;
                    }

                    stMessage = I18N("CanNotAddNVL");
                    failedControl = this._comboBoxNetworktype;
                    return false;
                }
            }

			return true;
		}

        /// <summary>
        /// Gets the keyword for the page.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help is located through the URL below.
            return null;
        }

        /// <summary>
        /// Gets the URL for the page.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "elrevia.chm::/_fenvavel_obj_gvl.htm";
        }

        /// <summary>
        /// Reset wizard page to default values
        /// </summary>
        private void Reset()
        {
            // Each Reset creates a new properties object and two new task slot GUIDs, so nothing
            // from an earlier run of the page is kept.
            this._nwProps = new NetVarProperties();
            ((INetVarProperties3)this._nwProps).guidTaskStartSlot = System.Guid.NewGuid();
            ((INetVarProperties3)this._nwProps).guidTaskEndSlot = System.Guid.NewGuid();

            ((INetVarProperties)this._nwProps).TransmitCyclic = true;

            // Suppresses the handlers while the controls are filled below; without it each
            // assignment would write back into the new properties and run CheckInputs.
            this._bDuringReload = true;

            this._comboBoxTask.Items.Clear();
            this._comboBoxTask.Text = string.Empty;
            this._textBoxInterval.Text = ((INetVarProperties)this._nwProps).Interval;
            this._textBoxMinimumGap.Text = ((INetVarProperties)this._nwProps).MinimumGap;
            this._textBoxVariable.Text = string.Empty;
            this._checkBoxTransmitOnEvent.Checked = ((INetVarProperties)this._nwProps).TransmitOnEvent;
            this._checkBoxTransmitOnChange.Checked = ((INetVarProperties)this._nwProps).TransmitOnChange;
            this._checkBoxCyclecTransmission.Checked = ((INetVarProperties)this._nwProps).TransmitCyclic;
            this._checkBoxAcknowledgement.Checked = ((INetVarProperties)this._nwProps).Acknowledge;
            this._checkBoxTransmitChecksum.Checked = ((INetVarProperties)this._nwProps).Checksum;
            this._checkBoxPackVariables.Checked = ((INetVarProperties)this._nwProps).PackVariables;
            this._textBoxListIdentifier.Text = ((INetVarProperties)this._nwProps).ListIdentifier;
            // Stays disabled until a protocol whose library has parameters is selected.
            this._buttonNetworkSettings.Enabled = false;
            this._comboBoxNetworktype.Items.Clear();
            this._comboBoxNetworktype.Text = string.Empty;

            this._bDuringReload = false;
        }

        /// <summary>
        /// Initialization of the wizard page.
        /// </summary>
        private void Initialize()
        {
            this.Reset();

            // Without target settings the task and protocol lists stay empty and no input checks
            // run.
            if (this._nwTS == null)
            {
                return;
            }

            this._comboBoxTask.Items.Clear();
            var taskNames = this.GetTaskNames();
            foreach (string taskname in taskNames)
            {
                this._comboBoxTask.Items.Add(taskname);
            }
            // A blank entry is appended after the task names; the first task is preselected when
            // any exist, otherwise the blank entry. Since the reload flag is already cleared, this
            // selection runs the task handler, which stores the name and runs CheckInputs.
            var comboBoxIndex = this._comboBoxTask.Items.Add(string.Empty);
            if (taskNames.Count > 0)
            {
                this._comboBoxTask.SelectedIndex = 0;
            }
            else
            {
                this._comboBoxTask.SelectedIndex = comboBoxIndex;
            }

            this._comboBoxNetworktype.Items.Clear();
            foreach (string protocol in this._nwTS.GetProtocolNames())
            {
                this._comboBoxNetworktype.Items.Add(protocol);
            }
            // The protocol list also ends with a blank entry, which is selected so no protocol is
            // chosen at first; the handler then stores an empty protocol name and keeps the button
            // disabled.
            comboBoxIndex = this._comboBoxNetworktype.Items.Add(string.Empty);
            this._comboBoxNetworktype.SelectedIndex = comboBoxIndex;

            this.InitTransmissionTypeControls();
            this.CheckInputs();
            // Re-arms the one-time application of the last used broadcast address for this load.
            this.bFistSetBroadcastAddress = true;
        }

        /// <summary>
        /// One-shot flag consumed by SetBroadcastAddress on the first protocol selection that has
        /// parameters.
        /// </summary>
        private bool bFistSetBroadcastAddress = true;

        /// <summary>
        /// Gets all tasks from the application.
        /// </summary>
        private List<string> GetTaskNames()
        {
            var taskNames = new List<string>();

            // Only direct sub-objects of the application are searched; the stub type is checked
            // before the object is loaded, and task names are collected in order, duplicates
            // included. The result is empty when no task configuration exists.
            foreach (Guid subObjectGuid in this._application.MetaObject.SubObjectGuids)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._application.MetaObject.ProjectHandle, subObjectGuid);
                if (typeof(ITaskConfigObject).IsAssignableFrom(stub.ObjectType))
                {
                    var taskConfig = (ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(this._application.MetaObject.ProjectHandle, subObjectGuid).Object;
                    foreach (ITaskObject task in taskConfig.Tasks)
                    {
                        taskNames.Add(task.Name);
                    }
                }
            }

            return taskNames;
        }

		/// <summary>
		/// Acknowledgement, checksum and packing do not count; only the three transmission modes
		/// decide whether protocol and task are required.
		/// </summary>
		private bool NetVarsEnabled()
		{
			return (this._checkBoxCyclecTransmission.Checked || 
				this._checkBoxTransmitOnChange.Checked ||
				this._checkBoxTransmitOnEvent.Checked);
		}

		/// <summary>
		/// Each input box is enabled only together with its mode; disabling a box keeps its text
		/// and the value already stored in the properties.
		/// </summary>
		private void InitTransmissionTypeControls()
		{
			if(this._checkBoxCyclecTransmission.Checked)
			{
				this._textBoxInterval.Enabled = true;
			}
			else
			{
				this._textBoxInterval.Enabled = false;
			}

			if(this._checkBoxTransmitOnChange.Checked)
			{
				this._textBoxMinimumGap.Enabled = true;
			}
			else
			{
				this._textBoxMinimumGap.Enabled = false;
			}

			if(this._checkBoxTransmitOnEvent.Checked)
			{
				this._textBoxVariable.Enabled = true;
			}
			else
			{
				this._textBoxVariable.Enabled = false;
			}

		}

		/// <summary>
		/// Opens up the network protocol settings dialog, if there are settings available.
		/// </summary>
		private void _buttonNetworkSettings_Click(object sender, EventArgs e)
		{
			// The library is inserted again here; on failure InsertNetVarLibrary has already shown
			// an error message and nothing further happens.
			var nwLib = InsertNetVarLibrary(this._nwProps.ProtocolName);

			if (null == nwLib)
				return;

			var nwParams = nwLib.Parameter;
	
			// A library without parameters has nothing to edit, so no dialog is shown.
			if (0 == nwParams.Length)
				return;

			// duplicate the values of NetVarProperties instead of 
			// placing reference to them
			// In this way, if user clicks 'cancel' nothing will be changed
			DuplicateParameterValues(nwParams, this._nwProps);

            // show dialog, allow user to change values
            string oldBroadcast = GetBroadcastAddress(nwParams);
            // The dialog edits the parameter objects in place; they reach the properties only when
            // the user confirms with OK.
            var dlgNetworkSettings = new NetworkProtocolSettings(nwParams);
            // The current object name is appended to the dialog title.
            dlgNetworkSettings.Text += ObjectNameControl.Text;
            if (dlgNetworkSettings.ShowDialog() == DialogResult.OK)
			{
				// changes are accepted, acknowledge them to
				// NetVarProperties
				this._nwProps.Parameter = nwParams;

                string newBroadcast = GetBroadcastAddress(nwParams);
                // The new address is remembered for this application only when both old and new
                // values are non-empty and differ; clearing the address or leaving it unchanged
                // stores nothing.
                if (!string.IsNullOrEmpty(oldBroadcast) && !string.IsNullOrEmpty(newBroadcast) && newBroadcast != oldBroadcast)
                {
                    OptionHelper.SetLastUsedBroadcastAddress(_application.MetaObject.ObjectGuid, newBroadcast);
                }
			}
		}

		/// <summary>
		/// Duplicates the specified parameters.
		/// </summary>
		private void DuplicateParameterValues(INetVarParameter[] nwParams, INetVarProperties4 nwProps)
		{
			foreach(INetVarParameter param in nwParams)
			{
				string stValue;
				// Only values the properties already hold are copied; other parameters keep the
				// values the library supplied.
				if(nwProps.GetParameterValue(param.Name, out stValue))
				{
					param.Value = stValue;
				}
			}
		}

        /// <summary>
        /// Reads the current broadcast address.
        /// </summary>
        private string GetBroadcastAddress(INetVarParameter[] nwParams)
        {
            // Returns the value of the first parameter with the broadcast key, or null when the
            // library has no such parameter.
            foreach (INetVarParameter param in nwParams)
            {
                if (param.Name == NETVARSETTING_BROADCAST_ADR)
                {
                    return param.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the broadcast address, if it has not been done yet.
        /// </summary>
        private void SetBroadcastAddress(INetVarProperties4 nwProps)
        {
            if (nwProps == null)
            {
                return;
            }

            // set the broadcast address
            if (bFistSetBroadcastAddress)
            {
                // The flag is cleared before the lookup, so a missing stored address also uses up
                // the single attempt for this load.
                bFistSetBroadcastAddress = false;
                string address = OptionHelper.GetLastUsedBroadcastAddress(_application.MetaObject.ObjectGuid);
                if (string.IsNullOrEmpty(address))
                {
                    return;
                }
                // Writes the remembered address into the properties, where
                // DuplicateParameterValues will later pick it up for the dialog.
                nwProps.SetParameterValue(NETVARSETTING_BROADCAST_ADR, address);
            }
        }

        private void _comboBoxNetworktype_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			// An index of -1 leaves the stored protocol unchanged, but CheckInputs still runs
			// below.
			if(this._comboBoxNetworktype.SelectedIndex >= 0)
			{
				string strSelectedProtocol = this._comboBoxNetworktype.Text.Trim();
				// The trimmed text is stored even when blank, which is how selecting the blank
				// entry clears the protocol.
				this._nwProps.ProtocolName = strSelectedProtocol;

				if(this._nwProps.ProtocolName != string.Empty)
				{
					// The library is inserted on every non-blank selection; the button is enabled
					// only when that succeeds and the library has at least one parameter.
					var nwLib = InsertNetVarLibrary(this._nwProps.ProtocolName);
					if (null != nwLib && null != nwLib.Parameter && nwLib.Parameter.Length > 0)
						// parameters are present
					{
						this._buttonNetworkSettings.Enabled = true;
                        SetBroadcastAddress(this._nwProps);
					}
					else
						// no parameters available
					{
						this._buttonNetworkSettings.Enabled = false;
					}
				}
				else
				{
					this._buttonNetworkSettings.Enabled = false;
				}
			}


			// Runs for every selection, because the protocol error and the interval limits both
			// depend on the chosen protocol.
			this.CheckInputs();
		}

		private void _comboBoxTask_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			if(this._comboBoxTask.SelectedIndex >= 0)
			{
				// The blank entry stores an empty task name, which CheckInputs then flags while a
				// mode is enabled.
				this._nwProps.TaskName = this._comboBoxTask.Text.Trim();
			}

			this.CheckInputs();
		}

		private void _checkBoxCyclecTransmission_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			// Stores the mode, then updates which boxes are enabled before re-checking, since the
			// checks depend on the same flags.
			this._nwProps.TransmitCyclic = this._checkBoxCyclecTransmission.Checked;

			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _checkBoxTransmitOnChange_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.TransmitOnChange = this._checkBoxTransmitOnChange.Checked;

			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _checkBoxTransmitOnEvent_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.TransmitOnEvent = this._checkBoxTransmitOnEvent.Checked;

			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _textBoxInterval_TextChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			// The trimmed text is stored even when invalid; CheckInputs only marks it, and
			// Validate refuses the page later.
			this._nwProps.Interval = this._textBoxInterval.Text.Trim();
			this.CheckInputs();
		}

		private void _textBoxMinimumGap_TextChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.MinimumGap = this._textBoxMinimumGap.Text.Trim();
			this.CheckInputs();
		}

		private void _textBoxVariable_TextChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.EventVariable = this._textBoxVariable.Text.Trim();
			this.CheckInputs();
		}

		private void _textBoxListIdentifier_TextChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.ListIdentifier = this._textBoxListIdentifier.Text.Trim();
			this.CheckInputs();
		}

		private void _checkBoxPackVariables_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			// Packing, checksum and acknowledgement have no rules in CheckInputs, so their
			// handlers only store the value.
			this._nwProps.PackVariables = this._checkBoxPackVariables.Checked;
		}

		private void _checkBoxTransmitChecksum_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.Checksum = this._checkBoxTransmitChecksum.Checked;
		}

		private void _checkBoxAcknowledgement_CheckedChanged(object sender, EventArgs e)
		{
			if(this._bDuringReload)
				return;

			this._nwProps.Acknowledge = this._checkBoxAcknowledgement.Checked;
		}

	
		private void CheckInputs()
		{
			// Protocol and task errors are set only while a mode is enabled; otherwise both are
			// cleared so they cannot block Validate.
			if(this.NetVarsEnabled())
			{
                // protocol
				if(!string.IsNullOrWhiteSpace(this._comboBoxNetworktype.Text))
				{
					this._errorProvider.SetError(this._comboBoxNetworktype, "");
				}
				else
				{
				    string stray;
					// A count of one means the list holds only the blank entry, so nothing is
					// defined at all; with more entries the user has simply not chosen one.
					if(1 == this._comboBoxNetworktype.Items.Count)
					{
						stray = I18N("NoNetworkProtocolDefined");  
					}
					else // > 1
					{
						stray = I18N("NetworkProtocolNotDefined");  
					}
					this._errorProvider.SetError(this._comboBoxNetworktype, stray);
					this._errorProvider.SetIconAlignment(this._comboBoxNetworktype, ErrorIconAlignment.MiddleLeft);
				}

                // task name
				if(!string.IsNullOrWhiteSpace(this._comboBoxTask.Text))
				{
					this._errorProvider.SetError(this._comboBoxTask, "");
				}
				else
				{
					string stray = null;
					if(1 == this._comboBoxTask.Items.Count)
					{
						stray = I18N("NoTaskDefined");
					}
					else // > 1
					{
						stray = I18N("TaskNotDefined");
					}
					this._errorProvider.SetError(this._comboBoxTask, stray);
					this._errorProvider.SetIconAlignment(this._comboBoxTask, ErrorIconAlignment.MiddleLeft);
				}
			}
			else
			{
                // if no variables are send, then there should be no error messages
                this._errorProvider.SetError(this._comboBoxNetworktype, "");
                this._errorProvider.SetError(this._comboBoxTask, "");
			}

            // cyclic transmission
			if(this._checkBoxCyclecTransmission.Checked)
			{
				// The interval must first pass the syntax check, then scan to a non-zero value,
				// then lie within the protocol's limits; a limit that is empty or scans to zero is
				// ignored. If the interval scans to 50 and the minimum to 100, the MinInterval
				// message is shown.
				if(this.CheckDuration(this._textBoxInterval.Text.Trim()))
				{
					bool isError = false;
                    uint interval = this._nwTS.ScanDuration(this._textBoxInterval.Text.Trim());
                    if (interval == 0)
                    {
                        this._errorProvider.SetError(this._textBoxInterval, I18N("TimeConstantExpected"));
                        this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                    {
                        string stMinInterval = this._nwTS.GetMinInterval(this._comboBoxNetworktype.Text);
                        if (!string.IsNullOrEmpty(stMinInterval))
                        {
                            uint iMinInterval = this._nwTS.ScanDuration(stMinInterval);
                            if (iMinInterval > 0 && interval < iMinInterval)
                            {
                                isError = true;
                                this._errorProvider.SetError(this._textBoxInterval, I18N("MinInterval", stMinInterval));
                                this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
                            }
                        }

                        string stMaxInterval = this._nwTS.GetMaxInterval(this._comboBoxNetworktype.Text);
                        if (!string.IsNullOrEmpty(stMaxInterval))
                        {
                            uint iMaxInterval = this._nwTS.ScanDuration(stMaxInterval);
                            if (iMaxInterval > 0 && interval > iMaxInterval)
                            {
                                isError = true;
                                this._errorProvider.SetError(this._textBoxInterval, I18N("MaxInterval", stMaxInterval));
                                this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
                            }
                        }
                    }

					// The error is cleared only when no limit was broken; a zero scan result
					// leaves the message set above.
					if(!isError)
					{
						this._errorProvider.SetError(this._textBoxInterval, "");
					}
				}
				else
				{
					this._errorProvider.SetError(this._textBoxInterval, I18N("TimeConstantExpected"));
					this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
				}
			}
			else
			{
				this._errorProvider.SetError(this._textBoxInterval, "");
			}

            // transmission on change
			if(this._checkBoxTransmitOnChange.Checked)
			{
				// An empty gap is accepted without an error while transmission on change is
				// enabled.
				if(this._textBoxMinimumGap.Text.Trim() != string.Empty)
				{
					if(this.CheckDuration(this._textBoxMinimumGap.Text))
					{
						bool isError = false;
						// Without target settings a syntactically valid gap clears its error,
						// since no limits can be looked up.
						if (this._nwTS != null)
						{
							var targetSettings = this._nwTS;
                            uint gap = targetSettings.ScanDuration(this._textBoxMinimumGap.Text.Trim());
                            if (gap == 0)
                            {
                                this._errorProvider.SetError(this._textBoxMinimumGap, I18N("TimeConstantExpected"));
                                this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
                            }
                            else
                            {
                                string stMinInterval = targetSettings.GetMinInterval(this._comboBoxNetworktype.Text);
                                if (!string.IsNullOrEmpty(stMinInterval))
                                {
                                    uint iMinInterval = targetSettings.ScanDuration(stMinInterval);
                                    if (iMinInterval > 0 && gap < iMinInterval)
                                    {
                                        isError = true;
                                        this._errorProvider.SetError(this._textBoxMinimumGap, I18N("MinInterval", stMinInterval));
                                        this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
                                    }
                                }

                                string stMaxInterval = targetSettings.GetMaxInterval(this._comboBoxNetworktype.Text);
                                if (!string.IsNullOrEmpty(stMaxInterval))
                                {
                                    uint iMaxInterval = targetSettings.ScanDuration(stMaxInterval);
                                    if (iMaxInterval > 0 && gap > iMaxInterval)
                                    {
                                        isError = true;
                                        this._errorProvider.SetError(this._textBoxMinimumGap, I18N("MaxInterval", stMaxInterval));
                                        this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
                                    }
                                }
                            }
						}

                        if (!isError)
						{
							this._errorProvider.SetError(this._textBoxMinimumGap, "");
						}
					}
					else
					{
						this._errorProvider.SetError(this._textBoxMinimumGap, I18N("TimeConstantExpected"));
						this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
					}
				}
				else
				{
					this._errorProvider.SetError(this._textBoxMinimumGap, "");
				}
			}
			else
			{
				this._errorProvider.SetError(this._textBoxMinimumGap, "");
			}

            // event variable
			if(this._checkBoxTransmitOnEvent.Checked)
			{
				// The event variable must resolve to a single BOOL, or to an array whose base type
				// is BOOL; see CheckVariable.
				if(this.CheckVariable(this._textBoxVariable.Text.Trim()))
				{
					this._errorProvider.SetError(this._textBoxVariable, "");
				}
				else
				{
					this._errorProvider.SetError(this._textBoxVariable, I18N("VarOfTypeBOOLExpected"));
					this._errorProvider.SetIconAlignment(this._textBoxVariable, ErrorIconAlignment.MiddleLeft);
				}
			}
			else
			{
				this._errorProvider.SetError(this._textBoxVariable, "");
			}

            // list identifier
			if(this.CheckWORD(this._textBoxListIdentifier.Text.Trim()))
			{
				this._errorProvider.SetError(this._textBoxListIdentifier, "");
			}
			else
			{
				this._errorProvider.SetError(this._textBoxListIdentifier, I18N("IntegerConstantExpected"));
				this._errorProvider.SetIconAlignment(this._textBoxListIdentifier, ErrorIconAlignment.MiddleLeft);
			}
		}

		private bool CheckWORD(string stDWORD)
		{
			try
			{
				// Accepts only values that parse as a 16-bit unsigned integer in the current
				// culture, 0 to 65535; "65536", "-1" or an empty string throw, and the exception
				// maps to false.
				ushort.Parse(stDWORD);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private bool CheckDuration(string stDuration)
		{
			uint dwScalar = 0;

			// The text must form exactly one duration token followed by the end of input; any
			// other first token, or trailing tokens, fail.
			s_scanner.Initialize(stDuration);
			TokenType tokenType = s_scanner.GetNext(out IToken token);
           
			if(tokenType == TokenType.CDT_DURATION)
			{
                bool bNegative;
				s_scanner.GetDuration(token, out dwScalar, out bNegative);

				// Negative durations are rejected before the trailing-token and zero checks.
				if(bNegative)
					return false;

				TokenType tokenNext;
				tokenNext = s_scanner.GetNext(out token);
				// A duration that scans to zero is rejected as well as anything after the literal.
				if(tokenNext != TokenType.CDT_END || 0 == dwScalar)
				{
					return false;
				}

				return true; //isValid
			}

			return false;
		}

		private bool CheckVariable(string stVarName)
		{
			// An empty name fails without asking the language model.
			if(stVarName.Length == 0)
				return false;

            IIdentifierInfo[] infoArray;

            try
            {
                // The name is resolved in the application's precompile context with an empty scope
                // GUID; anything other than exactly one match with a known type fails.
                infoArray = APEnvironment.LanguageModelMgr
                    .GetPrecompileContext(_application.MetaObject.ObjectGuid)
                    .GetIdentifierInfo(Guid.Empty, stVarName);

                if (infoArray.Length != 1 || infoArray[0].Type == null)
                {
                    return false;
                }

                string stdataType;

                // For arrays the element type is compared, so an array of BOOL also passes.
                if (TypeClass.clsARRAY == infoArray[0].Type.Class)
                {
                    stdataType = ((IArrayType)infoArray[0].Type).Base.ToString();
                }
                else
                {
                    stdataType = infoArray[0].Type.ToString();
                }

                // The type name is compared case-insensitively with BOOL.
                if (stdataType.ToUpperInvariant() != "BOOL")
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception during lookup is treated as an invalid variable rather than passed
                // on.
                return false;
            }
            return true;
		}

		private INetVarLibrary InsertNetVarLibrary(string stProtocolName)
		{
			// Null or blank protocol names return null without a message, so selecting the blank
			// entry never reports an error.
			if(stProtocolName == null)
			{
				return null;
			}

			stProtocolName = stProtocolName.Trim();
			if(string.IsNullOrEmpty(stProtocolName))
			{
				return null;
			}

			INetVarLibrary nvLib = null;

			try
			{
				// The wait cursor is restored in the finally block even when insertion throws; the
				// exception itself reaches the caller.
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				nvLib = this._application.InsertLibrary(stProtocolName);
				if (null != nvLib)
					APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
			}

			if(null == nvLib)
			{
				// A failure is reported to the user here, so callers only need to check for null.
				string s = this.I18N("ErrorInsertingNetVarLibrary", this._nwTS.GetLibrary(stProtocolName));
				APEnvironment.Engine.MessageService.Error(s);
			}

			return nvLib;
		}

        private string I18N(string st, params object[] args)
        {
            // Without arguments the resource text is returned unformatted, so braces in it are
            // left as they are; with arguments it goes through string.Format.
            if (args == null || args.Length == 0)
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
            }
            else
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
            }
        }

        #endregion

    }
}
