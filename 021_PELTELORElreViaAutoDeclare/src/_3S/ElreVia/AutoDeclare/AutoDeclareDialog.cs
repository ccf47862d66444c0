/*
 * Implements a Windows Forms dialog that edits a single variable declaration held by an
 * IAutoDeclare2 model: its scope, name, type, initial value, address, flags, comment and target
 * object. Each edit handler writes its control's value into the model through a setter, then calls
 * UpdateControls. UpdateControls copies the whole model back into the controls, shows the model's
 * per-item errors and enables OK only when no item reports one; a guard flag stops the events
 * raised by that copy from recursing. Extra capabilities are picked at run time by casting the
 * model to IAutoDeclare3, IAutoDeclare4, IAutoDeclare7 or the concrete AutoDeclare class.
 * Initialize must be called before the form loads, and a nested layout engine places every control
 * on a scaled three-column grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AutoDeclare;
// Since 512's implementation is built, its Common is visible here too: the one meant is the auto-declare's own.
using Common = PELTELOR.ElreVia.AutoDeclare.Common;

namespace _3S.ElreVia.AutoDeclare
{
    using AutoDeclare = PELTELOR.ElreVia.AutoDeclare.AutoDeclare;

    /// <summary>
    /// Associates two online help topics with the dialog.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_declare_variable.htm")]
    [AssociatedOnlineHelpTopic("core.AutoDeclare.SmartCoding.chm::/autodeclare.htm")]
    public class AutoDeclareDialog : Form
    {
        /// <summary>
        /// The declaration model that every handler reads from and writes to; it is assigned only
        /// by Initialize, and OnLoad already depends on it.
        /// </summary>
        private IAutoDeclare2 _autoDeclare;

        private System.Windows.Forms.Label _scopeLabel;
        private System.Windows.Forms.ComboBox _scopeComboBox;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.Label _typeLabel;

        private System.Windows.Forms.Label _initializationLabel;
        private System.Windows.Forms.Button _initializationButton;
        private System.Windows.Forms.TextBox _initializationTextBox;
        private System.Windows.Forms.Label _addressLabel;
        private System.Windows.Forms.TextBox _addressTextBox;
        private System.Windows.Forms.Label _flagsLabel;
        private System.Windows.Forms.CheckBox _constantCheckBox;
        private System.Windows.Forms.CheckBox _retainCheckBox;
        private System.Windows.Forms.CheckBox _persistentCheckBox;

        private System.Windows.Forms.Label _commentLabel;
        private System.Windows.Forms.TextBox _commentTextBox;

        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;

        private System.Windows.Forms.Label _objectLabel;
        private System.Windows.Forms.ComboBox _objectComboBox;
        private System.Windows.Forms.Button _typeButton;

        /// <summary>
        /// Shows the model's error strings beside the matching controls; UpdateControls resets all
        /// seven on every pass, and the hint method also uses it for the initialization button.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private AutoCompleteComboBox _typeComboBox;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _inputAssistantMenuItem;
        private ToolStripMenuItem _arrayWizardMenuItem;
        private IContainer components;
        /// <summary>
        /// A second ErrorProvider used only for informational hints; the constructor swaps its icon
        /// for the Information icon, so a hint and an error can be told apart on the initialization
        /// button.
        /// </summary>
        private ErrorProvider _infoProvider;
        private CheckBox _useRefactoringCheckBox;

        /// <summary>
        /// Set while UpdateControls is writing into the controls, so the change events it triggers
        /// do not start a nested UpdateControls.
        /// </summary>
        private bool _bReentranceBreak;
        private AutoDeclareDialogLayoutEngine _layoutEngine;
        /// <summary>
        /// When true (the constructor's default), OK calls the model's Apply and the refactoring
        /// check box may be shown; when false, OK only closes the dialog and the check box stays
        /// hidden.
        /// </summary>
        internal bool ApplyOnOkButton { get; set; }

        public AutoDeclareDialog()
        {
            ApplyOnOkButton = true;
            InitializeComponent();
            // Stays hidden until UpdateControls finds a model that offers a refactorable
            // operation.
            _useRefactoringCheckBox.Visible = false;
            _infoProvider.Icon = Common.GetIcon("Information");
        }

        /// <summary>
        /// Must run before the form is shown, because OnLoad fills the lists from the model and
        /// UpdateControls throws InvalidOperationException while no model is set.
        /// </summary>
        internal void Initialize(IAutoDeclare2 autoDeclare)
        {
            if (autoDeclare == null)
            {
                throw new ArgumentNullException("autoDeclare");
            }

            _autoDeclare = autoDeclare;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The lists are filled before UpdateControls runs, because UpdateControls selects the
        /// scope by matching a string against the items already in the combo box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillScopeComboBox();
            FillTypeComboBox();
            UpdateControls(null, true);
        }

        /// <summary>
        /// A model whose Scope2 is Struct_Member or Union_Member gets that one enum name as the
        /// only choice, so the scope cannot be changed. Every other model gets the fixed list of
        /// keywords.
        /// </summary>
        private void FillScopeComboBox()
        {
            var varDeclScope7 = _autoDeclare as IAutoDeclare7;

            if (varDeclScope7 != null)
            {
                var target = VarDeclarationScope2.Struct_Member;
                if (target == varDeclScope7.Scope2)
                {
                    this._scopeComboBox.Items.Add(Enum.GetName(typeof(VarDeclarationScope2), target));
                    return;
                }

                target = VarDeclarationScope2.Union_Member;
                if (target == varDeclScope7.Scope2)
                {
                    this._scopeComboBox.Items.Add(Enum.GetName(typeof(VarDeclarationScope2), target));
                    return;
                }
            }

            // These strings are later turned back into an enum by Enum.Parse in the scope handler.
            // Each one must therefore be a member name of the enum that the model uses, otherwise
            // Enum.Parse throws ArgumentException.
            this._scopeComboBox.Items.Add("None");
            this._scopeComboBox.Items.Add("VAR");
            this._scopeComboBox.Items.Add("VAR_INPUT");
            this._scopeComboBox.Items.Add("VAR_OUTPUT");
            this._scopeComboBox.Items.Add("VAR_IN_OUT");
            this._scopeComboBox.Items.Add("VAR_TEMP");
            this._scopeComboBox.Items.Add("VAR_STAT");
            this._scopeComboBox.Items.Add("VAR_GLOBAL");
            // VAR_INST is offered only to models that expose the extended VarDeclarationScope2
            // scope.
            if (this._autoDeclare is IAutoDeclare7)
            {
                this._scopeComboBox.Items.Add("VAR_INST");
            }
        }

        /// <summary>
        /// Creates a scanner over an empty source just to list the language's data types, then
        /// keeps only those the model accepts. The combo box is Sorted, so items show
        /// alphabetically whatever order the scanner returns.
        /// </summary>
        private void FillTypeComboBox()
        {
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(string.Empty, false, false, false, false);
            Debug.Assert(scanner != null);

            var dataTypes = scanner.GetDataTypes();
            Debug.Assert(dataTypes != null);

            this._typeComboBox.Items.Clear();
            foreach (var dataType in dataTypes)
            {
                if (_autoDeclare.IsSupportedType(dataType))
                {
                    // The scanner's operator text for the type is what is shown and later passed
                    // to SetType.
                    var typeName = scanner.GetOperatorText(dataType);
                    this._typeComboBox.Items.Add(typeName);
                }
            }
        }

        
        /// <summary>
        /// Copies the model into every control, optionally rebuilds the object list, then refreshes
        /// errors, the OK button and the refactoring check box. Callers pass true for
        /// bUpdateObjectList only when the set of candidate objects may have changed.
        /// </summary>
        private void UpdateControls(Control sender, Boolean bUpdateObjectList)
        {
            if (_autoDeclare == null)
            {
                throw new InvalidOperationException("The Initialize() method has not been called yet.");
            }

            // Assigning Text, Checked or SelectedItem below raises the handlers wired in
            // InitializeComponent. Those handlers write the same value back into the model and
            // call here again; this early return ends that second call.
            if (_bReentranceBreak)
            {
                return;
            }

            try
            {
                _bReentranceBreak = true;

                // The scope shown comes from Scope2 when the model has it and from Scope
                // otherwise, matching how the scope handler writes it back.
                if (_autoDeclare is IAutoDeclare7)
                {
                    this._scopeComboBox.SelectedItem = Enum.GetName(typeof(VarDeclarationScope2), ((IAutoDeclare7)_autoDeclare).Scope2);
                }
                else
                {
                    this._scopeComboBox.SelectedItem = Enum.GetName(typeof(VarDeclarationScope), _autoDeclare.Scope);
                }
                // Any control whose text differs from the model raises its change event here,
                // which echoes the value into the model through its setter before the guard stops
                // the nested update.
                this._nameTextBox.Text = _autoDeclare.Name;
                this._typeComboBox.Text = _autoDeclare.Type;
                this._initializationTextBox.Text = _autoDeclare.InitValue;
                this._addressTextBox.Text = _autoDeclare.Address;
                this._commentTextBox.Text = _autoDeclare.Comment;

                Boolean bConstant = _autoDeclare.Constant;
                Boolean bRetain = _autoDeclare.Retain;
                Boolean bPersistent = _autoDeclare.Persistent;

                this._constantCheckBox.Checked = bConstant;
                this._retainCheckBox.Checked = bRetain;
                this._persistentCheckBox.Checked = bPersistent;

                
                if (bUpdateObjectList)
                {
                    this._objectComboBox.Items.Clear();

                    // The model's own object instances are added as items, so the selection below
                    // matches by reference or Equals against the same objects.
                    foreach (IAutoDeclareObject autoDeclareObject in _autoDeclare.ObjectList)
                    {
                        this._objectComboBox.Items.Add(autoDeclareObject);
                    }

                    this._objectComboBox.SelectedItem = _autoDeclare.SelectedObject;
                    
                    // When the model's selected object is not among the listed items, the combo
                    // box stays unselected, and the model's selection is cleared so the two agree.
                    if (this._objectComboBox.SelectedItem == null && _autoDeclare.SelectedObject != null)
                    {
                        _autoDeclare.SelectedObject = null;
                    }

                    // With no candidate objects, an IAutoDeclare3 model gets two placeholder
                    // entries, an empty choice (selected) and a create-new choice, so the user can
                    // add a target object from here.
                    if (this._objectComboBox.Items.Count == 0 && _autoDeclare is IAutoDeclare3)
                    {
                        this._objectComboBox.Items.Add(EmptyAutoDeclareObject.Singleton);
                        this._objectComboBox.Items.Add(CreateAutoDeclareObject.Singleton);
                        this._objectComboBox.SelectedIndex = 0;
                        _autoDeclare.SelectedObject = null;
                    }
                }

                // A null string from GetItemError means that item is valid; passing null to
                // SetError removes the icon from the control.
                string scopeError = _autoDeclare.GetItemError(AutoDeclareItems.Scope);
                string nameError = _autoDeclare.GetItemError(AutoDeclareItems.Name);
                string typeError = _autoDeclare.GetItemError(AutoDeclareItems.Type);
                string objectError = _autoDeclare.GetItemError(AutoDeclareItems.Object);
                string initError = _autoDeclare.GetItemError(AutoDeclareItems.Initialize);
                string addressError = _autoDeclare.GetItemError(AutoDeclareItems.Address);
                string flagsError = _autoDeclare.GetItemError(AutoDeclareItems.Flags);

                this._errorProvider.SetError(this._scopeComboBox, scopeError);
                this._errorProvider.SetError(this._nameTextBox, nameError);
                this._errorProvider.SetError(this._typeComboBox, typeError);
                this._errorProvider.SetError(this._objectComboBox, objectError);
                this._errorProvider.SetError(this._initializationTextBox, initError);
                this._errorProvider.SetError(this._addressTextBox, addressError);
                this._errorProvider.SetError(this._flagsLabel, flagsError);

                // OK is enabled only if all seven items report null. An empty string still counts
                // as an error here, even though ErrorProvider would show no icon for it.
                this._okButton.Enabled =
                    scopeError == null && nameError == null && typeError == null && objectError == null &&
                    initError == null && addressError == null && flagsError == null;

                var refactorableOp = _autoDeclare as IAutoDeclare4;
                if (ApplyOnOkButton && refactorableOp != null)
                {
                    // The check box is both enabled and shown only when OK applies the change and
                    // the model reports a refactorable operation; its Checked state mirrors the
                    // model, and setting it writes the same value back through the CheckedChanged
                    // handler.
                    _useRefactoringCheckBox.Enabled = _useRefactoringCheckBox.Visible = refactorableOp.IsRefactorableOperation;
                    _useRefactoringCheckBox.Checked = refactorableOp.IsRefactoringEnabled;                    
                }
                else
                    _useRefactoringCheckBox.Visible = false;
            }
            finally
            {
                // Cleared in finally so an exception from the model does not leave every later
                // update blocked.
                _bReentranceBreak = false;
            }
        }

        /// <summary>
        /// Erforderliche Methode f체r die Designerunterst체tzung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor ge채ndert werden.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoDeclareDialog));
            this._scopeLabel = new System.Windows.Forms.Label();
            this._scopeComboBox = new System.Windows.Forms.ComboBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._typeLabel = new System.Windows.Forms.Label();
            this._objectLabel = new System.Windows.Forms.Label();
            this._objectComboBox = new System.Windows.Forms.ComboBox();
            this._initializationLabel = new System.Windows.Forms.Label();
            this._initializationTextBox = new System.Windows.Forms.TextBox();
            this._initializationButton = new System.Windows.Forms.Button();
            this._addressLabel = new System.Windows.Forms.Label();
            this._addressTextBox = new System.Windows.Forms.TextBox();
            this._flagsLabel = new System.Windows.Forms.Label();
            this._constantCheckBox = new System.Windows.Forms.CheckBox();
            this._retainCheckBox = new System.Windows.Forms.CheckBox();
            this._persistentCheckBox = new System.Windows.Forms.CheckBox();
            this._commentLabel = new System.Windows.Forms.Label();
            this._commentTextBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._typeButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._typeComboBox = new AutoCompleteComboBox();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._inputAssistantMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._arrayWizardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._useRefactoringCheckBox = new System.Windows.Forms.CheckBox();
            this._infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _scopeLabel
            // 
            resources.ApplyResources(this._scopeLabel, "_scopeLabel");
            this._scopeLabel.Name = "_scopeLabel";
            // 
            // _scopeComboBox
            // 
            this._scopeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider.SetIconPadding(this._scopeComboBox, ((int)(resources.GetObject("_scopeComboBox.IconPadding"))));
            resources.ApplyResources(this._scopeComboBox, "_scopeComboBox");
            this._scopeComboBox.Name = "_scopeComboBox";
            this._scopeComboBox.SelectedIndexChanged += new System.EventHandler(this._scopeComboBox_SelectedIndexChanged);
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            this._errorProvider.SetIconPadding(this._nameTextBox, ((int)(resources.GetObject("_nameTextBox.IconPadding"))));
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _objectLabel
            // 
            resources.ApplyResources(this._objectLabel, "_objectLabel");
            this._objectLabel.Name = "_objectLabel";
            // 
            // _objectComboBox
            // 
            this._objectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider.SetIconPadding(this._objectComboBox, ((int)(resources.GetObject("_objectComboBox.IconPadding"))));
            resources.ApplyResources(this._objectComboBox, "_objectComboBox");
            this._objectComboBox.Name = "_objectComboBox";
            this._objectComboBox.SelectedIndexChanged += new System.EventHandler(this._objectComboBox_SelectedIndexChanged);
            // 
            // _initializationLabel
            // 
            resources.ApplyResources(this._initializationLabel, "_initializationLabel");
            this._initializationLabel.Name = "_initializationLabel";
            // 
            // _initializationTextBox
            // 
            this._errorProvider.SetIconPadding(this._initializationTextBox, ((int)(resources.GetObject("_initializationTextBox.IconPadding"))));
            resources.ApplyResources(this._initializationTextBox, "_initializationTextBox");
            this._initializationTextBox.Name = "_initializationTextBox";
            this._initializationTextBox.TextChanged += new System.EventHandler(this._initializationTextBox_TextChanged);
            // 
            // _initializationButton
            // 
            resources.ApplyResources(this._initializationButton, "_initializationButton");
            this._initializationButton.Name = "_initializationButton";
            this._initializationButton.Click += new System.EventHandler(this._initializationButton_Click);
            // 
            // _addressLabel
            // 
            resources.ApplyResources(this._addressLabel, "_addressLabel");
            this._addressLabel.Name = "_addressLabel";
            // 
            // _addressTextBox
            // 
            this._errorProvider.SetIconPadding(this._addressTextBox, ((int)(resources.GetObject("_addressTextBox.IconPadding"))));
            resources.ApplyResources(this._addressTextBox, "_addressTextBox");
            this._addressTextBox.Name = "_addressTextBox";
            this._addressTextBox.TextChanged += new System.EventHandler(this._addressTextBox_TextChanged);
            // 
            // _flagsLabel
            // 
            resources.ApplyResources(this._flagsLabel, "_flagsLabel");
            this._flagsLabel.Name = "_flagsLabel";
            // 
            // _constantCheckBox
            // 
            resources.ApplyResources(this._constantCheckBox, "_constantCheckBox");
            this._constantCheckBox.Name = "_constantCheckBox";
            this._constantCheckBox.CheckedChanged += new System.EventHandler(this._constantCheckBox_CheckedChanged);
            // 
            // _retainCheckBox
            // 
            resources.ApplyResources(this._retainCheckBox, "_retainCheckBox");
            this._retainCheckBox.Name = "_retainCheckBox";
            this._retainCheckBox.CheckedChanged += new System.EventHandler(this._retainCheckBox_CheckedChanged);
            // 
            // _persistentCheckBox
            // 
            resources.ApplyResources(this._persistentCheckBox, "_persistentCheckBox");
            this._errorProvider.SetIconPadding(this._persistentCheckBox, ((int)(resources.GetObject("_persistentCheckBox.IconPadding"))));
            this._persistentCheckBox.Name = "_persistentCheckBox";
            this._persistentCheckBox.CheckedChanged += new System.EventHandler(this._persistentCheckBox_CheckedChanged);
            // 
            // _commentLabel
            // 
            resources.ApplyResources(this._commentLabel, "_commentLabel");
            this._commentLabel.Name = "_commentLabel";
            // 
            // _commentTextBox
            // 
            this._commentTextBox.AcceptsReturn = true;
            this._commentTextBox.AcceptsTab = true;
            resources.ApplyResources(this._commentTextBox, "_commentTextBox");
            this._commentTextBox.Name = "_commentTextBox";
            this._commentTextBox.TextChanged += new System.EventHandler(this._commentTextBox_TextChanged);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _typeButton
            // 
            resources.ApplyResources(this._typeButton, "_typeButton");
            this._typeButton.Name = "_typeButton";
            this._typeButton.Click += new System.EventHandler(this.OnTypeButtonClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _typeComboBox
            // 
            this._errorProvider.SetIconPadding(this._typeComboBox, ((int)(resources.GetObject("_typeComboBox.IconPadding"))));
            resources.ApplyResources(this._typeComboBox, "_typeComboBox");
            this._typeComboBox.Name = "_typeComboBox";
            this._typeComboBox.Sorted = true;
            this._typeComboBox.TextChanged += new System.EventHandler(this._typeComboBox_TextChanged);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._inputAssistantMenuItem,
            this._arrayWizardMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // _inputAssistantMenuItem
            // 
            this._inputAssistantMenuItem.Name = "_inputAssistantMenuItem";
            resources.ApplyResources(this._inputAssistantMenuItem, "_inputAssistantMenuItem");
            this._inputAssistantMenuItem.Click += new System.EventHandler(this._inputAssistantMenuItem_Click);
            // 
            // _arrayWizardMenuItem
            // 
            this._arrayWizardMenuItem.Name = "_arrayWizardMenuItem";
            resources.ApplyResources(this._arrayWizardMenuItem, "_arrayWizardMenuItem");
            this._arrayWizardMenuItem.Click += new System.EventHandler(this._arrayWizardMenuItem_Click);
            // 
            // _useRefactoringCheckBox
            // 
            resources.ApplyResources(this._useRefactoringCheckBox, "_useRefactoringCheckBox");
            this._useRefactoringCheckBox.Name = "_useRefactoringCheckBox";
            this._useRefactoringCheckBox.UseVisualStyleBackColor = true;
            this._useRefactoringCheckBox.CheckedChanged += new System.EventHandler(this._useRefactoringCheckBox_CheckedChanged);
            // 
            // _infoProvider
            // 
            this._infoProvider.ContainerControl = this;
            // 
            // AutoDeclareDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._useRefactoringCheckBox);
            this.Controls.Add(this._typeComboBox);
            this.Controls.Add(this._typeButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._commentTextBox);
            this.Controls.Add(this._addressTextBox);
            this.Controls.Add(this._initializationTextBox);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._persistentCheckBox);
            this.Controls.Add(this._retainCheckBox);
            this.Controls.Add(this._constantCheckBox);
            this.Controls.Add(this._initializationButton);
            this.Controls.Add(this._objectComboBox);
            this.Controls.Add(this._scopeComboBox);
            this.Controls.Add(this._scopeLabel);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._typeLabel);
            this.Controls.Add(this._objectLabel);
            this.Controls.Add(this._initializationLabel);
            this.Controls.Add(this._addressLabel);
            this.Controls.Add(this._flagsLabel);
            this.Controls.Add(this._commentLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoDeclareDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }		

        /// <summary>
        /// Parses the selected keyword into the scope enum the model uses, then rebuilds the object
        /// list, since candidate objects can depend on the scope.
        /// </summary>
        private void _scopeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_autoDeclare is IAutoDeclare7)
            {
                ((IAutoDeclare7)_autoDeclare).Scope2 = (VarDeclarationScope2)Enum.Parse(typeof(VarDeclarationScope2), (string)this._scopeComboBox.SelectedItem);
            }
            else
            {
                _autoDeclare.Scope = (VarDeclarationScope)Enum.Parse(typeof(VarDeclarationScope), (string)this._scopeComboBox.SelectedItem);
            }
            UpdateControls(this._scopeComboBox, true);
        }

        /// <summary>
        /// The text, flag and type handlers share one pattern: push the control's value into the
        /// model, then refresh errors without rebuilding the object list.
        /// </summary>
        private void _nameTextBox_TextChanged(object sender, EventArgs e)
        {
            _autoDeclare.SetName(this._nameTextBox.Text);
            UpdateControls(this._nameTextBox, false);
        }

        private void _typeComboBox_TextChanged(object sender, EventArgs e)
        {
            _autoDeclare.SetType(this._typeComboBox.Text);
            UpdateControls(this._typeComboBox, false);
            // Runs after SetType, so the hint is computed for the type the model now holds.
            DisplayAdditionalFBInitParametersHint();            
        }

        /// <summary>
        /// Shows an error icon beside the initialization button when the current type has
        /// additional FB init parameters that are not yet configured, and an info icon when they
        /// are configured. For any other type, both icons are cleared by setting empty strings.
        /// </summary>
        void DisplayAdditionalFBInitParametersHint ()
        {
            // The controller is initialized only to find out whether the type has additional FB
            // init parameters. Without an invoking object, both GUIDs it gets are Guid.Empty.
            InitValueController initValueController = new InitValueController(null);
            initValueController.Initialize(String.Empty, _autoDeclare.Type, String.Empty, null, 
                _autoDeclare.InvokedBy != null ? Common.GetAncestorApplicationGuid(_autoDeclare.InvokedBy) : Guid.Empty,
                _autoDeclare.InvokedBy != null ? _autoDeclare.InvokedBy.ObjectGuid : Guid.Empty, true);

            bool additionalFBInitParametersConfigured = false;
            IAutoDeclare7 autoDeclare7 = _autoDeclare as IAutoDeclare7;
            if (autoDeclare7 != null)
            {
                // Only an IAutoDeclare7 model can hold configured parameters. A null list and an
                // empty one both count as not configured: an empty list makes Any() false.
                additionalFBInitParametersConfigured = autoDeclare7.AdditionalFBInitParameters != null && autoDeclare7.AdditionalFBInitParameters.Any();
            }

            string error = String.Empty;
            if (initValueController.AdditionalFBInitParametersExist && !additionalFBInitParametersConfigured)
            {
                error = Strings.ConfigureFB_InitParameters_Error;
            }

            _errorProvider.SetError(this._initializationButton, error);
            _errorProvider.SetIconAlignment(this._initializationButton, ErrorIconAlignment.MiddleRight);
            // Both providers place their icon at the middle right with padding -5, so it sits over
            // the button's right edge rather than beyond it.
            _errorProvider.SetIconPadding(this._initializationButton, -5);


            string info = String.Empty;
            if (initValueController.AdditionalFBInitParametersExist && additionalFBInitParametersConfigured)
            {
                info = Strings.ConfiguredFB_InitParameters_Info;
            }
            _infoProvider.SetError(this._initializationButton, info);
            _infoProvider.SetIconAlignment(this._initializationButton, ErrorIconAlignment.MiddleRight);
            _infoProvider.SetIconPadding(this._initializationButton, -5);
        }

        /// <summary>
        /// Maps the chosen entry to the model: a real object is selected, while the empty
        /// placeholder or no selection clears it. The create placeholder opens an add-object dialog
        /// and, on success, reloads the list with the new object.
        /// </summary>
        private void _objectComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            IAutoDeclareObject obj = this._objectComboBox.SelectedItem as IAutoDeclareObject;
            if (obj is ExistingAutoDeclareObject)
            {
                _autoDeclare.SelectedObject = obj;
            }
            else if (obj is EmptyAutoDeclareObject || obj == null)
            {
                _autoDeclare.SelectedObject = null;
            }
            else if (obj is CreateAutoDeclareObject)
            {
                // Stays true unless the add-object dialog returns OK. Cancel, a missing service, a
                // non-IAutoDeclare3 model or any exception therefore send the selection back to
                // the empty placeholder.
                Boolean resetObjectCB = true;

                try
                {
                    IAddObjectService addObjectService = APEnvironment.TryCreateAddObjectService();
                    Guid ancestorObjectGuid = Guid.Empty;
                    // Climbs from the invoking object through ParentObjectGuid until it reaches an
                    // object whose type implements IApplicationObject. If the chain leaves the
                    // project first, the last parent GUID, which names no existing object, is what
                    // gets passed on.
                    if (this._autoDeclare.InvokedBy != null)
                    {
                        ancestorObjectGuid = this._autoDeclare.InvokedBy.ObjectGuid;
                        while (APEnvironment.ObjectMgr.ExistsObject(this._autoDeclare.InvokedBy.ProjectHandle, ancestorObjectGuid))
                        {
                            IMetaObjectStub objectStub =
                                APEnvironment.ObjectMgr.GetMetaObjectStub(this._autoDeclare.InvokedBy.ProjectHandle, ancestorObjectGuid);
                            if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType))
                            {
                                break;
                            }
                            ancestorObjectGuid = objectStub.ParentObjectGuid;
                        }
                    }

                    // The add-object dialog is given the ancestor GUID, the string "GVL" and a
                    // type filter; the list is refreshed only when it returns DialogResult.OK.
                    if (addObjectService != null && this._autoDeclare is IAutoDeclare3 &&
                        addObjectService.Invoke(Strings.AddObject, ancestorObjectGuid, "GVL", 
                        delegate(System.Type type) 
                        {
                            // With the persistent check box ticked, only persistent GVL types are
                            // allowed; otherwise GVL types are allowed only if they are not
                            // persistent, so the new object matches the flag.
                            return this._persistentCheckBox.Checked ? 
                            typeof(IPersistentGVLObject).IsAssignableFrom(type) : typeof(IGVLObject).IsAssignableFrom(type) && !typeof(IPersistentGVLObject).IsAssignableFrom(type); 
                        }, false) == DialogResult.OK)
                    {
                        ((IAutoDeclare3)this._autoDeclare).UpdateObjectList();
                        ((IAutoDeclare3)this._autoDeclare).UpdateSelectedObject();
                        // Rebuilds the combo box from the refreshed model so the newly created
                        // object can appear and be selected.
                        UpdateControls(this, true); 
                        resetObjectCB = false;
                    }
                }
                catch
                {
                }

                if (resetObjectCB)
                {
                    // Selecting the placeholder raises this handler again, which clears the
                    // model's selection; the next line also clears it directly.
                    _objectComboBox.SelectedItem = EmptyAutoDeclareObject.Singleton;
                    _autoDeclare.SelectedObject = null;
                }
            }
            // Refreshes errors for whichever branch ran, without rebuilding the list again.
            UpdateControls(this._objectComboBox, false);
        }

        private void _initializationTextBox_TextChanged(object sender, EventArgs e)
        {
            _autoDeclare.SetInitValue(this._initializationTextBox.Text);
            UpdateControls(this._initializationTextBox, false);
        }

        private void _addressTextBox_TextChanged(object sender, EventArgs e)
        {
            _autoDeclare.SetAddress(this._addressTextBox.Text);
            UpdateControls(this._addressTextBox, false);
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this handler returns whether
        /// or not Apply succeeds. When ApplyOnOkButton is false, nothing is applied here.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            if (!ApplyOnOkButton)
                return;

            try
            {
                // A failure in Apply is shown to the user through the engine's message service
                // instead of propagating out of the click event.
                _autoDeclare.Apply();
            }
            catch (Exception exc)
            {
                ((IEngine)APEnvironment.Engine).MessageService.Error(exc.Message);
            }
            
        }

        private void _commentTextBox_TextChanged(object sender, EventArgs e)
        {
            _autoDeclare.SetComment(this._commentTextBox.Text);
            UpdateControls(this._commentTextBox, false);
        }

        /// <summary>
        /// Sends all three flags together in the order persistent, retain, constant, so one check
        /// box change still passes the current state of the other two.
        /// </summary>
        private void SetFlags()
        {
            _autoDeclare.SetFlags(this._persistentCheckBox.Checked, this._retainCheckBox.Checked, this._constantCheckBox.Checked);
        }

        private void _constantCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetFlags();
            UpdateControls(this._constantCheckBox, false);
        }

        private void _retainCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetFlags();
            UpdateControls(this._retainCheckBox, false);
        }

        /// <summary>
        /// The concrete AutoDeclare class gets Persistent set directly; in VAR_GLOBAL scope its
        /// object list is refreshed before the rebuild below, since which GVLs qualify follows this
        /// flag (see the add-object filter).
        /// </summary>
        private void _persistentCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_autoDeclare is AutoDeclare)
            {
                AutoDeclare autoDeclare = (AutoDeclare)_autoDeclare;
                autoDeclare.Persistent = this._persistentCheckBox.Checked;
                if (this._scopeComboBox.Text == "VAR_GLOBAL")
                {
                    autoDeclare.UpdateObjectList();
                }
            }
            SetFlags();
            UpdateControls(this._persistentCheckBox, true);
            // After the list is rebuilt, the first entry is selected, which raises the object
            // handler and pushes that choice into the model.
            if (this._objectComboBox.Items.Count > 0)
            {
                this._objectComboBox.SelectedIndex = 0;
            }
        }

        private void OnTypeButtonClick(object sender, EventArgs e)
        {
            // Opens the type menu just below the button: one pixel under its bottom edge, aligned
            // with its left edge.
            this._contextMenuStrip.Show(this._typeButton, new System.Drawing.Point(0, this._typeButton.Height + 1));
        }

        private void _inputAssistantMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
                Debug.Assert(inputAssistantService != null);
                
                // The assistant offers only standard and structured types.
                IInputAssistantCategory[] categories = new IInputAssistantCategory[]
                {
                    APEnvironment.CreateStandardTypesInputAssistantCategory(),
                    APEnvironment.CreateStructuredTypesInputAssistantCategory(),
                };

                // Without an invoking object, the assistant gets project handle -1 and Guid.Empty.
                int projectHandle = -1;
                Guid objectGuid = Guid.Empty;
                if (null != _autoDeclare && _autoDeclare.InvokedBy != null)
                {
                    projectHandle = _autoDeclare.InvokedBy.ProjectHandle;
                    objectGuid = _autoDeclare.InvokedBy.ObjectGuid;
                }

                string item = inputAssistantService.Invoke(categories, null, null, null, null, null, projectHandle, objectGuid, this);
                if (item != null)
                {
                    // A chosen type goes into the combo box text; that raises TextChanged, which
                    // updates the model and the hint. A null result leaves the type unchanged, and
                    // any exception from the assistant is ignored.
                    this._typeComboBox.Text = item;
                }
            }
            catch
            {
            }
        }

        private void _arrayWizardMenuItem_Click(object sender, EventArgs e)
        {
            int projectHandle = -1;
            Guid objectGuid = Guid.Empty;
            if (null != _autoDeclare && _autoDeclare.InvokedBy != null)
            {
                projectHandle = _autoDeclare.InvokedBy.ProjectHandle;
                objectGuid = _autoDeclare.InvokedBy.ObjectGuid;                
            }
            // The array dialog starts from the current type text; its result replaces the type
            // only when the user confirms with OK, again through TextChanged.
            ArrayTypeDialog dialog = new ArrayTypeDialog();
            dialog.Initialize(this._typeComboBox.Text, projectHandle, objectGuid);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this._typeComboBox.Text = dialog.Result;
            }
        }

        /// <summary>
        /// Opens the init value dialog for the current name, type and value and stores the
        /// additional FB init parameters it returns, even when the dialog is not accepted. The text
        /// box changes only on acceptance, and the hint is then recomputed.
        /// </summary>
        private void _initializationButton_Click(object sender, EventArgs e)
        {
            IAutoDeclare7 autoDeclare7 = _autoDeclare as IAutoDeclare7;
            string newInitValue = "";
            IEnumerable<IAdditionalFBInitParameter> configuredAdditionalFBInitParameters;

            bool bAccepted = InitValueDialog.ShowDialogAndStoreState(this, _nameTextBox.Text, _typeComboBox.Text,
                _initializationTextBox.Text, autoDeclare7 != null ? autoDeclare7.AdditionalFBInitParameters : null, _autoDeclare.InvokedBy, true, out newInitValue,
                out configuredAdditionalFBInitParameters);

            if (autoDeclare7 != null)
            {
                // The configured parameters are written back whatever bAccepted is, so the hint
                // afterwards reflects the parameters that the dialog returns.
                autoDeclare7.AdditionalFBInitParameters = configuredAdditionalFBInitParameters;
            }
            

            if (bAccepted)
            {
                _initializationTextBox.Text = newInitValue;
            }
            DisplayAdditionalFBInitParametersHint();
        }

        private void _useRefactoringCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Has no effect on models without IAutoDeclare4, although the check box is only shown
            // for such models.
            IAutoDeclare4 refOp = _autoDeclare as IAutoDeclare4;
            if (refOp != null)
                refOp.IsRefactoringEnabled = _useRefactoringCheckBox.Checked;
        }
        

        /// <summary>
        /// Windows Forms asks this property for the engine that lays out the form's controls, so
        /// every resize or PerformLayout ends up in AutoDeclareDialogLayoutEngine.Layout. The
        /// engine is created once, on first request.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this._layoutEngine == null)
                    this._layoutEngine = new AutoDeclareDialogLayoutEngine();

                return this._layoutEngine;
            }
        }
        
        /// <summary>
        /// Places the controls on a three-column grid that spans the client width. Spacing
        /// constants are design-time pixels multiplied by the scale factors read once in the
        /// constructor, and Layout recomputes all dimensions on each call.
        /// </summary>
        private class AutoDeclareDialogLayoutEngine : LayoutEngine
        {
            private float _fScaleFactorX;
            private float _fScaleFactorY;
            private const int COUNT_TEXTFIELDS_PER_LINE = 3;
            private int _iSmallButtonWidth;
            private int _iSmallButtonHeight;
            private int _iHorizontalDistanceBetweenTextFields;
            private int _iVerticalDistanceBetweenTextFields;
            private int _iDistanceRightButton;
            private int _iNormalButtonWidth;
            private int _iTextFieldHeight;
            private int _iTextFieldWidth;

            internal AutoDeclareDialogLayoutEngine()
            {
                // Scale factors are read once, when the engine is first created, and applied to
                // every later layout.
                SizeF scalingFactors = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = scalingFactors.Width;
                _fScaleFactorY = scalingFactors.Height;
            }

            /// <summary>
            /// The cast truncates, for example 22 at a factor of 1.25 gives 27.5, stored as 27.
            /// </summary>
            private int ScaleHorizontally(int iWidth)
            {
                return (int)( iWidth * _fScaleFactorX);
            }

            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            private void SetupLayoutingParameters(int iPanelWidth, int iPanelHeight)
            {
                _iSmallButtonWidth = ScaleHorizontally(22);
                _iSmallButtonHeight = ScaleVertically(19);
                _iHorizontalDistanceBetweenTextFields = ScaleHorizontally(17);
                _iVerticalDistanceBetweenTextFields = ScaleVertically(30);
                _iDistanceRightButton = ScaleHorizontally(20);
                _iNormalButtonWidth = ScaleHorizontally(78);
                _iTextFieldHeight = ScaleVertically(21);

                // Column width is what remains after four gaps, split three ways. At scale 1 with
                // a 600 pixel client width: (600 - 4 * 17) / 3 = 532 / 3 = 177 in integer
                // division.
                _iTextFieldWidth = (iPanelWidth - (COUNT_TEXTFIELDS_PER_LINE + 1) * _iHorizontalDistanceBetweenTextFields) / COUNT_TEXTFIELDS_PER_LINE;
            }

            private int GetLeftXOfColumn(int iColumm)
            {
                // Each column starts after one more gap than its index plus the widths of the
                // columns before it. With the numbers above, column 0 is at 17, column 1 at 2 * 17
                // + 177 = 211 and column 2 at 3 * 17 + 354 = 405.
                return (iColumm + 1) * _iHorizontalDistanceBetweenTextFields + iColumm * _iTextFieldWidth;
            }

            private int GetTopYOfRow(int iRow)
            {
                // Same scheme for rows at scale 1: row 0 at 30, row 1 at 2 * 30 + 21 = 81, row 2
                // at 3 * 30 + 42 = 132.
                return (iRow + 1) * _iVerticalDistanceBetweenTextFields + iRow * _iTextFieldHeight;
            }

            /// <summary>
            /// Labels get only an X and a width; their Y and height stay as the designer resources
            /// set them. The OK and Cancel buttons get only an X.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                AutoDeclareDialog dialog = (AutoDeclareDialog)container;

                int iPanelWidth = dialog.ClientRectangle.Width;
                int iPanelHeight = dialog.ClientRectangle.Height;

                SetupLayoutingParameters(iPanelWidth, iPanelHeight);

                // First line: scope, name, type
                Rectangle bounds = dialog._scopeLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(0);
                dialog._scopeLabel.Bounds = bounds;

                bounds = dialog._nameLabel.Bounds;  
                bounds.Width = _iTextFieldWidth;
                // Labels in columns 1 and 2 sit 2 pixels left of their fields, while the label in
                // column 0 does not.
                bounds.X = GetLeftXOfColumn(1) - 2;
                dialog._nameLabel.Bounds = bounds;

                bounds = dialog._typeLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(2) - 2;
                dialog._typeLabel.Bounds = bounds;

                bounds = dialog._scopeComboBox.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(0);
                bounds.Y = GetTopYOfRow(0);
                dialog._scopeComboBox.Bounds = bounds;

                bounds = dialog._nameTextBox.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(1);
                bounds.Y = GetTopYOfRow(0);
                dialog._nameTextBox.Bounds = bounds;

                // The type combo box gives up the small button's width so the menu button fits
                // inside the column: at scale 1, 177 - 22 = 155, and the button runs from 405 +
                // 155 = 560 to 582.
                int iTypeComboBoxWidth = _iTextFieldWidth - _iSmallButtonWidth;
                bounds = dialog._typeComboBox.Bounds;
                bounds.Width = iTypeComboBoxWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(2);
                bounds.Y = GetTopYOfRow(0);
                dialog._typeComboBox.Bounds = bounds;

                bounds = dialog._typeButton.Bounds;
                bounds.Width = _iSmallButtonWidth;
                bounds.Height = _iSmallButtonHeight;
                bounds.X = GetLeftXOfColumn(2) + iTypeComboBoxWidth;
                bounds.Y = GetTopYOfRow(0);
                dialog._typeButton.Bounds = bounds;

                // Second line: object, initialization, address
                bounds = dialog._objectLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(0);
                dialog._objectLabel.Bounds = bounds;

                bounds = dialog._initializationLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(1) - 2;
                dialog._initializationLabel.Bounds = bounds;

                bounds = dialog._addressLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(2) - 2;
                dialog._addressLabel.Bounds = bounds;

                bounds = dialog._objectComboBox.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(0);
                bounds.Y = GetTopYOfRow(1);
                dialog._objectComboBox.Bounds = bounds;

                bounds = dialog._initializationTextBox.Bounds;
                // The initialization box reuses the narrowed width so its button ends at the same
                // column edge as the type button does.
                bounds.Width = iTypeComboBoxWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(1);
                bounds.Y = GetTopYOfRow(1);
                dialog._initializationTextBox.Bounds = bounds;

                bounds = dialog._initializationButton.Bounds;
                bounds.Width = _iSmallButtonWidth;
                bounds.Height = _iSmallButtonHeight;
                bounds.X = GetLeftXOfColumn(1) + iTypeComboBoxWidth;
                bounds.Y = GetTopYOfRow(1);
                dialog._initializationButton.Bounds = bounds;

                bounds = dialog._addressTextBox.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.Height = _iTextFieldHeight;
                bounds.X = GetLeftXOfColumn(2);
                bounds.Y = GetTopYOfRow(1);
                dialog._addressTextBox.Bounds = bounds;

                // Third line: comment
                bounds = dialog._commentLabel.Bounds;
                bounds.Width = _iTextFieldWidth;
                bounds.X = GetLeftXOfColumn(1);
                dialog._commentLabel.Bounds = bounds;

                bounds = dialog._commentTextBox.Bounds;
                // The comment box spans columns 1 and 2 plus the gap between them: at scale 1, 2 *
                // 177 + 17 = 371 pixels, starting at 211. Its height and Y come from the
                // designer's bounds except for the row position set here.
                bounds.Width = (2 * _iTextFieldWidth) + _iHorizontalDistanceBetweenTextFields;
                bounds.X = GetLeftXOfColumn(1);
                bounds.Y = GetTopYOfRow(2);
                dialog._commentTextBox.Bounds = bounds;

                // Right buttons
                bounds = dialog._cancelButton.Bounds;
                // Cancel sits one margin from the right edge and OK one button width plus margin
                // further left: at scale 1 and width 600, Cancel at 600 - 20 - 78 = 502 and OK at
                // 600 - 2 * 98 = 404.
                bounds.X = iPanelWidth - _iDistanceRightButton - _iNormalButtonWidth;
                dialog._cancelButton.Bounds = bounds;

                bounds = dialog._okButton.Bounds;
                bounds.X = iPanelWidth - (2 * (_iDistanceRightButton + _iNormalButtonWidth));
                dialog._okButton.Bounds = bounds;

                // Returning false tells Windows Forms that the parent does not need to lay itself
                // out again.
                return false;
            }
        }

    }
}
