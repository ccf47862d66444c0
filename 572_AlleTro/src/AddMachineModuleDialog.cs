using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace AlleTro
{
    /// <summary>
    /// Dialog that collects a machine module name and instance name, shows the derived root name
    /// and keeps the Add button enabled only while both names pass the identifier and clash checks.
    /// The template kind is fixed when the dialog is created.
    /// </summary>
    public class AddMachineModuleDialog : Form
    {
        Template _template;
        bool _bInsertEmptyModule;

        /// <summary>
        /// Creates object of AddMachineModuleDialog by setting emptu machine module template
        /// </summary>
        public AddMachineModuleDialog()
        {
            InitializeComponent();
            _template = AlleTroHelper.GetEmptyMMTemplateType();
        }

        public AddMachineModuleDialog(bool bInsertEmptyModule):this()
        {
            _bInsertEmptyModule = bInsertEmptyModule;
            _gbAddInOutputs.Visible = (_template == Template.FAST);

            // The method stub options are shown only for the FAST template when an empty module is
            // inserted; in every other case they stay hidden.
            if ((_template == Template.FAST) && bInsertEmptyModule)
            {
                _gbAddInOutputs.Visible = true;
                return;
            }
            _gbAddInOutputs.Visible = false;
        }


        /// <summary>
        /// This method builds a batch string array of user input.These information will be used by batch file for creation of machine module xti.
        /// </summary>
        /// <returns>List of user input information</returns>
        public string[] GetBatchArguments()
        {
            if (_template == Template.FAST)
            {
                // The order of entries is read by the batch file. The three flags are passed as
                // bool.ToString() values ("True"/"False").
                return new[] { MachineModuleName, MachineModuleInstanceName,AddReadInputs.ToString(), AddWriteOutputs.ToString(), AddMultiTaskCalls.ToString()};
            }
            // Templates other than FAST send only the two names, since the stub options do not
            // apply to them.
            return new[] { MachineModuleName, MachineModuleInstanceName };
        }

        /// <summary>
        /// This function is used for retrieval of machine module template type.
        /// FAST - If user select FAST tepmlate.
        /// PackML - If user select Packml template.
        /// </summary>
        public Template EmptyTemplaeType
        {
            get
            {
                return _template;
            }
        }


        /// <summary>
        /// This function specifies whether to insert Read Input Method corresponding to Machine module template which user has selected.
        /// </summary>
        public bool AddReadInputs
        {
            get { return _cbReadInputs.Checked; }
        }


        /// <summary>
        /// This function specifies whether to insert Read Write Outputs Method corresponding to Machine module template which user has selected.
        /// </summary>
        public bool AddWriteOutputs
        {
            get { return _cbAddWriteOutputs.Checked; }
        }


        /// <summary>
        /// This function specifies whether to insert Multi Task Method corresponding to Machine module template which user has selected.
        /// </summary>
        public bool AddMultiTaskCalls
        {
            get { return _cbAddMultiTask.Checked; }
        }

        /// <summary>
        /// This function checks whether to insert new module or to paste copied module beforehand and sets the dialog texts accordingly.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only the empty-module case changes the window title; the copied-module case keeps
            // the designer title and changes only the description.
            if (_bInsertEmptyModule)
            {
                this.Text = Properties.Resources.InsertMachineModuleName;
                _descriptionLabel.Text = Properties.Resources.InsertMachineModuleDescription;
            }
            else
            {
                _descriptionLabel.Text = Properties.Resources.InsertCopiedMachineModuleDescription;
            }
        }

        /// <summary>
        /// Property is used retrieval of Machine Module name by user.
        /// </summary>
        public string MachineModuleName
        {
            get
            {
                // This is the raw user input without the template prefix; the batch arguments pass
                // this value.
                return _tbName.Text;
            }
        }

        /// <summary>
        /// Property is used retrieval of Machine Module instance name specified by user .
        /// </summary>
        public string MachineModuleInstanceName
        {
            get
            {
                return _tbInstanceName.Text;
            }
        }

        /// <summary>
        /// This function will check user input and take proper action like  checking if similar Machine Module "MM_" prefixed name already exists, checking if 
        /// user input name is valid IEC name or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _openButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                _insertMachineModule.Enabled = _cancelButton.Enabled = false;
                // Unlike the live validation, this checks the full root name, prefix included,
                // both as an identifier and against existing project objects.
                if ((IsMachineModuleTemplateAlreadyExisting(_tbRootName.Text)) || (!IsValidIdentifier(_tbRootName.Text)))
                {
                    String stError = string.Empty;
                    if (IsMachineModuleTemplateAlreadyExisting(_tbRootName.Text))
                    {
                        stError = string.Format(Properties.Resources.Error_Name_Already_Exists, _tbRootName.Text);
                    }
                    else
                    {
                        stError = string.Format(Properties.Resources.Error_Not_Valid_IEC, _tbRootName.Text);
                    }

                    // The Add button's DialogResult is OK and is applied before Click is raised.
                    // Setting Cancel here makes the dialog close with Cancel, so the caller does
                    // not create the module.
                    DialogResult = DialogResult.Cancel;
                    stError = Properties.Resources.Error_Insert_MM + " " + stError;
                    APEnvironment.Engine.MessageService.Error(stError);
                }
                // When both checks pass, the OK result from the button stands and the dialog
                // closes with it.
                return;
            }
            finally
            {
                // Runs on every path, so the buttons and cursor are restored even if the project
                // lookup throws.
                _insertMachineModule.Enabled = _cancelButton.Enabled = true;
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        ///  This method check for similar Machine Module "MM_" prefixed name already exists in the project.
        /// </summary>
        /// <param name="stIdentifier">Machine Module Name</param>
        /// <returns></returns>
        private bool IsMachineModuleTemplateAlreadyExisting(string stIdentifier)
        {
            int ProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] objects;
            IObjectManager objectManager = APEnvironment.ObjectMgr;
            objects = objectManager.GetAllObjects(ProjectHandle);

            bool bExists = false;
            foreach (Guid identifier in objects)
            {
                // Uses an exact, case-sensitive string comparison against the full name of every
                // object in the primary project.
                if (objectManager.GetFullName(ProjectHandle, identifier).Equals(stIdentifier))
                {
                    bExists = true;
                    break;
                }
            }
            return bExists;
        }

        /// <summary>
        /// This method check whether similar instance of project exists in the inserted machine module.
        /// </summary>
        /// <param name="stBaseName"></param>
        /// <returns></returns>
        private bool IsInstanceExisting(string stBaseName)
        {
            // An empty name is rejected here as well as a null one.
            if (string.IsNullOrEmpty(stBaseName))
                throw new ArgumentNullException("stBaseName");

            return AlleTroHelper.IsInstanceExisting(stBaseName);
        }

        /// <summary>
        /// This method builds the root name from the empty module template and the user input name
        /// and validates the input.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNameTextChanged(object sender, EventArgs e)
        {
            // The root name is the empty-module template with the user's name substituted.
            // Templates other than FAST and PackML also get a "_PackML" suffix.
            string stRootName = RefactoringConstants.EMPTY_MODULE_TEMPLATE.Replace(RefactoringConstants.TEMPLATE_SUB_STRING, _tbName.Text);
            stRootName = ((_template == Template.FAST) ||  (_template == Template.PackML)) ? stRootName : stRootName + "_PackML";
            // A name that is blank or only whitespace clears the root name, so validation then
            // sees an empty string.
            if (_tbName.Text.Trim() == string.Empty)
            {
                _tbRootName.Text = string.Empty;
            }
            else
            {
                _tbRootName.Text = stRootName;
            }
            ValidatingTextBoxes();
        }

        /// <summary>
        ///  This is the main validating check which will validate both MM and Instance name and enable/disable Add button accordingly.
        /// </summary>
        private void ValidatingTextBoxes()
        {
            // Because of &&, the instance name is validated, and its error mark refreshed, only
            // when the module name passes.
            _insertMachineModule.Enabled = ValidatingTextBoxName(_tbRootName.Text) && ValidatingInstanceName(_tbInstanceName.Text);
        }

        /// <summary>
        /// Validate name text box 
        /// </summary>
        /// <param name="stTextBoxValue"></param>
        /// <returns></returns>
        private bool ValidatingTextBoxName(string stTextBoxValue)
        {
            string _Error;
            string stInput = string.Empty;
            if(stTextBoxValue != string.Empty)
            {
                // Skips the first three characters of the derived root name so that only the part
                // after the prefix is checked as an identifier. An empty root name is left empty
                // rather than cut, because Substring(3) would throw on it.
                stInput = stTextBoxValue.Substring(3);
            }

            if (!IsValidIdentifier(stInput))
            {
                _Error = string.Format(Properties.Resources.Error_Not_Valid_IEC, stTextBoxValue);
            }
            else if (IsMachineModuleTemplateAlreadyExisting(_tbRootName.Text))// if entered machine module already existing then invalid machine module
            {
               _Error = string.Format(Properties.Resources.Error_Name_Already_Exists, _tbRootName.Text);
            }
            else
            {
                _Error = string.Empty;
            }

            _errorProvider.SetError(_tbName, _Error);
            return _Error == string.Empty;
        }

        private bool IsValidIdentifier(string st)
        {
            IToken token;
            // Identifier validity is decided by the IDE's language scanner, so the naming rules
            // come from the language model.
            return APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false).Match(TokenType.Identifier, true, out token)>0; 
        }

        /// <summary>
        /// This method is called on change event and will validate Instance name and enable/disable Add button accordingly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInstanceNameTBChanged(object sender, EventArgs e)
        {
            ValidatingTextBoxes();
        }

        /// <summary>
        /// This method validates user input and set Add button state.
        /// </summary>
        /// <param name="stInstanceName"></param>
        /// <returns></returns>
        private bool ValidatingInstanceName(string stInstanceName)
        {
            string _Error;
            if (!IsValidIdentifier(stInstanceName))
            {
                _Error = string.Format(Properties.Resources.Error_Not_Valid_IEC, stInstanceName);
            }
            else if (IsInstanceExisting(stInstanceName))
            {
                _Error = string.Format(Properties.Resources.Error_Name_Already_Exists, _tbRootName.Text);
            }
            else
            {
                _Error = string.Empty;
            }
            _errorProvider.SetError(_tbInstanceName, _Error);
            return _Error == string.Empty;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMachineModuleDialog));
            this._divider = new System.Windows.Forms.Label();
            this._wizardPanel = new System.Windows.Forms.Panel();
            this._tbInstanceName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._gbAddInOutputs = new System.Windows.Forms.GroupBox();
            this._cbAddMultiTask = new System.Windows.Forms.CheckBox();
            this._cbAddWriteOutputs = new System.Windows.Forms.CheckBox();
            this._cbReadInputs = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbRootName = new System.Windows.Forms.TextBox();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._insertMachineModule = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._descriptionLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this._wizardPanel.SuspendLayout();
            this._gbAddInOutputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.Controls.Add(this._descriptionLabel);
            panel1.Controls.Add(this._divider);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _wizardPanel
            // 
            this._wizardPanel.Controls.Add(this._tbInstanceName);
            this._wizardPanel.Controls.Add(this.label1);
            this._wizardPanel.Controls.Add(this._gbAddInOutputs);
            this._wizardPanel.Controls.Add(this.label3);
            this._wizardPanel.Controls.Add(this._tbRootName);
            this._wizardPanel.Controls.Add(this._tbName);
            this._wizardPanel.Controls.Add(this.label2);
            resources.ApplyResources(this._wizardPanel, "_wizardPanel");
            this._wizardPanel.Name = "_wizardPanel";
            // 
            // _tbInstanceName
            // 
            resources.ApplyResources(this._tbInstanceName, "_tbInstanceName");
            this._tbInstanceName.Name = "_tbInstanceName";
            this._tbInstanceName.TextChanged += new System.EventHandler(this.OnInstanceNameTBChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _gbAddInOutputs
            // 
            this._gbAddInOutputs.Controls.Add(this._cbAddMultiTask);
            this._gbAddInOutputs.Controls.Add(this._cbAddWriteOutputs);
            this._gbAddInOutputs.Controls.Add(this._cbReadInputs);
            resources.ApplyResources(this._gbAddInOutputs, "_gbAddInOutputs");
            this._gbAddInOutputs.Name = "_gbAddInOutputs";
            this._gbAddInOutputs.TabStop = false;
            // 
            // _cbAddMultiTask
            // 
            resources.ApplyResources(this._cbAddMultiTask, "_cbAddMultiTask");
            this._cbAddMultiTask.Name = "_cbAddMultiTask";
            this._cbAddMultiTask.UseVisualStyleBackColor = true;
            // 
            // _cbAddWriteOutputs
            // 
            resources.ApplyResources(this._cbAddWriteOutputs, "_cbAddWriteOutputs");
            this._cbAddWriteOutputs.Name = "_cbAddWriteOutputs";
            this._cbAddWriteOutputs.UseVisualStyleBackColor = true;
            // 
            // _cbReadInputs
            // 
            resources.ApplyResources(this._cbReadInputs, "_cbReadInputs");
            this._cbReadInputs.Name = "_cbReadInputs";
            this._cbReadInputs.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbRootName
            // 
            this._tbRootName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._tbRootName, "_tbRootName");
            this._tbRootName.Name = "_tbRootName";
            this._tbRootName.ReadOnly = true;
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this.OnNameTextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _insertMachineModule
            // 
            resources.ApplyResources(this._insertMachineModule, "_insertMachineModule");
            this._insertMachineModule.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._insertMachineModule.Name = "_insertMachineModule";
            this._insertMachineModule.UseVisualStyleBackColor = true;
            this._insertMachineModule.Click += new System.EventHandler(this._openButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // AddMachineModuleDialog
            // 
            this.AcceptButton = this._insertMachineModule;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._insertMachineModule);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._wizardPanel);
            this.Controls.Add(panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddMachineModuleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            panel1.ResumeLayout(false);
            this._wizardPanel.ResumeLayout(false);
            this._wizardPanel.PerformLayout();
            this._gbAddInOutputs.ResumeLayout(false);
            this._gbAddInOutputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel _wizardPanel;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _insertMachineModule;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _tbRootName;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox _gbAddInOutputs;
        private System.Windows.Forms.CheckBox _cbAddMultiTask;
        private System.Windows.Forms.CheckBox _cbAddWriteOutputs;
        private System.Windows.Forms.CheckBox _cbReadInputs;
        private System.Windows.Forms.TextBox _tbInstanceName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _descriptionLabel;
    }
}
