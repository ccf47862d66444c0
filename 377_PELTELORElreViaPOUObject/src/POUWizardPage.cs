/*
 * A Windows Forms page for creating a POU: the user enters a name, picks program, function block
 * or function, and sets extends and implements targets, return type, languages, access specifier,
 * abstract and final. The page holds no rules of its own. Each user edit goes through an event
 * handler to the controller built in the constructor. The controller writes back through the Show,
 * Set and Select methods. Those write-backs run inside ModifyPresentationLayer, which raises
 * _bFromController so the handlers ignore the events they cause. The controller is initialized in
 * OnLoad and told in Dispose that the view is gone.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_obj_pou.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/Object_POU.htm")]
	public class POUWizardPage : UserControl, IPOUWizardPage2, IPOUWizardPage, IValidateableControl, IPOUWizardModelListener
	{
		/// <summary>
		/// Receives every user action and every query for interface text, factories and validation;
		/// the page itself only mirrors what it is told.
		/// </summary>
		private readonly IPOUWizardViewListener _pouWizardViewListener;
		/// <summary>
		/// True only while a controller-driven update runs; each handler that reports a value
		/// checks it, so a programmatic change is not sent back to the controller as if the user
		/// made it.
		/// </summary>
		private bool _bFromController;
		private Label _nameLabel;
		private TextBox _nameTextBox;
		private GroupBox _typeGroupBox;
		private RadioButton _programRadioButton;
		private RadioButton _functionBlockRadioButton;
		private CheckBox _implementsCheckBox;
		private TextBox _implementsTextBox;
		private Button _implementsBrowseButton;
		private RadioButton _functionRadioButton;
		private Label _returnTypeLabel;
		private TextBox _returnTypeTextBox;
		private Button _returnTypeBrowseButton;
		private ComboBox _languageComboBox;
		private Label _languageLabel;
		private Button _fbExtendsBrowseButton;
		private TextBox _fbExtendsTextBox;
		private CheckBox _fbExtendsCheckBox;
		private ComboBox _methodLanguageComboBox;
		private Label _methodLanguageLabel;
		private ComboBox _accessSpecifierComboBox;
		private Label _accessSpecifierLabel;
		private CheckBox _cbAbstract;
		private CheckBox _cbFinal;
		private System.ComponentModel.Container components;

		public POUWizardPage()
		{
			InitializeComponent();
			// The controller gets this page as its view, but its Initialize call waits until
			// OnLoad, when the controls exist.
			_pouWizardViewListener = new POUWizardController(this, new APEnvironmentFacade());
		}

		/// <summary>
		/// Das Kontrollkästchen Abstract wird nur angezeigt, wenn das Projekt dies unterstützt.
		/// </summary>
		internal void AllowAbstract(bool bAllowAbstract)
		{
			// The flag is passed straight to the controller; the page keeps no copy.
			_pouWizardViewListener.AllowAbstract(bAllowAbstract);
		}


		#region IPOUWizardPage2 Members

		public Control Control
		{
			get { return this; }
		}

		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		public bool SafePOU
		{
			// Always false; the setter drops any assigned value.
			get { return false; }
			set { }
		}
		
		public POULevel Level
		{
			// Fixed at Application for every page.
			get { return POULevel.Application; }
		}

		public string InterfaceText
		{
			// Built by the controller from its current model state, not read from the controls.
			get { return _pouWizardViewListener.GetInterfaceText(); }
		}

		public void FillFromInterfaceText(string stItf)
		{
			this._pouWizardViewListener.FillFromInterfaceText(stItf);
		}

		public IImplementationObjectFactory ImplementationObjectFactory
		{
			get { return _pouWizardViewListener.ImplementationObjectFactory; }
		}

		public IImplementationObjectFactory MethodImplementationObjectFactory
		{
			get { return _pouWizardViewListener.MethodImplementationObjectFactory; }
		}

		public void SelectLanguage(string stLanguage)
		{
			// Unlike SelectLanguage(EEditorPosition, string), this path does not raise
			// _bFromController, so the resulting SelectedIndexChanged reaches the controller as a
			// LanguageChanged call.
			SelectLanguage(_languageComboBox, stLanguage);
		}

		public void SelectMethodLanguage(string stLanguage)
		{
			SelectLanguage(_methodLanguageComboBox, stLanguage);
		}
		#endregion

		#region IValidateableControl Members

		/// <summary>
		/// The controller returns a resource key and an editor position; the key is looked up in
		/// the Strings resources and the position picks the control to report. When validation
		/// passes, both ref arguments are left as the caller gave them.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			string stLocalizedMessage = null;
			EEditorPosition ePosition = EEditorPosition.Undefined;
			bool bInvalid = !_pouWizardViewListener.Validate(ref stLocalizedMessage, ref ePosition);
			if (bInvalid)
			{
				// Positions with no case in GetControlForEditorPosition, such as LanguageMethod,
				// give a null failedControl.
				failedControl = GetControlForEditorPosition(ePosition);
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stLocalizedMessage);
			}
			return !bInvalid;
		}


		#endregion
		
		protected override void Dispose(bool disposing)
		{
			// The controller is told first, and on both the disposing and finalizer paths, before
			// the components are released.
			_pouWizardViewListener.PresentationLayerDestroyed();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);
			_pouWizardViewListener.Initialize();
			// Stretches the group box to end 8 pixels above the language label; with the label at
			// top 200 and the box at top 40, the height becomes 152.
			_typeGroupBox.Height = _languageLabel.Top - _typeGroupBox.Top - 8;
		}


		#region Helpers

		/// <summary>
		/// Picks the entry FindLanguage reports for stLanguage, or the first item when it is not
		/// found (index below 0). An empty list changes nothing and returns null; otherwise the
		/// result is the entry actually selected.
		/// </summary>
		internal static ImplObjectFactoryEntry SelectLanguage(ComboBox languages, string stLanguage)
		{
			ImplObjectFactoryEntry effectiveLanguage = null;
			if (languages != null)
			{
				try
				{
					if (languages.Items.Count > 0)
					{
						int nLanguageIndex = ImplObjectFactoryEntry.FindLanguage(languages, stLanguage);
						if (nLanguageIndex < 0) 
						{
							nLanguageIndex = 0;
						}
						languages.SelectedIndex = nLanguageIndex;
						effectiveLanguage = languages.SelectedItem as ImplObjectFactoryEntry;
					}
				}
				finally
				{
					languages.EndUpdate();
				}
			}
			return effectiveLanguage;
		}
		
		/// <summary>
		/// Replaces all items with the given entries while painting is suspended. The language
		/// combo boxes are Sorted, so the order shown is alphabetical, not the order of the array.
		/// </summary>
		internal static void FillLanguages(ComboBox comboBox, ImplObjectFactoryEntry[] languages)
		{
			try
			{
				comboBox.BeginUpdate();
				comboBox.Items.Clear();
				comboBox.Items.AddRange(languages);
			}
			finally
			{
				comboBox.EndUpdate();
			}
		}
		#endregion
		#region generated inital code

		/// <summary>
		/// Texts, sizes and positions come from the resources by control name. Both language combo
		/// boxes share one SelectedIndexChanged handler.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(POUWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._typeGroupBox = new System.Windows.Forms.GroupBox();
			this._cbFinal = new System.Windows.Forms.CheckBox();
			this._cbAbstract = new System.Windows.Forms.CheckBox();
			this._accessSpecifierComboBox = new System.Windows.Forms.ComboBox();
			this._accessSpecifierLabel = new System.Windows.Forms.Label();
			this._methodLanguageComboBox = new System.Windows.Forms.ComboBox();
			this._methodLanguageLabel = new System.Windows.Forms.Label();
			this._fbExtendsBrowseButton = new System.Windows.Forms.Button();
			this._fbExtendsTextBox = new System.Windows.Forms.TextBox();
			this._fbExtendsCheckBox = new System.Windows.Forms.CheckBox();
			this._returnTypeBrowseButton = new System.Windows.Forms.Button();
			this._returnTypeTextBox = new System.Windows.Forms.TextBox();
			this._returnTypeLabel = new System.Windows.Forms.Label();
			this._functionRadioButton = new System.Windows.Forms.RadioButton();
			this._implementsBrowseButton = new System.Windows.Forms.Button();
			this._implementsTextBox = new System.Windows.Forms.TextBox();
			this._implementsCheckBox = new System.Windows.Forms.CheckBox();
			this._functionBlockRadioButton = new System.Windows.Forms.RadioButton();
			this._programRadioButton = new System.Windows.Forms.RadioButton();
			this._languageComboBox = new System.Windows.Forms.ComboBox();
			this._languageLabel = new System.Windows.Forms.Label();
			this._typeGroupBox.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";

			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBox_TextChanged);



			this._typeGroupBox.Controls.Add(this._cbFinal);
			this._typeGroupBox.Controls.Add(this._cbAbstract);
			this._typeGroupBox.Controls.Add(this._accessSpecifierComboBox);
			this._typeGroupBox.Controls.Add(this._accessSpecifierLabel);
			this._typeGroupBox.Controls.Add(this._methodLanguageComboBox);
			this._typeGroupBox.Controls.Add(this._methodLanguageLabel);
			this._typeGroupBox.Controls.Add(this._fbExtendsBrowseButton);
			this._typeGroupBox.Controls.Add(this._fbExtendsTextBox);
			this._typeGroupBox.Controls.Add(this._fbExtendsCheckBox);
			this._typeGroupBox.Controls.Add(this._returnTypeBrowseButton);
			this._typeGroupBox.Controls.Add(this._returnTypeTextBox);
			this._typeGroupBox.Controls.Add(this._returnTypeLabel);
			this._typeGroupBox.Controls.Add(this._functionRadioButton);
			this._typeGroupBox.Controls.Add(this._implementsBrowseButton);
			this._typeGroupBox.Controls.Add(this._implementsTextBox);
			this._typeGroupBox.Controls.Add(this._implementsCheckBox);
			this._typeGroupBox.Controls.Add(this._functionBlockRadioButton);
			this._typeGroupBox.Controls.Add(this._programRadioButton);
			resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
			this._typeGroupBox.Name = "_typeGroupBox";
			this._typeGroupBox.TabStop = false;



			resources.ApplyResources(this._cbFinal, "_cbFinal");
			this._cbFinal.Name = "_cbFinal";
			this._cbFinal.UseVisualStyleBackColor = true;
			this._cbFinal.CheckedChanged += new System.EventHandler(this.OnFinalCheckboxCheckedChanged);

			resources.ApplyResources(this._cbAbstract, "_cbAbstract");
			this._cbAbstract.Name = "_cbAbstract";
			this._cbAbstract.UseVisualStyleBackColor = true;
			this._cbAbstract.CheckedChanged += new System.EventHandler(this.OnAbstractCheckBoxCheckedChanged);

			this._accessSpecifierComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._accessSpecifierComboBox, "_accessSpecifierComboBox");
			this._accessSpecifierComboBox.Name = "_accessSpecifierComboBox";
			this._accessSpecifierComboBox.Sorted = true;
			this._accessSpecifierComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAccessSpecifierComboBox_SelectedIndexChanged);

			resources.ApplyResources(this._accessSpecifierLabel, "_accessSpecifierLabel");
			this._accessSpecifierLabel.Name = "_accessSpecifierLabel";

			this._methodLanguageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._methodLanguageComboBox, "_methodLanguageComboBox");
			this._methodLanguageComboBox.Name = "_methodLanguageComboBox";
			this._methodLanguageComboBox.Sorted = true;
			this._methodLanguageComboBox.SelectedIndexChanged += new System.EventHandler(this._languageComboBox_SelectedIndexChanged);

			resources.ApplyResources(this._methodLanguageLabel, "_methodLanguageLabel");
			this._methodLanguageLabel.Name = "_methodLanguageLabel";


			resources.ApplyResources(this._fbExtendsBrowseButton, "_fbExtendsBrowseButton");
			this._fbExtendsBrowseButton.Name = "_fbExtendsBrowseButton";
			this._fbExtendsBrowseButton.Click += new System.EventHandler(this.OnFBExtendsBrowseButtonClick);

			resources.ApplyResources(this._fbExtendsTextBox, "_fbExtendsTextBox");
			this._fbExtendsTextBox.Name = "_fbExtendsTextBox";
			this._fbExtendsTextBox.TextChanged += new System.EventHandler(this.OnExtendsTextBox_TextChanged);


			resources.ApplyResources(this._fbExtendsCheckBox, "_fbExtendsCheckBox");
			this._fbExtendsCheckBox.Name = "_fbExtendsCheckBox";
			this._fbExtendsCheckBox.CheckedChanged += new System.EventHandler(this.OnFBExtendsCheckBoxCheckedChanged);

			resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
			this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
			this._returnTypeBrowseButton.Click += new System.EventHandler(this.OnReturnTypeBrowseButtonClick);

			resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
			this._returnTypeTextBox.Name = "_returnTypeTextBox";
			this._returnTypeTextBox.TextChanged += new System.EventHandler(this.OnReturnTypeTextBox_TextChanged);

			resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
			this._returnTypeLabel.Name = "_returnTypeLabel";


			resources.ApplyResources(this._functionRadioButton, "_functionRadioButton");
			this._functionRadioButton.Name = "_functionRadioButton";
			this._functionRadioButton.CheckedChanged += new System.EventHandler(this.OnFunctionRadioButtonCheckedChanged);

			resources.ApplyResources(this._implementsBrowseButton, "_implementsBrowseButton");
			this._implementsBrowseButton.Name = "_implementsBrowseButton";
			this._implementsBrowseButton.Click += new System.EventHandler(this.OnImplementsBrowseButtonClick);

			resources.ApplyResources(this._implementsTextBox, "_implementsTextBox");
			this._implementsTextBox.Name = "_implementsTextBox";
			this._implementsTextBox.TextChanged += new System.EventHandler(this.OnImplementsTextBox_TextChanged);

			resources.ApplyResources(this._implementsCheckBox, "_implementsCheckBox");
			this._implementsCheckBox.Name = "_implementsCheckBox";
			this._implementsCheckBox.CheckedChanged += new System.EventHandler(this.OnImplementsCheckBoxCheckedChanged);

			resources.ApplyResources(this._functionBlockRadioButton, "_functionBlockRadioButton");
			this._functionBlockRadioButton.Name = "_functionBlockRadioButton";
			this._functionBlockRadioButton.CheckedChanged += new System.EventHandler(this.OnFunctionBlockRadioButtonCheckedChanged);

			resources.ApplyResources(this._programRadioButton, "_programRadioButton");
			this._programRadioButton.Name = "_programRadioButton";
			this._programRadioButton.CheckedChanged += new System.EventHandler(this.OnProgramRadioButtonCheckedChanged);

			this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Sorted = true;
			this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this._languageComboBox_SelectedIndexChanged);

			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";

			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._typeGroupBox);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "POUWizardPage";
			this._typeGroupBox.ResumeLayout(false);
			this._typeGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		#endregion
		#region Event handlers

		/// <summary>
		/// CheckedChanged fires on the button being cleared as well as the one being set; testing
		/// Checked makes only the newly selected type report, once per switch.
		/// </summary>
		private void OnProgramRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _programRadioButton.Checked)
			{
				_pouWizardViewListener.PouTypeChanged(ObjectType.Program);
			}
		}

		private void OnFunctionBlockRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _functionBlockRadioButton.Checked)
			{
				_pouWizardViewListener.PouTypeChanged(ObjectType.FunctionBlock);
			}
		}

		/// <summary>
		/// Reports the new check state on every toggle, in both directions.
		/// </summary>
		private void OnImplementsCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController) 
			{
				_pouWizardViewListener.ImplementsChanged(_implementsCheckBox.Checked);
			}
		}

		private void OnAbstractCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController) 
			{
				_pouWizardViewListener.AbstractChanged(_cbAbstract.Checked);
			}
		}

		private void OnFinalCheckboxCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.FinalChanged(_cbFinal.Checked);
			}
		}

		private void OnFunctionRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _functionRadioButton.Checked)
			{
				_pouWizardViewListener.PouTypeChanged(ObjectType.Function);
			}
		}

		private void OnFBExtendsCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.ExtendsChanged(_fbExtendsCheckBox.Checked);
			}
		}

		/// <summary>
		/// Browse clicks come only from the user, so no _bFromController check is needed; the page
		/// passes itself to the controller.
		/// </summary>
		private void OnReturnTypeBrowseButtonClick(object sender, System.EventArgs e)
		{
			_pouWizardViewListener.BrowseReturnType(this);
		}

		private void OnFBExtendsBrowseButtonClick(object sender, System.EventArgs e)
		{
			_pouWizardViewListener.BrowseExtends(this);
		}

		private void OnImplementsBrowseButtonClick(object sender, System.EventArgs e)
		{
			_pouWizardViewListener.BrowseImplements(this);
		}

		/// <summary>
		/// Serves both language combo boxes. The sender decides whether the change is for the POU
		/// or the method language; any other sender is reported with Undefined.
		/// </summary>
		private void _languageComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				ComboBox cb = sender as ComboBox;
				if (cb == null) 
				{
					return;
				}
				
				EEditorPosition eEditorPosition = EEditorPosition.Undefined;
				if (sender == _languageComboBox)
				{
					eEditorPosition = EEditorPosition.LanguagePOU;
				}
				else if (sender == _methodLanguageComboBox)
				{
					eEditorPosition = EEditorPosition.LanguageMethod;
				}

				_pouWizardViewListener.LanguageChanged(eEditorPosition, 
					cb.SelectedItem as ImplObjectFactoryEntry);
			}
		}

		/// <summary>
		/// Fires on every keystroke, so the controller sees each intermediate text.
		/// </summary>
		private void OnExtendsTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.ExtendsChanged(_fbExtendsTextBox.Text);
			}
		}

		private void OnImplementsTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.ImplementsChanged(_implementsTextBox.Text);
			}
		}

		private void OnReturnTypeTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.ReturnTypeChanged(_returnTypeTextBox.Text);
			}
		}

		private void OnNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_pouWizardViewListener.NameChanged(_nameTextBox.Text);
			}
		}

		private void OnAccessSpecifierComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				// SelectedItem is null when nothing is selected, so the controller can receive
				// null.
				_pouWizardViewListener.AccessSpecifierChanged(_accessSpecifierComboBox.SelectedItem as string);
			}
		}
		#endregion

		/// <summary>
		/// Maps a validation position to the control to report; unlisted positions give null.
		/// </summary>
		private Control GetControlForEditorPosition(EEditorPosition eEditorPosition)
		{
			Control ctrl = null;
			switch (eEditorPosition)
			{
				case EEditorPosition.Name:
					ctrl = _nameTextBox;
					break;
				case EEditorPosition.ExtendsConfigure:
					ctrl = _fbExtendsTextBox;
					break;
				case EEditorPosition.ImplementsConfigure:
					ctrl = _implementsTextBox;
					break;
				case EEditorPosition.ReturnConfigure:
					ctrl = _returnTypeTextBox;
					break;
				case EEditorPosition.LanguagePOU:
					ctrl = _languageComboBox;
					break;
			}
			return ctrl;
		}
		
		/// <summary>
		/// Only the two language positions have a combo box; every other position gives null, which
		/// turns ShowLanguages and SelectLanguage into no-ops.
		/// </summary>
		private ComboBox GetComboBoxForEditorPosition(EEditorPosition eEditorPosition)
		{
			ComboBox languages = null;
			switch (eEditorPosition)
			{
				case EEditorPosition.LanguagePOU:
					languages = _languageComboBox;
					break;
				case EEditorPosition.LanguageMethod:
					languages = _methodLanguageComboBox;
					break;
			}
			return languages;
		}


		internal delegate void GenericParameterlessAction();

		/// <summary>
		/// The finally block clears the flag even if the action throws. The flag is a plain bool,
		/// so a nested call clears it as soon as the inner call returns.
		/// </summary>
		private void ModifyPresentationLayer(GenericParameterlessAction action)
		{
			try
			{
				_bFromController = true;
				action();
			}
			finally
			{
				_bFromController = false;
			}
		}


		#region IPOUWizardPage Members

		/// <summary>
		/// Each position hides or shows its whole group of controls together; positions without a
		/// case are ignored.
		/// </summary>
		public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.Extends:
					_fbExtendsCheckBox.Visible = bVisible;
					_fbExtendsTextBox.Visible = bVisible;
					_fbExtendsBrowseButton.Visible = bVisible;
					break;
				case EEditorPosition.Implements:
					_implementsCheckBox.Visible = bVisible;
					_implementsTextBox.Visible = bVisible;
					_implementsBrowseButton.Visible = bVisible;
					break;
				case EEditorPosition.Function:
					_functionRadioButton.Visible = bVisible;
					break;
				case EEditorPosition.Return:
					_returnTypeTextBox.Visible = bVisible;
					_returnTypeLabel.Visible = bVisible;
					_returnTypeBrowseButton.Visible = bVisible;
					break;
				case EEditorPosition.Abstract:
					_cbAbstract.Visible = bVisible;
					break;
			}
		}

		/// <summary>
		/// Unlike SetVisible, the extends and implements groups are enabled part by part: checkbox
		/// (Select), text box (Configure) and button (Browse).
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.ExtendsSelect:
					_fbExtendsCheckBox.Enabled = bEnable;
					break;
				case EEditorPosition.ExtendsConfigure:
					_fbExtendsTextBox.Enabled = bEnable;
					break;
				case EEditorPosition.ExtendsBrowse:
					_fbExtendsBrowseButton.Enabled = bEnable;
					break;
				case EEditorPosition.ImplementsSelect:
					_implementsCheckBox.Enabled = bEnable;
					break;
				case EEditorPosition.ImplementsConfigure:
					_implementsTextBox.Enabled = bEnable;
					break;
				case EEditorPosition.ImplementsBrowse:
					_implementsBrowseButton.Enabled = bEnable;
					break;
				case EEditorPosition.LanguagePOU:
					_languageComboBox.Enabled = bEnable;
					break;
				case EEditorPosition.LanguageMethod:
					_methodLanguageComboBox.Enabled = bEnable;
					_methodLanguageLabel.Enabled = bEnable;
					break;
				case EEditorPosition.AccessSpecifiers:
					_accessSpecifierComboBox.Enabled = bEnable;
					_accessSpecifierLabel.Enabled = bEnable;
					break;
				case EEditorPosition.Abstract:
					_cbAbstract.Enabled = bEnable;
					break;
				case EEditorPosition.Final:
					_cbFinal.Enabled = bEnable;
					break;
				case EEditorPosition.Return:
					_returnTypeLabel.Enabled = bEnable;
					_returnTypeTextBox.Enabled = bEnable;
					_returnTypeBrowseButton.Enabled = bEnable;
					break;
				case EEditorPosition.Function:
					_functionRadioButton.Enabled = bEnable;
					break;
			}
		}

		public void ShowPouType(ObjectType ePouType)
		{
			// Checking one radio button in the group box clears the others, and all of these
			// events are swallowed while the flag is up.
			ModifyPresentationLayer(delegate 
				{
					switch (ePouType)
					{
						case ObjectType.FunctionBlock:
							_functionBlockRadioButton.Checked = true;
							break;
						case ObjectType.Function:
							_functionRadioButton.Checked = true;
							break;
						// Any type other than function block or function shows as Program.
						default:
							_programRadioButton.Checked = true;
							break;
					}
				});
		}

		public void ShowExtends(bool bExtends, string stPouToExtend)
		{
			// Sets both the check state and the text without raising ExtendsChanged back to the
			// controller.
			ModifyPresentationLayer(delegate
				{
					_fbExtendsCheckBox.Checked = bExtends;
					_fbExtendsTextBox.Text = stPouToExtend;
				});
		}

		public void ShowImplements(bool bImplements, string stInterface)
		{
			ModifyPresentationLayer(delegate
				{
					_implementsCheckBox.Checked = bImplements;
					_implementsTextBox.Text = stInterface;
				});
		}

		public void ShowLanguages(EEditorPosition eEditorPosition, ImplObjectFactoryEntry[] languages)
		{
			ComboBox languageCmb = GetComboBoxForEditorPosition(eEditorPosition);
			if (languageCmb != null)
			{
				ModifyPresentationLayer(delegate 
					{
						POUWizardPage.FillLanguages(languageCmb, languages);
					});
			}
		}

		/// <summary>
		/// Returns the entry that was really selected. This can be the first entry instead of the
		/// requested one, or null when the position has no combo box or the list is empty.
		/// </summary>
		public ImplObjectFactoryEntry SelectLanguage(EEditorPosition eEditorPosition, string stLanguage)
		{
			ImplObjectFactoryEntry effectiveLanguage = null;
			ComboBox languageCmb = GetComboBoxForEditorPosition(eEditorPosition);
			if (languageCmb != null)
			{
				ModifyPresentationLayer(delegate 
					{
						effectiveLanguage = POUWizardPage.SelectLanguage(languageCmb, stLanguage);
					});
			}
			return effectiveLanguage;
		}

		public void ShowAccessSpecifiers(string[] accessSpecifiers)
		{
			// Because the combo box is Sorted, index 0 is the alphabetically first specifier: for
			// PUBLIC and INTERNAL it selects INTERNAL.
			ModifyPresentationLayer(delegate 
				{
					this._accessSpecifierComboBox.Items.Clear();
					this._accessSpecifierComboBox.Items.AddRange(accessSpecifiers);
					this._accessSpecifierComboBox.SelectedIndex = 0;
				});
		}

		/// <summary>
		/// The index counts in the sorted order. An index outside the list leaves the selection
		/// unchanged and returns null.
		/// </summary>
		public string SelectAccessSpecifier(int i)
		{
			string stCurrValue = null;
			ModifyPresentationLayer(delegate 
				{
					if (0 <= i && i < _accessSpecifierComboBox.Items.Count)
					{
						this._accessSpecifierComboBox.SelectedIndex = i;
						stCurrValue = this._accessSpecifierComboBox.SelectedItem as string;
					}
				});
			return stCurrValue;
		}
		/// <summary>
		/// Updates the checkbox without a FinalChanged call back to the controller.
		/// </summary>
		public void ShowFinal(bool bFinal)
		{
			ModifyPresentationLayer(delegate
				{
					this._cbFinal.Checked = bFinal;
				});
		}

		/// <summary>
		/// Updates the checkbox without an AbstractChanged call back to the controller.
		/// </summary>
		public void ShowAbstract(bool bAbstract)
		{
			ModifyPresentationLayer(delegate
				{
					this._cbAbstract.Checked = bAbstract;
				});
		}

		/// <summary>
		/// Updates the text without a ReturnTypeChanged call back to the controller.
		/// </summary>
		public void ShowReturnType(string stReturnType)
		{
			ModifyPresentationLayer(delegate
				{
					this._returnTypeTextBox.Text = stReturnType;
				});
		}
		#endregion

	}
}
