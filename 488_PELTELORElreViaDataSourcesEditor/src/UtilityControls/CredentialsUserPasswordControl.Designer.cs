namespace PELTELOR.ElreVia.DataSourcesEditor.UtilityControls
{
    using PELTELOR.ElreVia.Core.Components;
    using System.Windows.Forms;

    [TypeGuid("{B22E8D70-C99E-4DA3-B137-BD45D0D3E6AC}")]
    partial class CredentialsUserPasswordControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialsUserPasswordControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbPassword = new PELTELOR.ElreVia.DataSourcesEditor.UtilControls.TextBoxUndoRedoByEditor();
            this._tbUsername = new PELTELOR.ElreVia.DataSourcesEditor.UtilControls.TextBoxUndoRedoByEditor();
            this.label2 = new System.Windows.Forms.Label();
            this._cbType = new PELTELOR.ElreVia.DataSourcesEditor.UtilControls.ComboBoxUndoRedoByEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._tbPassword);
            this.groupBox1.Controls.Add(this._tbUsername);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._cbType);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbPassword
            // 
            resources.ApplyResources(this._tbPassword, "_tbPassword");
            this._tbPassword.Name = "_tbPassword";
            this._tbPassword.UseSystemPasswordChar = true;
            this._tbPassword.TextChanged += new System.EventHandler(this._tbPassword_TextChanged);
            // 
            // _tbUsername
            // 
            resources.ApplyResources(this._tbUsername, "_tbUsername");
            this._tbUsername.Name = "_tbUsername";
            this._tbUsername.TextChanged += new System.EventHandler(this._tbUsername_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _cbType
            // 
            resources.ApplyResources(this._cbType, "_cbType");
            this._cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbType.FormattingEnabled = true;
            this._cbType.Name = "_cbType";
            this._cbType.SelectedIndexChanged += new System.EventHandler(this._cbType_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CredentialsUserPasswordControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox1);
            this.Name = "CredentialsUserPasswordControl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private PELTELOR.ElreVia.DataSourcesEditor.UtilControls.TextBoxUndoRedoByEditor _tbPassword;
        private PELTELOR.ElreVia.DataSourcesEditor.UtilControls.TextBoxUndoRedoByEditor _tbUsername;
        private System.Windows.Forms.Label label2;
        private PELTELOR.ElreVia.DataSourcesEditor.UtilControls.ComboBoxUndoRedoByEditor _cbType;
        private System.Windows.Forms.Label label1;
    }
}
