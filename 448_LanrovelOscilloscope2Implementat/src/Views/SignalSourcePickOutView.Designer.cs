namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    partial class SignalSourcePickOutView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        // ReSharper disable InconsistentNaming
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalSourcePickOutView));
            this.SignalSourcesComboBox = new System.Windows.Forms.ComboBox();
            this.InfoTextLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // SignalSourcesComboBox
            // 
            resources.ApplyResources(this.SignalSourcesComboBox, "SignalSourcesComboBox");
            this.SignalSourcesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SignalSourcesComboBox.FormattingEnabled = true;
            this.SignalSourcesComboBox.Name = "SignalSourcesComboBox";
            // 
            // InfoTextLabel
            // 
            resources.ApplyResources(this.InfoTextLabel, "InfoTextLabel");
            this.InfoTextLabel.Name = "InfoTextLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SignalSourcePickOutView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.InfoTextLabel);
            this.Controls.Add(this.SignalSourcesComboBox);
            this.Name = "SignalSourcePickOutView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox SignalSourcesComboBox;
        private System.Windows.Forms.Label InfoTextLabel;
        private System.Windows.Forms.Label label1;
    }
}
