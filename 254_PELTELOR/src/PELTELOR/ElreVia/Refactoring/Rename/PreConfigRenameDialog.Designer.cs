namespace PELTELOR.ElreVia.Refactoring.Rename
{
    partial class PreConfigRenameDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreConfigRenameDialog));
            this._textBoxNewName = new System.Windows.Forms.TextBox();
            this._labelNewName = new System.Windows.Forms.Label();
            this._textBoxCurrentName = new System.Windows.Forms.TextBox();
            this._labelCurrentName = new System.Windows.Forms.Label();
            this._buttonOk = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._labelError = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _textBoxNewName
            // 
            resources.ApplyResources(this._textBoxNewName, "_textBoxNewName");
            this._textBoxNewName.Name = "_textBoxNewName";
            this._textBoxNewName.TextChanged += new System.EventHandler(this.TextBoxNewNameTextChanged);
            // 
            // _labelNewName
            // 
            resources.ApplyResources(this._labelNewName, "_labelNewName");
            this._labelNewName.Name = "_labelNewName";
            // 
            // _textBoxCurrentName
            // 
            resources.ApplyResources(this._textBoxCurrentName, "_textBoxCurrentName");
            this._textBoxCurrentName.Name = "_textBoxCurrentName";
            this._textBoxCurrentName.ReadOnly = true;
            // 
            // _labelCurrentName
            // 
            resources.ApplyResources(this._labelCurrentName, "_labelCurrentName");
            this._labelCurrentName.Name = "_labelCurrentName";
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
            // _labelError
            // 
            resources.ApplyResources(this._labelError, "_labelError");
            this._labelError.AutoEllipsis = true;
            this._labelError.Name = "_labelError";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // PreConfigRenameDialog
            // 
            this.AcceptButton = this._buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.Controls.Add(this._labelError);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOk);
            this.Controls.Add(this._textBoxNewName);
            this.Controls.Add(this._labelNewName);
            this.Controls.Add(this._textBoxCurrentName);
            this.Controls.Add(this._labelCurrentName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreConfigRenameDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox _textBoxNewName;
        private System.Windows.Forms.Label _labelNewName;
        private System.Windows.Forms.TextBox _textBoxCurrentName;
        private System.Windows.Forms.Label _labelCurrentName;
        private System.Windows.Forms.Button _buttonOk;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Label _labelError;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
