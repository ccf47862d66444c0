/*
 * Edits the network-variable settings of a global variable list inside a Windows Forms user
 * control. Reload copies the stored settings from the read object into the controls, setting
 * _bDuringReload so the change handlers fired by those assignments return at once. After that,
 * each handler writes a single field to the modify object through GetNetVarPropertiesToModify, and
 * most of them then rerun CheckInputs. CheckInputs marks invalid fields with error icons and
 * enables or disables the OK and Apply buttons. The parent application object, found by
 * FindApplication, supplies the protocol libraries, the target limits and the task names, and
 * Initialize must run before Reload because every object access goes through _editor.
 */
namespace PELTELOR.ElreVia.GVLEditor
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;

	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.TaskConfig;

	/// <summary>
	/// Implements both properties-view interfaces, and also IEditor by forwarding the object
	/// accessors to the editor passed to Initialize.
	/// </summary>
	public class NetVarPropertiesControl: System.Windows.Forms.UserControl, Core.Views.IPropertiesEditorView2, Core.Views.IPropertiesEditorView, IEditor
	{
		#region Definitions
		/// <summary>
		/// Category defining objects containing net variables.
		/// </summary>
		private static readonly Guid GUID_NWVAROBJECT = new Guid("{8F15AD89-8DD4-4cde-8CE8-E2F84059ACB3}"); // NetVars
		#endregion

		#region Variables
		private System.Windows.Forms.Label _labelNetworktype;
		private System.Windows.Forms.ComboBox _comboBoxNetworktype;
		private System.Windows.Forms.Button _buttonNetworkSettings;
		private System.Windows.Forms.Label _labelListIdentifier;
		private System.Windows.Forms.TextBox _textBoxListIdentifier;
		private System.Windows.Forms.CheckBox _checkBoxPackVariables;
		private System.Windows.Forms.CheckBox _checkBoxTransmitChecksum;
		private System.Windows.Forms.CheckBox _checkBoxAcknowledgement;
		private System.Windows.Forms.CheckBox _checkBoxCyclecTransmission;
		private System.Windows.Forms.CheckBox _checkBoxTransmitOnChange;
		private System.Windows.Forms.CheckBox _checkBoxTransmitOnEvent;
		private System.Windows.Forms.Label _labelInterval;
		private System.Windows.Forms.TextBox _textBoxInterval;
		private System.Windows.Forms.TextBox _textBoxMinimumGap;
		private System.Windows.Forms.Label _labelMinimumGap;
		private System.Windows.Forms.TextBox _textBoxVariable;
		private System.Windows.Forms.Label _labelVariable;
		private System.Windows.Forms.ComboBox _comboBoxTask;
		private System.Windows.Forms.Label _labelTask;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Private fields
		/// <summary>
		/// Created in the components container, so Dispose releases it; CheckInputs sets or clears
		/// one message per validated control.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Source of the read and modify objects; it stays null until Initialize runs, and every
		/// object access goes through it.
		/// </summary>
		private IEditor _editor;
		/// <summary>
		/// Enabled only while CheckInputs finds no error; CheckInputs dereferences this field, so
		/// the three-argument Initialize must run before Reload.
		/// </summary>
		private Button _btOk;
		private Button _btApply;
		/// <summary>
		/// Target settings of the parent application, or null when the list is not under an
		/// application; CheckInputs applies protocol interval limits only when this is an
		/// INetVarTargetSetting2.
		/// </summary>
		private INetVarTargetSettings _nwTarget;
		/// <summary>
		/// True while Reload fills the controls, so that the handlers triggered by setting Text or
		/// Checked do not write those values back into the modify object.
		/// </summary>
		private bool _bDuringReload;
		#endregion

		#region Private static Fields
		/// <summary>
		/// One scanner shared by every instance; CheckDuration reinitializes it with new text on
		/// each call, so one check must finish before the next begins.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
		/// <summary>
		/// Holds the last token read by CheckDuration; its value has meaning only inside that
		/// method.
		/// </summary>
		private static IToken s_token;
		#endregion

		#region Public members
		public NetVarPropertiesControl()
		{
			// Pflichtaufruf für den Windows Form-Designer.
			InitializeComponent();
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns the ErrorProvider, so disposing the container also
			// releases the error icons.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form-Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetVarPropertiesControl));
			this._labelNetworktype = new System.Windows.Forms.Label();
			this._comboBoxNetworktype = new System.Windows.Forms.ComboBox();
			this._buttonNetworkSettings = new System.Windows.Forms.Button();
			this._labelListIdentifier = new System.Windows.Forms.Label();
			this._textBoxListIdentifier = new System.Windows.Forms.TextBox();
			this._checkBoxPackVariables = new System.Windows.Forms.CheckBox();
			this._checkBoxTransmitChecksum = new System.Windows.Forms.CheckBox();
			this._checkBoxAcknowledgement = new System.Windows.Forms.CheckBox();
			this._checkBoxCyclecTransmission = new System.Windows.Forms.CheckBox();
			this._checkBoxTransmitOnChange = new System.Windows.Forms.CheckBox();
			this._checkBoxTransmitOnEvent = new System.Windows.Forms.CheckBox();
			this._labelInterval = new System.Windows.Forms.Label();
			this._textBoxInterval = new System.Windows.Forms.TextBox();
			this._textBoxMinimumGap = new System.Windows.Forms.TextBox();
			this._labelMinimumGap = new System.Windows.Forms.Label();
			this._textBoxVariable = new System.Windows.Forms.TextBox();
			this._labelVariable = new System.Windows.Forms.Label();
			this._comboBoxTask = new System.Windows.Forms.ComboBox();
			this._labelTask = new System.Windows.Forms.Label();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _labelNetworktype
			// 
			this._labelNetworktype.AccessibleDescription = null;
			this._labelNetworktype.AccessibleName = null;
			resources.ApplyResources(this._labelNetworktype, "_labelNetworktype");
			this._errorProvider.SetError(this._labelNetworktype, resources.GetString("_labelNetworktype.Error"));
			this._labelNetworktype.Font = null;
			this._errorProvider.SetIconAlignment(this._labelNetworktype, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelNetworktype.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelNetworktype, ((int)(resources.GetObject("_labelNetworktype.IconPadding"))));
			this._labelNetworktype.Name = "_labelNetworktype";
			// 
			// _comboBoxNetworktype
			// 
			this._comboBoxNetworktype.AccessibleDescription = null;
			this._comboBoxNetworktype.AccessibleName = null;
			resources.ApplyResources(this._comboBoxNetworktype, "_comboBoxNetworktype");
			this._comboBoxNetworktype.BackgroundImage = null;
			this._errorProvider.SetError(this._comboBoxNetworktype, resources.GetString("_comboBoxNetworktype.Error"));
			this._comboBoxNetworktype.Font = null;
			this._errorProvider.SetIconAlignment(this._comboBoxNetworktype, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_comboBoxNetworktype.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._comboBoxNetworktype, ((int)(resources.GetObject("_comboBoxNetworktype.IconPadding"))));
			this._comboBoxNetworktype.SelectedIndexChanged += new System.EventHandler(this._comboBoxNetworktype_SelectedIndexChanged);
			// 
			// _buttonNetworkSettings
			// 
			this._buttonNetworkSettings.AccessibleDescription = null;
			this._buttonNetworkSettings.AccessibleName = null;
			resources.ApplyResources(this._buttonNetworkSettings, "_buttonNetworkSettings");
			this._buttonNetworkSettings.BackgroundImage = null;
			this._errorProvider.SetError(this._buttonNetworkSettings, resources.GetString("_buttonNetworkSettings.Error"));
			this._buttonNetworkSettings.Font = null;
			this._errorProvider.SetIconAlignment(this._buttonNetworkSettings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_buttonNetworkSettings.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._buttonNetworkSettings, ((int)(resources.GetObject("_buttonNetworkSettings.IconPadding"))));
			this._buttonNetworkSettings.Click += new System.EventHandler(this._buttonNetworkSettings_Click);
			// 
			// _labelListIdentifier
			// 
			this._labelListIdentifier.AccessibleDescription = null;
			this._labelListIdentifier.AccessibleName = null;
			resources.ApplyResources(this._labelListIdentifier, "_labelListIdentifier");
			this._errorProvider.SetError(this._labelListIdentifier, resources.GetString("_labelListIdentifier.Error"));
			this._labelListIdentifier.Font = null;
			this._errorProvider.SetIconAlignment(this._labelListIdentifier, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelListIdentifier.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelListIdentifier, ((int)(resources.GetObject("_labelListIdentifier.IconPadding"))));
			// 
			// _textBoxListIdentifier
			// 
			this._textBoxListIdentifier.AccessibleDescription = null;
			this._textBoxListIdentifier.AccessibleName = null;
			resources.ApplyResources(this._textBoxListIdentifier, "_textBoxListIdentifier");
			this._textBoxListIdentifier.BackgroundImage = null;
			this._errorProvider.SetError(this._textBoxListIdentifier, resources.GetString("_textBoxListIdentifier.Error"));
			this._textBoxListIdentifier.Font = null;
			this._errorProvider.SetIconAlignment(this._textBoxListIdentifier, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxListIdentifier.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBoxListIdentifier, ((int)(resources.GetObject("_textBoxListIdentifier.IconPadding"))));
			this._textBoxListIdentifier.TextChanged += new System.EventHandler(this._textBoxListIdentifier_TextChanged);
			// 
			// _checkBoxPackVariables
			// 
			this._checkBoxPackVariables.AccessibleDescription = null;
			this._checkBoxPackVariables.AccessibleName = null;
			resources.ApplyResources(this._checkBoxPackVariables, "_checkBoxPackVariables");
			this._checkBoxPackVariables.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxPackVariables, resources.GetString("_checkBoxPackVariables.Error"));
			this._checkBoxPackVariables.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxPackVariables, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxPackVariables.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxPackVariables, ((int)(resources.GetObject("_checkBoxPackVariables.IconPadding"))));
			this._checkBoxPackVariables.CheckedChanged += new System.EventHandler(this._checkBoxPackVariables_CheckedChanged);
			// 
			// _checkBoxTransmitChecksum
			// 
			this._checkBoxTransmitChecksum.AccessibleDescription = null;
			this._checkBoxTransmitChecksum.AccessibleName = null;
			resources.ApplyResources(this._checkBoxTransmitChecksum, "_checkBoxTransmitChecksum");
			this._checkBoxTransmitChecksum.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxTransmitChecksum, resources.GetString("_checkBoxTransmitChecksum.Error"));
			this._checkBoxTransmitChecksum.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxTransmitChecksum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxTransmitChecksum.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxTransmitChecksum, ((int)(resources.GetObject("_checkBoxTransmitChecksum.IconPadding"))));
			this._checkBoxTransmitChecksum.CheckedChanged += new System.EventHandler(this._checkBoxTransmitChecksum_CheckedChanged);
			// 
			// _checkBoxAcknowledgement
			// 
			this._checkBoxAcknowledgement.AccessibleDescription = null;
			this._checkBoxAcknowledgement.AccessibleName = null;
			resources.ApplyResources(this._checkBoxAcknowledgement, "_checkBoxAcknowledgement");
			this._checkBoxAcknowledgement.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxAcknowledgement, resources.GetString("_checkBoxAcknowledgement.Error"));
			this._checkBoxAcknowledgement.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxAcknowledgement, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxAcknowledgement.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxAcknowledgement, ((int)(resources.GetObject("_checkBoxAcknowledgement.IconPadding"))));
			this._checkBoxAcknowledgement.CheckedChanged += new System.EventHandler(this._checkBoxAcknowledgement_CheckedChanged);
			// 
			// _checkBoxCyclecTransmission
			// 
			this._checkBoxCyclecTransmission.AccessibleDescription = null;
			this._checkBoxCyclecTransmission.AccessibleName = null;
			resources.ApplyResources(this._checkBoxCyclecTransmission, "_checkBoxCyclecTransmission");
			this._checkBoxCyclecTransmission.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxCyclecTransmission, resources.GetString("_checkBoxCyclecTransmission.Error"));
			this._checkBoxCyclecTransmission.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxCyclecTransmission, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxCyclecTransmission.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxCyclecTransmission, ((int)(resources.GetObject("_checkBoxCyclecTransmission.IconPadding"))));
			this._checkBoxCyclecTransmission.CheckedChanged += new System.EventHandler(this._checkBoxCyclecTransmission_CheckedChanged);
			// 
			// _checkBoxTransmitOnChange
			// 
			this._checkBoxTransmitOnChange.AccessibleDescription = null;
			this._checkBoxTransmitOnChange.AccessibleName = null;
			resources.ApplyResources(this._checkBoxTransmitOnChange, "_checkBoxTransmitOnChange");
			this._checkBoxTransmitOnChange.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxTransmitOnChange, resources.GetString("_checkBoxTransmitOnChange.Error"));
			this._checkBoxTransmitOnChange.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxTransmitOnChange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxTransmitOnChange.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxTransmitOnChange, ((int)(resources.GetObject("_checkBoxTransmitOnChange.IconPadding"))));
			this._checkBoxTransmitOnChange.CheckedChanged += new System.EventHandler(this._checkBoxTransmitOnChange_CheckedChanged);
			// 
			// _checkBoxTransmitOnEvent
			// 
			this._checkBoxTransmitOnEvent.AccessibleDescription = null;
			this._checkBoxTransmitOnEvent.AccessibleName = null;
			resources.ApplyResources(this._checkBoxTransmitOnEvent, "_checkBoxTransmitOnEvent");
			this._checkBoxTransmitOnEvent.BackgroundImage = null;
			this._errorProvider.SetError(this._checkBoxTransmitOnEvent, resources.GetString("_checkBoxTransmitOnEvent.Error"));
			this._checkBoxTransmitOnEvent.Font = null;
			this._errorProvider.SetIconAlignment(this._checkBoxTransmitOnEvent, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxTransmitOnEvent.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._checkBoxTransmitOnEvent, ((int)(resources.GetObject("_checkBoxTransmitOnEvent.IconPadding"))));
			this._checkBoxTransmitOnEvent.CheckedChanged += new System.EventHandler(this._checkBoxTransmitOnEvent_CheckedChanged);
			// 
			// _labelInterval
			// 
			this._labelInterval.AccessibleDescription = null;
			this._labelInterval.AccessibleName = null;
			resources.ApplyResources(this._labelInterval, "_labelInterval");
			this._errorProvider.SetError(this._labelInterval, resources.GetString("_labelInterval.Error"));
			this._labelInterval.Font = null;
			this._errorProvider.SetIconAlignment(this._labelInterval, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelInterval.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelInterval, ((int)(resources.GetObject("_labelInterval.IconPadding"))));
			// 
			// _textBoxInterval
			// 
			this._textBoxInterval.AccessibleDescription = null;
			this._textBoxInterval.AccessibleName = null;
			resources.ApplyResources(this._textBoxInterval, "_textBoxInterval");
			this._textBoxInterval.BackgroundImage = null;
			this._errorProvider.SetError(this._textBoxInterval, resources.GetString("_textBoxInterval.Error"));
			this._textBoxInterval.Font = null;
			this._errorProvider.SetIconAlignment(this._textBoxInterval, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxInterval.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBoxInterval, ((int)(resources.GetObject("_textBoxInterval.IconPadding"))));
			this._textBoxInterval.TextChanged += new System.EventHandler(this._textBoxInterval_TextChanged);
			// 
			// _textBoxMinimumGap
			// 
			this._textBoxMinimumGap.AccessibleDescription = null;
			this._textBoxMinimumGap.AccessibleName = null;
			resources.ApplyResources(this._textBoxMinimumGap, "_textBoxMinimumGap");
			this._textBoxMinimumGap.BackgroundImage = null;
			this._errorProvider.SetError(this._textBoxMinimumGap, resources.GetString("_textBoxMinimumGap.Error"));
			this._textBoxMinimumGap.Font = null;
			this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxMinimumGap.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBoxMinimumGap, ((int)(resources.GetObject("_textBoxMinimumGap.IconPadding"))));
			this._textBoxMinimumGap.TextChanged += new System.EventHandler(this._textBoxMinimumGap_TextChanged);
			// 
			// _labelMinimumGap
			// 
			this._labelMinimumGap.AccessibleDescription = null;
			this._labelMinimumGap.AccessibleName = null;
			resources.ApplyResources(this._labelMinimumGap, "_labelMinimumGap");
			this._errorProvider.SetError(this._labelMinimumGap, resources.GetString("_labelMinimumGap.Error"));
			this._labelMinimumGap.Font = null;
			this._errorProvider.SetIconAlignment(this._labelMinimumGap, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelMinimumGap.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelMinimumGap, ((int)(resources.GetObject("_labelMinimumGap.IconPadding"))));
			// 
			// _textBoxVariable
			// 
			this._textBoxVariable.AccessibleDescription = null;
			this._textBoxVariable.AccessibleName = null;
			resources.ApplyResources(this._textBoxVariable, "_textBoxVariable");
			this._textBoxVariable.BackgroundImage = null;
			this._errorProvider.SetError(this._textBoxVariable, resources.GetString("_textBoxVariable.Error"));
			this._textBoxVariable.Font = null;
			this._errorProvider.SetIconAlignment(this._textBoxVariable, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxVariable.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBoxVariable, ((int)(resources.GetObject("_textBoxVariable.IconPadding"))));
			this._textBoxVariable.TextChanged += new System.EventHandler(this._textBoxVariable_TextChanged);
			// 
			// _labelVariable
			// 
			this._labelVariable.AccessibleDescription = null;
			this._labelVariable.AccessibleName = null;
			resources.ApplyResources(this._labelVariable, "_labelVariable");
			this._errorProvider.SetError(this._labelVariable, resources.GetString("_labelVariable.Error"));
			this._labelVariable.Font = null;
			this._errorProvider.SetIconAlignment(this._labelVariable, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelVariable.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelVariable, ((int)(resources.GetObject("_labelVariable.IconPadding"))));
			// 
			// _comboBoxTask
			// 
			this._comboBoxTask.AccessibleDescription = null;
			this._comboBoxTask.AccessibleName = null;
			resources.ApplyResources(this._comboBoxTask, "_comboBoxTask");
			this._comboBoxTask.BackgroundImage = null;
			this._errorProvider.SetError(this._comboBoxTask, resources.GetString("_comboBoxTask.Error"));
			this._comboBoxTask.Font = null;
			this._errorProvider.SetIconAlignment(this._comboBoxTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_comboBoxTask.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._comboBoxTask, ((int)(resources.GetObject("_comboBoxTask.IconPadding"))));
			this._comboBoxTask.SelectedIndexChanged += new System.EventHandler(this._comboBoxTask_SelectedIndexChanged);
			// 
			// _labelTask
			// 
			this._labelTask.AccessibleDescription = null;
			this._labelTask.AccessibleName = null;
			resources.ApplyResources(this._labelTask, "_labelTask");
			this._errorProvider.SetError(this._labelTask, resources.GetString("_labelTask.Error"));
			this._labelTask.Font = null;
			this._errorProvider.SetIconAlignment(this._labelTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelTask.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._labelTask, ((int)(resources.GetObject("_labelTask.IconPadding"))));
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			// 
			// NetVarPropertiesControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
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
			this._errorProvider.SetError(this, resources.GetString("$this.Error"));
			this.Font = null;
			this._errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Public members IPropertiesEditorView
		/// <summary>
		/// Control of View-Interface
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get
			{
				// The control itself serves as the view that the host embeds.
				return this;
			}
		}

		/// <summary>
		/// Initialize-Method of the View-Interface
		/// </summary>
		/// <param name="editor"></param>
		public void Initialize(IEditor editor)
		{
			// Rejecting null here keeps the later delegating members and Reload from failing with
			// a less clear error.
			if(null == editor)
			{
				throw new ArgumentNullException("editor");
			}
			this._editor = editor;
		}

		/// <summary>
		/// Initialize the View for using ok and cancel
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="btOk"></param>
		/// <param name="btApply"></param>
		public void Initialize(IEditor editor, Button btOk, Button btApply)
		{
			if(null == editor)
			{
				throw new ArgumentNullException("editor");
			}
			if(null == btOk)
			{
				throw new ArgumentNullException("btOk");
			}
			if(null == btApply)
			{
				throw new ArgumentNullException("btApply");
			}
			// The two buttons are kept so that CheckInputs can disable them while any input is
			// invalid.
			this._editor = editor;
			this._btOk = btOk;
			this._btApply = btApply;
		}

		/// <summary>
		/// Reload, the settings dialog and the validation of the event variable all read through
		/// this object, never through the modify object.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			return this._editor.GetObjectToRead();
		}
		
		/// <summary>
		/// May return null; GetNetVarPropertiesToModify then returns null and each handler ignores
		/// the edit.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			return this._editor.GetObjectToModify();
		}
		
		public Guid ObjectGuid
		{
			get
			{
				return this._editor.ObjectGuid;
			}
		}
		
		/// <summary>
		/// Reload-Method of the View-Interface
		/// </summary>
		public void Reload()
		{
			try
			{
				// Set before any control is touched; the finally block clears it even if loading
				// throws.
				this._bDuringReload = true;
				IMetaObject mo = this.GetObjectToRead();
				Debug.Assert(mo != null);
				// The read object is expected to hold an IGVLObject2; FindApplication dereferences
				// it without a null check.
				IGVLObject2 iGvl = mo.Object as IGVLObject2;
				IApplicationObject2 app = FindApplication(iGvl);

				// A missing property set is created only for display and is not attached to the
				// read object; the first real edit attaches one through
				// GetNetVarPropertiesToModify.
				INetVarProperties propNetVar = iGvl.NetVarProperties;
				if(propNetVar == null)
				{
					propNetVar = iGvl.CreateNetVarProperties();
				}
				// The settings button is enabled only when a protocol is named, an application
				// exists and the protocol library has at least one parameter.
				if(propNetVar.ProtocolName != String.Empty)
				{
					INetVarLibrary par = app != null ? app.InsertLibrary(propNetVar.ProtocolName) : null;
					if(par != null && par.Parameter != null && par.Parameter.Length > 0)
					{
						this._buttonNetworkSettings.Enabled = true;
					}
					else
					{
						this._buttonNetworkSettings.Enabled = false;
					}
				}
				else
				{
					this._buttonNetworkSettings.Enabled = false;
				}
				// Null when no parent application was found; the assert checks that an application
				// always provides target settings.
				this._nwTarget = app != null ? app.NetVarTargetSettings : null;
				Debug.Assert(app == null || this._nwTarget != null);
				// The list is rebuilt on each reload; setting Text to the stored name selects the
				// matching item, otherwise SelectedIndex stays at -1.
				this._comboBoxTask.Items.Clear();
				foreach(string sTaskName in this.GetTaskNames())
				{
					this._comboBoxTask.Items.Add(sTaskName);
				}
				this._comboBoxTask.Text = propNetVar.TaskName;

				// Protocol names come only from the target settings; without an application the
				// list holds only the empty entry added below.
				this._comboBoxNetworktype.Items.Clear();
				if(this._nwTarget != null)
				{
					foreach(string s in this._nwTarget.GetProtocolNames())
					{
						this._comboBoxNetworktype.Items.Add(s);
					}
				}
				// The trailing empty entry lets the user pick no protocol, and it lets a stored
				// empty ProtocolName match an item so that SelectedIndex becomes 0 or greater.
				this._comboBoxNetworktype.Items.Add(String.Empty);
				this._comboBoxNetworktype.Text = propNetVar.ProtocolName;

				this._textBoxListIdentifier.Text = propNetVar.ListIdentifier;
				this._checkBoxPackVariables.Checked = propNetVar.PackVariables;
				this._checkBoxTransmitChecksum.Checked = propNetVar.Checksum;
				this._checkBoxAcknowledgement.Checked = propNetVar.Acknowledge;
				this._checkBoxCyclecTransmission.Checked = propNetVar.TransmitCyclic;
				this._checkBoxTransmitOnChange.Checked = propNetVar.TransmitOnChange;
				this._checkBoxTransmitOnEvent.Checked = propNetVar.TransmitOnEvent;
				this._textBoxInterval.Text = propNetVar.Interval;
				this._textBoxMinimumGap.Text = propNetVar.MinimumGap;
				this._textBoxVariable.Text = propNetVar.EventVariable;

				// Enables the three text boxes to match the loaded check boxes before validation
				// runs.
				this.InitTransmissionTypeControls();
				
				// Runs while the flag is still set; CheckInputs only updates icons and buttons and
				// writes nothing to the object.
				this.CheckInputs();
			}
			finally
			{
				this._bDuringReload = false;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{}
		
		public int ProjectHandle
		{
			get
			{
				return this._editor.ProjectHandle;
			}
		}
		
		/// <summary>
		/// Every handler writes its change to the modify object at once, so nothing is left to
		/// write here.
		/// </summary>
		public void Save(bool bCommit)
		{}
		#endregion

		#region Private members
		/// <summary>
		/// Returns the property set of the modify object, creating and attaching one when absent so
		/// that the first edit persists; returns null when the editor supplies no modify object.
		/// </summary>
		private INetVarProperties GetNetVarPropertiesToModify()
		{
			IMetaObject mo = this.GetObjectToModify();
			if(mo == null)
			{
				return null;
			}
			// A direct cast: an object that is not an IGVLObject2 throws here instead of yielding
			// null.
			IGVLObject2 iGvl = (IGVLObject2) mo.Object;
			INetVarProperties propNetVar = iGvl.NetVarProperties;
			if(propNetVar == null)
			{
				propNetVar = iGvl.CreateNetVarProperties();
				iGvl.NetVarProperties = propNetVar;
			}
			return propNetVar;
		}
		/// <summary>
		/// The button is enabled only when Reload or the protocol handler found an application, so
		/// app is expected to be non-null here.
		/// </summary>
		private void _buttonNetworkSettings_Click(object sender, System.EventArgs e)
		{
			IMetaObject mo = this.GetObjectToRead();
			Debug.Assert(mo != null);
			IGVLObject2 iGvl = mo.Object as IGVLObject2;
			IApplicationObject2 app = FindApplication(iGvl);
			INetVarLibrary nwLib = app.InsertLibrary(iGvl.NetVarProperties.ProtocolName);
			if(nwLib == null)
			{
				return;
			}
			// Each parameter from the library receives the value stored in the list when one
			// exists; a parameter with no stored value keeps the value the library gave it.
			INetVarParameter[] parameters = nwLib.Parameter;
			if(parameters.Length == 0)
			{
				return;
			}
			foreach(INetVarParameter param in parameters)
			{
				string s = String.Empty;
				if(iGvl.NetVarProperties.GetParameterValue(param.Name, out s))
				{
					param.Value = s;
				}
			}
			// The same parameters array is shown in the dialog and, on OK, stored on the modify
			// object's properties.
			NetworkProtocolSettings frm = new NetworkProtocolSettings(parameters);
			// Appends the list's name to the caption loaded from resources.
			frm.Text	+= iGvl.MetaObject.Name;
			if(frm.ShowDialog() == DialogResult.OK)
			{
				// The result is written to the modify object, not the read object used above; if
				// no modify object is available the dialog's result is dropped.
				mo = this.GetObjectToModify();
				if(mo != null)
				{
					iGvl = mo.Object as IGVLObject2;
					((INetVarProperties4)iGvl.NetVarProperties).Parameter	= parameters;
				}
			}
		}

		private void _comboBoxNetworktype_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// Only a real selection updates the stored protocol; typed text that matches no item
			// leaves it unchanged, and CheckInputs then reports the field.
			if(this._comboBoxNetworktype.SelectedIndex >= 0)
			{
				propNetVar.ProtocolName = this._comboBoxNetworktype.Text.Trim();
				if(propNetVar.ProtocolName != String.Empty)
				{
					IMetaObject mo = this.GetObjectToRead();
					Debug.Assert(mo != null);
					IGVLObject2 iGvl = mo.Object as IGVLObject2;
					// Looks up the application again from the read object, because the button
					// state depends on the newly chosen protocol's library.
					IApplicationObject2 app = FindApplication(iGvl);
					INetVarLibrary par = app.InsertLibrary(propNetVar.ProtocolName);
					// Lade die externen Bibliotheken neu, da diese unter Umständen die konfigurierbaren Parameter enthalten.
					APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
					// Applies the same enable rule as Reload, using the library of the new
					// protocol.
					if(par != null && par.Parameter != null && par.Parameter.Length > 0)
					{
						this._buttonNetworkSettings.Enabled = true;
					}
					else
					{
						this._buttonNetworkSettings.Enabled = false;
					}
				}
				else
				{
					this._buttonNetworkSettings.Enabled = false;
				}
			}
			this.CheckInputs();
		}

		private void _comboBoxTask_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// As with the protocol, only a selected list item is written back.
			if(this._comboBoxTask.SelectedIndex >= 0)
			{
				propNetVar.TaskName = this._comboBoxTask.Text.Trim();
			}
			this.CheckInputs();
		}

		private void _checkBoxCyclecTransmission_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// Each transmission-mode handler also refreshes which text boxes are enabled, because
			// NetVarsEnabled and the required fields depend on these three boxes.
			propNetVar.TransmitCyclic = this._checkBoxCyclecTransmission.Checked;
			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _checkBoxTransmitOnChange_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.TransmitOnChange = this._checkBoxTransmitOnChange.Checked;
			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _checkBoxTransmitOnEvent_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.TransmitOnEvent = this._checkBoxTransmitOnEvent.Checked;
			this.InitTransmissionTypeControls();
			this.CheckInputs();
		}

		private void _textBoxInterval_TextChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// The trimmed text is stored on every keystroke, including invalid text; CheckInputs
			// only flags it and never rejects the value.
			propNetVar.Interval = this._textBoxInterval.Text.Trim();
			
			this.CheckInputs();
		}

		private void _textBoxMinimumGap_TextChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.MinimumGap = this._textBoxMinimumGap.Text.Trim();
			
			this.CheckInputs();
		}

		private void _textBoxVariable_TextChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.EventVariable = this._textBoxVariable.Text.Trim();
			
			this.CheckInputs();
		}

		private void _textBoxListIdentifier_TextChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// Stored even when it does not parse as a WORD; the error icon and the disabled OK
			// button are the only guard.
			propNetVar.ListIdentifier = this._textBoxListIdentifier.Text.Trim();
			
			this.CheckInputs();
		}

		private void _checkBoxPackVariables_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			// The checksum, acknowledgement and pack options feed no validation rule, so these
			// handlers do not call CheckInputs.
			propNetVar.PackVariables = this._checkBoxPackVariables.Checked;
		}

		private void _checkBoxTransmitChecksum_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.Checksum = this._checkBoxTransmitChecksum.Checked;
		}

		private void _checkBoxAcknowledgement_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
			{
				return;
			}
			INetVarProperties propNetVar = this.GetNetVarPropertiesToModify();
			if(propNetVar == null)
			{
				return;
			}
			propNetVar.Acknowledge = this._checkBoxAcknowledgement.Checked;
		}

		/// <summary>
		/// Each block sets or clears the icon for one control and clears ok on failure, so errors
		/// from earlier blocks are never hidden by later ones; protocol and task are required only
		/// when at least one transmission mode is checked.
		/// </summary>
		private void CheckInputs()
		{
			bool ok = true;
			if(this._comboBoxNetworktype.SelectedIndex >= 0 || !this.NetVarsEnabled())
			{
				this._errorProvider.SetError(this._comboBoxNetworktype, "");
			}
			else
			{
				string s;
				if(this._comboBoxNetworktype.Items.Count == 0)
				{
					s = I18N("NoNetworkProtocolDefined");
				}
				else
				{
					s = I18N("NetworkProtocolNotDefined");
				}
				this._errorProvider.SetError(this._comboBoxNetworktype, s);
				this._errorProvider.SetIconAlignment(this._comboBoxNetworktype, ErrorIconAlignment.MiddleLeft);
				ok = false;
			}

			if(this._comboBoxTask.SelectedIndex >= 0 || !this.NetVarsEnabled())
			{
				this._errorProvider.SetError(this._comboBoxTask, "");
			}
			else
			{
				string s;
				if(this._comboBoxTask.Items.Count == 0)
				{
					s = I18N("NoTaskDefined");
				}
				else
				{
					s = I18N("TaskNotDefined");
				}
				this._errorProvider.SetError(this._comboBoxTask, s);
				this._errorProvider.SetIconAlignment(this._comboBoxTask, ErrorIconAlignment.MiddleLeft);
				ok = false;
			}

			// The interval must parse as a non-zero duration; when the target supports
			// INetVarTargetSetting2, the interval is also compared with the chosen protocol's
			// limits.
			if(this._checkBoxCyclecTransmission.Checked)
			{
				if(!this.CheckDuration(this._textBoxInterval.Text.Trim()))
				{
					this._errorProvider.SetError(this._textBoxInterval, I18N("TimeConstantExpected"));
					this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
					ok = false;
				}
				else
				{
					bool bErrorReported = false;
					if(this._nwTarget is INetVarTargetSetting2)
					{
						INetVarTargetSetting2 tmp = this._nwTarget as INetVarTargetSetting2;
						uint dword_Time= tmp.ScanDuration(this._textBoxInterval.Text.Trim());
						if(dword_Time == 0)
						{
							this._errorProvider.SetError(this._textBoxInterval, I18N("TimeConstantExpected"));
							this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
						}
						else
						{
							// Limits are looked up by the protocol text; an empty limit, or one
							// that scans to zero, means no bound on that side. For example, an
							// interval scanning to 5 against a minimum scanning to 10 reports
							// MinInterval with the minimum text.
							string minTime = tmp.GetMinInterval(this._comboBoxNetworktype.Text);
							if(!String.IsNullOrEmpty(minTime))
							{
								uint min = tmp.ScanDuration(minTime);
								if(min > 0)
								{
									if(dword_Time < min)
									{
										bErrorReported = true;
										this._errorProvider.SetError(this._textBoxInterval, I18N("MinInterval", minTime));
										this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
									}
								}
							}
							string maxTime = tmp.GetMaxInterval(this._comboBoxNetworktype.Text);
							if(!String.IsNullOrEmpty(maxTime))
							{
								uint max = tmp.ScanDuration(maxTime);
								if(max > 0)
								{
									if(dword_Time > max)
									{
										bErrorReported = true;
										this._errorProvider.SetError(this._textBoxInterval, I18N("MaxInterval", maxTime));
										this._errorProvider.SetIconAlignment(this._textBoxInterval, ErrorIconAlignment.MiddleLeft);
									}
								}
							}
						}
					}
					if(!bErrorReported)
					{
						this._errorProvider.SetError(this._textBoxInterval, "");
					}
					else
					{
						ok = false;
					}
				}
			}
			else
			{
				this._errorProvider.SetError(this._textBoxInterval, "");
			}
			// The minimum gap is optional: an empty box clears the error, and a non-empty one is
			// checked the same way as the interval.
			if(this._checkBoxTransmitOnChange.Checked)
			{
				if(this._textBoxMinimumGap.Text.Trim() != String.Empty)
				{
					if(!this.CheckDuration(this._textBoxMinimumGap.Text))
					{
						this._errorProvider.SetError(this._textBoxMinimumGap, I18N("TimeConstantExpected"));
						this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
						ok = false;
					}
					else
					{
						bool bErrorReported = false;
						if(this._nwTarget is INetVarTargetSetting2)
						{
							INetVarTargetSetting2 tmp = this._nwTarget as INetVarTargetSetting2;
							uint dword_Time= tmp.ScanDuration(this._textBoxMinimumGap.Text.Trim());
							if(dword_Time == 0)
							{
								this._errorProvider.SetError(this._textBoxMinimumGap, I18N("TimeConstantExpected"));
								this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
								ok = false;
							}
							else
							{
								string minTime = tmp.GetMinInterval(this._comboBoxNetworktype.Text);
								if(!String.IsNullOrEmpty(minTime))
								{
									uint min = tmp.ScanDuration(minTime);
									if(min > 0)
									{
										if(dword_Time < min)
										{
											bErrorReported = true;
											this._errorProvider.SetError(this._textBoxMinimumGap, I18N("MinInterval", minTime));
											this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
										}
									}
								}
								string maxTime = tmp.GetMaxInterval(this._comboBoxNetworktype.Text);
								if(!String.IsNullOrEmpty(maxTime))
								{
									uint max = tmp.ScanDuration(maxTime);
									if(max > 0)
									{
										if(dword_Time > max)
										{
											bErrorReported = true;
											this._errorProvider.SetError(this._textBoxMinimumGap, I18N("MaxInterval", maxTime));
											this._errorProvider.SetIconAlignment(this._textBoxMinimumGap, ErrorIconAlignment.MiddleLeft);
										}
									}
								}
							}
						}
						if(!bErrorReported)
						{
							this._errorProvider.SetError(this._textBoxMinimumGap, "");
						}
						else
						{
							ok = false;
						}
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

			// With event transmission on, the named variable must resolve to a BOOL or to an array
			// of BOOL.
			if(this._checkBoxTransmitOnEvent.Checked)
			{
				if(!this.CheckVariable(this._textBoxVariable.Text.Trim()))
				{
					this._errorProvider.SetError(this._textBoxVariable, I18N("VarOfTypeBOOLExpected"));
					this._errorProvider.SetIconAlignment(this._textBoxVariable, ErrorIconAlignment.MiddleLeft);
					ok = false;
				}
				else
				{
					this._errorProvider.SetError(this._textBoxVariable, "");
				}
			}
			else
			{
				this._errorProvider.SetError(this._textBoxVariable, "");
			}
			// The list identifier is checked whether or not any transmission mode is enabled.
			if(!this.CheckWORD(this._textBoxListIdentifier.Text.Trim()))
			{
				this._errorProvider.SetError(this._textBoxListIdentifier, I18N("IntegerConstantExpected"));
				this._errorProvider.SetIconAlignment(this._textBoxListIdentifier, ErrorIconAlignment.MiddleLeft);
				ok = false;
			}
			else
			{
				this._errorProvider.SetError(this._textBoxListIdentifier, "");
			}
			// Both buttons share one state, so any single error blocks OK and Apply alike.
			if(!ok)
			{
				this._btOk.Enabled = false;
				this._btApply.Enabled = false;
			}
			else
			{
				this._btOk.Enabled = true;
				this._btApply.Enabled = true;
			}
		}

		/// <summary>
		/// Accepts only text that ushort.Parse takes under the current culture, so 0 to 65535;
		/// "70000", "-1" and an empty string all throw and give false.
		/// </summary>
		private bool CheckWORD(string stDWORD)
		{
			try
			{
				ushort tmp = ushort.Parse(stDWORD);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Accepts exactly one duration token followed by end of input; a scan error, trailing
		/// text, or a duration worth zero gives false.
		/// </summary>
		private bool CheckDuration(string stDuration)
		{
			uint time = 0;
			s_scanner.Initialize(stDuration);
			if(s_scanner.GetNext(out s_token) == TokenType.Duration)
			{
				bool bErr;
				s_scanner.GetDuration(s_token, out time, out bErr);
				if(bErr)
				{
					return false;
				}
				if(s_scanner.GetNext(out s_token) != TokenType.Eof)
				{
					return false;
				}
				if(time == 0)
				{
					return false;
				}
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Resolves the name in the precompile context of the list's parent; an empty name, no
		/// match or more than one match, a missing type, or any exception gives false.
		/// </summary>
		private bool CheckVariable(string stVarName)
		{
			if(stVarName.Length == 0)
			{
				return false;
			}
			try
			{
				IIdentifierInfo[] iiral =
					APEnvironment.LanguageModelMgr.GetPrecompileContext(
					this._editor.GetObjectToRead().ParentObjectGuid).GetIdentifierInfo(
					Guid.Empty, stVarName);
				if(iiral.Length != 1)
				{
					return false;
				}
				if(iiral[0].Type == null)
				{
					return false;
				}
				string stType;
				// For an array only the element type is compared, so an array of BOOL passes just
				// as a single BOOL does.
				if(TypeClass.Array == iiral[0].Type.Class)
				{
					stType = ((IArrayType)iiral[0].Type).Base.ToString();
				}
				else
				{
					stType = iiral[0].Type.ToString();
				}
				// The comparison ignores case, so "bool" and "BOOL" both pass.
				if(stType.ToUpperInvariant() != "BOOL")
				{
					return false;
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Network variables count as in use as soon as any one of the three transmission modes is
		/// checked.
		/// </summary>
		private bool NetVarsEnabled()
		{
			return	this._checkBoxCyclecTransmission.Checked ||
					this._checkBoxTransmitOnChange.Checked ||
					this._checkBoxTransmitOnEvent.Checked;
		}
		/// <summary>
		/// Each text box is enabled only while its own transmission check box is checked.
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
		/// Gathers tasks only when the list's parent is an application, from every direct child
		/// that is a task configuration, in the order of SubObjectGuids and then of Tasks;
		/// otherwise the list is empty.
		/// </summary>
		public ArrayList GetTaskNames()
		{
			// Find Tasks
			ArrayList taskNames = new ArrayList();
			IMetaObject mo = this.GetObjectToRead();

			IMetaObjectStub moStubPar = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);

			if(typeof(IApplicationObject).IsAssignableFrom(moStubPar.ObjectType))
			{
				IMetaObject app = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
				foreach(Guid guid2 in app.SubObjectGuids)
				{
					if(typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guid2).ObjectType))
					{
						ITaskConfigObject tco = (ITaskConfigObject) APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, guid2).Object;
						foreach(ITaskObject taskObj in tco.Tasks)
						{
							taskNames.Add(taskObj.Name);
						}
					}
				}
			}
			
			return taskNames;
		}

		/// <summary>
		/// Looks up a localized string by key; when arguments are given, the string is used as a
		/// string.Format pattern, as for MinInterval and MaxInterval.
		/// </summary>
		private string I18N(string st, params object[] args)
		{
			if(args == null || args.Length == 0)
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
			}
			else
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
			}
		}

		/// <summary>
		/// Returns null when the parent is not an application, when it cannot be read, or when it
		/// does not implement IApplicationObject2.
		/// </summary>
		private static IApplicationObject2 FindApplication(IGVLObject gvl)
		{
			int nProjectHandle = gvl.MetaObject.ProjectHandle;
			IMetaObjectStub moStubPar = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gvl.MetaObject.ParentObjectGuid);

			if(typeof(IApplicationObject).IsAssignableFrom(moStubPar.ObjectType))
			{
				IMetaObject moPar = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gvl.MetaObject.ParentObjectGuid);
				if(moPar == null)
				{
					return null;
				}
				return moPar.Object as IApplicationObject2;
			}
			else
			{
				return null;
			}
		}
		#endregion
	}
}
