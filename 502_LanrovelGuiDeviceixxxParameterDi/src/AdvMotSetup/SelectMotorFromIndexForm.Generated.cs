/*
 * Builds the motor-selection dialog: filter text boxes, a motor list, a details list, an
 * empty-index notice, a compatibility notice and a load-inertia choice, all inside one panel.
 * Text, size and position come from the form's resources through ApplyResources. Filter edits,
 * list selection, radio toggles, the background worker's events and the form's Shown event are
 * wired to handlers in SelectMotorFromIndexForm.cs.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
    public partial class SelectMotorFromIndexForm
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
                // The italic font is created by the form's constructor, not by the designer, so
                // the container does not own it and it has to be disposed by hand here.
                invalidInputFont.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMotorFromIndexForm));
            this.tbC86 = new System.Windows.Forms.TextBox();
            this.tbMotorName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblC86 = new System.Windows.Forms.Label();
            this.lblMotorName = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.lblRatedPower = new System.Windows.Forms.Label();
            this.tbRatedPowerMin = new System.Windows.Forms.TextBox();
            this.tbRatedPowerMax = new System.Windows.Forms.TextBox();
            this.lblDots = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFilterCriteria = new System.Windows.Forms.Label();
            this.lvMotors = new System.Windows.Forms.ListView();
            this.columnC86 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnRatedPower = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.panelSelectMotor = new System.Windows.Forms.Panel();
            this.panelInertiaMomentofLoad = new System.Windows.Forms.Panel();
            this.pbxLoadMomentOfInertiaWarning = new System.Windows.Forms.PictureBox();
            this.rbtnIgnoreLoadMomentOfInertia = new System.Windows.Forms.RadioButton();
            this.rbtnValueCurrentlySet = new System.Windows.Forms.RadioButton();
            this.lblLoadMomentOfInertia = new System.Windows.Forms.Label();
            this.panelDescriptionIndexIsEmpty = new System.Windows.Forms.Panel();
            this.labelIndexEmptyInfo = new System.Windows.Forms.Label();
            this.pictureBoxIndexEmptyInfo = new System.Windows.Forms.PictureBox();
            this.richTextBoxIndexEmptyInfo = new System.Windows.Forms.RichTextBox();
            this.panelCompatibility = new System.Windows.Forms.Panel();
            this.labelCompatibility = new System.Windows.Forms.Label();
            this.pictureBoxCompatibility = new System.Windows.Forms.PictureBox();
            this.lvDetails = new System.Windows.Forms.ListView();
            this.columnParameter = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnValue = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.btnClose = new System.Windows.Forms.Button();
            this.panelSelectMotor.SuspendLayout();
            this.panelInertiaMomentofLoad.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxLoadMomentOfInertiaWarning)).BeginInit();
            this.panelDescriptionIndexIsEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndexEmptyInfo)).BeginInit();
            this.panelCompatibility.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompatibility)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.tbC86, "tbC86");
            this.tbC86.Name = "tbC86";
            this.tbC86.TextChanged += new System.EventHandler(this.tbC86_TextChanged);
            resources.ApplyResources(this.tbMotorName, "tbMotorName");
            this.tbMotorName.Name = "tbMotorName";
            this.tbMotorName.TextChanged += new System.EventHandler(this.tbMotorName_TextChanged);
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.lblC86, "lblC86");
            this.lblC86.Name = "lblC86";
            resources.ApplyResources(this.lblMotorName, "lblMotorName");
            this.lblMotorName.Name = "lblMotorName";
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            resources.ApplyResources(this.lblRatedPower, "lblRatedPower");
            this.lblRatedPower.Name = "lblRatedPower";
            resources.ApplyResources(this.tbRatedPowerMin, "tbRatedPowerMin");
            this.tbRatedPowerMin.Name = "tbRatedPowerMin";
            this.tbRatedPowerMin.TextChanged += new System.EventHandler(this.tbRatedPowerMin_TextChanged);
            resources.ApplyResources(this.tbRatedPowerMax, "tbRatedPowerMax");
            this.tbRatedPowerMax.Name = "tbRatedPowerMax";
            this.tbRatedPowerMax.TextChanged += new System.EventHandler(this.tbRatedPowerMax_TextChanged);
            resources.ApplyResources(this.lblDots, "lblDots");
            this.lblDots.Name = "lblDots";
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.lblFilterCriteria, "lblFilterCriteria");
            this.lblFilterCriteria.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFilterCriteria.Name = "lblFilterCriteria";
            this.lvMotors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnC86,
            this.columnName,
            this.columnRatedPower});
            this.lvMotors.FullRowSelect = true;
            this.lvMotors.GridLines = true;
            this.lvMotors.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvMotors.HideSelection = false;
            resources.ApplyResources(this.lvMotors, "lvMotors");
            this.lvMotors.MultiSelect = false;
            this.lvMotors.Name = "lvMotors";
            this.lvMotors.UseCompatibleStateImageBehavior = false;
            this.lvMotors.View = System.Windows.Forms.View.Details;
            this.lvMotors.SelectedIndexChanged += new System.EventHandler(this.lvMotors_SelectedIndexChanged);
            resources.ApplyResources(this.columnC86, "columnC86");
            resources.ApplyResources(this.columnName, "columnName");
            resources.ApplyResources(this.columnRatedPower, "columnRatedPower");
            this.panelSelectMotor.Controls.Add(this.panelInertiaMomentofLoad);
            this.panelSelectMotor.Controls.Add(this.panelDescriptionIndexIsEmpty);
            this.panelSelectMotor.Controls.Add(this.panelCompatibility);
            this.panelSelectMotor.Controls.Add(this.lvDetails);
            this.panelSelectMotor.Controls.Add(this.label1);
            this.panelSelectMotor.Controls.Add(this.btnClose);
            this.panelSelectMotor.Controls.Add(this.btnCancel);
            this.panelSelectMotor.Controls.Add(this.lblDots);
            this.panelSelectMotor.Controls.Add(this.btnOK);
            this.panelSelectMotor.Controls.Add(this.lblMotorName);
            this.panelSelectMotor.Controls.Add(this.lblRatedPower);
            this.panelSelectMotor.Controls.Add(this.lblFilterCriteria);
            this.panelSelectMotor.Controls.Add(this.lblC86);
            this.panelSelectMotor.Controls.Add(this.tbMotorName);
            this.panelSelectMotor.Controls.Add(this.tbC86);
            this.panelSelectMotor.Controls.Add(this.tbRatedPowerMax);
            this.panelSelectMotor.Controls.Add(this.tbRatedPowerMin);
            this.panelSelectMotor.Controls.Add(this.lvMotors);
            resources.ApplyResources(this.panelSelectMotor, "panelSelectMotor");
            this.panelSelectMotor.Name = "panelSelectMotor";
            this.panelInertiaMomentofLoad.Controls.Add(this.pbxLoadMomentOfInertiaWarning);
            this.panelInertiaMomentofLoad.Controls.Add(this.rbtnIgnoreLoadMomentOfInertia);
            this.panelInertiaMomentofLoad.Controls.Add(this.rbtnValueCurrentlySet);
            this.panelInertiaMomentofLoad.Controls.Add(this.lblLoadMomentOfInertia);
            resources.ApplyResources(this.panelInertiaMomentofLoad, "panelInertiaMomentofLoad");
            this.panelInertiaMomentofLoad.Name = "panelInertiaMomentofLoad";
            this.pbxLoadMomentOfInertiaWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup.Resource.message_warning_20x20;
            resources.ApplyResources(this.pbxLoadMomentOfInertiaWarning, "pbxLoadMomentOfInertiaWarning");
            this.pbxLoadMomentOfInertiaWarning.Name = "pbxLoadMomentOfInertiaWarning";
            this.pbxLoadMomentOfInertiaWarning.TabStop = false;
            resources.ApplyResources(this.rbtnIgnoreLoadMomentOfInertia, "rbtnIgnoreLoadMomentOfInertia");
            this.rbtnIgnoreLoadMomentOfInertia.Name = "rbtnIgnoreLoadMomentOfInertia";
            this.rbtnIgnoreLoadMomentOfInertia.UseVisualStyleBackColor = true;
            this.rbtnIgnoreLoadMomentOfInertia.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            resources.ApplyResources(this.rbtnValueCurrentlySet, "rbtnValueCurrentlySet");
            this.rbtnValueCurrentlySet.Name = "rbtnValueCurrentlySet";
            this.rbtnValueCurrentlySet.UseVisualStyleBackColor = true;
            this.rbtnValueCurrentlySet.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            resources.ApplyResources(this.lblLoadMomentOfInertia, "lblLoadMomentOfInertia");
            this.lblLoadMomentOfInertia.Name = "lblLoadMomentOfInertia";
            resources.ApplyResources(this.panelDescriptionIndexIsEmpty, "panelDescriptionIndexIsEmpty");
            this.panelDescriptionIndexIsEmpty.BackColor = System.Drawing.SystemColors.Control;
            this.panelDescriptionIndexIsEmpty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDescriptionIndexIsEmpty.Controls.Add(this.labelIndexEmptyInfo);
            this.panelDescriptionIndexIsEmpty.Controls.Add(this.pictureBoxIndexEmptyInfo);
            this.panelDescriptionIndexIsEmpty.Controls.Add(this.richTextBoxIndexEmptyInfo);
            this.panelDescriptionIndexIsEmpty.Name = "panelDescriptionIndexIsEmpty";
            resources.ApplyResources(this.labelIndexEmptyInfo, "labelIndexEmptyInfo");
            this.labelIndexEmptyInfo.Name = "labelIndexEmptyInfo";
            resources.ApplyResources(this.pictureBoxIndexEmptyInfo, "pictureBoxIndexEmptyInfo");
            this.pictureBoxIndexEmptyInfo.Name = "pictureBoxIndexEmptyInfo";
            this.pictureBoxIndexEmptyInfo.TabStop = false;
            this.richTextBoxIndexEmptyInfo.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxIndexEmptyInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.richTextBoxIndexEmptyInfo, "richTextBoxIndexEmptyInfo");
            this.richTextBoxIndexEmptyInfo.Name = "richTextBoxIndexEmptyInfo";
            this.panelCompatibility.Controls.Add(this.labelCompatibility);
            this.panelCompatibility.Controls.Add(this.pictureBoxCompatibility);
            resources.ApplyResources(this.panelCompatibility, "panelCompatibility");
            this.panelCompatibility.Name = "panelCompatibility";
            resources.ApplyResources(this.labelCompatibility, "labelCompatibility");
            this.labelCompatibility.Name = "labelCompatibility";
            resources.ApplyResources(this.pictureBoxCompatibility, "pictureBoxCompatibility");
            this.pictureBoxCompatibility.Name = "pictureBoxCompatibility";
            this.pictureBoxCompatibility.TabStop = false;
            this.lvDetails.BackColor = System.Drawing.SystemColors.Control;
            this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnParameter,
            this.columnValue});
            this.lvDetails.GridLines = true;
            this.lvDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvDetails.HideSelection = false;
            resources.ApplyResources(this.lvDetails, "lvDetails");
            this.lvDetails.MultiSelect = false;
            this.lvDetails.Name = "lvDetails";
            this.lvDetails.TabStop = false;
            this.lvDetails.UseCompatibleStateImageBehavior = false;
            this.lvDetails.View = System.Windows.Forms.View.Details;
            resources.ApplyResources(this.columnParameter, "columnParameter");
            resources.ApplyResources(this.columnValue, "columnValue");
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panelSelectMotor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectMotorFromIndexForm";
            this.Shown += new System.EventHandler(this.SelectMotorForm_Shown);
            this.panelSelectMotor.ResumeLayout(false);
            this.panelSelectMotor.PerformLayout();
            this.panelInertiaMomentofLoad.ResumeLayout(false);
            this.panelInertiaMomentofLoad.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxLoadMomentOfInertiaWarning)).EndInit();
            this.panelDescriptionIndexIsEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndexEmptyInfo)).EndInit();
            this.panelCompatibility.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompatibility)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox tbC86;
        private System.Windows.Forms.TextBox tbMotorName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblC86;
        private System.Windows.Forms.Label lblMotorName;
        /// <summary>
        /// Started from the Shown handler, so the motor index loads off the UI thread while the
        /// wait label is on screen.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label lblRatedPower;
        private System.Windows.Forms.TextBox tbRatedPowerMin;
        private System.Windows.Forms.TextBox tbRatedPowerMax;
        private System.Windows.Forms.Label lblDots;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblFilterCriteria;
        /// <summary>
        /// Each item's Tag holds its motor description index entry, which the selection property
        /// and the details handler read back.
        /// </summary>
        private System.Windows.Forms.ListView lvMotors;
        private System.Windows.Forms.ColumnHeader columnC86;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnRatedPower;
        private System.Windows.Forms.Panel panelSelectMotor;
        private System.Windows.Forms.ListView lvDetails;
        private System.Windows.Forms.ColumnHeader columnParameter;
        private System.Windows.Forms.ColumnHeader columnValue;
        /// <summary>
        /// Made visible instead of the filters when loading finds no motor entries at all.
        /// </summary>
        private System.Windows.Forms.Panel panelDescriptionIndexIsEmpty;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.RichTextBox richTextBoxIndexEmptyInfo;
        private System.Windows.Forms.PictureBox pictureBoxIndexEmptyInfo;
        private System.Windows.Forms.Label labelIndexEmptyInfo;
        private System.Windows.Forms.Panel panelCompatibility;
        private System.Windows.Forms.PictureBox pictureBoxCompatibility;
        private System.Windows.Forms.Label labelCompatibility;
        /// <summary>
        /// Hidden, with the form shrunk by its height, when no usable load inertia value is passed
        /// to Initialize.
        /// </summary>
        private System.Windows.Forms.Panel panelInertiaMomentofLoad;
        private System.Windows.Forms.PictureBox pbxLoadMomentOfInertiaWarning;
        private System.Windows.Forms.RadioButton rbtnIgnoreLoadMomentOfInertia;
        private System.Windows.Forms.RadioButton rbtnValueCurrentlySet;
        private System.Windows.Forms.Label lblLoadMomentOfInertia;
    }
}
