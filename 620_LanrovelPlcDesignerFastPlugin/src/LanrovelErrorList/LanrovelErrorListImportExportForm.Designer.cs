using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    partial class LanrovelErrorListImportExportForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanrovelErrorListImportExportForm));
            label1 = new Label();
            label2 = new Label();
            tbImportFileName = new TextBox();
            tbExportFileName = new TextBox();
            groupBox1 = new GroupBox();
            rbImport = new RadioButton();
            btImportFileName = new Button();
            btExportFileName = new Button();
            rbImportReplacementFile = new RadioButton();
            rbExport = new RadioButton();
            rbExportOnlyDifferences = new RadioButton();
            btOk = new Button();
            btCancel = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(9, 15);
            label1.Name = "label1";
            label1.Size = new Size(170, 13);
            label1.TabIndex = 0;
            label1.Text = "Choose file to compare or to import";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(9, 63);
            label2.Name = "label2";
            label2.Size = new Size(91, 13);
            label2.TabIndex = 1;
            label2.Text = "Choose export file";
            // 
            // tbImportFileName
            // 
            tbImportFileName.Location = new Point(12, 31);
            tbImportFileName.Name = "tbImportFileName";
            tbImportFileName.Size = new Size(312, 20);
            tbImportFileName.TabIndex = 2;
            tbImportFileName.TextChanged += OnTextBoxTextChanged;
            // 
            // tbExportFileName
            // 
            tbExportFileName.Location = new Point(12, 79);
            tbExportFileName.Name = "tbExportFileName";
            tbExportFileName.Size = new Size(312, 20);
            tbExportFileName.TabIndex = 3;
            tbExportFileName.TextChanged += OnTextBoxTextChanged;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(rbExportOnlyDifferences);
            groupBox1.Controls.Add(rbExport);
            groupBox1.Controls.Add(rbImportReplacementFile);
            groupBox1.Controls.Add(rbImport);
            groupBox1.Location = new Point(13, 119);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(348, 136);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            groupBox1.Text = "Import/Export Type";
            // 
            // rbImport
            // 
            rbImport.AutoSize = true;
            rbImport.Checked = true;
            rbImport.Location = new Point(7, 20);
            rbImport.Name = "rbImport";
            rbImport.Size = new Size(54, 17);
            rbImport.TabIndex = 0;
            rbImport.Text = "Import";
            rbImport.UseVisualStyleBackColor = true;
            rbImport.CheckedChanged += rbImport_CheckedChanged;
            // 
            // btImportFileName
            // 
            btImportFileName.Location = new Point(332, 30);
            btImportFileName.Name = "btImportFileName";
            btImportFileName.Size = new Size(29, 23);
            btImportFileName.TabIndex = 5;
            btImportFileName.Text = "...";
            btImportFileName.UseVisualStyleBackColor = true;
            btImportFileName.Click += _btChooseFile_Click;
            // 
            // btExportFileName
            // 
            btExportFileName.Location = new Point(332, 78);
            btExportFileName.Name = "btExportFileName";
            btExportFileName.Size = new Size(29, 23);
            btExportFileName.TabIndex = 6;
            btExportFileName.Text = "...";
            btExportFileName.UseVisualStyleBackColor = true;
            btExportFileName.Click += _btExportFile_Click;
            // 
            // rbImportReplacementFile
            // 
            rbImportReplacementFile.AutoSize = true;
            rbImportReplacementFile.Location = new Point(7, 43);
            rbImportReplacementFile.Name = "rbImportReplacementFile";
            rbImportReplacementFile.Size = new Size(131, 17);
            rbImportReplacementFile.TabIndex = 1;
            rbImportReplacementFile.Text = "Import replacement file";
            rbImportReplacementFile.UseVisualStyleBackColor = true;
            rbImportReplacementFile.CheckedChanged += rbImportReplacement_CheckedChanged;
            // 
            // rbExport
            // 
            rbExport.AutoSize = true;
            rbExport.Location = new Point(7, 66);
            rbExport.Name = "rbExport";
            rbExport.Size = new Size(55, 17);
            rbExport.TabIndex = 2;
            rbExport.Text = "Export";
            rbExport.UseVisualStyleBackColor = true;
            rbExport.CheckedChanged += rbExport_CheckedChanged;
            // 
            // rbExportOnlyDifferences
            // 
            rbExportOnlyDifferences.AutoSize = true;
            rbExportOnlyDifferences.Location = new Point(7, 89);
            rbExportOnlyDifferences.Name = "rbExportOnlyDifferences";
            rbExportOnlyDifferences.Size = new Size(152, 17);
            rbExportOnlyDifferences.TabIndex = 3;
            rbExportOnlyDifferences.Text = "Export only text differences";
            rbExportOnlyDifferences.UseVisualStyleBackColor = true;
            rbExportOnlyDifferences.CheckedChanged += rbExportOnlyDifferences_CheckedChanged;
            // 
            // btOk
            // 
            btOk.DialogResult = DialogResult.OK;
            btOk.Enabled = false;
            btOk.Location = new Point(201, 273);
            btOk.Name = "btOk";
            btOk.Size = new Size(75, 23);
            btOk.TabIndex = 7;
            btOk.Text = "&OK";
            btOk.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(286, 273);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(75, 23);
            btCancel.TabIndex = 8;
            btCancel.Text = "&Cancel";
            btCancel.UseVisualStyleBackColor = true;
            // 
            // LanrovelErrorListImportExportForm
            // 
            AcceptButton = btOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(379, 314);
            Controls.Add(btCancel);
            Controls.Add(btOk);
            Controls.Add(btExportFileName);
            Controls.Add(btImportFileName);
            Controls.Add(groupBox1);
            Controls.Add(tbExportFileName);
            Controls.Add(tbImportFileName);
            Controls.Add(label2);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LanrovelErrorListImportExportForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import/Export";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbImportFileName;
        private System.Windows.Forms.TextBox tbExportFileName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbExportOnlyDifferences;
        private System.Windows.Forms.RadioButton rbExport;
        private System.Windows.Forms.RadioButton rbImportReplacementFile;
        private System.Windows.Forms.RadioButton rbImport;
        private System.Windows.Forms.Button btImportFileName;
        private System.Windows.Forms.Button btExportFileName;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;
    }
}
