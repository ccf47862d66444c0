using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.Print
{
    partial class PrintUserDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintUserDialog));
            this.rbAll = new RadioButton();
            this.groupBoxPrintRange = new System.Windows.Forms.GroupBox();
            this.rbPages = new RadioButton();
            this.rbSelection = new RadioButton();
            this.lblFrom = new Label();
            this.txtFrom = new TextBox();
            this.lblTo = new Label();
            this.txtTo = new TextBox();
            this.pictureBox = new PictureBox();
            this.label10 = new Label();
            this.updownCopies = new NumericUpDown();
            this.cbCollate = new CheckBox();
            this.groupBoxCopies = new System.Windows.Forms.GroupBox();
            this.cbPrintToFile = new CheckBox();
            this.grpOther = new System.Windows.Forms.GroupBox();
            this.buttonPreview = new Button();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.printerSelectionControl = new PrinterSelectionControl();
            this.groupBoxPrintRange.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            ((ISupportInitialize)(this.updownCopies)).BeginInit();
            this.groupBoxCopies.SuspendLayout();
            this.grpOther.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbAll
            // 
            this.rbAll.Checked = true;
            resources.ApplyResources(this.rbAll, "rbAll");
            this.rbAll.Name = "rbAll";
            this.rbAll.TabStop = true;
            this.rbAll.CheckedChanged += new EventHandler(this.rbAll_CheckedChanged);
            // 
            // groupBoxPrintRange
            // 
            this.groupBoxPrintRange.Controls.Add(this.rbAll);
            this.groupBoxPrintRange.Controls.Add(this.rbPages);
            this.groupBoxPrintRange.Controls.Add(this.rbSelection);
            this.groupBoxPrintRange.Controls.Add(this.lblFrom);
            this.groupBoxPrintRange.Controls.Add(this.txtFrom);
            this.groupBoxPrintRange.Controls.Add(this.lblTo);
            this.groupBoxPrintRange.Controls.Add(this.txtTo);
            resources.ApplyResources(this.groupBoxPrintRange, "groupBoxPrintRange");
            this.groupBoxPrintRange.Name = "groupBoxPrintRange";
            this.groupBoxPrintRange.TabStop = false;
            // 
            // rbPages
            // 
            resources.ApplyResources(this.rbPages, "rbPages");
            this.rbPages.Name = "rbPages";
            // 
            // rbSelection
            // 
            resources.ApplyResources(this.rbSelection, "rbSelection");
            this.rbSelection.Name = "rbSelection";
            // 
            // lblFrom
            // 
            resources.ApplyResources(this.lblFrom, "lblFrom");
            this.lblFrom.Name = "lblFrom";
            // 
            // txtFrom
            // 
            resources.ApplyResources(this.txtFrom, "txtFrom");
            this.txtFrom.Name = "txtFrom";
            // 
            // lblTo
            // 
            resources.ApplyResources(this.lblTo, "lblTo");
            this.lblTo.Name = "lblTo";
            // 
            // txtTo
            // 
            resources.ApplyResources(this.txtTo, "txtTo");
            this.txtTo.Name = "txtTo";
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // updownCopies
            // 
            resources.ApplyResources(this.updownCopies, "updownCopies");
            this.updownCopies.Minimum = new decimal(new int[] {1,
            0,
            0,
            0});
            this.updownCopies.Name = "updownCopies";
            this.updownCopies.Value = new decimal(new int[] {1,
            0,
            0,
            0});
            this.updownCopies.ValueChanged += new EventHandler(this.upDown_ValueChanged);
            // 
            // cbCollate
            // 
            resources.ApplyResources(this.cbCollate, "cbCollate");
            this.cbCollate.Name = "cbCollate";
            // 
            // groupBoxCopies
            // 
            this.groupBoxCopies.Controls.Add(this.pictureBox);
            this.groupBoxCopies.Controls.Add(this.label10);
            this.groupBoxCopies.Controls.Add(this.updownCopies);
            this.groupBoxCopies.Controls.Add(this.cbCollate);
            resources.ApplyResources(this.groupBoxCopies, "groupBoxCopies");
            this.groupBoxCopies.Name = "groupBoxCopies";
            this.groupBoxCopies.TabStop = false;
            // 
            // cbPrintToFile
            // 
            resources.ApplyResources(this.cbPrintToFile, "cbPrintToFile");
            this.cbPrintToFile.Name = "cbPrintToFile";
            this.cbPrintToFile.UseVisualStyleBackColor = true;
            // 
            // grpOther
            // 
            this.grpOther.Controls.Add(this.cbPrintToFile);
            resources.ApplyResources(this.grpOther, "grpOther");
            this.grpOther.Name = "grpOther";
            this.grpOther.TabStop = false;
            // 
            // buttonPreview
            // 
            resources.ApplyResources(this.buttonPreview, "buttonPreview");
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new EventHandler(this.buttonPreview_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.ButtonOkOnClick);
            // 
            // printerSelectionControl
            // 
            resources.ApplyResources(this.printerSelectionControl, "printerSelectionControl");
            this.printerSelectionControl.Name = "printerSelectionControl";
            // 
            // PrintUserDialog
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonPreview);
            this.Controls.Add(this.printerSelectionControl);
            this.Controls.Add(this.grpOther);
            this.Controls.Add(this.groupBoxCopies);
            this.Controls.Add(this.groupBoxPrintRange);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintUserDialog";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.PrintUserDialog_Load);
            this.groupBoxPrintRange.ResumeLayout(false);
            this.groupBoxPrintRange.PerformLayout();
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            ((ISupportInitialize)(this.updownCopies)).EndInit();
            this.groupBoxCopies.ResumeLayout(false);
            this.groupBoxCopies.PerformLayout();
            this.grpOther.ResumeLayout(false);
            this.grpOther.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private RadioButton rbAll;
        private System.Windows.Forms.GroupBox groupBoxPrintRange;
        private RadioButton rbPages;
        private RadioButton rbSelection;
        private Label lblFrom;
        private TextBox txtFrom;
        private Label lblTo;
        private TextBox txtTo;
        private PictureBox pictureBox;
        private Label label10;
        private NumericUpDown updownCopies;
        private CheckBox cbCollate;
        private System.Windows.Forms.GroupBox groupBoxCopies;
        private CheckBox cbPrintToFile;
        private System.Windows.Forms.GroupBox grpOther;
        private PrinterSelectionControl printerSelectionControl;
        private Button buttonPreview;
        private Button buttonCancel;
        private Button buttonOk;
    }
}
