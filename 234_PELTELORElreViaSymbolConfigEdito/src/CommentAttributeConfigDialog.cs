/*
 * A fixed dialog that edits how the editor's symbol configuration object exports comments and
 * attributes, for the runtime OPC UA path and for the XML output. When the dialog loads, and
 * whenever the compiler version changes, the object's effective values are pushed into the
 * controls through the four internal properties; the same properties read the controls back, using
 * the current compiler version. Control events only set dirty flags. An Application.Idle handler
 * then does the reload, followed by a pass that recomputes enabled states, error icons and version
 * warnings. That pass disables OK while any warning remains.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	public class CommentAttributeConfigDialog : Form
	{
		/// <summary>
		/// Source of the symbol configuration object and the project handle. It is null only when
		/// the parameterless constructor is used, and the handle and load overrides then skip all
		/// wiring.
		/// </summary>
		private readonly SymbolConfigEditor _editor;
		/// <summary>
		/// Set by CheckBoxCheckedChanged and the ContentFeatureFlags setter, and consumed once per
		/// idle tick by UpdateOnIdle.
		/// </summary>
		private bool _controlStatesDirty = false;
		/// <summary>
		/// Set on load and on compiler version changes, so the controls are refilled from the
		/// object on the next idle tick rather than inside the event.
		/// </summary>
		private bool _needReload = false;
		private IContainer components = null;
		private GroupBox _selectCommentsGroupBox;
		private RadioButton _commentsDocuRadioButton;
		private RadioButton _commentsNormalRadioButton;
		private RadioButton _commentsPreferNormalRadioButton;
		private RadioButton _commentsPreferDocuRadioButton;
		private RadioButton _commentsBothRadioButtion;
		private ToolTip toolTip1;
		private ErrorProvider _errorProvider;
		private Button _changeCompilerVersionButton;
		private Button _okButton;
		private Button _cancelButton;
		private GroupBox groupBox1;
		private CheckBox _xmlIncludeTypeNodesCheckBox;
		private CheckBox _xmlIncludeAttributesCheckBox;
		private CheckBox _xmlIncludeCommentsCheckBox;
		private GroupBox _tableContentsGroupBox;
		private Label _warningInfoLabel;
		private CheckBox _runtimeIncludeTypeNodesCheckBox;
		private CheckBox _runtimeIncludeAttributesCheckBox;
		private CheckBox _runtimeOpcUaCheckBox;
		private CheckBox _runtimeIncludeCommentsCheckBox;
		private GroupBox _attributeSelectionGroupBox;
		private TextBox _attributeRegexFilterTextBox;
		private TextBox _attributePrefixStringTextBox;
		private RadioButton _attributePrefixRadioButton;
		private RadioButton _attributeRegexRadioButton;
		private RadioButton _attributeAllRadioButton;
		private RadioButton _attributeSimpleIdentifiersRadioButton;
		private CheckBox _xmlIncludeNodeFlagsCheckBox;
		/// <summary>
		/// Formatted once per dialog and used both as warning text and as members of the error set.
		/// This lets UpdateControlStatesBackground find and drop them with Contains and Remove.
		/// </summary>
		private readonly string REQUIRES_3550 = string.Format(Strings.SettingRequiresCompilerVersionX0, APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(new System.Version(3, 5, 5, 0)));
		private readonly string REQUIRES_3590 = string.Format(Strings.SettingRequiresCompilerVersionX0, APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(new System.Version(3, 5, 9, 0)));

		/// <summary>
		/// Leaves _editor null, which the lifecycle overrides treat as designer or standalone use.
		/// </summary>
		public CommentAttributeConfigDialog()
		{
			InitializeComponent();
		}

		public CommentAttributeConfigDialog(SymbolConfigEditor editor) : this()
		{
			Trace.Assert(editor != null);
			this._editor = editor;
		}

		/// <summary>
		/// Used only to locate the project's workspace object when opening the version selection.
		/// </summary>
		private int ProjectHandle => _editor.ProjectHandle;

		/// <summary>
		/// Subscriptions are tied to the window handle, and OnHandleDestroyed removes them with the
		/// same guard. Application.Idle is a static event, so a handler that is left attached keeps
		/// the dialog reachable.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (_editor == null || DesignMode)
			{
				return;
			}
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += CompilerVersionChanged;
			Application.Idle += UpdateOnIdle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			if (_editor == null || DesignMode)
			{
				return;
			}
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= CompilerVersionChanged;
			Application.Idle -= UpdateOnIdle;
		}

		/// <summary>
		/// The getter builds flags from the check boxes. Runtime sub-flags count only while the
		/// runtime OPC UA box is checked, so checked runtime comments with OPC UA off add nothing.
		/// Type-node flags count only while their box is enabled, which depends on attributes or
		/// comments being checked in that section. The result is passed through
		/// CalculateEffectiveContentFeatureFlags when the object supports ISymbolConfigObject11.
		/// </summary>
		internal SymbolConfigObject.SymbolConfigContentFeatureFlags ContentFeatureFlags
		{
			get
			{
				SymbolConfigObject.SymbolConfigContentFeatureFlags flags = 0;
				if (_runtimeOpcUaCheckBox.Checked)
				{
					flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUa;
					if (_runtimeIncludeCommentsCheckBox.Checked)
					{
						flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUaComments;
					}
					if (_runtimeIncludeAttributesCheckBox.Checked)
					{
						flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUaAttributes;
					}
					if (_runtimeIncludeTypeNodesCheckBox.Enabled && _runtimeIncludeTypeNodesCheckBox.Checked)
					{
						flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeInterfaceForTypesEnableExtentionFields;
					}
				}
				if (_xmlIncludeCommentsCheckBox.Checked)
				{
					flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeOpcUaComments;
				}
				if (_xmlIncludeAttributesCheckBox.Checked)
				{
					flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeOpcUaAttributes;
				}
				if (_xmlIncludeTypeNodesCheckBox.Enabled && _xmlIncludeTypeNodesCheckBox.Checked)
				{
					flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlInterfaceForTypesEnableExtentionFields;
				}
				if (_xmlIncludeNodeFlagsCheckBox.Enabled && _xmlIncludeNodeFlagsCheckBox.Checked)
				{
					flags |= SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeNodeFlags;
				}
				if (_editor.GetSymbolConfigObject(false) is SymbolConfigObject.ISymbolConfigObject11 symbolConfigObject11)
				{
					return symbolConfigObject11.CalculateEffectiveContentFeatureFlags(flags);
				}
				else
				{
					return flags;
				}
			}
			set
			{
				// Every box is set directly from its flag, even boxes that are currently disabled.
				// Enabled states only catch up on the next idle refresh requested below.
				_runtimeOpcUaCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUa);
				_runtimeIncludeCommentsCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUaComments);
				_runtimeIncludeAttributesCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeEnableOpcUaAttributes);
				_runtimeIncludeTypeNodesCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.RuntimeInterfaceForTypesEnableExtentionFields);
				_xmlIncludeCommentsCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeOpcUaComments);
				_xmlIncludeAttributesCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeOpcUaAttributes);
				_xmlIncludeTypeNodesCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlInterfaceForTypesEnableExtentionFields);
				_xmlIncludeNodeFlagsCheckBox.Checked = value.HasFlag(SymbolConfigObject.SymbolConfigContentFeatureFlags.XmlIncludeNodeFlags);
				ControlStatesNeedRefresh();
			}
		}

		/// <summary>
		/// The getter returns NoOpcUaAttributes when the attribute group is disabled, when the
		/// compiler is below 3.5.9, or when no radio button is checked.
		/// </summary>
		internal SymbolConfigObject.SymbolAttributeFilterTypes SymbolAttributeFilterType
		{
			get
			{
				if (_attributeSelectionGroupBox.Enabled)
				{
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9)) return SymbolConfigObject.SymbolAttributeFilterTypes.NoOpcUaAttributes;
					if (_attributeAllRadioButton.Checked) return SymbolConfigObject.SymbolAttributeFilterTypes.AllOpcUaAttributes;
					if (_attributeSimpleIdentifiersRadioButton.Checked) return SymbolConfigObject.SymbolAttributeFilterTypes.OnlySimpleIdentifiers;
					if (_attributePrefixRadioButton.Checked) return SymbolConfigObject.SymbolAttributeFilterTypes.CommaSeperatedPrefixList;
					if (_attributeRegexRadioButton.Checked) return SymbolConfigObject.SymbolAttributeFilterTypes.RegularExpression;
				}
				return SymbolConfigObject.SymbolAttributeFilterTypes.NoOpcUaAttributes;
			}
			set
			{
				switch (value)
				{
					case SymbolConfigObject.SymbolAttributeFilterTypes.OnlySimpleIdentifiers:
						_attributeSimpleIdentifiersRadioButton.Checked = true;
						break;
					case SymbolConfigObject.SymbolAttributeFilterTypes.CommaSeperatedPrefixList:
						_attributePrefixRadioButton.Checked = true;
						break;
					case SymbolConfigObject.SymbolAttributeFilterTypes.RegularExpression:
						_attributeRegexRadioButton.Checked = true;
						break;
					case SymbolConfigObject.SymbolAttributeFilterTypes.AllOpcUaAttributes:
						_attributeAllRadioButton.Checked = true;
						break;
					// NoOpcUaAttributes and any other value pick a default that matches the
					// version rules. The default is "all" from 3.5.8 and simple identifiers below
					// that, which are the choices the warning pass accepts for those versions.
					default:
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8))
						{
							_attributeAllRadioButton.Checked = true;
						}
						else
						{
							_attributeSimpleIdentifiersRadioButton.Checked = true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// The getter yields text only for the regex and prefix modes. Every other case, including
		/// a disabled group or a compiler below 3.5.9, gives null.
		/// </summary>
		internal string SymbolAttributeFilterData
		{
			get
			{
				if (_attributeSelectionGroupBox.Enabled)
				{
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9)) return null;
					if (_attributeRegexRadioButton.Checked) return _attributeRegexFilterTextBox.Text;
					if (_attributePrefixRadioButton.Checked) return _attributePrefixStringTextBox.Text;
				}
				return null;
			}
			// Writes only into the text box of the radio button that is currently checked, so
			// SymbolAttributeFilterType must be set first. A null or unmatched mode leaves both
			// text boxes unchanged.
			set
			{
				if (_attributeRegexRadioButton.Checked) _attributeRegexFilterTextBox.Text = value;
				if (_attributePrefixRadioButton.Checked) _attributePrefixStringTextBox.Text = value;
			}
		}

		internal SymbolConfigObject.SymbolCommentFilterType SymbolCommentFilterType
		{
			get
			{
				if (_selectCommentsGroupBox.Enabled)
				{
					// Below 3.5.9, or with the group disabled, the enum's default value is
					// reported regardless of the selection.
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9)) return default(SymbolConfigObject.SymbolCommentFilterType);
					if (_commentsDocuRadioButton.Checked) return SymbolConfigObject.SymbolCommentFilterType.DocumentationOnly;
					if (_commentsNormalRadioButton.Checked) return SymbolConfigObject.SymbolCommentFilterType.InlineCommentsOnly;
					if (_commentsBothRadioButtion.Checked) return SymbolConfigObject.SymbolCommentFilterType.InlineAndDocumentation;
					if (_commentsPreferNormalRadioButton.Checked) return SymbolConfigObject.SymbolCommentFilterType.InlineCommentsOrDocumentation;
					if (_commentsPreferDocuRadioButton.Checked) return SymbolConfigObject.SymbolCommentFilterType.DocumentationOrInlineComments;
				}
				return default(SymbolConfigObject.SymbolCommentFilterType);
			}
			set
			{
				if (value == SymbolConfigObject.SymbolCommentFilterType.DocumentationOnly)
				{
					_commentsDocuRadioButton.Checked = true;
				}
				else if (value == SymbolConfigObject.SymbolCommentFilterType.InlineCommentsOnly)
				{
					_commentsNormalRadioButton.Checked = true;
				}
				else if (value == SymbolConfigObject.SymbolCommentFilterType.InlineAndDocumentation)
				{
					_commentsBothRadioButtion.Checked = true;
				}
				else if (value == SymbolConfigObject.SymbolCommentFilterType.InlineCommentsOrDocumentation)
				{
					_commentsPreferNormalRadioButton.Checked = true;
				}
				else
				{
					// Every value not matched above, including any undefined one, selects the
					// prefer-documentation option.
					_commentsPreferDocuRadioButton.Checked = true;
				}
			}
		}

		/// <summary>
		/// Only flags the reload, so the controls are refilled on the UI thread's next idle tick.
		/// </summary>
		private void CompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			NeedReload();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (_editor == null || DesignMode)
			{
				return;
			}
			// Deferred like the compiler-version case, so the first fill happens on the first idle
			// tick after loading.
			NeedReload();
		}

		/// <summary>
		/// Shared by every check box and radio button. The text boxes are not wired here, so typing
		/// in them does not trigger a refresh.
		/// </summary>
		private void CheckBoxCheckedChanged(object sender, EventArgs e)
		{
			ControlStatesNeedRefresh();
		}

		internal void NeedReload()
		{
			_needReload = true;
		}

		/// <summary>
		/// Runs on the UI thread from UpdateOnIdle. A null object or one lacking
		/// ISymbolConfigObject11 throws inside the try and is reported through the message service,
		/// not propagated.
		/// </summary>
		private void ReloadInBackGround()
		{
			try
			{
				var symbolConfigObject = (SymbolConfigObject.ISymbolConfigObject11)_editor.GetSymbolConfigObject(false);
				ContentFeatureFlags = symbolConfigObject.EffectiveContentFeatureFlags;
				// The filter type is set before the filter data because the data setter routes
				// text by the checked radio button.
				SymbolAttributeFilterType = symbolConfigObject.EffectiveSymbolAttributeFilterType;
				SymbolAttributeFilterData = symbolConfigObject.SymbolAttributeFilterData;
				SymbolCommentFilterType = symbolConfigObject.EffectiveSymbolCommentFilterType;
			}
			catch (Exception exception)
			{
				APEnvironment.MessageService.Error(exception.Message, "SymbolConfigEditorCommentsConfiguration", exception, this, _editor);
			}
		}

		internal void ControlStatesNeedRefresh()
		{
			_controlStatesDirty = true;
		}

		/// <summary>
		/// The reload runs before the state pass so that the pass sees freshly loaded values.
		/// Setter changes made during the reload mark the states dirty, and that is handled in the
		/// same tick.
		/// </summary>
		private void UpdateOnIdle(object sender, EventArgs e)
		{
			if (_needReload)
			{
				ReloadInBackGround();
				_needReload = false;
			}
			if (_controlStatesDirty)
			{
				UpdateControlStatesBackground();
				// Clearing after the pass drops the dirty mark raised by the pass's own Checked
				// changes, for example those forced by the OPC UA target setting. Without this the
				// pass would repeat on every idle tick.
				_controlStatesDirty = false;
			}
		}

		/// <summary>
		/// Forces the runtime OPC UA box according to the target setting, derives which groups and
		/// boxes are enabled, clears every error icon, and then applies each version and dependency
		/// rule. Each broken rule adds a message and marks the offending control.
		/// </summary>
		private void UpdateControlStatesBackground()
		{
			// Because the graphical environment is single thread we don't need here
			// any synchronization.
			_controlStatesDirty = false;
			var reqV355 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5);
			var reqV358 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8);
			var reqV35830 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30);
			var reqV359 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9);
			var symbolConfigObject = _editor.GetSymbolConfigObject(false) as SymbolConfigObject.ISymbolConfigObject13;
			// Stays Automatic when the object lacks ISymbolConfigObject13, because the
			// null-conditional call is skipped and the box stays user-editable.
			SymbolConfigObject.SymbolConfigOpcUaTargetSetting settingopcUA = SymbolConfigObject.SymbolConfigOpcUaTargetSetting.Automatic;
			SymbolConfigObject.SymbolConfigOpcUaTargetSetting settingRuntimePersistence = default;
			symbolConfigObject?.GetOpcUaTargetSettings(out settingopcUA, out settingRuntimePersistence, null);
			switch (settingopcUA)
			{
				case SymbolConfigObject.SymbolConfigOpcUaTargetSetting.AlwaysEnabled:
					_runtimeOpcUaCheckBox.Checked = true;
					_runtimeOpcUaCheckBox.Enabled = false;
					break;
				case SymbolConfigObject.SymbolConfigOpcUaTargetSetting.AlwaysDisabled:
					_runtimeOpcUaCheckBox.Checked = false;
					_runtimeOpcUaCheckBox.Enabled = false;
					break;
				default:
					_runtimeOpcUaCheckBox.Enabled = true;
					break;
			}
			// The SortedSet collapses repeated messages, so several controls failing the same
			// version rule produce one line of text.
			var errors = new SortedSet<string>();
			// Type-node options only make sense when attributes or comments are exported in the
			// same section, so these boxes are enabled only in that case.
			_runtimeIncludeTypeNodesCheckBox.Enabled = _runtimeIncludeAttributesCheckBox.Checked || _runtimeIncludeCommentsCheckBox.Checked;
			_xmlIncludeTypeNodesCheckBox.Enabled = _xmlIncludeAttributesCheckBox.Checked || _xmlIncludeCommentsCheckBox.Checked;
			// hide all error providers
			var controlsToProcess = new Queue<Control>();
			controlsToProcess.Enqueue(this);
			while (controlsToProcess.Count > 0)
			{
				var control = controlsToProcess.Dequeue();
				_errorProvider.SetError(control, "");
				foreach (var childControl in control.Controls.OfType<Control>())
				{
					controlsToProcess.Enqueue(childControl);
				}
			}
			// The comment filter group is live if either section exports comments, and the
			// attribute group likewise for attributes.
			_selectCommentsGroupBox.Enabled = _runtimeIncludeCommentsCheckBox.Checked || _xmlIncludeCommentsCheckBox.Checked;
			_attributeSelectionGroupBox.Enabled = _runtimeIncludeAttributesCheckBox.Checked || _xmlIncludeAttributesCheckBox.Checked;
			if (_runtimeIncludeAttributesCheckBox.Checked && !_runtimeOpcUaCheckBox.Checked)
			{
				errors.Add(Strings.ThisSettingRequiresOpcUaFeatures);
				_errorProvider.SetError(_runtimeIncludeAttributesCheckBox, Strings.ThisSettingRequiresOpcUaFeatures);
			}
			if (_runtimeIncludeCommentsCheckBox.Checked && !_runtimeOpcUaCheckBox.Checked)
			{
				errors.Add(Strings.ThisSettingRequiresOpcUaFeatures);
				_errorProvider.SetError(_runtimeIncludeCommentsCheckBox, Strings.ThisSettingRequiresOpcUaFeatures);
			}
			if (_runtimeOpcUaCheckBox.Checked && !reqV355)
			{
				errors.Add(REQUIRES_3550);
				_errorProvider.SetError(_runtimeIncludeCommentsCheckBox, REQUIRES_3550);
			}
			if (_runtimeOpcUaCheckBox.Checked && !reqV359 && !_runtimeIncludeAttributesCheckBox.Checked)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_runtimeIncludeAttributesCheckBox, REQUIRES_3590);
			}
			if (_runtimeOpcUaCheckBox.Checked && !reqV359 && _runtimeIncludeCommentsCheckBox.Checked)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_runtimeIncludeCommentsCheckBox, REQUIRES_3590);
			}
			// In the 3.5.8 range only the "all" attribute mode passes, and below 3.5.8 only simple
			// identifiers pass. Example: compiler 3.5.8 with the prefix mode checked marks the
			// "all" button.
			if (_runtimeOpcUaCheckBox.Checked && reqV358 && !reqV359 && !_attributeAllRadioButton.Checked && _attributeSelectionGroupBox.Enabled)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_attributeAllRadioButton, REQUIRES_3590);
			}
			if (_runtimeOpcUaCheckBox.Checked && !reqV358 && !_attributeSimpleIdentifiersRadioButton.Checked && _attributeSelectionGroupBox.Enabled)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_attributeSimpleIdentifiersRadioButton, REQUIRES_3590);
			}
			if (_runtimeIncludeTypeNodesCheckBox.Enabled && _runtimeIncludeTypeNodesCheckBox.Checked && !reqV359)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_runtimeIncludeTypeNodesCheckBox, REQUIRES_3590);
			}
			if (_xmlIncludeAttributesCheckBox.Checked != _runtimeOpcUaCheckBox.Checked && !reqV359)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_xmlIncludeAttributesCheckBox, REQUIRES_3590);
			}
			if (_xmlIncludeTypeNodesCheckBox.Enabled && _xmlIncludeTypeNodesCheckBox.Checked && !reqV359)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_xmlIncludeTypeNodesCheckBox, REQUIRES_3590);
			}
			// Below 3.5.9 the prefer-documentation option is the only comment filter that passes
			// while the group is enabled.
			if (!reqV359 && !_commentsPreferDocuRadioButton.Checked && _selectCommentsGroupBox.Enabled)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_commentsPreferDocuRadioButton, REQUIRES_3590);
			}
			if (_xmlIncludeNodeFlagsCheckBox.Checked && !reqV358)
			{
				errors.Add(REQUIRES_3590);
				_errorProvider.SetError(_xmlIncludeNodeFlagsCheckBox, REQUIRES_3590);
			}
			if (!_xmlIncludeNodeFlagsCheckBox.Checked)
			{
				if (reqV358 && !reqV35830)
				{
					errors.Add(REQUIRES_3590);
					_errorProvider.SetError(_xmlIncludeNodeFlagsCheckBox, REQUIRES_3590);
				}
			}
			// When both requirements appear, only the higher one is kept, because meeting it also
			// meets the lower one.
			if (errors.Contains(REQUIRES_3550) && errors.Contains(REQUIRES_3590))
			{
				errors.Remove(REQUIRES_3550);
			}
			// Messages are joined with no separator, in the set's sorted order.
			_warningInfoLabel.Text = string.Concat(errors);
			_warningInfoLabel.Visible = errors.Count > 0;
			// The button appears only for version problems, not for the OPC UA dependency
			// messages.
			_changeCompilerVersionButton.Visible = errors.Contains(REQUIRES_3550) || errors.Contains(REQUIRES_3590);
			// OK stays disabled until every rule passes. Cancel is always available.
			_okButton.Enabled = errors.Count == 0;
		}

		/// <summary>
		/// Opens the editor of the project's workspace object and selects its version selection. If
		/// the editor is not an IWorkspaceEditor, nothing further happens. Failures are shown
		/// through the message service.
		/// </summary>
		private void _changeCompilerVersionButton_Click(object sender, EventArgs e)
		{
			try
			{
				IMetaObjectStub projectObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, Common.GUID_WORKSPACEOBJECT);
				Debug.Assert(projectObject != null);
				var workspaceEditor = APEnvironment.Engine.Frame.OpenEditorView(projectObject, Guid.Empty, null) as WorkspaceEditor.IWorkspaceEditor;
				workspaceEditor?.InitializeSelection(Common.GUID_VERSIONSELECTION);
			}
			catch (Exception exception)
			{
				APEnvironment.MessageService.Error(exception.Message, "SymbolConfigEditorCommentsConfiguration", exception, this, _editor);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and their layout from resources. The comment filter starts on
		/// documentation-only and the attribute filter starts on "all" until a reload replaces
		/// them. OK and Cancel close the dialog through their DialogResult values, and the error
		/// provider is attached to this form.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CommentAttributeConfigDialog));
			this._selectCommentsGroupBox = new GroupBox();
			this._commentsPreferNormalRadioButton = new RadioButton();
			this._commentsPreferDocuRadioButton = new RadioButton();
			this._commentsBothRadioButtion = new RadioButton();
			this._commentsDocuRadioButton = new RadioButton();
			this._commentsNormalRadioButton = new RadioButton();
			this.toolTip1 = new ToolTip(this.components);
			this._runtimeIncludeTypeNodesCheckBox = new CheckBox();
			this._runtimeOpcUaCheckBox = new CheckBox();
			this._xmlIncludeTypeNodesCheckBox = new CheckBox();
			this._xmlIncludeCommentsCheckBox = new CheckBox();
			this._attributeSimpleIdentifiersRadioButton = new RadioButton();
			this._xmlIncludeNodeFlagsCheckBox = new CheckBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._cancelButton = new Button();
			this._okButton = new Button();
			this._changeCompilerVersionButton = new Button();
			this._tableContentsGroupBox = new GroupBox();
			this._runtimeIncludeAttributesCheckBox = new CheckBox();
			this._runtimeIncludeCommentsCheckBox = new CheckBox();
			this._warningInfoLabel = new Label();
			this.groupBox1 = new GroupBox();
			this._xmlIncludeAttributesCheckBox = new CheckBox();
			this._attributeSelectionGroupBox = new GroupBox();
			this._attributeRegexFilterTextBox = new TextBox();
			this._attributePrefixStringTextBox = new TextBox();
			this._attributePrefixRadioButton = new RadioButton();
			this._attributeRegexRadioButton = new RadioButton();
			this._attributeAllRadioButton = new RadioButton();
			this._selectCommentsGroupBox.SuspendLayout();
			((ISupportInitialize)this._errorProvider).BeginInit();
			this._tableContentsGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this._attributeSelectionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _selectCommentsGroupBox
			// 
			this._selectCommentsGroupBox.Controls.Add(this._commentsPreferNormalRadioButton);
			this._selectCommentsGroupBox.Controls.Add(this._commentsPreferDocuRadioButton);
			this._selectCommentsGroupBox.Controls.Add(this._commentsBothRadioButtion);
			this._selectCommentsGroupBox.Controls.Add(this._commentsDocuRadioButton);
			this._selectCommentsGroupBox.Controls.Add(this._commentsNormalRadioButton);
			resources.ApplyResources(this._selectCommentsGroupBox, "_selectCommentsGroupBox");
			this._selectCommentsGroupBox.Name = "_selectCommentsGroupBox";
			this._selectCommentsGroupBox.TabStop = false;
			// 
			// _commentsPreferNormalRadioButton
			// 
			resources.ApplyResources(this._commentsPreferNormalRadioButton, "_commentsPreferNormalRadioButton");
			this._commentsPreferNormalRadioButton.Name = "_commentsPreferNormalRadioButton";
			this._commentsPreferNormalRadioButton.TabStop = true;
			this._commentsPreferNormalRadioButton.UseVisualStyleBackColor = true;
			this._commentsPreferNormalRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _commentsPreferDocuRadioButton
			// 
			resources.ApplyResources(this._commentsPreferDocuRadioButton, "_commentsPreferDocuRadioButton");
			this._commentsPreferDocuRadioButton.Name = "_commentsPreferDocuRadioButton";
			this._commentsPreferDocuRadioButton.TabStop = true;
			this._commentsPreferDocuRadioButton.UseVisualStyleBackColor = true;
			this._commentsPreferDocuRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _commentsBothRadioButtion
			// 
			resources.ApplyResources(this._commentsBothRadioButtion, "_commentsBothRadioButtion");
			this._commentsBothRadioButtion.Name = "_commentsBothRadioButtion";
			this._commentsBothRadioButtion.TabStop = true;
			this._commentsBothRadioButtion.UseVisualStyleBackColor = true;
			this._commentsBothRadioButtion.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _commentsDocuRadioButton
			// 
			resources.ApplyResources(this._commentsDocuRadioButton, "_commentsDocuRadioButton");
			this._commentsDocuRadioButton.Checked = true;
			this._commentsDocuRadioButton.Name = "_commentsDocuRadioButton";
			this._commentsDocuRadioButton.TabStop = true;
			this._commentsDocuRadioButton.UseVisualStyleBackColor = true;
			this._commentsDocuRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _commentsNormalRadioButton
			// 
			resources.ApplyResources(this._commentsNormalRadioButton, "_commentsNormalRadioButton");
			this._commentsNormalRadioButton.Name = "_commentsNormalRadioButton";
			this._commentsNormalRadioButton.UseVisualStyleBackColor = true;
			this._commentsNormalRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _runtimeIncludeTypeNodesCheckBox
			// 
			resources.ApplyResources(this._runtimeIncludeTypeNodesCheckBox, "_runtimeIncludeTypeNodesCheckBox");
			this._runtimeIncludeTypeNodesCheckBox.Name = "_runtimeIncludeTypeNodesCheckBox";
			this.toolTip1.SetToolTip(this._runtimeIncludeTypeNodesCheckBox, resources.GetString("_runtimeIncludeTypeNodesCheckBox.ToolTip"));
			this._runtimeIncludeTypeNodesCheckBox.UseVisualStyleBackColor = true;
			this._runtimeIncludeTypeNodesCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _runtimeOpcUaCheckBox
			// 
			resources.ApplyResources(this._runtimeOpcUaCheckBox, "_runtimeOpcUaCheckBox");
			this._runtimeOpcUaCheckBox.Name = "_runtimeOpcUaCheckBox";
			this.toolTip1.SetToolTip(this._runtimeOpcUaCheckBox, resources.GetString("_runtimeOpcUaCheckBox.ToolTip"));
			this._runtimeOpcUaCheckBox.UseVisualStyleBackColor = true;
			this._runtimeOpcUaCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _xmlIncludeTypeNodesCheckBox
			// 
			resources.ApplyResources(this._xmlIncludeTypeNodesCheckBox, "_xmlIncludeTypeNodesCheckBox");
			this._xmlIncludeTypeNodesCheckBox.Name = "_xmlIncludeTypeNodesCheckBox";
			this.toolTip1.SetToolTip(this._xmlIncludeTypeNodesCheckBox, resources.GetString("_xmlIncludeTypeNodesCheckBox.ToolTip"));
			this._xmlIncludeTypeNodesCheckBox.UseVisualStyleBackColor = true;
			this._xmlIncludeTypeNodesCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _xmlIncludeCommentsCheckBox
			// 
			resources.ApplyResources(this._xmlIncludeCommentsCheckBox, "_xmlIncludeCommentsCheckBox");
			this._xmlIncludeCommentsCheckBox.Name = "_xmlIncludeCommentsCheckBox";
			this.toolTip1.SetToolTip(this._xmlIncludeCommentsCheckBox, resources.GetString("_xmlIncludeCommentsCheckBox.ToolTip"));
			this._xmlIncludeCommentsCheckBox.UseVisualStyleBackColor = true;
			this._xmlIncludeCommentsCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _attributeSimpleIdentifiersRadioButton
			// 
			resources.ApplyResources(this._attributeSimpleIdentifiersRadioButton, "_attributeSimpleIdentifiersRadioButton");
			this._attributeSimpleIdentifiersRadioButton.Name = "_attributeSimpleIdentifiersRadioButton";
			this._attributeSimpleIdentifiersRadioButton.TabStop = true;
			this.toolTip1.SetToolTip(this._attributeSimpleIdentifiersRadioButton, resources.GetString("_attributeSimpleIdentifiersRadioButton.ToolTip"));
			this._attributeSimpleIdentifiersRadioButton.UseVisualStyleBackColor = true;
			this._attributeSimpleIdentifiersRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _xmlIncludeNodeFlagsCheckBox
			// 
			resources.ApplyResources(this._xmlIncludeNodeFlagsCheckBox, "_xmlIncludeNodeFlagsCheckBox");
			this._xmlIncludeNodeFlagsCheckBox.Name = "_xmlIncludeNodeFlagsCheckBox";
			this.toolTip1.SetToolTip(this._xmlIncludeNodeFlagsCheckBox, resources.GetString("_xmlIncludeNodeFlagsCheckBox.ToolTip"));
			this._xmlIncludeNodeFlagsCheckBox.UseVisualStyleBackColor = true;
			this._xmlIncludeNodeFlagsCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _changeCompilerVersionButton
			// 
			resources.ApplyResources(this._changeCompilerVersionButton, "_changeCompilerVersionButton");
			this._changeCompilerVersionButton.Name = "_changeCompilerVersionButton";
			this._changeCompilerVersionButton.UseVisualStyleBackColor = true;
			this._changeCompilerVersionButton.Click += new EventHandler(this._changeCompilerVersionButton_Click);
			// 
			// _tableContentsGroupBox
			// 
			this._tableContentsGroupBox.Controls.Add(this._runtimeIncludeTypeNodesCheckBox);
			this._tableContentsGroupBox.Controls.Add(this._runtimeIncludeAttributesCheckBox);
			this._tableContentsGroupBox.Controls.Add(this._runtimeOpcUaCheckBox);
			this._tableContentsGroupBox.Controls.Add(this._runtimeIncludeCommentsCheckBox);
			resources.ApplyResources(this._tableContentsGroupBox, "_tableContentsGroupBox");
			this._tableContentsGroupBox.Name = "_tableContentsGroupBox";
			this._tableContentsGroupBox.TabStop = false;
			// 
			// _runtimeIncludeAttributesCheckBox
			// 
			resources.ApplyResources(this._runtimeIncludeAttributesCheckBox, "_runtimeIncludeAttributesCheckBox");
			this._runtimeIncludeAttributesCheckBox.Name = "_runtimeIncludeAttributesCheckBox";
			this._runtimeIncludeAttributesCheckBox.UseVisualStyleBackColor = true;
			this._runtimeIncludeAttributesCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _runtimeIncludeCommentsCheckBox
			// 
			resources.ApplyResources(this._runtimeIncludeCommentsCheckBox, "_runtimeIncludeCommentsCheckBox");
			this._runtimeIncludeCommentsCheckBox.Name = "_runtimeIncludeCommentsCheckBox";
			this._runtimeIncludeCommentsCheckBox.UseVisualStyleBackColor = true;
			this._runtimeIncludeCommentsCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _warningInfoLabel
			// 
			this._warningInfoLabel.BackColor = SystemColors.Control;
			resources.ApplyResources(this._warningInfoLabel, "_warningInfoLabel");
			this._warningInfoLabel.Name = "_warningInfoLabel";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._xmlIncludeNodeFlagsCheckBox);
			this.groupBox1.Controls.Add(this._xmlIncludeTypeNodesCheckBox);
			this.groupBox1.Controls.Add(this._xmlIncludeAttributesCheckBox);
			this.groupBox1.Controls.Add(this._xmlIncludeCommentsCheckBox);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _xmlIncludeAttributesCheckBox
			// 
			resources.ApplyResources(this._xmlIncludeAttributesCheckBox, "_xmlIncludeAttributesCheckBox");
			this._xmlIncludeAttributesCheckBox.Name = "_xmlIncludeAttributesCheckBox";
			this._xmlIncludeAttributesCheckBox.UseVisualStyleBackColor = true;
			this._xmlIncludeAttributesCheckBox.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _attributeSelectionGroupBox
			// 
			this._attributeSelectionGroupBox.Controls.Add(this._attributeSimpleIdentifiersRadioButton);
			this._attributeSelectionGroupBox.Controls.Add(this._attributeRegexFilterTextBox);
			this._attributeSelectionGroupBox.Controls.Add(this._attributePrefixStringTextBox);
			this._attributeSelectionGroupBox.Controls.Add(this._attributePrefixRadioButton);
			this._attributeSelectionGroupBox.Controls.Add(this._attributeRegexRadioButton);
			this._attributeSelectionGroupBox.Controls.Add(this._attributeAllRadioButton);
			resources.ApplyResources(this._attributeSelectionGroupBox, "_attributeSelectionGroupBox");
			this._attributeSelectionGroupBox.Name = "_attributeSelectionGroupBox";
			this._attributeSelectionGroupBox.TabStop = false;
			// 
			// _attributeRegexFilterTextBox
			// 
			resources.ApplyResources(this._attributeRegexFilterTextBox, "_attributeRegexFilterTextBox");
			this._attributeRegexFilterTextBox.Name = "_attributeRegexFilterTextBox";
			// 
			// _attributePrefixStringTextBox
			// 
			resources.ApplyResources(this._attributePrefixStringTextBox, "_attributePrefixStringTextBox");
			this._attributePrefixStringTextBox.Name = "_attributePrefixStringTextBox";
			// 
			// _attributePrefixRadioButton
			// 
			resources.ApplyResources(this._attributePrefixRadioButton, "_attributePrefixRadioButton");
			this._attributePrefixRadioButton.Name = "_attributePrefixRadioButton";
			this._attributePrefixRadioButton.TabStop = true;
			this._attributePrefixRadioButton.UseVisualStyleBackColor = true;
			this._attributePrefixRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _attributeRegexRadioButton
			// 
			resources.ApplyResources(this._attributeRegexRadioButton, "_attributeRegexRadioButton");
			this._attributeRegexRadioButton.Name = "_attributeRegexRadioButton";
			this._attributeRegexRadioButton.TabStop = true;
			this._attributeRegexRadioButton.UseVisualStyleBackColor = true;
			this._attributeRegexRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// _attributeAllRadioButton
			// 
			resources.ApplyResources(this._attributeAllRadioButton, "_attributeAllRadioButton");
			this._attributeAllRadioButton.Checked = true;
			this._attributeAllRadioButton.Name = "_attributeAllRadioButton";
			this._attributeAllRadioButton.TabStop = true;
			this._attributeAllRadioButton.UseVisualStyleBackColor = true;
			this._attributeAllRadioButton.CheckedChanged += new EventHandler(this.CheckBoxCheckedChanged);
			// 
			// CommentAttributeConfigDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._attributeSelectionGroupBox);
			this.Controls.Add(this._warningInfoLabel);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._tableContentsGroupBox);
			this.Controls.Add(this._changeCompilerVersionButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._selectCommentsGroupBox);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "CommentAttributeConfigDialog";
			this._selectCommentsGroupBox.ResumeLayout(false);
			this._selectCommentsGroupBox.PerformLayout();
			((ISupportInitialize)this._errorProvider).EndInit();
			this._tableContentsGroupBox.ResumeLayout(false);
			this._tableContentsGroupBox.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this._attributeSelectionGroupBox.ResumeLayout(false);
			this._attributeSelectionGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
