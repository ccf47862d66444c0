/*
 * A Windows Forms dialog that creates a new code or data breakpoint for one application, or shows
 * an existing one for editing, with its condition, hit count, task filter, instance filter and
 * code to run when hit. The constructor builds the three embedded IEC text editors. Initialize
 * must run next to supply the application, the preselected breakpoint and the mode, because OnLoad
 * throws without it. OnLoad then fills the POU, position, instance and task lists, decides from
 * the language model and the device version which features are allowed, and copies the preselected
 * breakpoint's settings into the controls. Every control change funnels into UpdateControlStates,
 * and the OK click validates the condition and the snippet before asking the breakpoint manager to
 * create the breakpoint that the Breakpoint property then returns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.Breakpoints
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_breakpoint.htm")] 
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/New_Breakpoint.htm")] 
	public class BreakpointDialog : System.Windows.Forms.Form
	{
        private static readonly Guid GUID_INTELLISENSEBUILDER = new Guid("{DA319510-D724-48b0-8081-EEF7095DF53D}");
        /// <summary>
        /// One static document provider is shared by every instance of the dialog and is handed to
        /// the code-to-execute editor in the constructor.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();

        private ObjectId<IApplicationObject>    _application = null;
        /// <summary>
        /// Holds the preselected breakpoint from Initialize, cast to IBP6, so it is null when none
        /// was passed or it doesn't implement that interface. OnOkButtonClick replaces it with the
        /// newly created breakpoint.
        /// </summary>
        private IBP6                            _bp = null;         

		private bool _bEditBreakpoint = false;		
		private bool _bDataBreakpoint = false;
		/// <summary>
		/// Upper bound on a data breakpoint's size in bytes, read from the application in
		/// Initialize. OnDataTextChanged caps computed variable sizes to it.
		/// </summary>
		private int _nMaxDataBPSize = 0;
		/// <summary>
		/// Size in bytes that OnOkButtonClick passes for a data breakpoint. It is set from the size
		/// box, from the resolved variable type, or from the maximum, depending on the path taken
		/// in OnDataTextChanged and _udSize_ValueChanged.
		/// </summary>
		private int _nDataBPSize = 0;
        /// <summary>
        /// Set once in OnLoad from EnableCondition; gates the condition checkbox and, together with
        /// the device version, the code-to-execute features.
        /// </summary>
        private bool _bConditionEnabled = false;

        /// <summary>
        /// True only when conditions are allowed and the device passes
        /// CheckDeviceVersionForCodeInBreakpoints. UpdateControlStates enables the code-to-execute
        /// page only with this flag and _checkwp both set.
        /// </summary>
        private bool _bExecutionpointsEnabled = false;
        /// <summary>
        /// Set in OnLoad from the language model manager for the application; controls whether the
        /// log message box on the code-to-execute page is editable.
        /// </summary>
        private bool _bBreakpointLoggingEnabled = false;
        
		/// <summary>
		/// These four indices must match the order of the four items added to _hitCountComboBox in
		/// InitializeComponent; GetHitCountCondition and OnLoad translate between them and
		/// HitCountCondition values.
		/// </summary>
		private const int IDX_BREAKALWAYS = 0;
		private const int IDX_BREAKEQUAL = 1;
		private const int IDX_BREAKMULTIPLE = 2;		
		private const int IDX_BREAKGREATEROREQUAL = 3;

        private System.Windows.Forms.Button     _okButton;
        private System.Windows.Forms.Button     _cancelButton;
        private System.Windows.Forms.CheckBox   _enableImmediatelyCheckBox;
        private ISingleLineIECTextEditor12      _conditionIntellisense;
        private ISingleLineIECTextEditor12      _dataIntellisense;
        private IIECTextEditor7                 _codeToExecIntellisense;
        private STSnippetEditor                 _stSnippetEditor;

		private System.ComponentModel.IContainer components;	
        private System.Windows.Forms.TabPage _tabExecuteCode;
        private System.Windows.Forms.CheckBox _checkwp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _tbLogWhenHit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _lblLogWhenHit;
        private System.Windows.Forms.TabPage _tabLocation;
        private System.Windows.Forms.GroupBox _groupBoxLocation;
        private System.Windows.Forms.ComboBox _pouComboBox;
        private System.Windows.Forms.Label _pouLabel;
        private System.Windows.Forms.Label _outOfDateLabel;
        private System.Windows.Forms.Label _positionLabel;
        private System.Windows.Forms.ComboBox _positionComboBox;
        private System.Windows.Forms.TabPage _conditionTabPage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.CheckBox _checkCondition;
        private System.Windows.Forms.GroupBox _hitCountGroupBox;
        private System.Windows.Forms.NumericUpDown _hitCountUpDown;
        private System.Windows.Forms.ComboBox _hitCountComboBox;
        private System.Windows.Forms.GroupBox _tasksGroupBox;
        private System.Windows.Forms.CheckedListBox _tasksCheckedListBox;
        private System.Windows.Forms.CheckBox _tasksCheckBox;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _btInputHelp;
        private System.Windows.Forms.Panel _panelData;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Panel _tbCodeToExecute;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckedListBox _instancesListBox;
        private System.Windows.Forms.Label _lblActiveInstCount;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown _udSize;

		public BreakpointDialog ()
		{		
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // The condition tab holds the condition, hit count and task controls, so without the
            // embedded-targets feature none of those can be set through this dialog.
            if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.EmbeddedTargets))
            {
                _tabControl.Controls.Remove(_conditionTabPage);
            }
            
            // The condition editor fills the whole panel and uses EditorIntelliSenseItemsCallback,
            // which completes identifiers local to the breakpoint's POU.
            _conditionIntellisense = APEnvironment.CreateSingleLineIECTextEditor();
            Debug.Assert(_conditionIntellisense != null);

            _conditionIntellisense.Bounds = new Rectangle(0, 0, _panel.Bounds.Width, _panel.Bounds.Height);
            _conditionIntellisense.Font = this.Font;
            _conditionIntellisense.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback3(EditorIntelliSenseItemsCallback));

			// With Enter, Tab and Escape not accepted by the single-line editor, those keys stay
			// with the form's accept, cancel and focus handling.
			_conditionIntellisense.AcceptsEnter = false;
			_conditionIntellisense.AcceptsTab = false;
			_conditionIntellisense.AcceptsEscape = false;
            // Any key pressed in the condition editor ticks the condition checkbox, see
            // BreakpointDialog_KeyDown.
            _conditionIntellisense.KeyDown += BreakpointDialog_KeyDown;
            // The panel's Tag keeps a reference to the editor object that owns the hosted control.
            _panel.Tag = _conditionIntellisense;
            _panel.Controls.Add(_conditionIntellisense.Control);
            _panel.Controls[0].Select();

            // The data editor offers watch variables through the input assistant and its own
            // completion callback; every text change re-evaluates the variable and the size in
            // OnDataTextChanged.
            _dataIntellisense = APEnvironment.CreateSingleLineIECTextEditor();
            IInputAssistantCategory watchVariableCategory;
            watchVariableCategory = APEnvironment.CreateWatchVariablesInputAssistantCategory();
            _dataIntellisense.InputAssistantCategories = new IInputAssistantCategory[]{watchVariableCategory};
            _dataIntellisense.BackColor = this.BackColor;
            _dataIntellisense.Bounds = new Rectangle(0, 0, _panelData.Bounds.Width, _panelData.Bounds.Height);
            _dataIntellisense.Font = this.Font;
            _dataIntellisense.ForeColor = this.ForeColor;

            _dataIntellisense.SetIntelliSenseItemsCallback (new IntelliSenseItemsCallback3(DataIntelliSenseItemsCallback));
            _dataIntellisense.TextChanged += new EventHandler(OnDataTextChanged);
            _panelData.Tag = _dataIntellisense;
            _panelData.Controls.Add(_dataIntellisense.Control);
            _panelData.Controls[0].Select();

            // The snippet editor starts with an empty object GUID; UpdateControlStates later
            // points it at the selected POU so the code is edited in that POU's context.
            _stSnippetEditor = new STSnippetEditor(System.Guid.Empty, APEnvironment.CreateSTImplementationObject(), new LocalUniqueIdGenerator());

            _codeToExecIntellisense = APEnvironment.CreateIECTextEditor();
            _codeToExecIntellisense.Control.Dock = DockStyle.Fill;
            _codeToExecIntellisense.Control.SetBounds(0, 0, _tbCodeToExecute.Bounds.Width, _tbCodeToExecute.Bounds.Height);
            // The black background shows through the one-pixel padding and frames the editor.
            _codeToExecIntellisense.Control.Padding = new Padding(1);
            _codeToExecIntellisense.Control.BackColor = System.Drawing.Color.Black;
            // No monitoring and no precompile error display, since the snippet is checked
            // separately in ValidateExecutionPointCode when OK is pressed.
            _codeToExecIntellisense.Initialize(_stSnippetEditor, null, null, TEXT_DOCUMENT_PROVIDER, MonitoringMode.NoMonitoring, false);
            _codeToExecIntellisense.EnableInputAssistant = true;
            _codeToExecIntellisense.ShowPrecompileErrors = false;
            _codeToExecIntellisense.Reload();
            _tbCodeToExecute.Tag = _codeToExecIntellisense;
            _tbCodeToExecute.Controls.Add(_codeToExecIntellisense.Control);
            _tbCodeToExecute.Controls[0].Select();

            PerformLayout();
            
		}

        /// <summary>
        /// Typing anything into the condition editor ticks the condition checkbox, so the text
        /// isn't discarded: UpdateControlStates clears the condition text whenever the box is
        /// unticked.
        /// </summary>
        private void BreakpointDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (_checkCondition.Checked == false)
                _checkCondition.Checked = true;
        }

		#region Initialization....

		/// <summary>
		/// Must be called before the dialog is shown. It records the application, the breakpoint
		/// and the mode flags, then removes the tab that doesn't apply: data breakpoints lose the
		/// location tab and code breakpoints lose the data tab.
		/// </summary>
		internal void Initialize (ObjectId<IApplicationObject> application, IBP preselectedBp, bool bDataBreakpoint, bool bEditBreakpoint)
		{
            _application = application;
            _bp = preselectedBp as IBP6;
			// The enable-immediately option is offered only for new breakpoints and always starts
			// unticked; EnableImmediately reports its state to the caller.
			_enableImmediatelyCheckBox.Visible = !bEditBreakpoint;
			_enableImmediatelyCheckBox.Checked = false;
			_bEditBreakpoint = bEditBreakpoint;
            _bDataBreakpoint = bDataBreakpoint;
			_nMaxDataBPSize = ObjectIdApplication.GetDataBreakpointSize(_application);

			// Watchpoint Flag
			if( _bp != null && _bp.Watchpoint == true )
				_checkwp.Checked = true;
		
			// Breakpoint.Condition
			if ((_bp != null) && !string.IsNullOrEmpty(_bp.Condition))
			{
				// Ticking the box here raises CheckedChanged and so UpdateControlStates, which
				// leaves the condition text alone because the box is now ticked.
				_checkCondition.Checked = true;
				_conditionIntellisense.Text = _bp.Condition;
			}

			if (_bDataBreakpoint)
			{
				_tabControl.TabPages.Remove(_tabLocation);

				// Editing a data breakpoint reads _bp without a null check, so callers pass a
				// breakpoint whenever both flags are set.
				if (_bEditBreakpoint)
				{
					if (_bp.Data != null)
						_dataIntellisense.Text = _bp.Data;
					// Setting the size box also raises _udSize_ValueChanged, which validates the
					// size against 1, 2, 4 and 8.
					_udSize.Value = _nDataBPSize = _bp.DataLength;
				}
			}
			else
				_tabControl.TabPages.Remove(_tabData);
			

			// New breakpoints open on the tab matching their kind; when editing, the tab control
			// keeps its default selection.
			if (!_bEditBreakpoint)
			{
				if (bDataBreakpoint)
					_tabControl.SelectedTab = _tabData;
				else
					_tabControl.SelectedTab = _tabLocation;
			}
		}

        /// <summary>
        /// Recomputes visibility and enabled state of the controls from the current selections and
        /// the flags set in OnLoad. It runs after nearly every change, so it must stay free of side
        /// effects except clearing the condition text and retargeting the snippet editor.
        /// </summary>
        private void UpdateControlStates()
        {
			// Instance paths come from the compiled language model, so the instance list is shown
			// only when that model is current; otherwise the out-of-date label replaces it.
			bool bLanguageModelIsUpToDate = APEnvironment.LanguageModelMgr.IsUpToDate(_application.ObjectGuid);
			_outOfDateLabel.Visible = (!bLanguageModelIsUpToDate);
			_lblActiveInstCount.Visible = bLanguageModelIsUpToDate;
			_instancesListBox.Visible = bLanguageModelIsUpToDate;
			_instancesListBox.Enabled = bLanguageModelIsUpToDate;
			_tasksCheckedListBox.Enabled = _tasksCheckBox.Checked;		
			// The hit-count number box is hidden for the "always" choice, where
			// GetHitCountCondition sends a count of 0.
			_hitCountUpDown.Visible = (_hitCountComboBox.SelectedIndex != IDX_BREAKALWAYS);
			_okButton.Enabled = true;

			if (_bDataBreakpoint)
			{
				_instancesListBox.Enabled = false;
			}
			else
			{
				// A code breakpoint needs both a POU and a position before OK is possible; data
				// breakpoints have neither list, so only this branch can disable OK.
				if (_pouComboBox.SelectedIndex < 0 || _positionComboBox.SelectedIndex < 0)
					_okButton.Enabled = false;
			}
			// Unticking the condition box discards the typed condition, so an empty condition
			// reaches OnOkButtonClick.
			if (!_checkCondition.Checked)
                _conditionIntellisense.Text = String.Empty;            

            // The code-to-execute page is usable only when _checkwp is ticked and the device
            // supports it. Log messages additionally need the logging flag, and without it the
            // label text is swapped for a notice from the resources.
            if(_checkwp.Checked && _bExecutionpointsEnabled)
            {
                _tbCodeToExecute.Enabled = true;
                _tbCodeToExecute.Controls[0].Enabled = true;
                _tbLogWhenHit.Enabled = _bBreakpointLoggingEnabled;
                if (!_bBreakpointLoggingEnabled)
                    _lblLogWhenHit.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointLoggingDisabled");
                // The snippet is edited in the scope of the selected POU, or with an empty GUID
                // when none is selected, as for data breakpoints.
                var pou = GetSelectedPOU();
                if (pou != null)
                    _stSnippetEditor.ObjectGuid = pou.ObjectGuid;
                else
                    _stSnippetEditor.ObjectGuid = System.Guid.Empty;
            }
            else
            {
                _tbCodeToExecute.Enabled = false;
                _tbCodeToExecute.Controls[0].Enabled = false;
                _tbLogWhenHit.Enabled = false;
            }
        }

		public void Initialize (bool firstCall)
		{
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Returns the breakpoint created when the dialog was closed with OK; otherwise the preselected breakpoint or <c>null</c>.
		/// </summary>
		/// <returns>The new breakpoint, the preselected breakpoint or <c>null</c>.</returns>
		internal IBP Breakpoint
		{
			// Before OK this is the preselected breakpoint from Initialize; after OK it is the one
			// created by the breakpoint manager.
			get
			{
				return _bp;
			}
		}

		/// <summary>
		/// Shows if the a new breakpoint should be enable immediately or not.
		/// </summary>
		/// <returns><c>true</c> the breakpoint should be enabled immediately - otherwise returns <c>false</c>.</returns>
		internal bool EnableImmediately
		{
			get
			{
				return _enableImmediatelyCheckBox.Checked;
			}
		}

		#endregion

		#region Interface implementations: Object, Form

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before an instance of the Control class is reclaimed by garbage collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Event OnLoad (virtual method)
		/// <summary>
		/// Called before the form is displayed first.
		/// </summary>
		/// <param name="e">Arguments of type <see cref="System.EventArgs"/>.</param>
		protected override void OnLoad(System.EventArgs e)
		{
			// abort with an exception if the engine wasn't initialized
            if (_application == null)
			{
				// Initialize sets _application, so reaching this means the caller skipped it.
				throw new InvalidOperationException("This dialog has not been initialized yet.");
			}

			base.OnLoad(e);

			// For code breakpoints the POU list is filled before EnableCondition, which reads
			// _pouComboBox.SelectedItem when a breakpoint is preselected.
			if( !_bDataBreakpoint )
			{
				FillPOUList();

                if (_bEditBreakpoint && _bp != null)
                {
                    // Selecting the breakpoint's POU also refills the position and instance lists
                    // through OnPOUComboBoxSelectedIndexChanged.
                    SetSelectedPou(new ObjectId(_bp.ProjectHandle, _bp.ObjectGuid));
                }
			}

			FillTaskList();
			// Every dialog starts at "always"; the switch below overrides it for a preselected
			// breakpoint.
			_hitCountComboBox.SelectedIndex = IDX_BREAKALWAYS;


            _bConditionEnabled = EnableCondition();

            _bExecutionpointsEnabled = _bConditionEnabled && CheckDeviceVersionForCodeInBreakpoints();
            _bBreakpointLoggingEnabled = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ExecutionpointLoggingEnabled(_application.ObjectGuid);

            _checkCondition.Enabled = _bConditionEnabled;
            // The condition editor is enabled and disabled along with its checkbox.
            _conditionIntellisense.Control.Enabled = _checkCondition.Enabled;

            if(_bExecutionpointsEnabled)
            {
                _checkwp.Enabled = true;
            }
            else
            {
                _checkwp.Enabled = false;
            }

            // This call must come before the snippet and log text are restored below, because
            // those steps read the Enabled state it sets.
            UpdateControlStates();

            if( _bp != null )
            {
                if( !_bDataBreakpoint )
				{
					// The POU is selected again and the breakpoint's position picked out of the
					// freshly filled list. SelectedItem finds the entry through PositionData's
					// equality, so a position no longer in the list leaves the first-item
					// selection from OnPOUComboBoxSelectedIndexChanged in place.
					ObjectId oid = new ObjectId(_bp.ProjectHandle, _bp.ObjectGuid);
					SetSelectedPou(oid);
					_positionComboBox.SelectedItem = new PositionData(oid, _bp.Position, _bp.Length);

           			// Only instance paths that still appear in the rebuilt list get ticked; paths
           			// of the breakpoint that are not listed are passed over.
           			if(_bp.InstancePaths.Any())
					{
						foreach(string stAllPath in _bp.InstancePaths)
						{
							int nIndex = _instancesListBox.Items.IndexOf(stAllPath);
							if(nIndex >= 0)
							{
								_instancesListBox.SetItemChecked(nIndex, true);
							}
						}
					}
				}
			
				// A non-null task array means the breakpoint is restricted to tasks, so the task
				// filter is switched on and each listed task that is still present is ticked.
				if( _bp.Tasks != null )
				{
					_tasksCheckBox.Checked = true;
					foreach(string stTask in _bp.Tasks)
					{
						int nIndex = _tasksCheckedListBox.Items.IndexOf(stTask);
						if(nIndex >= 0)
							_tasksCheckedListBox.SetItemChecked(nIndex, true);
					}			
				}

                // Maps the stored condition back to the combo indices; HitCountIsGreater
                // corresponds to the "greater or equal" entry. Example: a breakpoint with
                // HitCountIsMultiple and count 5 shows IDX_BREAKMULTIPLE and 5.
                switch (_bp.HitCountCondition)
                {
                    case HitCountCondition.HitCountIsEqual:
                        _hitCountComboBox.SelectedIndex = IDX_BREAKEQUAL;                        
						_hitCountUpDown.Value = _bp.HitCount;
                        break;
                    case HitCountCondition.HitCountIsGreater:
                        _hitCountComboBox.SelectedIndex = IDX_BREAKGREATEROREQUAL;                        
						_hitCountUpDown.Value = _bp.HitCount;
                        break;

                    case HitCountCondition.HitCountIsMultiple:
                        _hitCountComboBox.SelectedIndex = IDX_BREAKMULTIPLE;                        
						_hitCountUpDown.Value = _bp.HitCount;                        
                        break;
                    default:
                        _hitCountComboBox.SelectedIndex = IDX_BREAKALWAYS;                        
                        break;
                }
                
                if (_bp != null)
                {
                    // Snippet and log text are restored only when UpdateControlStates left their
                    // controls enabled, which depends on _checkwp having been ticked in
                    // Initialize.
                    if (_tbCodeToExecute.Enabled)
                    {
                        _stSnippetEditor.STContent = _bp.CodeToExecute;
                        _codeToExecIntellisense.Reload();
                    }                        
                    if (_tbLogWhenHit.Enabled)
                        _tbLogWhenHit.Text = _bp.LogMessageFormat;
                }
                // The count label is set here once; afterwards _instancesListBox_ItemCheck keeps
                // it current.
                _lblActiveInstCount.Text = string.Format(Strings.ActiveInstCnt, _instancesListBox.CheckedItems.Count);
                UpdateControlStates();

				// The title distinguishes editing an existing breakpoint from creating a new one.
				this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointProperties");
			}
			else
			{
				this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NewBreakpoint");
			}
		}
		#endregion

		/// <summary>
		/// Rebuilds the POU list from CollectPOUs and selects its first entry. The combo box is
		/// sorted, so Items[0] is the alphabetically first entry by display text, not the first one
		/// collected.
		/// </summary>
		private void FillPOUList()
		{
			try
			{
				_pouComboBox.BeginUpdate();
				_pouComboBox.Items.Clear();

				ArrayList oidList = new ArrayList();
				CollectPOUs(oidList);
			
				foreach( ObjectId pou in oidList )
					_pouComboBox.Items.Add(pou);
			}
			finally
			{
				// EndUpdate sits in finally so the combo box resumes drawing even if collecting
				// POUs throws.
				_pouComboBox.EndUpdate();
            }
            if (_pouComboBox.Items.Count > 0)
                SetSelectedPou(_pouComboBox.Items[0] as ObjectId);
        }

        /// <summary>
        /// Programmatic selection doesn't raise SelectionChangeCommitted, which fires only on user
        /// action, so the handler is called by hand to refill positions and instances.
        /// </summary>
        private void SetSelectedPou(ObjectId obj)
        {
            _pouComboBox.SelectedItem = obj;
            OnPOUComboBoxSelectedIndexChanged(null, null);
        }
		
		/// <summary>
		/// Fills the task list with the names from CollectTasks, which the checked list box then
		/// sorts.
		/// </summary>
		private void FillTaskList()
		{
			_tasksCheckedListBox.Items.Clear();


			StringCollection taskList = new StringCollection();
			CollectTasks(taskList);
			
			foreach(string stTask in taskList)
				_tasksCheckedListBox.Items.Add(stTask);
		}
		
		#endregion

		#region Eventhandler


		/// <summary>
		/// Re-evaluates the data breakpoint target on each edit and sets _nDataBPSize. A number
		/// accepted by Common.ConvertToUInt keeps the size box's value. Otherwise the text must
		/// resolve to a variable with a type and an absolute address, or an error is shown and the
		/// size becomes the maximum. A resolvable variable's type size is capped at the maximum and
		/// written back to the size box.
		/// </summary>
		private void OnDataTextChanged(object sender, EventArgs e)
		{
			// The error mark is cleared first so that a valid entry removes an earlier complaint.
			_errorProvider.SetError(_panelData, null);

			ulong uHexValue;
			if(Common.ConvertToUInt(_dataIntellisense.Text, out uHexValue))
			{
				//Check for HexValue
				_nDataBPSize = (int)_udSize.Value;
				return;
			}

			try
			{
				// Check intellisense input for valid variable
				IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(_application.ObjectGuid, _dataIntellisense.Text);

                IExpression watchExpr = varRef?.WatchExpression;
				if (watchExpr?.Type == null)
				{
					_errorProvider.SetError(_panelData, Strings.Err_DataBpVariableNotDefined);
					_nDataBPSize = _nMaxDataBPSize;
				}
				else
				{
					// Only variables whose address info is absolute qualify; any other address
					// info gets the same not-defined error and falls back to the maximum size.
					if(!(varRef.AddressInfo is IAbsoluteAddressInfo))
					{
						_errorProvider.SetError(_panelData, Strings.Err_DataBpVariableNotDefined);
						_nDataBPSize = _nMaxDataBPSize;
					}
					else
					{
						ICompileContext11 icc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid) as ICompileContext11;
						if(icc != null)
						{
							IScope globalScope = icc.CreateGlobalIScope();
							int nSize = 0;

							if(globalScope != null)
							{
								// The size stays 0 when no global scope is available.
								nSize = watchExpr.Type.Size(globalScope);
	                        }
							
							// Example: a 16-byte variable with a maximum of 8 yields 8, while a
							// 2-byte variable yields 2.
							if(nSize > _nMaxDataBPSize)
							{
								_nDataBPSize = _nMaxDataBPSize;
							}
							else
							{
								_nDataBPSize = nSize;
							}
						}
					}

					// The size box accepts 1 to 8, so a size outside that range makes this
					// assignment throw, and the catch below reports the not-defined error. A valid
					// value raises _udSize_ValueChanged, which checks it against 1, 2, 4 and 8.
					_udSize.Value = _nDataBPSize;
				}
			}
			catch
			{
				_errorProvider.SetError(_panelData, Strings.Err_DataBpVariableNotDefined);
			}
		}

		/// <summary>
		/// Completion source for the data editor. It starts from empty results and fills them only
		/// when the precompile context of a valid application finds subelements of the access path
		/// across all scopes; any exception leaves the empty results in place.
		/// </summary>
		private void DataIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] insertionTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, out IntellisenseScopeInfoFlags[] scopeFilters)
		{
			texts = new string[0];
			icons = new System.Drawing.Icon[0];
			descriptions = new string[0];
            bIncludeKeywordsIfAppropriate = false;
            insertionTexts = null;
            scopeFilters = null;

			try
			{
                // Completion is skipped for input starting with "16#" or "0x", since the existing
                // German note says FindSubelements can't handle the "16#" prefix.
                string inputText = _dataIntellisense.Text;
				
				//nicht bei HEX Eingaben aufrufen, da FindSubelements() mit '16#' nicht umgehen kann
                if (inputText == null || inputText.StartsWith("16#") || inputText.StartsWith("0x"))
					return;

				if (_application != null && _application.ObjectGuid != Guid.Empty && _application.ProjectHandle >= 0)
				{
                    IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.ObjectGuid);
                    if (precompileContext != null)
                    {
                        bool bUndefinedVar;
                        IIdentifierInfo[] iiis = precompileContext.FindSubelements(
                            System.Guid.Empty,
                            stAccessPath,
                            FindSubelementsFlags.All,
                            out bUndefinedVar);
                        if (iiis != null)
                            BuildCallbackItemsFromIdentifierInfo(iiis, out icons, out texts, out insertionTexts, out descriptions, out scopeFilters);
                    }
                }
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Completion source for the condition editor. It searches only the local completion list
		/// of the object returned by GetObjectOfBp, and returns null arrays when there is no
		/// precompile context or no match.
		/// </summary>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] insertionTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, out IntellisenseScopeInfoFlags[] scopeFilters)
		{

            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;
            insertionTexts = null;
            scopeFilters = null;

            IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.ObjectGuid);
            if (precompileContext == null)
                return;
			Guid objectGuid = GetObjectOfBp();

			bool bUndefinedVar;
			IIdentifierInfo[] iiis = precompileContext.FindSubelements(
				objectGuid,
				stAccessPath,
				FindSubelementsFlags.LocalCompletionList,
				out bUndefinedVar
				);
			if (iiis != null)
			{
				BuildCallbackItemsFromIdentifierInfo(iiis, out icons, out texts, out insertionTexts, out descriptions, out scopeFilters);
			}
		}

		// Internal helpers
		private void BuildCallbackItemsFromIdentifierInfo(IIdentifierInfo[] iiis, out System.Drawing.Icon[] icons, out string[] texts, out string[] insertionTexts, out string[] descriptions, out IntellisenseScopeInfoFlags[] scopeFilters)
		{
			icons = null;
			texts = null;
            descriptions = null;
            insertionTexts = null;
            scopeFilters = null;

            if (iiis != null)
            {
                icons = new Icon[iiis.Length];
                texts = new String[iiis.Length];
                descriptions = new String[iiis.Length];
                insertionTexts = new String[iiis.Length];
                scopeFilters = new IntellisenseScopeInfoFlags[iiis.Length];
                // One icon service is created per call and reused for every item in the loop.
                IIntellisenseIconProvidingService iipService = APEnvironment.CreateIntellisenseIconProvidingService();

                for (int i = 0; i < iiis.Length; i++)
                {
                    icons[i] = iipService.GetIcon(iiis[i]);
                    texts[i] = iiis[i].Name;
                    if (iiis[i].Comment != null)
                        descriptions[i] = iiis[i].Comment;
                    else
                        descriptions[i] = String.Empty;
                    insertionTexts[i] = texts[i];

                    var smartCoding = APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2;
                    if (smartCoding != null)
                        scopeFilters[i] = smartCoding.GetIntellisenseScopeInfoForItem(iiis[i]);
                    else
                        scopeFilters[i] = IntellisenseScopeInfoFlags.NONE;
                }
            }
		}
		/// <summary>
		/// The condition is completed in the context of the preselected breakpoint's object when
		/// there is one; otherwise the selected POU is used, and with neither an empty GUID.
		/// </summary>
		private Guid GetObjectOfBp()
		{
			Guid guid;
			if (_bp != null)
				guid = _bp.ObjectGuid;
			else
			{
				var pou = GetSelectedPOU();
                if (pou != null)
                    guid = pou.ObjectGuid;
                else
                    guid = Guid.Empty;
			}
			return guid;
		}


		/// <summary>
		/// Lists the POUs that can take breakpoints. With a compile context, only signatures whose
		/// compiled POU has a non-empty breakpoint list are kept, with program instances looked up
		/// through their "__MAIN" subsignature. Without one, every precompile context of this
		/// application or with an empty application GUID is walked recursively, and exceptions
		/// there are swallowed.
		/// </summary>
		private void CollectPOUs(ArrayList oidList)
		{
			Debug.Assert(_application != null);
			Debug.Assert(oidList != null);

			ICompileContext11 icc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid) as ICompileContext11;
			if (icc != null)
			{
				var signs = icc.GetAllSignaturesFlatEx();
				foreach( ISignature4 s4 in signs)
				{
					ISignature sig = s4;

					//For PLC PRG Breakpoints have to be collected on "__MAIN"
					if( sig.POUType == Operator.ProgramInstance )
					{
						sig = sig.GetSubSignature("__MAIN");
					}					

					ICompiledPOU cpou = icc.GetCompiledPOUById(sig.Id);
					if ((cpou?.BreakpointList != null && cpou.BreakpointList.Count > 0))
					{
						int nProjHandle;

						//Find project to which the breakpoint belongs
						if(string.IsNullOrEmpty(s4.LibraryPath))
						{
							// Signatures without a library path belong to the application's own
							// project; library signatures use the loaded project whose Id matches
							// the path, falling back to the application's project.
							nProjHandle = _application.ProjectHandle;
						}
						else
						{
							IProject TmpPrj = GetProjectById(s4.LibraryPath);
							if(TmpPrj != null)
								nProjHandle = TmpPrj.Handle;
							else
								nProjHandle = _application.ProjectHandle;
						}

						//	There are two reasons for omitting the object here. One is from Jan 2002:
						//		the signature might reference an object that does not exist due to marco definitions
						//
						//  The second one from May 2004-11-16:
						//		the reference may point to a space not managed by the project but above a library.
						//		We should not give such an element to the caller, because it seems to be treated as part of the project.
						//
						//	Hide objects...
						if( !sig.HasAttribute("hide")
							&& APEnvironment.ObjectMgr.ExistsObject(nProjHandle, s4.ObjectGuid)
							)
						{
							// Objects of the empty-object type from library management are left
							// out even when they exist.
							IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, s4.ObjectGuid);
							if (!typeof(PELTELOR.ElreVia.LibManObject.IEmptyObject).IsAssignableFrom(stub.ObjectType))
							{
								oidList.Add(new ObjectId(nProjHandle, s4.ObjectGuid, s4.LibraryPath));
							}
						}
					}
				}
			}
			else
			{
				try
				{
                    IPreCompileContext[] pccs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true,true);

					if(pccs != null)
					{
						foreach(IPreCompileContext pcc in pccs)
						{
							if (pcc.ApplicationGuid == Guid.Empty ||  pcc.ApplicationGuid == _application.ObjectGuid)
							{					
								CollectPOUs(pcc, oidList);
							}
						}
					}

				}
				catch{}
			}
		}
		/// <summary>
		/// Picks the project handle for one precompile context in the same way as for signatures,
		/// then walks its signatures. Exceptions are swallowed, so one failing context drops only
		/// its own POUs.
		/// </summary>
		private void CollectPOUs(IPreCompileContext pcc, ArrayList oidList)
		{
			Debug.Assert(pcc != null);
			Debug.Assert(oidList != null);

			try
			{
				ISignature[] signs = pcc.AllSignatures;
				int nProjectHandle;
			
				//Find project to which the breakpoint belongs
				if(string.IsNullOrEmpty(pcc.LibraryPath))
				{
					nProjectHandle = _application.ProjectHandle;
				}
				else
				{
					IProject TmpPrj = GetProjectById(pcc.LibraryPath);
					if(TmpPrj != null)
						nProjectHandle = TmpPrj.Handle;
					else
						nProjectHandle = _application.ProjectHandle;
				}

				if (signs != null)
					CollectPOUs(pcc, nProjectHandle, signs, oidList);

			}
			catch{}
		}
		
		/// <summary>
		/// Finds a loaded project whose Id equals the given string ignoring case, returning null
		/// when none matches.
		/// </summary>
		private static IProject GetProjectById(string stId)
		{
			IProject[] loadedProjects = APEnvironment.Engine.Projects.Projects;

			Debug.Assert(loadedProjects != null);
			foreach (IProject elem in loadedProjects)
			{
				if (string.Compare(stId, elem.Id, StringComparison.OrdinalIgnoreCase) == 0)
                    return elem;
			}
			return null;
		}

		/// <summary>
		/// Recursive walk over signatures that adds each visible, existing object and then descends
		/// into its subsignatures. Implementation, help instance and property instance signatures
		/// are skipped together with their children. A failure on one signature skips only that
		/// signature and its subtree.
		/// </summary>
		private void CollectPOUs(IPreCompileContext pcc, int nProjectHandle, ISignature[] signs, ArrayList oidList)
		{
			Debug.Assert(signs != null);
			Debug.Assert(oidList != null);

			foreach (ISignature sign in signs)
			{
				try
				{
					//Skip not suitable POUs
					if (sign.POUType == Operator.Implementation
						|| sign.POUType == Operator.HelpInstance
						|| sign.POUType == Operator.PropertyInstance
						)
					{
						continue;
					}
								
					//  see reasons above
					if(!sign.HasAttribute("hide") && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, sign.ObjectGuid))
					{
						oidList.Add(new ObjectId(nProjectHandle, sign.ObjectGuid, sign.LibraryPath));
					}

					//CollectPOUs recursively
					ISignature[] arSub = sign.SubSignatures;

					//SubSignatures sometimes returns empty array -> manually query with GetSubSignatures()
					if (arSub != null && arSub.Length == 0)
					{
						// An empty SubSignatures array is re-queried from the context only for
						// programs, actions and properties; a null array stops the descent.
						if(sign.POUType == Operator.ProgramInstance || sign.POUType == Operator.Action || sign.POUType == Operator.Property)
						{
							arSub = pcc.GetSubSignatures(sign.ObjectGuid);
							
						}
					}
					if (arSub != null)
					{
						CollectPOUs(pcc, nProjectHandle, arSub, oidList);
					}
				}
				catch
				{}
			}
		}

		/// <summary>
		/// Fills positionList with every breakpoint position of the POU, then orders it as the
		/// editor shows it and moves the implicit return position to the end. The positions are
		/// added before the try, so if sorting fails they remain in the manager's order.
		/// </summary>
		private void CollectPositions(ObjectId oid, ArrayList positionList)
		{
			Debug.Assert(oid != null);
			Debug.Assert(positionList != null);

			long[] positions;
			int[] lengths;
			APEnvironment.BPMgr.GetBreakpointPositions(_application.ObjectGuid, oid.ProjectHandle, oid.ObjectGuid, out positions, out lengths);
			Debug.Assert(positions != null);

			for (int i = 0; i < positions.Length; i++)
			{
				positionList.Add(new PositionData(oid, positions[i], lengths[i]));
			}

			try
			{
				//Sort the positions in the order of the editor
				IEditorView editorView = CreateEditorView(oid);
				if (editorView != null)
				{
					positionList.Sort(new PositionDataComparer(editorView));
					// The editor view exists only to compare positions, so its control is disposed
					// right after sorting.
					editorView.Control?.Dispose();
				}

				//The implicit return position always comes last
				long nReturnPosition;
				int nReturnLength;
				// Example: sorted positions 10, 40 and 70 with the implicit return at 40 become
				// 10, 70, 40. When no entry has the return position the list is left unchanged.
				if (APEnvironment.BPMgr.GetImplicitReturnPosition(oid.ProjectHandle, oid.ObjectGuid, out nReturnPosition, out nReturnLength))
				{
					PositionData returnPosition = null;
					for (int i = 0; i < positionList.Count; i++)
					{
						if ((positionList[i] as PositionData).Position == nReturnPosition)
						{
							returnPosition = positionList[i] as PositionData;
							positionList.RemoveAt(i);
							break;
						}
					}
					if (returnPosition != null)
					{
						positionList.Add(returnPosition);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Builds an unshown editor view loaded with the given object, for PositionDataComparer to
		/// order positions. It prefers the default editor view factory and otherwise the first
		/// registered one, and returns null if neither exists or the factory can't be created.
		/// </summary>
		private IEditorView CreateEditorView(ObjectId oid)
		{
			//Retrieve the METAobject (i.e. the IproxyObject) of the provided object
			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub( oid.ProjectHandle, oid.ObjectGuid );
			Debug.Assert(metaObject != null);

			//Find the most appropriate factory for this IproxyObject (i.e. the editorView)
			Guid editorViewFactoryId = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);

			if (editorViewFactoryId == Guid.Empty)
			{
				Guid[] ids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories (metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
				if (ids != null && ids.Length > 0)
					editorViewFactoryId = ids[0];
			}
			if (editorViewFactoryId == Guid.Empty)
				return null;

			IModelessEditorViewFactory editorViewFactory = APEnvironment.TryCreateModelessEditorViewFactory (editorViewFactoryId);
			if (editorViewFactory == null)
				return null;
			
			//Create an (invisible) editor view (i.e. an invisible notepad)
			IEditorView editorView = editorViewFactory.Create();
			
			if (editorView != null)
			{
				//Link editor view with the object to edit
				editorView.Editor.SetObject(metaObject.ProjectHandle, metaObject.ObjectGuid);

				//Load object into editor view
				editorView.Editor.Reload();
			}

			return editorView;
		}

		/// <summary>
		/// Adds the instance paths of the POU as fully qualified strings: each path from the
		/// compile context is prefixed with the application name and a dot and then passed through
		/// InstancePathHelper. Example: path "PLC_PRG.fb1" in application "App" starts as
		/// "App.PLC_PRG.fb1". Nothing is added unless the path and variable arrays have equal
		/// lengths, and exceptions leave the collection as far as it got.
		/// </summary>
		private void CollectInstancePaths(ObjectId oid, StringCollection allInstancePaths)
		{
			Debug.Assert(oid != null);
			Debug.Assert(allInstancePaths != null);

			try
			{
                ICompileContext icc = LMHelper.GetCompileContext(_application.ObjectGuid);
				if (icc != null)
				{
                    ISignature sig = LMHelper.FindSignatureForObjectGuid(icc, oid.ProjectHandle, oid.ObjectGuid);

					//getting the Instance pathlist is a little bit tricky
					IVariable[] variableArray;
					ISignature[] signatureArray;
					string[] stringArray = null;

					// Better use of "InstancePathsEx()", if possible
					if(icc is ICompileContext8)
						stringArray = ((ICompileContext8)icc).InstancePaths(sig, out variableArray, out signatureArray, true, false, true);
					else
						stringArray = icc.InstancePaths(sig, out variableArray, out signatureArray);

					if (stringArray != null && stringArray.Length == variableArray.Length)
					{
                        string stAppName = ObjectIdApplication.GetApplicationName(_application);
						foreach (string stPath in stringArray)
						{
							string stInstancePath = stAppName + "." + stPath;
                            stInstancePath = InstancePathHelper.ExtractValidInstancePath(_application.ObjectGuid, stInstancePath);
							allInstancePaths.Add(stInstancePath);

						}
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Adds the names of all tasks from each task-configuration child of the application. Only
		/// direct children are checked, and an exception stops the scan, leaving the names found so
		/// far.
		/// </summary>
		private void CollectTasks(StringCollection taskList)
		{
			Debug.Assert(taskList != null);

			try
			{
				IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_application.ProjectHandle, _application.ObjectGuid);
				Debug.Assert(appStub != null);

				Guid[] applicationObjectGuids = appStub.SubObjectGuids;
				Debug.Assert(applicationObjectGuids != null);

				foreach (Guid childObjectGuid in applicationObjectGuids)
				{
					appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_application.ProjectHandle, childObjectGuid);
					Debug.Assert(appStub != null);

					// one would like to retrieve these objects without opening.

					if (typeof(PELTELOR.ElreVia.TaskConfig.ITaskConfigObject).IsAssignableFrom(appStub.ObjectType))
					{
						IMetaObject appMeta = APEnvironment.ObjectMgr.GetObjectToRead(_application.ProjectHandle, childObjectGuid);

						Debug.Assert(appMeta != null);

						PELTELOR.ElreVia.TaskConfig.ITaskConfigObject tasks = appMeta.Object as PELTELOR.ElreVia.TaskConfig.ITaskConfigObject;
						
						Debug.Assert(tasks != null);
						PELTELOR.ElreVia.TaskConfig.ITaskObject[] taskObjectInfos = tasks.Tasks;

                        if (taskObjectInfos != null)
                        {
                            foreach (PELTELOR.ElreVia.TaskConfig.ITaskObject taskObjectInfo in taskObjectInfos)
                            {
                                taskList.Add(taskObjectInfo.Name);
                            }
                        }
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// Designer-generated layout. Beyond positions and texts, it wires the event handlers used
		/// above, sets the hit count range to 1 through 65536 and the data size range to 1 through
		/// 8, and makes OK and Cancel the form's accept and cancel buttons. Cancel closes with
		/// DialogResult.Cancel by itself, while OK goes through OnOkButtonClick.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BreakpointDialog));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._enableImmediatelyCheckBox = new System.Windows.Forms.CheckBox();
            this._tabExecuteCode = new System.Windows.Forms.TabPage();
            this._tbCodeToExecute = new System.Windows.Forms.Panel();
            this._checkwp = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbLogWhenHit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._lblLogWhenHit = new System.Windows.Forms.Label();
            this._tabLocation = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._lblActiveInstCount = new System.Windows.Forms.Label();
            this._outOfDateLabel = new System.Windows.Forms.Label();
            this._instancesListBox = new System.Windows.Forms.CheckedListBox();
            this._groupBoxLocation = new System.Windows.Forms.GroupBox();
            this._pouComboBox = new System.Windows.Forms.ComboBox();
            this._pouLabel = new System.Windows.Forms.Label();
            this._positionLabel = new System.Windows.Forms.Label();
            this._positionComboBox = new System.Windows.Forms.ComboBox();
            this._conditionTabPage = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._panel = new System.Windows.Forms.Panel();
            this._checkCondition = new System.Windows.Forms.CheckBox();
            this._hitCountGroupBox = new System.Windows.Forms.GroupBox();
            this._hitCountUpDown = new System.Windows.Forms.NumericUpDown();
            this._hitCountComboBox = new System.Windows.Forms.ComboBox();
            this._tasksGroupBox = new System.Windows.Forms.GroupBox();
            this._tasksCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this._tasksCheckBox = new System.Windows.Forms.CheckBox();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabData = new System.Windows.Forms.TabPage();
            this._udSize = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this._panelData = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this._btInputHelp = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tabExecuteCode.SuspendLayout();
            this._tabLocation.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this._groupBoxLocation.SuspendLayout();
            this._conditionTabPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._hitCountGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hitCountUpDown)).BeginInit();
            this._tasksGroupBox.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._tabData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _enableImmediatelyCheckBox
            // 
            resources.ApplyResources(this._enableImmediatelyCheckBox, "_enableImmediatelyCheckBox");
            this._enableImmediatelyCheckBox.Name = "_enableImmediatelyCheckBox";
            this._enableImmediatelyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _tabExecuteCode
            // 
            this._tabExecuteCode.Controls.Add(this._tbCodeToExecute);
            this._tabExecuteCode.Controls.Add(this._checkwp);
            this._tabExecuteCode.Controls.Add(this.label3);
            this._tabExecuteCode.Controls.Add(this._tbLogWhenHit);
            this._tabExecuteCode.Controls.Add(this.label1);
            this._tabExecuteCode.Controls.Add(this._lblLogWhenHit);
            resources.ApplyResources(this._tabExecuteCode, "_tabExecuteCode");
            this._tabExecuteCode.Name = "_tabExecuteCode";
            this._tabExecuteCode.UseVisualStyleBackColor = true;
            // 
            // _tbCodeToExecute
            // 
            resources.ApplyResources(this._tbCodeToExecute, "_tbCodeToExecute");
            this._tbCodeToExecute.Name = "_tbCodeToExecute";
            // 
            // _checkwp
            // 
            resources.ApplyResources(this._checkwp, "_checkwp");
            this._checkwp.Name = "_checkwp";
            this._checkwp.UseVisualStyleBackColor = true;
            this._checkwp.CheckedChanged += new System.EventHandler(this._checkwp_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbLogWhenHit
            // 
            resources.ApplyResources(this._tbLogWhenHit, "_tbLogWhenHit");
            this._tbLogWhenHit.Name = "_tbLogWhenHit";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblLogWhenHit
            // 
            resources.ApplyResources(this._lblLogWhenHit, "_lblLogWhenHit");
            this._lblLogWhenHit.Name = "_lblLogWhenHit";
            // 
            // _tabLocation
            // 
            this._tabLocation.Controls.Add(this.groupBox2);
            this._tabLocation.Controls.Add(this._groupBoxLocation);
            resources.ApplyResources(this._tabLocation, "_tabLocation");
            this._tabLocation.Name = "_tabLocation";
            this._tabLocation.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._lblActiveInstCount);
            this.groupBox2.Controls.Add(this._outOfDateLabel);
            this.groupBox2.Controls.Add(this._instancesListBox);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _lblActiveInstCount
            // 
            resources.ApplyResources(this._lblActiveInstCount, "_lblActiveInstCount");
            this._lblActiveInstCount.Name = "_lblActiveInstCount";
            // 
            // _outOfDateLabel
            // 
            resources.ApplyResources(this._outOfDateLabel, "_outOfDateLabel");
            this._outOfDateLabel.Name = "_outOfDateLabel";
            // 
            // _instancesListBox
            // 
            this._instancesListBox.CheckOnClick = true;
            this._instancesListBox.FormattingEnabled = true;
            resources.ApplyResources(this._instancesListBox, "_instancesListBox");
            this._instancesListBox.Name = "_instancesListBox";
            this._instancesListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._instancesListBox_ItemCheck);
            // 
            // _groupBoxLocation
            // 
            this._groupBoxLocation.Controls.Add(this._pouComboBox);
            this._groupBoxLocation.Controls.Add(this._pouLabel);
            this._groupBoxLocation.Controls.Add(this._positionLabel);
            this._groupBoxLocation.Controls.Add(this._positionComboBox);
            resources.ApplyResources(this._groupBoxLocation, "_groupBoxLocation");
            this._groupBoxLocation.Name = "_groupBoxLocation";
            this._groupBoxLocation.TabStop = false;
            // 
            // _pouComboBox
            // 
            this._pouComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this._pouComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._pouComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._pouComboBox, "_pouComboBox");
            this._pouComboBox.Name = "_pouComboBox";
            this._pouComboBox.Sorted = true;
            this._pouComboBox.SelectionChangeCommitted += new System.EventHandler(this.OnPOUComboBoxSelectedIndexChanged);
            // 
            // _pouLabel
            // 
            resources.ApplyResources(this._pouLabel, "_pouLabel");
            this._pouLabel.Name = "_pouLabel";
            // 
            // _positionLabel
            // 
            resources.ApplyResources(this._positionLabel, "_positionLabel");
            this._positionLabel.Name = "_positionLabel";
            // 
            // _positionComboBox
            // 
            this._positionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._positionComboBox, "_positionComboBox");
            this._positionComboBox.Name = "_positionComboBox";
            this._positionComboBox.SelectedIndexChanged += new System.EventHandler(this.OnPositionComboBoxSelectedIndexChanged);
            // 
            // _conditionTabPage
            // 
            this._conditionTabPage.Controls.Add(this.groupBox1);
            this._conditionTabPage.Controls.Add(this._hitCountGroupBox);
            this._conditionTabPage.Controls.Add(this._tasksGroupBox);
            resources.ApplyResources(this._conditionTabPage, "_conditionTabPage");
            this._conditionTabPage.Name = "_conditionTabPage";
            this._conditionTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._panel);
            this.groupBox1.Controls.Add(this._checkCondition);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _panel
            // 
            this._panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _checkCondition
            // 
            resources.ApplyResources(this._checkCondition, "_checkCondition");
            this._checkCondition.Name = "_checkCondition";
            this._checkCondition.UseVisualStyleBackColor = true;
            this._checkCondition.CheckedChanged += new System.EventHandler(this._checkCondition_CheckedChanged);
            // 
            // _hitCountGroupBox
            // 
            this._hitCountGroupBox.Controls.Add(this._hitCountUpDown);
            this._hitCountGroupBox.Controls.Add(this._hitCountComboBox);
            resources.ApplyResources(this._hitCountGroupBox, "_hitCountGroupBox");
            this._hitCountGroupBox.Name = "_hitCountGroupBox";
            this._hitCountGroupBox.TabStop = false;
            // 
            // _hitCountUpDown
            // 
            resources.ApplyResources(this._hitCountUpDown, "_hitCountUpDown");
            this._hitCountUpDown.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._hitCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._hitCountUpDown.Name = "_hitCountUpDown";
            this._hitCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _hitCountComboBox
            // 
            this._hitCountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._hitCountComboBox, "_hitCountComboBox");
            this._hitCountComboBox.Items.AddRange(new object[] {
            resources.GetString("_hitCountComboBox.Items"),
            resources.GetString("_hitCountComboBox.Items1"),
            resources.GetString("_hitCountComboBox.Items2"),
            resources.GetString("_hitCountComboBox.Items3")});
            this._hitCountComboBox.Name = "_hitCountComboBox";
            this._hitCountComboBox.SelectedIndexChanged += new System.EventHandler(this.OnHitCountComboBoxSelectedIndexChanged);
            // 
            // _tasksGroupBox
            // 
            this._tasksGroupBox.Controls.Add(this._tasksCheckedListBox);
            this._tasksGroupBox.Controls.Add(this._tasksCheckBox);
            resources.ApplyResources(this._tasksGroupBox, "_tasksGroupBox");
            this._tasksGroupBox.Name = "_tasksGroupBox";
            this._tasksGroupBox.TabStop = false;
            // 
            // _tasksCheckedListBox
            // 
            resources.ApplyResources(this._tasksCheckedListBox, "_tasksCheckedListBox");
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Sorted = true;
            // 
            // _tasksCheckBox
            // 
            resources.ApplyResources(this._tasksCheckBox, "_tasksCheckBox");
            this._tasksCheckBox.Name = "_tasksCheckBox";
            this._tasksCheckBox.CheckedChanged += new System.EventHandler(this.OnTasksCheckBoxCheckedChanged);
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._conditionTabPage);
            this._tabControl.Controls.Add(this._tabLocation);
            this._tabControl.Controls.Add(this._tabData);
            this._tabControl.Controls.Add(this._tabExecuteCode);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabData
            // 
            this._tabData.Controls.Add(this._udSize);
            this._tabData.Controls.Add(this.label5);
            this._tabData.Controls.Add(this._panelData);
            this._tabData.Controls.Add(this.label2);
            this._tabData.Controls.Add(this._btInputHelp);
            resources.ApplyResources(this._tabData, "_tabData");
            this._tabData.Name = "_tabData";
            this._tabData.UseVisualStyleBackColor = true;
            // 
            // _udSize
            // 
            resources.ApplyResources(this._udSize, "_udSize");
            this._udSize.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this._udSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._udSize.Name = "_udSize";
            this._udSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._udSize.ValueChanged += new System.EventHandler(this._udSize_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _panelData
            // 
            this._panelData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._panelData, "_panelData");
            this._panelData.Name = "_panelData";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btInputHelp
            // 
            resources.ApplyResources(this._btInputHelp, "_btInputHelp");
            this._btInputHelp.Name = "_btInputHelp";
            this._btInputHelp.UseVisualStyleBackColor = true;
            this._btInputHelp.Click += new System.EventHandler(this.OnInputHelpClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // BreakpointDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._enableImmediatelyCheckBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BreakpointDialog";
            this.ShowInTaskbar = false;
            this._tabExecuteCode.ResumeLayout(false);
            this._tabExecuteCode.PerformLayout();
            this._tabLocation.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._groupBoxLocation.ResumeLayout(false);
            this._conditionTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._hitCountGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._hitCountUpDown)).EndInit();
            this._tasksGroupBox.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._tabData.ResumeLayout(false);
            this._tabData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		private void OnTasksCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnHitCountComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Rebuilds the position and instance lists for the current POU, from both
		/// SelectionChangeCommitted and SetSelectedPou. Positions whose display text is null are
		/// left out. The finally block ends the updates, selects the first position if any and
		/// refreshes the control states even if collecting throws.
		/// </summary>
		private void OnPOUComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				_positionComboBox.BeginUpdate();
				_positionComboBox.Items.Clear();

                _instancesListBox.BeginUpdate();
                _instancesListBox.Items.Clear();

				ObjectId oid = _pouComboBox.SelectedItem as ObjectId;
				
				ArrayList positionList = new ArrayList();
                StringCollection allInstancePaths = new StringCollection();
				if( oid != null )
				{
					CollectPositions(oid, positionList);
					CollectInstancePaths(oid, allInstancePaths);
				}

				foreach( PositionData p in positionList )
				{
					if(p.ToString() != null)
						_positionComboBox.Items.Add(p);
				}

                foreach (string instancePath in allInstancePaths)
                {
                    _instancesListBox.Items.Add(instancePath);
                }
                
            }
			finally
			{
				_positionComboBox.EndUpdate();
				_instancesListBox.EndUpdate();
				if (_positionComboBox.Items.Count > 0)
				{
					_positionComboBox.SelectedIndex = 0;
				}
				UpdateControlStates();
			}
		}

		/// <summary>
		/// Decides whether conditions, and with them code to execute, are offered. It needs a
		/// compile context, a builder of the third interface version and a typifier of the sixth
		/// version. The typifier is global for data breakpoints and made for the selected POU's
		/// signature when editing a code breakpoint. CmpMonitor2 must be available and the device
		/// must be at least 3.5.4.0. Any failed check returns false.
		/// </summary>
		private bool EnableCondition()
        {
            ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid);
            if (cc == null)
            {
                return false;
            }

            if (!(APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() is ILanguageModelBuilder3))
            {
                return false;
            }

            if (_bDataBreakpoint || (_bp != null && _bp.IsDataBreakpoint()))
            {
                if (!(APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, -1, false, false) is IExpressionTypifier6))
                {
                    return false;
                }
            }
            else
            {
                // With no preselected breakpoint the POU-specific typifier check is skipped, so a
                // new code breakpoint goes straight to the monitor and version checks.
                if (_bp != null)
                {
                    ObjectId pou = _pouComboBox.SelectedItem as ObjectId;
                    if (pou == null)
                    {
                        return false;
                    }
                    IMetaObjectStub pouStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pou.ProjectHandle, pou.ObjectGuid);
                    if (pouStub == null)
                    {
                        return false;
                    }

                    ISignature sig = cc.GetSignature(pouStub.ObjectGuid);
                    if (sig == null)
                    {
                        return false;
                    }
                    if (!(APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, sig.Id, false, false) is IExpressionTypifier6))
                    {
                        return false;
                    }
                }
            }

            if (!ObjectIdApplication.CmpMonitor2Available(_application))
            {
                return false;
            }

            Version deviceVersion = ObjectIdApplication.GetDeviceVersion(_application);

            return deviceVersion >= new Version(3, 5, 4, 0);
        }

		private bool CheckDeviceVersionForCodeInBreakpoints()
        {
            Version deviceVersion = ObjectIdApplication.GetDeviceVersion(_application);

            if (deviceVersion != null && deviceVersion >= new Version(3, 5, 5, 0))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Returns every path in the instance list, ticked or not, in list order.
		/// </summary>
		public LList<string> AllInstancePaths
		{
			get
			{
				LList<string> selectedInstancePaths = new LList<string>();
				foreach(object selectedItem in _instancesListBox.Items)
				{
					selectedInstancePaths.Add(selectedItem as string);
				}
				return selectedInstancePaths;
			}
		}

		/// <summary>
		/// Validates first and leaves the dialog open on any error, then gathers the settings and
		/// lets the breakpoint manager create the breakpoint, which replaces _bp. Both validators
		/// return true on failure, hence the early returns.
		/// </summary>
		private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            string stCondition = _conditionIntellisense.Text;
            if (ValidateCondition(stCondition))
            {
                return;
            }


            ObjectId pou = null;
            PositionData posData = null;            
			LList<string> instancePathList = new LList<string>();
            // POU, position and instance filters apply only to code breakpoints; a data breakpoint
            // passes a null POU on to the snippet validation.
            if (!_bDataBreakpoint)
            {
                pou = GetSelectedPOU();
                posData = _positionComboBox.SelectedItem as PositionData;
                Debug.Assert(posData != null);

				foreach(Object item in _instancesListBox.CheckedItems)
				{
					instancePathList.Add(item as string);
				}
            }
			
			string[] taskArray = GetSelectedTasks();

			int nHitCount;
            HitCountCondition hitCondition = GetHitCountCondition(out nHitCount);

            if (ValidateExecutionPointCode(pou))
            {
                return;
            }
			if( _bDataBreakpoint )
			{
				// The data target text is trimmed; the size is whatever OnDataTextChanged or
				// _udSize_ValueChanged left in _nDataBPSize.
				_bp = APEnvironment.BPMgr.CreateDataBreakpoint(_application.ObjectGuid, _application.ProjectHandle, _dataIntellisense.Text.Trim(), _nDataBPSize, taskArray, hitCondition, nHitCount, _checkwp.Checked, stCondition, _stSnippetEditor.STContent, _tbLogWhenHit.Text) as IBP6;
			}
			else
			{
                // The step-into setting is taken over from the preselected breakpoint when it is a
                // BP, and is false otherwise.
                _bp = APEnvironment.BPMgr.CreateBreakpoint(stCondition, pou.ProjectHandle, pou.ObjectGuid, posData.Position, posData.Length, instancePathList, taskArray, nHitCount, hitCondition, (_bp as BP)?.StepIntoBreakpoint ?? false, _application.ObjectGuid, _checkwp.Checked, _stSnippetEditor.STContent, _tbLogWhenHit.Text);
			}

			DialogResult = DialogResult.OK;
			Close();

		}

        /// <summary>
        /// Returns true when the snippet must block OK. An empty snippet always passes. Otherwise
        /// it is parsed, then type-checked in the selected POU's scope, or globally when there is
        /// no POU. After that it is checked for language elements that breakpoint code doesn't
        /// support. Only the first compile message or the first violation is shown before
        /// returning.
        /// </summary>
        private bool ValidateExecutionPointCode(ObjectId pou)
        {
            if (!String.IsNullOrEmpty(_stSnippetEditor.STContent))
            {
                ILanguageModelBuilder4 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
                ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid);

                int id = -1;
                if (pou != null)
                    id = LMHelper.FindSignatureForObjectGuid(cc, pou.ProjectHandle, pou.ObjectGuid).Id;
                
                IEnumerable<IMessage> messages = null;

                var typifier = APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, id,true,false) as IExpressionTypifier6;
                var statement = builder.ParseSTSnippet(_stSnippetEditor.STContent);
                if (_bDataBreakpoint)
                {
                    IStatement pragma = builder.CreatePragmaStatement2(null, "implicit on");
                    IStatement pragmaOff = builder.CreatePragmaStatement2(null, "implicit off");
                    var seq = builder.CreateSequenceStatement(null);
                    seq.AddStatement(pragma);
                    seq.AddStatement(statement);
                    seq.AddStatement(pragmaOff);
                    typifier.TypifyAndCheckStatement(seq, out messages);
                }
                else
                {
                    typifier.TypifyAndCheckStatement(statement, out messages);
                }

                // The loop returns on its first message, so one error box appears however many
                // messages there are.
                foreach (var m in messages)
                {
                    string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecCompileErrors");
                    message = message + Environment.NewLine + m.Text;
                    APEnvironment.Engine.MessageService.Error(message);
                    return true;
                }

                IScope scope = null;
                if (id == -1)
                {
                    scope = cc.CreateGlobalIScope();
                }
                else
                {
                    scope = cc.CreateIScope(id);
                }
                var validityChecker = new BreakpointCodeValidityChecker(cc, scope, statement);
                string[] violations;
                if (validityChecker.CheckForUnsupportedLangElements(out violations))
                {
                    foreach (var v in violations)
                    {
                        string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecNotSupported");
                        message = message + Environment.NewLine + v;
                        APEnvironment.Engine.MessageService.Error(message);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Translates the combo selection into a condition and count. Example: IDX_BREAKMULTIPLE
        /// with 5 in the number box gives HitCountIsMultiple and 5; "always" or no selection gives
        /// HitCountIsAlwaysTrue and 0.
        /// </summary>
        private HitCountCondition GetHitCountCondition(out int nHitCount)
        {
            HitCountCondition hitCondition;

			switch (_hitCountComboBox.SelectedIndex)
            {
                case IDX_BREAKEQUAL:
                    hitCondition = HitCountCondition.HitCountIsEqual;
                    nHitCount = (int)_hitCountUpDown.Value;
                    break;

				case IDX_BREAKMULTIPLE:
					hitCondition = HitCountCondition.HitCountIsMultiple;
					nHitCount = (int)_hitCountUpDown.Value;
					break;

                case IDX_BREAKGREATEROREQUAL:
                    hitCondition = HitCountCondition.HitCountIsGreater;
                    nHitCount = (int)_hitCountUpDown.Value;
                    break;

                default:
                    hitCondition = HitCountCondition.HitCountIsAlwaysTrue;
                    nHitCount = 0;
                    break;
            }

            return hitCondition;
        }

		/// <summary>
		/// Returns null when the task filter is off. When it is on, the ticked task names are
		/// returned in list order, which is an empty array if none are ticked.
		/// </summary>
		private string[] GetSelectedTasks()
        {
            string[] tasks = null;

            if (_tasksCheckBox.Checked)
            {
				tasks = new string[_tasksCheckedListBox.CheckedItems.Count];
				_tasksCheckedListBox.CheckedItems.CopyTo(tasks,0);         
            }

            return tasks;
        }

        /// <summary>
        /// Returns true when a non-empty condition fails ConditionalBreakpoint.ValidateCondition.
        /// The messages it gathered are then shown one per line in a single error box; an empty
        /// condition always passes.
        /// </summary>
        private bool ValidateCondition(string stCondition)
        {
            LList<string> allMessageStrings = new LList<string>();

            if (!string.IsNullOrEmpty(stCondition) &&
                !ConditionalBreakpoint.ValidateCondition
                (_application.ObjectGuid, _bDataBreakpoint, _pouComboBox.SelectedItem as ObjectId,
                 _conditionIntellisense.Text, allMessageStrings
                )
               )
            {
                StringBuilder sb = new StringBuilder();
                string stErrorMessage = "Unexpected Problem in condition: " + stCondition;

                if (allMessageStrings.Count >= 0)
                {
                    foreach (string stErrorEntry in allMessageStrings)
                    {
                        sb.AppendLine(stErrorEntry);
                    }
                    stErrorMessage = sb.ToString();
                }

                APEnvironment.Engine.MessageService.Error(stErrorMessage);
                stCondition = String.Empty;
                return true;
            }

            return false;
        }

        private ObjectId GetSelectedPOU()
        {
            return _pouComboBox.SelectedItem as ObjectId;
        }

		private void OnPositionComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _checkCondition_CheckedChanged(object sender, EventArgs e)
		{
            UpdateControlStates();
		}

		private void _checkwp_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

        /// <summary>
        /// Opens the input assistant with the watch variables of this application. The chosen name
        /// has the application's qualified name and the following dot removed before it goes into
        /// the data editor. Example: "Dev.App.GVL.x" with qualified name "Dev.App" becomes "GVL.x".
        /// Setting the text raises OnDataTextChanged.
        /// </summary>
        private void OnInputHelpClick(object sender, EventArgs e)
        {
            IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
            Debug.Assert(inputAssistantService != null);
             
            IWatchVariablesInputAssistantCategory2 watchVariableCategory;
            watchVariableCategory = APEnvironment.CreateWatchVariablesInputAssistantCategory()
                as IWatchVariablesInputAssistantCategory2;
            watchVariableCategory.ApplicationGuid = _application.ObjectGuid;
            Debug.Assert(watchVariableCategory != null);

            string stVarName = inputAssistantService.Invoke(new IInputAssistantCategory[] { watchVariableCategory}, null, null, null, null, null, _application.ProjectHandle, Guid.Empty, sender as IWin32Window);
            if (stVarName != null && !string.IsNullOrEmpty(_application.GetQualifiedName()))
            {
                stVarName = stVarName.Replace(_application.GetQualifiedName() + ".", "");
                _dataIntellisense.Text = stVarName;
            }

            _dataIntellisense.Control.Focus();
        }

		/// <summary>
		/// ItemCheck fires before the checked state changes, so the current count is adjusted by
		/// one to show the count after the click. Example: two ticked items and a new tick show 3.
		/// </summary>
		private void _instancesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			bool bSelect = (e.NewValue == CheckState.Checked);
			int iSelectedItems = _instancesListBox.CheckedItems.Count;
			if(bSelect)
			{
				iSelectedItems++;
			}
			else
			{
				iSelectedItems--;
			}
			_lblActiveInstCount.Text = String.Format(Strings.ActiveInstCnt, iSelectedItems);
			UpdateControlStates();
		}

		/// <summary>
		/// Only sizes of 1, 2, 4 or 8 bytes are accepted. Any other value gets an error mark and
		/// leaves _nDataBPSize at its previous value; for example 3 is rejected and 4 is taken.
		/// </summary>
		private void _udSize_ValueChanged(object sender, EventArgs e)
		{
			_errorProvider.SetError(_udSize, null);

			int nCurValue = (int)_udSize.Value;
			if(!c_ValidDataBpSizes.Contains(nCurValue))
			{
				_errorProvider.SetError(_udSize, Strings.Err_DataBpInvalidSize);
			}
			else
			{
				_nDataBPSize = (int)_udSize.Value;
			}
		}

        static int[] c_ValidDataBpSizes = new int[] {1, 2, 4, 8};
	}
	#endregion
}
