/*
 * Dialog that takes a new name for a machine module, shows the derived name in a read-only box and
 * enables Rename only when that name passes validation. Each edit of the name box fills the module
 * template with the typed text and then validates the result. The part after its first three
 * characters must scan as a user identifier that does not start with an underscore. The name
 * without its prefix must also not match any object's full name in the primary project. Failures
 * show on the name box through the error provider, and after the dialog closes with OK the caller
 * reads the typed name from GetBatchArguments.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlleTro.Properties;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace AlleTro.RenameMachineModule
{
    public class RenameMachineModuleDialogue : Form
    {
        private System.ComponentModel.IContainer components;
        private Button _RenameButton;
        private Button _cancelButton;
        private Label _descriptionLabel;
        private Label _divider;
        private Panel _wizardPanel;
        private Label label3;
        private TextBox _tbRootName;
        private TextBox _tbName;
        private Label label2;
        private ErrorProvider _errorProvider;

        public RenameMachineModuleDialogue()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on every edit of the name box; blank or whitespace-only input clears the derived
        /// name, so validation then checks empty text instead of a filled template.
        /// </summary>
        private void OnNameTextChanged(object sender, EventArgs e)
        {
            string stName = RefactoringConstants.EMPTY_MODULE_TEMPLATE.Replace(RefactoringConstants.TEMPLATE_SUB_STRING, _tbName.Text);
            if ( _tbName.Text.Trim() == string.Empty)
            {
                _tbRootName.Text = string.Empty;
                
               
            }
            else
            {
                //add prefix
                _tbRootName.Text = stName;
                
               
            }


            _RenameButton.Enabled = this.ValidatingTextBoxName(_tbRootName.Text);
            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this._descriptionLabel.Text = Resources.RenameMMDescription;
        }

        /// <summary>
        /// Builds one error message or none and returns true only when none was built; passing an
        /// empty message to SetError clears the icon. For "XYZAbc" the identifier checked is "Abc".
        /// </summary>
        private bool ValidatingTextBoxName(string stTextBoxValue)
        {
            string stMessage;
            string stIdentifier = string.Empty;
            if (stTextBoxValue != string.Empty)
            {
                stIdentifier = stTextBoxValue.Substring(3);
            }
            if (!this.IsValidIdentifier(stIdentifier) || stIdentifier.StartsWith("_"))
            {
                stMessage = string.Format(Resources.Error_Not_Valid_IEC, stTextBoxValue);
            }

                

            else if (this.IsMachineModuleTemplateAlreadyExisting(_tbRootName.Text))
            {
                stMessage = string.Format(Resources.Error_Name_Already_Exists, this._tbRootName.Text);
            }

                
            else
            {
                stMessage = string.Empty;
            }
            this._errorProvider.SetError(this._tbName, stMessage);
            return stMessage == string.Empty;
        }

        private bool IsValidIdentifier(string st)
        {
            IToken iToken2;
            // Valid only when the scanner reports a match count above zero for a user identifier
            // token.
            return APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false).Match(TokenType.UserIdentifier, true, out iToken2) > 0;

        }

        /// <summary>
        /// Compares case-insensitively by upper-casing both sides and stops at the first matching
        /// object; Replace strips every occurrence of the prefix, not only a leading one.
        /// </summary>
        bool IsMachineModuleTemplateAlreadyExisting(string stIdentifier)
        {

            int nPrjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] All = APEnvironment.ObjectMgr.GetAllObjects(nPrjHandle);
            bool exists = false;

            stIdentifier = stIdentifier.Replace(RefactoringConstants.MM_PREFIX, "");
            foreach (Guid guid in All)
            {
                if (APEnvironment.ObjectMgr.GetFullName(nPrjHandle, guid).ToUpper().Equals(stIdentifier.ToUpper()))
                {
                    exists = true;
                    break;
                }
            }
            return exists;

        }
        private bool IsInstanceExisting(string stBaseName)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName");
            }
            return AlleTroHelper.IsInstanceExisting(stBaseName);
        }

        private void _RenameButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the raw typed name, not the template-derived name shown in the read-only box.
        /// </summary>
        internal string[] GetBatchArguments()
        {
            return new string[]
                { _tbName.Text };
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on explicit disposal, not when called from a finalizer.
            if (disposing)
            {
                if (components!=null)
                {
                    components.Dispose();
                }
                
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameMachineModuleDialogue));
            Panel panel1 = new System.Windows.Forms.Panel();
            _descriptionLabel = new System.Windows.Forms.Label();
            _divider = new System.Windows.Forms.Label();
            _RenameButton = new System.Windows.Forms.Button();
            _cancelButton = new System.Windows.Forms.Button();
            _wizardPanel = new System.Windows.Forms.Panel();
            label3 = new System.Windows.Forms.Label();
            _tbRootName = new System.Windows.Forms.TextBox();
            _tbName = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            _errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            panel1.SuspendLayout();
            _wizardPanel.SuspendLayout();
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
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _RenameButton
            // 
            resources.ApplyResources(this._RenameButton, "_RenameButton");
            this._RenameButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._RenameButton.Enabled = false;
            this._RenameButton.Name = "_RenameButton";
            this._RenameButton.UseVisualStyleBackColor = true;
            this._RenameButton.Click += new System.EventHandler(this._RenameButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _wizardPanel
            // 
            _wizardPanel.Controls.Add(label3);
            _wizardPanel.Controls.Add(this._tbRootName);
            _wizardPanel.Controls.Add(this._tbName);
            _wizardPanel.Controls.Add(label2);
            resources.ApplyResources(_wizardPanel, "_wizardPanel");
            _wizardPanel.Name = "_wizardPanel";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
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
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this.AcceptButton = this._RenameButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(_wizardPanel);
            this.Controls.Add(panel1);
            this.Controls.Add(this._RenameButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RenameMachineModuleDialogue";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            panel1.ResumeLayout(false);
            _wizardPanel.ResumeLayout(false);
            _wizardPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }



    }
}
