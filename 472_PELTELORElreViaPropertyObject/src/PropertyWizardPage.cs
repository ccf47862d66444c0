/*
 * Windows Forms page of the property wizard, showing name, return type, language, access specifier
 * and abstract controls and delegating every decision to a PropertyWizardController. User edits
 * travel from the control event handlers to the controller, and the controller writes back through
 * the IPropertyWizardModelListener methods. Those write-backs run inside ModifyPresentationLayer,
 * which sets _bFromController so the change events they raise are not sent to the controller
 * again. Validation asks the controller for a message key and an editor position, then turns them
 * into a resource string and a control.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// The property wizard page.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_property.htm")][AssociatedOnlineHelpTopic("core.frame.overview.chm::/Properties.htm")]
    public class PropertyWizardPage : UserControl, PELTELOR.ElreVia.Core.Views.IValidateableControl, IPropertyWizardModelListener
    {
        /// <summary>
        /// Set only by the two-argument constructor; the parameterless one leaves it false.
        /// </summary>
        private readonly bool _bPropertyAccessor;
        private readonly IPropertyWizardViewListener _propertyWizardViewListener;
        private Label _nameLabel;
        private Button _returnTypeBrowseButton;
        private TextBox _returnTypeTextBox;
        private Label _returnTypeLabel;
        private ComboBox _languageComboBox;
        private Label _languageLabel;
        private ComboBox _accessComboBox;
        private Label _accessLabel;
        private ComboBox _cbName;
        private CheckBox _cbAbstract;
        /// <summary>
        /// True while the controller is changing controls. Every event handler checks it so that
        /// these changes are not fed back.
        /// </summary>
        private bool _bFromController;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Defaults to true, so the parameterless constructor builds a page for a POU property.
        /// </summary>
        private readonly bool _bPOUMethod = true;

        public PropertyWizardPage()
        {
            InitializeComponent();
            IAPEnvironmentFacade apEnvironmentFacade = new APEnvironmentFacade();
            _propertyWizardViewListener = new PropertyWizardController(this, apEnvironmentFacade);
        }

        internal void AllowAbstract(bool bAllowAbstract)
        {
            // A hidden checkbox is not shown again when abstract is later allowed; a call can only
            // hide it or keep it as it is.
            if (!_cbAbstract.Visible & bAllowAbstract) return;
            _cbAbstract.Visible = bAllowAbstract;
            // The access combobox widens into the space freed by the hidden checkbox.
            _accessComboBox.Width = bAllowAbstract ? 196 : 320;
                   
            // Unchecking raises CheckedChanged outside ModifyPresentationLayer, so the controller
            // receives AbstractChanged(false).
            if (!bAllowAbstract) _cbAbstract.Checked = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Hands the page's mode to the controller, which fills the lists and sets control
            // visibility; OnHandleCreated does the same.
            _propertyWizardViewListener.Initialize(_bPOUMethod, _bPropertyAccessor);
        }

        /// <summary>
        /// Runs the parameterless constructor first to build the controls, then replaces its
        /// controller. The readonly mode fields can be set only in a constructor.
        /// </summary>
        public PropertyWizardPage(bool bPOUMethod, bool bPropertyAccessor) : this()
        {
            IAPEnvironmentFacade apEnvironmentFacade = new APEnvironmentFacade();
            _propertyWizardViewListener = new PropertyWizardController(this, apEnvironmentFacade);

            _bPOUMethod = bPOUMethod;
            _bPropertyAccessor = bPropertyAccessor;
        }

        internal Control ObjectNameControl { get { return _cbName; } }

        internal string[] CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase eObjectCreationUsecase)
        {
            return _propertyWizardViewListener.CreateBatchArgumentsForObjectCreation(eObjectCreationUsecase);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Passes the same mode to the controller's Initialize as OnLoad does.
            _propertyWizardViewListener.Initialize(_bPOUMethod, _bPropertyAccessor);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._returnTypeBrowseButton = new System.Windows.Forms.Button();
            this._returnTypeTextBox = new System.Windows.Forms.TextBox();
            this._returnTypeLabel = new System.Windows.Forms.Label();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this._languageLabel = new System.Windows.Forms.Label();
            this._accessComboBox = new System.Windows.Forms.ComboBox();
            this._accessLabel = new System.Windows.Forms.Label();
            this._cbName = new System.Windows.Forms.ComboBox();
            this._cbAbstract = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _returnTypeBrowseButton
            // 
            resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
            this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
            this._returnTypeBrowseButton.Click += new System.EventHandler(this.OnReturnTypeBrowseButtonClick);
            // 
            // _returnTypeTextBox
            // 
            resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
            this._returnTypeTextBox.Name = "_returnTypeTextBox";
            this._returnTypeTextBox.TextChanged += new System.EventHandler(this.OnReturnTypeTextBox_TextChanged);
            // 
            // _returnTypeLabel
            // 
            resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
            this._returnTypeLabel.Name = "_returnTypeLabel";
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._languageComboBox, "_languageComboBox");
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Sorted = true;
            this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLanguageComboBox_SelectedIndexChanged);
            // 
            // _languageLabel
            // 
            resources.ApplyResources(this._languageLabel, "_languageLabel");
            this._languageLabel.Name = "_languageLabel";
            // 
            // _accessComboBox
            // 
            this._accessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._accessComboBox, "_accessComboBox");
            this._accessComboBox.Name = "_accessComboBox";
            this._accessComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAccessComboBoxSelectedIndexChanged);
            // 
            // _accessLabel
            // 
            resources.ApplyResources(this._accessLabel, "_accessLabel");
            this._accessLabel.Name = "_accessLabel";
            // 
            // _cbName
            // 
            this._cbName.FormattingEnabled = true;
            resources.ApplyResources(this._cbName, "_cbName");
            this._cbName.Name = "_cbName";
            this._cbName.SelectedIndexChanged += new System.EventHandler(this._cbName_SelectedIndexChanged);
            this._cbName.TextChanged += new System.EventHandler(this._cbName_TextChanged);
            // 
            // _cbAbstract
            // 
            resources.ApplyResources(this._cbAbstract, "_cbAbstract");
            this._cbAbstract.Name = "_cbAbstract";
            this._cbAbstract.UseVisualStyleBackColor = true;
            this._cbAbstract.CheckedChanged += new System.EventHandler(this.OnAbstractCheckBoxCheckedChanged);
            // 
            // PropertyWizardPage
            // 
            this.Controls.Add(this._cbAbstract);
            this.Controls.Add(this._cbName);
            this.Controls.Add(this._accessComboBox);
            this.Controls.Add(this._accessLabel);
            this.Controls.Add(this._languageComboBox);
            this.Controls.Add(this._languageLabel);
            this.Controls.Add(this._returnTypeBrowseButton);
            this.Controls.Add(this._returnTypeTextBox);
            this.Controls.Add(this._returnTypeLabel);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "PropertyWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region IValidateableControl Members

        /// <summary>
        /// Maps the EEDitorPosition to the corresponding control
        /// </summary>
        /// <param name="eEditorPosition">the EEditorPositon to map from</param>
        /// <returns>the instance of the control</returns>
        private Control GetControlForEditorPosition(EEditorPosition eEditorPosition)
        {
            // Only the name, return type and language positions map to a control. Any other
            // position gives null, so failedControl becomes null for it.
            Control ctrl = null;
            switch (eEditorPosition)
            {
                case EEditorPosition.Name:
                    ctrl = _cbName;
                    break;
                case EEditorPosition.Return:
                    ctrl = _returnTypeTextBox;
                    break;
                case EEditorPosition.Language:
                    ctrl = _languageComboBox;
                    break;
            }
            return ctrl;
        }
		/// <summary>
		/// Validates the content of the wizard page. See the <see cref="IValidateableControl.Validate"/>
		/// method for parameter description.
		/// </summary>
		/// <param name="stMessage"></param>
		/// <param name="failedControl"></param>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			string stMessageKey=null;
		    EEditorPosition eEditorPosition = EEditorPosition.Undefined;

		    // The controller reports failure as a resource key and an editor position. These are
		    // translated here into the message text and control that IValidateableControl callers
		    // expect.
		    var bFail = !_propertyWizardViewListener.Validate(ref stMessageKey, ref eEditorPosition);
            if (bFail)
            {
                failedControl = GetControlForEditorPosition(eEditorPosition);
                // The key is looked up among the resources of the Strings type, for example
                // "NoLanguageSelected" when no language was chosen.
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.PropertyObject.Strings), stMessageKey);
            }

		    return !bFail;
		}
		#endregion

		private void OnReturnTypeTextBox_TextChanged(object sender, EventArgs e)
        {
			// veto modifications to the IDE gui via the controller
			if (_bFromController) return;

			_propertyWizardViewListener.ReturnTypeChanged( _returnTypeTextBox.Text );
        }

        private void OnReturnTypeBrowseButtonClick (object sender, EventArgs e)
        {
            _propertyWizardViewListener.BrowseReturnType(this);
 		}

        internal void FillFromInterfaceText(string stItf)
        {
            _propertyWizardViewListener.FillFromInterfaceText(stItf);
        }

		private void _cbName_TextChanged(object sender, EventArgs e)
		{
			// veto modifications to the IDE gui via the controller
		    if (_bFromController) return;

		    // Typing a name and picking a suggestion both report the name, so choosing a
		    // suggestion fills the return type at once.
		    _propertyWizardViewListener.NameChanged( _cbName.Text);
		}

		private void _cbName_SelectedIndexChanged(object sender, EventArgs e)
		{
			// veto modifications to the IDE gui via the controller
		    if (_bFromController) return;

		    _propertyWizardViewListener.NameChanged( _cbName.Text);
        }
		private void OnAccessComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// veto modifications to the IDE gui via the controller
			if (_bFromController) return;
			// SelectedItem is the specifier string, including its trailing space, which the
			// controller compares against its private entry.
			_propertyWizardViewListener.AccessSpecifierChanged (_accessComboBox.SelectedItem as string);
		}

		private void OnLanguageComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// veto modifications to the IDE gui via the controller
			if (_bFromController) return;
			// An empty selection arrives as null, which Validate later reports as a missing
			// language for POU methods.
			_propertyWizardViewListener.LanguageChanged (_languageComboBox.SelectedItem as ImplObjectFactoryEntry);
		}

        private void OnAbstractCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // veto modifications to the IDE gui via the controller
            if (_bFromController) return;
            _propertyWizardViewListener.AbstractChanged(_cbAbstract.Checked);
        }

        private delegate void GenericPresentationLayerModifyingAction();
        /// <summary>
        /// The finally block resets the flag even when the action throws, so later user edits are
        /// not ignored.
        /// </summary>
        private void ModifyPresentationLayer(GenericPresentationLayerModifyingAction action)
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
        #region IPropertyWizardModelListener Members


        /// <summary>
        /// Selects the entry matching the language GUID string, or the first entry of the sorted
        /// list when there is no match. Returns null when the combobox is null or empty.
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
                        var iIndex = ImplObjectFactoryEntry.FindLanguage(languages, stLanguage);
                        if (iIndex < 0)
                        {
                            iIndex = 0; //Index fallback-value: the first entry in the list (e.g. Implicite Variables)
                        }
                        // Setting SelectedIndex raises SelectedIndexChanged; SelectLanguage below
                        // runs this inside ModifyPresentationLayer so the event is not passed on.
                        languages.SelectedIndex = iIndex;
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
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            // Positions without a case, such as Abstract, are ignored.
            switch (eEditorPosition)
            {
                case EEditorPosition.Name:
                    _nameLabel.Visible = bVisible;
                    _cbName.Visible = bVisible;
                    break;
                case EEditorPosition.Return:
                    _returnTypeTextBox.Visible = bVisible;
                    _returnTypeLabel.Visible = bVisible;
                    break;
                case EEditorPosition.ReturnConfigure:
                    _returnTypeBrowseButton.Visible = bVisible;
                    break;
                case EEditorPosition.Language:
                    _languageComboBox.Visible = bVisible;
                    _languageLabel.Visible = bVisible;
                    break;
                case EEditorPosition.AccessSpecifiers:
                    _accessComboBox.Visible = bVisible;
                    _accessLabel.Visible = bVisible;
                    break;
            }
        }

		/// <summary>
		/// A UI control can be influenced here.
		/// </summary>
		/// <param name="eEditorPosition"></param>
		/// <param name="bEnable"></param>
		public void SetEnabled (EEditorPosition eEditorPosition, bool bEnable)
		{
			// Name has no case here, so the name box is never disabled through this method.
			switch (eEditorPosition)
			{
                case EEditorPosition.AccessSpecifiers:
					_accessComboBox.Enabled = bEnable;
					break;
				case EEditorPosition.Return:
					_returnTypeTextBox.Enabled = bEnable;
					break;
				case EEditorPosition.ReturnConfigure:
					_returnTypeBrowseButton.Enabled = bEnable;
					break;
                case EEditorPosition.Abstract:
                    _cbAbstract.Enabled = bEnable;
                    break;
                case EEditorPosition.Language:
                    _languageComboBox.Enabled = bEnable;
                    _languageLabel.Enabled = bEnable;
                    break;
            }
        }

		/// <summary>
		/// Fills the language combobox.
		/// </summary>
		/// <param name="languages"></param>
		public void ShowLanguages(ImplObjectFactoryEntry[] languages)
		{
			ModifyPresentationLayer(delegate
			{
			    try
			    {
                    // BeginUpdate and EndUpdate suppress repainting while the whole list is
                    // replaced; EndUpdate runs even if AddRange throws.
                    _languageComboBox.BeginUpdate();
			        _languageComboBox.Items.Clear();
			        _languageComboBox.Items.AddRange(languages);
			    }
			    finally
			    {
			        _languageComboBox.EndUpdate();
			    }
            });
		}
        /// <summary>
        /// Sets the active language.
        /// </summary>
        /// <param name="stLanguage">the string representation of the GUID</param>
        /// <returns></returns>
        public ImplObjectFactoryEntry SelectLanguage(string stLanguage)
        {
            ImplObjectFactoryEntry effectiveLanguage = null;
            ModifyPresentationLayer(delegate
            {
                effectiveLanguage = SelectLanguage(_languageComboBox, stLanguage);
            });
            return effectiveLanguage;
        }

        public void ShowAccessSpecifiers(string[] accessSpecifiers)
        {
            ModifyPresentationLayer(delegate
            {
                _accessComboBox.Items.Clear();
                _accessComboBox.Items.AddRange(accessSpecifiers);
                // Index 0 is the empty specifier, so a fresh list starts without one.
                _accessComboBox.SelectedIndex = 0;
            });
        }

        public string SelectAccessSpecifier(int i)
        {
            string stCurrValue = null;
            ModifyPresentationLayer(delegate
            {
                // An index outside the list, such as the -1 from NameChanged when no specifier
                // matched, leaves the selection unchanged and returns null.
                if (0 <= i && i < _accessComboBox.Items.Count)
                {
                    _accessComboBox.SelectedIndex = i;
                    stCurrValue = _accessComboBox.SelectedItem as string;
                }
            });
            return stCurrValue;
        }

        public void ShowPropertySuggestions(PropertySuggestion[] suggestions)
        {
            ModifyPresentationLayer(delegate
            {
                // Each suggestion's Name serves as both the displayed text and the value.
                // Selection events raised by the binding itself are held back by the flag.
                _cbName.DataSource = suggestions;
                _cbName.DisplayMember = "Name";
                _cbName.ValueMember = "Name";
            });
        }

        public void ShowReturnType(string stReturnType)
        {
            ModifyPresentationLayer(delegate
            {
                // Setting Text raises TextChanged, which is suppressed so the controller does not
                // receive its own value back.
                _returnTypeTextBox.Text = stReturnType;
            });
        }

        public void ShowAbstract(bool bAbstract)
        {
            ModifyPresentationLayer(delegate
            {
                // Setting Checked raises CheckedChanged, which is suppressed so AbstractChanged is
                // not called for a change the controller made itself.
                _cbAbstract.Checked = bAbstract;
            });
        }
        #endregion
    }
}
