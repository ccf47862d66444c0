namespace AlleTro.Errortext_Handling
{
    partial class ExportErrorTextDialogue
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox _gbFilePath;
        private System.Windows.Forms.Button _buttonFilePath;
        private System.Windows.Forms.TextBox _tbPath;
        private System.Windows.Forms.RadioButton _rbFilePath;
        private System.Windows.Forms.RadioButton _rbProjectfile;
        private System.Windows.Forms.Button _buttonExtract;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ErrorProvider _errorProviderPath;
        private System.Windows.Forms.Label _descriptionLabel;
        private System.Windows.Forms.Label _divider;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlleTro.Errortext_Handling.ExportErrorTextDialogue));
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._divider = new System.Windows.Forms.Label();
			this._gbFilePath = new System.Windows.Forms.GroupBox();
			this._buttonFilePath = new System.Windows.Forms.Button();
			this._tbPath = new System.Windows.Forms.TextBox();
			this._rbFilePath = new System.Windows.Forms.RadioButton();
			this._rbProjectfile = new System.Windows.Forms.RadioButton();
			this._buttonExtract = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this._errorProviderPath = new System.Windows.Forms.ErrorProvider(this.components);
			System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
			panel1.SuspendLayout();
			this._gbFilePath.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderPath)).BeginInit();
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
			// _gbFilePath
			// 
			this._gbFilePath.Controls.Add(this._buttonFilePath);
			this._gbFilePath.Controls.Add(this._tbPath);
			this._gbFilePath.Controls.Add(this._rbFilePath);
			this._gbFilePath.Controls.Add(this._rbProjectfile);
			resources.ApplyResources(this._gbFilePath, "_gbFilePath");
			this._gbFilePath.Name = "_gbFilePath";
			this._gbFilePath.TabStop = false;
			// 
			// _buttonFilePath
			// 
			resources.ApplyResources(this._buttonFilePath, "_buttonFilePath");
			this._buttonFilePath.Name = "_buttonFilePath";
			this._buttonFilePath.UseVisualStyleBackColor = true;
			this._buttonFilePath.Click += new System.EventHandler(this.OnButtonFilePathClick);
			// 
			// _tbPath
			// 
			resources.ApplyResources(this._tbPath, "_tbPath");
			this._tbPath.Name = "_tbPath";
			this._tbPath.TextChanged += new System.EventHandler(this.OnPathChanged);
			// 
			// _rbFilePath
			// 
			resources.ApplyResources(this._rbFilePath, "_rbFilePath");
			this._rbFilePath.Name = "_rbFilePath";
			this._rbFilePath.UseVisualStyleBackColor = true;
			this._rbFilePath.CheckedChanged += new System.EventHandler(this.OnFilePathCheckedChanged);
			// 
			// _rbProjectfile
			// 
			resources.ApplyResources(this._rbProjectfile, "_rbProjectfile");
			this._rbProjectfile.Checked = true;
			this._rbProjectfile.Name = "_rbProjectfile";
			this._rbProjectfile.TabStop = true;
			this._rbProjectfile.UseVisualStyleBackColor = true;
			this._rbProjectfile.CheckedChanged += new System.EventHandler(this.OnFilePathCheckedChanged);
			// 
			// _buttonExtract
			// 
			this._buttonExtract.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._buttonExtract, "_buttonExtract");
			this._buttonExtract.Name = "_buttonExtract";
			this._buttonExtract.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// _errorProviderPath
			// 
			this._errorProviderPath.ContainerControl = this;
			// 
			// ExportErrorTextDialogue
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(panel1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this._buttonExtract);
			this.Controls.Add(this._gbFilePath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ExportErrorTextDialogue";
			panel1.ResumeLayout(false);
			this._gbFilePath.ResumeLayout(false);
			this._gbFilePath.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderPath)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion
    }
}
