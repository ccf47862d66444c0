namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    partial class PointTableProperty
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelPointTable;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.TextBox textBoxPointTable;
        private System.Windows.Forms.DataGridView dataGridViewPointTableImportTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn legacyColumnIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn legacyColumnX;
        private System.Windows.Forms.DataGridViewTextBoxColumn legacyColumnY;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox checkBoxOneToOne;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnX;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnY;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnA;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PointTableProperty));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.labelPointTable = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.textBoxPointTable = new System.Windows.Forms.TextBox();
            this.dataGridViewPointTableImportTable = new System.Windows.Forms.DataGridView();
            this.columnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonExport = new System.Windows.Forms.Button();
            this.legacyColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.legacyColumnX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.legacyColumnY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkBoxOneToOne = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPointTableImportTable)).BeginInit();
            this.SuspendLayout();
            // 
            // labelPointTable
            // 
            resources.ApplyResources(this.labelPointTable, "labelPointTable");
            this.labelPointTable.Name = "labelPointTable";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Image = global::Lanrovel.Motion.Gui.Properties.Resources.ImageResource07;
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.toolTip.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.ButtonImport_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Image = global::Lanrovel.Motion.Gui.Properties.Resources.ImageResource23;
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.toolTip.SetToolTip(this.buttonImport, resources.GetString("buttonImport.ToolTip"));
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.ButtonExport_Click);
            // 
            // textBoxPointTable
            // 
            resources.ApplyResources(this.textBoxPointTable, "textBoxPointTable");
            this.textBoxPointTable.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxPointTable.Name = "textBoxPointTable";
            this.textBoxPointTable.ReadOnly = true;
            this.textBoxPointTable.TextChanged += new System.EventHandler(this.TextBoxPointTable_TextChanged);
            this.textBoxPointTable.Enter += new System.EventHandler(this.TextBoxPointTable_Enter);
            this.textBoxPointTable.Leave += new System.EventHandler(this.TextBoxPointTable_Leave);
            this.textBoxPointTable.Resize += new System.EventHandler(this.TextBoxPointTable_Resize);
            // 
            // dataGridViewPointTableImportTable
            // 
            this.dataGridViewPointTableImportTable.AllowUserToAddRows = false;
            this.dataGridViewPointTableImportTable.AllowUserToDeleteRows = false;
            this.dataGridViewPointTableImportTable.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridViewPointTableImportTable, "dataGridViewPointTableImportTable");
            this.dataGridViewPointTableImportTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPointTableImportTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnIndex,
            this.columnX,
            this.columnY,
            this.columnA});
            this.dataGridViewPointTableImportTable.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewPointTableImportTable.MultiSelect = false;
            this.dataGridViewPointTableImportTable.Name = "dataGridViewPointTableImportTable";
            this.dataGridViewPointTableImportTable.ReadOnly = true;
            this.dataGridViewPointTableImportTable.RowHeadersVisible = false;
            this.dataGridViewPointTableImportTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToFirstHeader;
            this.dataGridViewPointTableImportTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // columnIndex
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnIndex.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.columnIndex, "columnIndex");
            this.columnIndex.Name = "columnIndex";
            this.columnIndex.ReadOnly = true;
            // 
            // columnX
            // 
            this.columnX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnX.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.columnX, "columnX");
            this.columnX.Name = "columnX";
            this.columnX.ReadOnly = true;
            // 
            // columnY
            // 
            this.columnY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnY.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.columnY, "columnY");
            this.columnY.Name = "columnY";
            this.columnY.ReadOnly = true;
            // 
            // columnA
            // 
            this.columnA.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnA.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.columnA, "columnA");
            this.columnA.Name = "columnA";
            this.columnA.ReadOnly = true;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.RestoreDirectory = true;
            // 
            // buttonExport
            // 
            this.buttonExport.Image = global::Lanrovel.Motion.Gui.Properties.Resources.ImageResource13;
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.toolTip.SetToolTip(this.buttonExport, resources.GetString("buttonExport.ToolTip"));
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.ButtonExportPointTable_Click);
            // 
            // legacyColumnIndex
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.legacyColumnIndex.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.legacyColumnIndex, "legacyColumnIndex");
            this.legacyColumnIndex.Name = "legacyColumnIndex";
            this.legacyColumnIndex.ReadOnly = true;
            // 
            // legacyColumnX
            // 
            this.legacyColumnX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.legacyColumnX.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.legacyColumnX, "legacyColumnX");
            this.legacyColumnX.Name = "legacyColumnX";
            this.legacyColumnX.ReadOnly = true;
            // 
            // legacyColumnY
            // 
            this.legacyColumnY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.legacyColumnY.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.legacyColumnY, "legacyColumnY");
            this.legacyColumnY.Name = "legacyColumnY";
            this.legacyColumnY.ReadOnly = true;
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // checkBoxOneToOne
            // 
            resources.ApplyResources(this.checkBoxOneToOne, "checkBoxOneToOne");
            this.checkBoxOneToOne.Image = global::Lanrovel.Motion.Gui.Properties.Resources.ImageResource19;
            this.checkBoxOneToOne.Name = "checkBoxOneToOne";
            this.toolTip.SetToolTip(this.checkBoxOneToOne, resources.GetString("checkBoxOneToOne.ToolTip"));
            this.checkBoxOneToOne.UseVisualStyleBackColor = true;
            this.checkBoxOneToOne.CheckedChanged += new System.EventHandler(this.CheckBoxOneToOne_CheckedChanged);
            // 
            // PointTableProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxOneToOne);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.dataGridViewPointTableImportTable);
            this.Controls.Add(this.textBoxPointTable);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelPointTable);
            this.Name = "PointTableProperty";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPointTableImportTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
