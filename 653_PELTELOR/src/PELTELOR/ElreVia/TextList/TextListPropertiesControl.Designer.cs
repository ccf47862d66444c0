namespace PELTELOR.ElreVia.TextList
{
    partial class TextListPropertiesControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextListPropertiesControl));
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._cbInternalUsage = new System.Windows.Forms.CheckBox();
            this._cbDownloadBy = new System.Windows.Forms.ComboBox();
            this._lbDownloadBy = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _cbInternalUsage
            // 
            resources.ApplyResources(this._cbInternalUsage, "_cbInternalUsage");
            this._cbInternalUsage.Name = "_cbInternalUsage";
            this._cbInternalUsage.UseVisualStyleBackColor = true;
            this._cbInternalUsage.CheckedChanged += new System.EventHandler(this._cbInternalUsage_CheckedChanged);
            // 
            // _cbDownloadBy
            // 
            this._cbDownloadBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDownloadBy.FormattingEnabled = true;
            resources.ApplyResources(this._cbDownloadBy, "_cbDownloadBy");
            this._cbDownloadBy.Name = "_cbDownloadBy";
            this._cbDownloadBy.SelectedIndexChanged += new System.EventHandler(this._cbDownloadBy_SelectedIndexChanged);
            // 
            // _lbDownloadBy
            // 
            resources.ApplyResources(this._lbDownloadBy, "_lbDownloadBy");
            this._lbDownloadBy.Name = "_lbDownloadBy";
            // 
            // TextListPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbDownloadBy);
            this.Controls.Add(this._cbDownloadBy);
            this.Controls.Add(this._cbInternalUsage);
            this.Name = "TextListPropertiesControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.CheckBox _cbInternalUsage;
        private System.Windows.Forms.ComboBox _cbDownloadBy;
        private System.Windows.Forms.Label _lbDownloadBy;
    }
}
