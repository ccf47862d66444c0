using Lanrovel.Datalogger.Core.Properties;
namespace Lanrovel.Datalogger.Core.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// WinChannelControl class.
    /// </summary>
    public partial class WinChannelControl
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ComponentDesigner Code")]
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinChannelControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.channelGrid = new DataGridViewExtended();
            this.colColor = new System.Windows.Forms.DataGridViewImageColumn();
            this.colEdit = new System.Windows.Forms.DataGridViewImageColumn();
            this.colDelete = new System.Windows.Forms.DataGridViewImageColumn();
            this.colNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colDeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colChannelName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCodeIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDisplayCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRuler = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDivision = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPosition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.channelGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // channelGrid
            // 
            this.channelGrid.AllowUserToAddRows = false;
            this.channelGrid.AllowUserToDeleteRows = false;
            this.channelGrid.AllowUserToResizeRows = false;
            this.channelGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            this.channelGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.channelGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.channelGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colColor,
            this.colEdit,
            this.colDelete,
            this.colNo,
            this.colVisible,
            this.colDeviceName,
            this.colChannelName,
            this.colCodeIndex,
            this.colDisplayCode,
            this.colValue,
            this.colRuler,
            this.colDifference,
            this.colUnit,
            this.colDivision,
            this.colOffset,
            this.colPosition});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.channelGrid.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.channelGrid, "channelGrid");
            this.channelGrid.Name = "channelGrid";
            this.channelGrid.NavigateNonReadOnlyCell = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.channelGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.channelGrid.RowHeadersVisible = false;
            this.channelGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.channelGrid.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.channelGrid.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.channelGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.channelGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // colColor
            // 
            this.colColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colColor, COLUMN_COLOR);
            this.colColor.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
            this.colColor.Name = COLUMN_COLOR;
            this.colColor.ReadOnly = true;
            // 
            // colEdit
            // 
            this.colEdit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.colEdit, COLUMN_EDITCHANNEL);
            this.colEdit.Image = ((System.Drawing.Image)(resources.GetObject("colEdit.Image")));
            this.colEdit.Name = COLUMN_EDITCHANNEL;
            this.colEdit.ReadOnly = true;
            this.colEdit.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.colDelete, COLUMN_DELETECHANNEL);
            this.colDelete.Image = Resources.ChannelGrid_DeleteDisable;
            this.colDelete.Name = COLUMN_DELETECHANNEL;
            this.colDelete.ReadOnly = true;
            this.colDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colNo
            // 
            this.colNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colNo.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.colNo, COLUMN_CHANNEL);
            this.colNo.Name = COLUMN_CHANNEL;
            this.colNo.ReadOnly = true;
            this.colNo.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colVisible
            // 
            this.colVisible.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colVisible.FalseValue = false;
            resources.ApplyResources(this.colVisible, COLUMN_ENABLED);
            this.colVisible.Name = COLUMN_ENABLED;
            this.colVisible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colVisible.TrueValue = true;
            // 
            // colDeviceName
            // 
            this.colDeviceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
            this.colDeviceName.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.colDeviceName, COLUMN_DEVICE);
            this.colDeviceName.Name = COLUMN_DEVICE;
            this.colDeviceName.ReadOnly = true;
            this.colDeviceName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colChannelName
            // 
            this.colChannelName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            this.colChannelName.DefaultCellStyle = dataGridViewCellStyle6;
            this.colChannelName.FillWeight = 200F;
            resources.ApplyResources(this.colChannelName, COLUMN_VARIABLE);
            this.colChannelName.Name = COLUMN_VARIABLE;
            this.colChannelName.ReadOnly = true;
            this.colChannelName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colCodeIndex
            // 
            this.colCodeIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCodeIndex.FillWeight = 50F;
            resources.ApplyResources(this.colCodeIndex, COLUMN_CODE);
            this.colCodeIndex.Name = COLUMN_CODE;
            this.colCodeIndex.ReadOnly = true;
            this.colCodeIndex.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCodeIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colDisplayCode
            // 
            this.colDisplayCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDisplayCode.FillWeight = 150F;
            resources.ApplyResources(this.colDisplayCode, COLUMN_DISPLAYCODE);
            this.colDisplayCode.Name = COLUMN_DISPLAYCODE;
            this.colDisplayCode.ReadOnly = true;
            this.colDisplayCode.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDisplayCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.FillWeight = 150F;
            resources.ApplyResources(this.colValue, COLUMN_VALUE);
            this.colValue.Name = COLUMN_VALUE;
            this.colValue.ReadOnly = true;
            this.colValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colRuler
            // 
            this.colRuler.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRuler.FillWeight = 150F;
            resources.ApplyResources(this.colRuler, COLUMN_RULERVALUE);
            this.colRuler.Name = COLUMN_RULERVALUE;
            this.colRuler.ReadOnly = true;
            this.colRuler.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colRuler.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colDifference
            // 
            this.colDifference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDifference.FillWeight = 150F;
            resources.ApplyResources(this.colDifference, COLUMN_RULERDIFFERENCE);
            this.colDifference.Name = COLUMN_RULERDIFFERENCE;
            this.colDifference.ReadOnly = true;
            this.colDifference.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDifference.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colUnit
            // 
            this.colUnit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUnit.FillWeight = 50F;
            resources.ApplyResources(this.colUnit, COLUMN_UNIT);
            this.colUnit.Name = COLUMN_UNIT;
            this.colUnit.ReadOnly = true;
            this.colUnit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colUnit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colDivision
            // 
            this.colDivision.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDivision.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colDivision.FillWeight = 50F;
            resources.ApplyResources(this.colDivision, COLUMN_DIVISION);
            this.colDivision.Name = COLUMN_DIVISION;
            // 
            // colOffset
            // 
            this.colOffset.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colOffset, COLUMN_OFFSET);
            this.colOffset.Name = COLUMN_OFFSET;
            // 
            // colPosition
            // 
            this.colPosition.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colPosition, COLUMN_POSITION);
            this.colPosition.Name = COLUMN_POSITION;
            // 
            // WinChannelControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.channelGrid);
            this.Name = "WinChannelControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.channelGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private DataGridViewExtended channelGrid;
        private System.Windows.Forms.DataGridViewImageColumn colColor;
        private System.Windows.Forms.DataGridViewImageColumn colEdit;
        private System.Windows.Forms.DataGridViewImageColumn colDelete;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colVisible;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDeviceName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colChannelName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCodeIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisplayCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRuler;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewComboBoxColumn colDivision;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPosition;
    }
}
