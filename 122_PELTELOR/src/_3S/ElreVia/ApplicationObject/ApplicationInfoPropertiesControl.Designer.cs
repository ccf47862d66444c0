namespace PELTELOR.ElreVia.ApplicationObject
{
    partial class ApplicationInfoPropertiesControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationInfoPropertiesControl));
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            this._authorTextBox = new System.Windows.Forms.TextBox();
            this._versionTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._resetButton = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _authorTextBox
            // 
            resources.ApplyResources(this._authorTextBox, "_authorTextBox");
            this._authorTextBox.Name = "_authorTextBox";
            this._authorTextBox.TextChanged += new System.EventHandler(this._authorTextBox_TextChanged);
            // 
            // _versionTextBox
            // 
            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.TextChanged += new System.EventHandler(this._versionTextBox_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _descriptionTextBox
            // 
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.TextChanged += new System.EventHandler(this._descriptionTextBox_TextChanged);
            // 
            // _resetButton
            // 
            resources.ApplyResources(this._resetButton, "_resetButton");
            this._resetButton.Name = "_resetButton";
            this._resetButton.UseVisualStyleBackColor = true;
            this._resetButton.Click += new System.EventHandler(this._resetButton_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._resetButton);
            this.Controls.Add(this._descriptionTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._versionTextBox);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(this._authorTextBox);
            this.Name = "ApplicationInfoPropertiesControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _authorTextBox;
        private System.Windows.Forms.TextBox _versionTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _descriptionTextBox;
        private System.Windows.Forms.Button _resetButton;
    }
}
