/*
 * A read-only confirmation form for removing a variable. It shows the variable's name, its type
 * and the signature it is defined in. Create it, call Initialize to fill the three read-only
 * boxes, then show it modally. The OK and Cancel buttons, which Enter and Escape also trigger,
 * close it with the matching DialogResult. Layout and texts come from the form's resources.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Refactoring.RemoveVariable
{
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_refactoring_remove_variable.htm")]
    public class PreConfigRemoveVariableDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox _nameTextBox;
        private Label _descriptionLabel;
        private Button _buttonOk;
        private Button _buttonCancel;
        private ErrorProvider _errorProvider;
        private ToolTip _toolTip;
        private Label _definedInLabel;
        private TextBox _definedInTextBox;
        private Label _typeLabel;
        private TextBox _typeTextBox;
        private Label _nameLabel;

        public PreConfigRemoveVariableDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only copies the strings into the boxes; nothing is checked, so it must be called before
        /// the form is shown for the boxes to be filled.
        /// </summary>
        public void Initialize(string stName, string stType, string stSignature)
        {
            _nameTextBox.Text = stName;
            _typeTextBox.Text = stType;
            _definedInTextBox.Text = stSignature;
        }

        /// <summary>
        /// Disposes the designer container, which owns the error provider and the tooltip, then the
        /// form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreConfigRemoveVariableDialog));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._buttonOk = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._nameLabel = new System.Windows.Forms.Label();
            this._typeLabel = new System.Windows.Forms.Label();
            this._typeTextBox = new System.Windows.Forms.TextBox();
            this._definedInLabel = new System.Windows.Forms.Label();
            this._definedInTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _buttonOk
            // 
            resources.ApplyResources(this._buttonOk, "_buttonOk");
            this._buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOk.Name = "_buttonOk";
            this._buttonOk.UseVisualStyleBackColor = true;
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _typeTextBox
            // 
            resources.ApplyResources(this._typeTextBox, "_typeTextBox");
            this._typeTextBox.Name = "_typeTextBox";
            this._typeTextBox.ReadOnly = true;
            // 
            // _definedInLabel
            // 
            resources.ApplyResources(this._definedInLabel, "_definedInLabel");
            this._definedInLabel.Name = "_definedInLabel";
            // 
            // _definedInTextBox
            // 
            resources.ApplyResources(this._definedInTextBox, "_definedInTextBox");
            this._definedInTextBox.Name = "_definedInTextBox";
            this._definedInTextBox.ReadOnly = true;
            // 
            // PreConfigRemoveVariableDialog
            // 
            this.AcceptButton = this._buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.Controls.Add(this._definedInLabel);
            this.Controls.Add(this._definedInTextBox);
            this.Controls.Add(this._typeLabel);
            this.Controls.Add(this._typeTextBox);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOk);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._descriptionLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreConfigRemoveVariableDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
