/*
 * A WinForms page for creating a program, function block or function: a name, a kind chosen by
 * radio buttons, a language from a combo box, and a return type for functions. OnLoad restores the
 * kind and language from OptionsHelper, and Validate writes them back once the name and language
 * pass. The language list is rebuilt whenever the Function button toggles, because functions leave
 * out factories that implement IRequiresState. UpdateControlStates in turn disables Function while
 * such a language is selected. InterfaceText turns the choices into a declaration skeleton, and
 * FillFromInterfaceText parses one back into the radio buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.InputAssistant;
using IEngine = PELTELOR.ElreVia.Core.IEngine;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
    public class SimplePOUWizardPage : UserControl, IPOUWizardPage, IValidateableControl
    {
        public SimplePOUWizardPage()
        {
            InitializeComponent();
        }

        public Control ObjectNameControl { get { return _nameTextBox; } }

        /// <summary>
        /// Checks the trimmed name first, then that a language is picked. On the first failure it
        /// stores a localized message and the control at fault, and returns false. Kind and
        /// language are written to OptionsHelper only on success, so a rejected page leaves the
        /// saved defaults unchanged.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            if (!POUObject.CheckIdentifier(_nameTextBox.Text.Trim()))
            {
                stMessage = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
                failedControl = _nameTextBox;
                return false;
            }

            if (_languageComboBox.SelectedItem == null)
            {
                stMessage = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
                failedControl = _languageComboBox;
                return false;
            }

            // If no radio button is checked, the stored kind keeps its earlier value.
            if (_programRadioButton.Checked)
            {
                OptionsHelper.ObjectType = ObjectType.Program;
            }
            else if (_functionBlockRadioButton.Checked)
            {
                OptionsHelper.ObjectType = ObjectType.FunctionBlock;
            }
            else if (_functionRadioButton.Checked)
            {
                OptionsHelper.ObjectType = ObjectType.Function;
            }

            OptionsHelper.Language = _languageComboBox.SelectedItem != null ?
                ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Any stored value other than FunctionBlock or Function falls back to Program.
            // Checking a button here already fires its CheckedChanged handler before the explicit
            // fill below.
            switch (OptionsHelper.ObjectType)
            {
                case ObjectType.FunctionBlock:
                    _functionBlockRadioButton.Checked = true;
                    break;
                case ObjectType.Function:
                    _functionRadioButton.Checked = true;
                    break;
                case ObjectType.Program:
                default:
                    _programRadioButton.Checked = true;
                    break;
            }

            _functionRadioButton.Visible = true;
            _returnTypeTextBox.Visible = true;
            _returnTypeLabel.Visible = true;
            _returnTypeBrowseButton.Visible = true;
            _languageComboBox.Enabled = true;

            // Since the Function button was just made visible, this argument reduces to whether
            // Function is checked. The kind must therefore be set before the list is filled, and
            // the saved language selected only afterwards.
            FillLanguages(_languageComboBox, _functionRadioButton.Visible && _functionRadioButton.Checked);
            SelectLanguage(_languageComboBox, OptionsHelper.Language);
            UpdateControlStates();
        }

        /// <summary>
        /// Wraps every available factory in an ImplObjectFactoryEntry. It skips factories marked
        /// IRequiresState when bRemoveWithState is true, and factories that implement
        /// IImplementationObjectFactory2 but report IsAvailable as false. Example: given a stateful
        /// factory A and a plain factory B, passing true leaves only B.
        /// </summary>
        public static void FillLanguages(ComboBox languages, bool bRemoveWithState)
        {
	        ImplObjectFactoryEntry[] ar = APEnvironment.CreateImplementationObjectFactories()
		        .Where(f => !bRemoveWithState || !(f is IRequiresState))
		        .Where(f => !(f is IImplementationObjectFactory2) || ((IImplementationObjectFactory2)f).IsAvailable)
		        .Select(f => new ImplObjectFactoryEntry(f))
		        .ToArray();

            // BeginUpdate and EndUpdate suppress redrawing while items are swapped, and EndUpdate
            // sits in finally so the box is unfrozen even if adding throws. Clearing drops the
            // selection, so callers reselect afterwards.
            try
            {
                languages.BeginUpdate();

                languages.Items.Clear();
                languages.Items.AddRange(ar);
            }
            finally
            {
                languages.EndUpdate();
            }
        }

        /// <summary>
        /// Selects the entry that matches stLanguage, or index 0 when FindLanguage returns a
        /// negative index. Because the box is Sorted, index 0 is the first entry in sorted order.
        /// An empty list selects nothing.
        /// </summary>
        static void SelectLanguage(ComboBox languages, string stLanguage)
        {
            if (languages.Items.Count > 0)
            {
                int iIndex = ImplObjectFactoryEntry.FindLanguage(languages, stLanguage);
                if (iIndex < 0)
                    iIndex = 0;
                languages.SelectedIndex = iIndex;
            }
        }

        /// <summary>
        /// Return type controls are usable only for functions. Selecting a stateful language
        /// disables Function; if Function was checked, the page switches to Program. That switch
        /// fires the Function button's CheckedChanged, which refills the list without the filter
        /// and calls this method again, this time with Function unchecked.
        /// </summary>
        void UpdateControlStates()
        {
            _returnTypeLabel.Enabled = _functionRadioButton.Checked;
            _returnTypeTextBox.Enabled = _functionRadioButton.Checked;
            _returnTypeBrowseButton.Enabled = _functionRadioButton.Checked;

            if (_languageComboBox.SelectedItem != null)
            {
                _functionRadioButton.Enabled = !typeof(IRequiresState).IsAssignableFrom(
                    ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory.GetType());
                if (!_functionRadioButton.Enabled && _functionRadioButton.Checked)
                {
                    _functionRadioButton.Checked = false;
                    _programRadioButton.Checked = true;
                }
            }
        }

        private void _programRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _functionBlockRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// When Function toggles, this remembers the selected language's guid, rebuilds the list
        /// with or without stateful languages, and reselects it. Example: if the remembered
        /// language was stateful and Function is now checked, it is gone from the list, so
        /// SelectLanguage picks index 0.
        /// </summary>
        private void _functionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == _functionRadioButton)
            {
                string stLanguage = null;
                if (_languageComboBox.SelectedItem != null)
                {
                    stLanguage = ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString;
                }

                FillLanguages(_languageComboBox, _functionRadioButton.Checked);

                SelectLanguage(_languageComboBox, stLanguage);
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Opens the input assistant with the standard and structured type categories. When an
        /// application is found, it passes the primary project's handle; otherwise it passes -1
        /// with Guid.Empty. A null result leaves the return type text unchanged, and any exception
        /// is caught here so the page stays open.
        /// </summary>
        private void _returnTypeBrowseButton_Click(object sender, EventArgs e)
        {
            try
            {
                IInputAssistantService service = APEnvironment.CreateInputAssistantService();
                Debug.Assert(service != null);
                IInputAssistantCategory[] standardCategories = new IInputAssistantCategory[]
                        {
                            APEnvironment.CreateStandardTypesInputAssistantCategory(),
                            APEnvironment.CreateStructuredTypesInputAssistantCategory()
                        };
                int nPrimaryProjectHandle = -1;

                Guid appGuid = ApplicationGuid;
                if (appGuid != Guid.Empty)
                {
                    nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

                string stText = service.Invoke(standardCategories, null, null, null, null, null,
                    nPrimaryProjectHandle, appGuid, this);
                if (stText != null)
                {
                    _returnTypeTextBox.Text = stText;
                }
            }
            catch
            {
            }
        }

        private void _languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Walks from the single selected tree node up through its parents, skipping nodes with an
        /// empty object guid. It returns the first guid whose meta object type is assignable to
        /// IApplicationObject. With no selection, several selected nodes or no application
        /// ancestor, it yields Guid.Empty.
        /// </summary>
        Guid ApplicationGuid
        {
            get
            {
                IProject po = APEnvironment.Engine.Projects.PrimaryProject;
                Debug.Assert(po != null);

                ISVNode[] svNodes = po.SelectedSVNodes;
                if (svNodes != null && svNodes.Length == 1)
                {
                    for (ISVNode sv = svNodes[0]; sv != null; sv = sv.Parent)
                    {
                        if (sv.ObjectGuid != Guid.Empty)
                        {
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(po.Handle, sv.ObjectGuid);
                            if (mos != null && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                                return mos.ObjectGuid;
                        }
                    }
                }

                return Guid.Empty;
            }
        }

        #region IPOUWizardPage Members


        /// <summary>
        /// This page always reports false, and assignments are ignored.
        /// </summary>
        public bool SafePOU { get { return false; } set { } }

        public Control Control { get { return this; } }

        /// <summary>
        /// Null until a language is selected.
        /// </summary>
        public IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                return _languageComboBox.SelectedItem != null ?
                    ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory : null;
            }
        }

        /// <summary>
        /// This page offers no method language, so it has no method factory.
        /// </summary>
        public IImplementationObjectFactory MethodImplementationObjectFactory { get { return null; } }

        /// <summary>
        /// Builds empty declaration sections for the checked kind. Example: name Motor, Function
        /// checked and return type INT give "FUNCTION Motor : INT", followed by empty VAR_INPUT and
        /// VAR blocks. With no button checked, the result is an empty string.
        /// </summary>
        public string InterfaceText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (_programRadioButton.Checked)
                {
                    sb.AppendFormat("PROGRAM {0}\nVAR\nEND_VAR\n", _nameTextBox.Text);
                }
                else if (_functionBlockRadioButton.Checked)
                {
                    sb.AppendFormat("FUNCTION_BLOCK {0}\nVAR_INPUT\nEND_VAR\nVAR_OUTPUT\nEND_VAR\nVAR\nEND_VAR\n", _nameTextBox.Text);
                }
                else if (_functionRadioButton.Checked)
                {
                    sb.AppendFormat("FUNCTION {0} : {1}\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n", _nameTextBox.Text, _returnTypeTextBox.Text);
                }
                return sb.ToString();
            }
        }

        public POULevel Level { get { return POULevel.POU; } }


        /// <summary>
        /// Applies the same fallback to the first entry as the static overload.
        /// </summary>
        public void SelectLanguage(string stLanguage)
        {
            SelectLanguage(_languageComboBox, stLanguage);
        }

        /// <summary>
        /// Parses the declaration with the language model's scanner and an IParser3 parser, then
        /// checks the radio button that matches its POU type. Nothing changes if the parser is not
        /// an IParser3 or the POU type is none of the three handled kinds.
        /// </summary>
        public void FillFromInterfaceText(string stItf)
        {
            if (stItf == null)
                throw new ArgumentNullException("stItf");

            IScanner iscanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
            IParser3 iparser = APEnvironment.LanguageModelMgr.CreateParser(iscanner) as IParser3;
            if (iparser != null)
            {
                ISignature isignature = iparser.ParseInterface();
                // Checking a button fires its CheckedChanged handler, so the language list and
                // control states update as a side effect.
                switch (isignature.POUType)
                {
                    case Operator.function_block:
                        _functionBlockRadioButton.Checked = true;
                        break;
                    case Operator.Program:
                        _programRadioButton.Checked = true;
                        break;
                    case Operator.Function:
                        _functionRadioButton.Checked = true;
                        // A function's return type is read from its first output. If there is no
                        // output or it has no type, the previous text stays.
                        if (isignature.Outputs.Length > 0 && isignature.Outputs[0].Type != null)
                            _returnTypeTextBox.Text = isignature.Outputs[0].Type.ToString();
                        break;
                }

            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; base.Dispose then
            // disposes the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SimplePOUWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._returnTypeBrowseButton = new System.Windows.Forms.Button();
            this._returnTypeTextBox = new System.Windows.Forms.TextBox();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this._returnTypeLabel = new System.Windows.Forms.Label();
            this._typeGroupBox = new System.Windows.Forms.GroupBox();
            this._functionRadioButton = new System.Windows.Forms.RadioButton();
            this._functionBlockRadioButton = new System.Windows.Forms.RadioButton();
            this._programRadioButton = new System.Windows.Forms.RadioButton();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._languageLabel = new System.Windows.Forms.Label();
            this._typeGroupBox.SuspendLayout();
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
            this._returnTypeBrowseButton.Click += new System.EventHandler(this._returnTypeBrowseButton_Click);
            // 
            // _returnTypeTextBox
            // 
            resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
            this._returnTypeTextBox.Name = "_returnTypeTextBox";
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._languageComboBox, "_languageComboBox");
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Sorted = true;
            this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this._languageComboBox_SelectedIndexChanged);
            // 
            // _returnTypeLabel
            // 
            resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
            this._returnTypeLabel.Name = "_returnTypeLabel";
            // 
            // _typeGroupBox
            // 
            this._typeGroupBox.Controls.Add(this._returnTypeBrowseButton);
            this._typeGroupBox.Controls.Add(this._returnTypeTextBox);
            this._typeGroupBox.Controls.Add(this._returnTypeLabel);
            this._typeGroupBox.Controls.Add(this._functionRadioButton);
            this._typeGroupBox.Controls.Add(this._functionBlockRadioButton);
            this._typeGroupBox.Controls.Add(this._programRadioButton);
            resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
            this._typeGroupBox.Name = "_typeGroupBox";
            this._typeGroupBox.TabStop = false;
            // 
            // _functionRadioButton
            // 
            resources.ApplyResources(this._functionRadioButton, "_functionRadioButton");
            this._functionRadioButton.Name = "_functionRadioButton";
            this._functionRadioButton.CheckedChanged += new System.EventHandler(this._functionRadioButton_CheckedChanged);
            // 
            // _functionBlockRadioButton
            // 
            resources.ApplyResources(this._functionBlockRadioButton, "_functionBlockRadioButton");
            this._functionBlockRadioButton.Name = "_functionBlockRadioButton";
            this._functionBlockRadioButton.CheckedChanged += new System.EventHandler(this._functionBlockRadioButton_CheckedChanged);
            // 
            // _programRadioButton
            // 
            resources.ApplyResources(this._programRadioButton, "_programRadioButton");
            this._programRadioButton.Name = "_programRadioButton";
            this._programRadioButton.CheckedChanged += new System.EventHandler(this._programRadioButton_CheckedChanged);
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _languageLabel
            // 
            resources.ApplyResources(this._languageLabel, "_languageLabel");
            this._languageLabel.Name = "_languageLabel";
            // 
            // SimplePOUWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._languageComboBox);
            this.Controls.Add(this._typeGroupBox);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._languageLabel);
            this.Controls.Add(this._nameLabel);
            this.Name = "SimplePOUWizardPage";
            this._typeGroupBox.ResumeLayout(false);
            this._typeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _returnTypeBrowseButton;
        private System.Windows.Forms.TextBox _returnTypeTextBox;
        private ComboBox _languageComboBox;
        private Label _returnTypeLabel;
        private GroupBox _typeGroupBox;
        private RadioButton _functionRadioButton;
        private RadioButton _functionBlockRadioButton;
        private RadioButton _programRadioButton;
        private TextBox _nameTextBox;
        private Label _languageLabel;

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        IContainer components = null;
        private Label _nameLabel;


    }
}
