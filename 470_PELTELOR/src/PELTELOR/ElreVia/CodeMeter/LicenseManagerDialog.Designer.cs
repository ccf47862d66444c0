namespace PELTELOR.ElreVia.CodeMeter
{
    partial class LicenseManagerDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseManagerDialog));
            this._redPictureBox = new System.Windows.Forms.PictureBox();
            this._yellowPictureBox = new System.Windows.Forms.PictureBox();
            this._greenPictureBox = new System.Windows.Forms.PictureBox();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._productCodeTextBox = new System.Windows.Forms.TextBox();
            this._firmCodeTextBox = new System.Windows.Forms.TextBox();
            this._expirationTimeTextBox = new System.Windows.Forms.TextBox();
            this._activationTimeTextBox = new System.Windows.Forms.TextBox();
            this._featureMapTextBox = new System.Windows.Forms.TextBox();
            this._usagePeriodTextBox = new System.Windows.Forms.TextBox();
            this._unitCounterTextBox = new System.Windows.Forms.TextBox();
            this._companyTextBox = new System.Windows.Forms.TextBox();
            this._licenseQuantityTextBox = new System.Windows.Forms.TextBox();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._productView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._dongleComboBox = new System.Windows.Forms.ComboBox();
            this._blinkButton = new System.Windows.Forms.Button();
            this._closeButton = new System.Windows.Forms.Button();
            this._refreshButton = new System.Windows.Forms.Button();
            this._updateLicensesButton = new System.Windows.Forms.Button();
            this._btnReturnLicense = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label14 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._redPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._yellowPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._greenPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(panel1);
            groupBox1.Controls.Add(this._descriptionTextBox);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(this._productCodeTextBox);
            groupBox1.Controls.Add(this._firmCodeTextBox);
            groupBox1.Controls.Add(this._expirationTimeTextBox);
            groupBox1.Controls.Add(this._activationTimeTextBox);
            groupBox1.Controls.Add(this._featureMapTextBox);
            groupBox1.Controls.Add(this._usagePeriodTextBox);
            groupBox1.Controls.Add(this._unitCounterTextBox);
            groupBox1.Controls.Add(this._companyTextBox);
            groupBox1.Controls.Add(this._licenseQuantityTextBox);
            groupBox1.Controls.Add(this._nameTextBox);
            groupBox1.Controls.Add(label12);
            groupBox1.Controls.Add(label11);
            groupBox1.Controls.Add(label10);
            groupBox1.Controls.Add(label9);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(this._productView);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.SystemColors.Info;
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(this._redPictureBox);
            panel1.Controls.Add(label15);
            panel1.Controls.Add(this._yellowPictureBox);
            panel1.Controls.Add(label14);
            panel1.Controls.Add(this._greenPictureBox);
            panel1.Controls.Add(label13);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _redPictureBox
            // 
            resources.ApplyResources(this._redPictureBox, "_redPictureBox");
            this._redPictureBox.Name = "_redPictureBox";
            this._redPictureBox.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(label15, "label15");
            label15.ForeColor = System.Drawing.SystemColors.InfoText;
            label15.Name = "label15";
            // 
            // _yellowPictureBox
            // 
            resources.ApplyResources(this._yellowPictureBox, "_yellowPictureBox");
            this._yellowPictureBox.Name = "_yellowPictureBox";
            this._yellowPictureBox.TabStop = false;
            // 
            // label14
            // 
            resources.ApplyResources(label14, "label14");
            label14.ForeColor = System.Drawing.SystemColors.InfoText;
            label14.Name = "label14";
            // 
            // _greenPictureBox
            // 
            resources.ApplyResources(this._greenPictureBox, "_greenPictureBox");
            this._greenPictureBox.Name = "_greenPictureBox";
            this._greenPictureBox.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(label13, "label13");
            label13.ForeColor = System.Drawing.SystemColors.InfoText;
            label13.Name = "label13";
            // 
            // _descriptionTextBox
            // 
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // _productCodeTextBox
            // 
            this._productCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._productCodeTextBox, "_productCodeTextBox");
            this._productCodeTextBox.Name = "_productCodeTextBox";
            this._productCodeTextBox.ReadOnly = true;
            // 
            // _firmCodeTextBox
            // 
            this._firmCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._firmCodeTextBox, "_firmCodeTextBox");
            this._firmCodeTextBox.Name = "_firmCodeTextBox";
            this._firmCodeTextBox.ReadOnly = true;
            // 
            // _expirationTimeTextBox
            // 
            this._expirationTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._expirationTimeTextBox, "_expirationTimeTextBox");
            this._expirationTimeTextBox.Name = "_expirationTimeTextBox";
            this._expirationTimeTextBox.ReadOnly = true;
            // 
            // _activationTimeTextBox
            // 
            this._activationTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._activationTimeTextBox, "_activationTimeTextBox");
            this._activationTimeTextBox.Name = "_activationTimeTextBox";
            this._activationTimeTextBox.ReadOnly = true;
            // 
            // _featureMapTextBox
            // 
            this._featureMapTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._featureMapTextBox, "_featureMapTextBox");
            this._featureMapTextBox.Name = "_featureMapTextBox";
            this._featureMapTextBox.ReadOnly = true;
            // 
            // _usagePeriodTextBox
            // 
            this._usagePeriodTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._usagePeriodTextBox, "_usagePeriodTextBox");
            this._usagePeriodTextBox.Name = "_usagePeriodTextBox";
            this._usagePeriodTextBox.ReadOnly = true;
            // 
            // _unitCounterTextBox
            // 
            this._unitCounterTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._unitCounterTextBox, "_unitCounterTextBox");
            this._unitCounterTextBox.Name = "_unitCounterTextBox";
            this._unitCounterTextBox.ReadOnly = true;
            // 
            // _companyTextBox
            // 
            this._companyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._companyTextBox, "_companyTextBox");
            this._companyTextBox.Name = "_companyTextBox";
            this._companyTextBox.ReadOnly = true;
            // 
            // _licenseQuantityTextBox
            // 
            this._licenseQuantityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._licenseQuantityTextBox, "_licenseQuantityTextBox");
            this._licenseQuantityTextBox.Name = "_licenseQuantityTextBox";
            this._licenseQuantityTextBox.ReadOnly = true;
            // 
            // _nameTextBox
            // 
            this._nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.Name = "label12";
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _productView
            // 
            this._productView.AllowColumnReorder = false;
            this._productView.AutoRestoreSelection = false;
            this._productView.BackColor = System.Drawing.SystemColors.Window;
            this._productView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._productView.DoNotShrinkColumnsAutomatically = false;
            this._productView.ForceFocusOnClick = false;
            this._productView.GridLines = false;
            this._productView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._productView.HideSelection = false;
            this._productView.ImmediateEdit = false;
            this._productView.Indent = 20;
            this._productView.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._productView, "_productView");
            this._productView.Model = null;
            this._productView.MultiSelect = false;
            this._productView.Name = "_productView";
            this._productView.NoSearchStrings = false;
            this._productView.OpenEditOnDblClk = false;
            this._productView.ReadOnly = false;
            this._productView.Scrollable = true;
            this._productView.ShowLines = false;
            this._productView.ShowPlusMinus = false;
            this._productView.ShowRootLines = false;
            this._productView.ToggleOnDblClk = false;
            this._productView.SelectionChanged += new System.EventHandler(this._productView_SelectionChanged);
            // 
            // _dongleComboBox
            // 
            resources.ApplyResources(this._dongleComboBox, "_dongleComboBox");
            this._dongleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._dongleComboBox.FormattingEnabled = true;
            this._dongleComboBox.Name = "_dongleComboBox";
            this._dongleComboBox.SelectedIndexChanged += new System.EventHandler(this._dongleComboBox_SelectedIndexChanged);
            // 
            // _blinkButton
            // 
            resources.ApplyResources(this._blinkButton, "_blinkButton");
            this._blinkButton.Name = "_blinkButton";
            this._blinkButton.UseVisualStyleBackColor = true;
            this._blinkButton.Click += new System.EventHandler(this._blinkButton_Click);
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _refreshButton
            // 
            resources.ApplyResources(this._refreshButton, "_refreshButton");
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.UseVisualStyleBackColor = true;
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
            // 
            // _updateLicensesButton
            // 
            resources.ApplyResources(this._updateLicensesButton, "_updateLicensesButton");
            this._updateLicensesButton.Name = "_updateLicensesButton";
            this._updateLicensesButton.UseVisualStyleBackColor = true;
            this._updateLicensesButton.Click += new System.EventHandler(this._updateLicensesButton_Click);
            // 
            // _btnReturnLicense
            // 
            resources.ApplyResources(this._btnReturnLicense, "_btnReturnLicense");
            this._btnReturnLicense.Name = "_btnReturnLicense";
            this._btnReturnLicense.UseVisualStyleBackColor = true;
            this._btnReturnLicense.Click += new System.EventHandler(this.OnBtnReturnLicenseClick);
            // 
            // LicenseManagerDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._btnReturnLicense);
            this.Controls.Add(this._updateLicensesButton);
            this.Controls.Add(this._refreshButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(groupBox1);
            this.Controls.Add(this._blinkButton);
            this.Controls.Add(label1);
            this.Controls.Add(this._dongleComboBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseManagerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._redPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._yellowPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._greenPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox _dongleComboBox;
        private System.Windows.Forms.Button _blinkButton;
        private System.Windows.Forms.Button _closeButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _productView;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.TextBox _activationTimeTextBox;
        private System.Windows.Forms.TextBox _featureMapTextBox;
        private System.Windows.Forms.TextBox _usagePeriodTextBox;
        private System.Windows.Forms.TextBox _unitCounterTextBox;
        private System.Windows.Forms.TextBox _companyTextBox;
        private System.Windows.Forms.TextBox _licenseQuantityTextBox;
        private System.Windows.Forms.TextBox _descriptionTextBox;
        private System.Windows.Forms.TextBox _productCodeTextBox;
        private System.Windows.Forms.TextBox _firmCodeTextBox;
        private System.Windows.Forms.TextBox _expirationTimeTextBox;
        private System.Windows.Forms.Button _refreshButton;
        private System.Windows.Forms.PictureBox _redPictureBox;
        private System.Windows.Forms.PictureBox _yellowPictureBox;
        private System.Windows.Forms.PictureBox _greenPictureBox;
        private System.Windows.Forms.Button _updateLicensesButton;
        private System.Windows.Forms.Button _btnReturnLicense;
    }
}
