using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public sealed partial class SignalSourceSelectionView
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Panel SearchPanel;
        internal System.Windows.Forms.TextBox SearchInputTextBox;
        private System.Windows.Forms.DataGridView SignalSourcesDataGridView;
        private System.Windows.Forms.TabControl SignalSourceCollectionsTabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox UsedFunctionBlocksFilterCheckBox;
        private System.Windows.Forms.PictureBox SearchStatePictureBox;
        private System.Windows.Forms.Button ExternalSignalSourcesLoadButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FunctionBlockNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Unit;
        private System.Windows.Forms.DataGridViewTextBoxColumn TypeColumn;
        private System.Windows.Forms.TreeView MenuTreeView;
        private System.Windows.Forms.SplitContainer SplitContainerView;
        private System.Windows.Forms.ImageList ImageList;
        private System.Windows.Forms.ImageList imageListTabPage;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalSourceSelectionView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.SearchPanel = new System.Windows.Forms.Panel();
            this.ExternalSignalSourcesLoadButton = new System.Windows.Forms.Button();
            this.SearchStatePictureBox = new System.Windows.Forms.PictureBox();
            this.UsedFunctionBlocksFilterCheckBox = new System.Windows.Forms.CheckBox();
            this.SearchInputTextBox = new System.Windows.Forms.TextBox();
            this.SignalSourcesDataGridView = new System.Windows.Forms.DataGridView();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FunctionBlockNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SignalSourceCollectionsTabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.SplitContainerView = new System.Windows.Forms.SplitContainer();
            this.MenuTreeView = new System.Windows.Forms.TreeView();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.imageListTabPage = new System.Windows.Forms.ImageList(this.components);
            this.SearchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchStatePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignalSourcesDataGridView)).BeginInit();
            this.SignalSourceCollectionsTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerView)).BeginInit();
            this.SplitContainerView.Panel1.SuspendLayout();
            this.SplitContainerView.Panel2.SuspendLayout();
            this.SplitContainerView.SuspendLayout();
            this.SuspendLayout();
            // 
            // SearchPanel
            // 
            this.SearchPanel.BackColor = System.Drawing.Color.Gainsboro;
            this.SearchPanel.Controls.Add(this.ExternalSignalSourcesLoadButton);
            this.SearchPanel.Controls.Add(this.SearchStatePictureBox);
            this.SearchPanel.Controls.Add(this.UsedFunctionBlocksFilterCheckBox);
            this.SearchPanel.Controls.Add(this.SearchInputTextBox);
            resources.ApplyResources(this.SearchPanel, "SearchPanel");
            this.SearchPanel.Name = "SearchPanel";
            // 
            // ExternalSignalSourcesLoadButton
            // 
            resources.ApplyResources(this.ExternalSignalSourcesLoadButton, "ExternalSignalSourcesLoadButton");
            this.ExternalSignalSourcesLoadButton.Name = "ExternalSignalSourcesLoadButton";
            this.ExternalSignalSourcesLoadButton.UseVisualStyleBackColor = true;
            this.ExternalSignalSourcesLoadButton.Click += new System.EventHandler(this.ExternalSignalSourcesLoadButton_Click);
            // 
            // SearchStatePictureBox
            // 
            resources.ApplyResources(this.SearchStatePictureBox, "SearchStatePictureBox");
            this.SearchStatePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SearchStatePictureBox.Image = global::Lanrovel.Oscilloscope2.Implementations.View.ViewResources.Search_16x16;
            this.SearchStatePictureBox.Name = "SearchStatePictureBox";
            this.SearchStatePictureBox.TabStop = false;
            this.SearchStatePictureBox.Click += new System.EventHandler(this.SearchStatePictureBox_Click);

            this.SearchStatePictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.SearchStatePictureBox_Paint);
            // 
            // UsedFunctionBlocksFilterCheckBox
            // 
            resources.ApplyResources(this.UsedFunctionBlocksFilterCheckBox, "UsedFunctionBlocksFilterCheckBox");
            this.UsedFunctionBlocksFilterCheckBox.Name = "UsedFunctionBlocksFilterCheckBox";
            this.UsedFunctionBlocksFilterCheckBox.UseVisualStyleBackColor = true;
            this.UsedFunctionBlocksFilterCheckBox.CheckedChanged += new System.EventHandler(this.UsedFunctionBlocksFilterCheckBox_CheckedChanged);
            // 
            // SearchInputTextBox
            // 
            resources.ApplyResources(this.SearchInputTextBox, "SearchInputTextBox");
            this.SearchInputTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.SearchInputTextBox.Name = "SearchInputTextBox";
            this.SearchInputTextBox.TextChanged += new System.EventHandler(this.SearchInputTextBox_TextChanged);
            this.SearchInputTextBox.Enter += new System.EventHandler(this.SearchInputTextBox_Enter);
            this.SearchInputTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SignalSourceSelectionView_KeyDown);
            this.SearchInputTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SearchInputTextBox_KeyUp);
            this.SearchInputTextBox.Leave += new System.EventHandler(this.SearchInputTextBox_Leave);
            // 
            // SignalSourcesDataGridView
            // 
            this.SignalSourcesDataGridView.AllowUserToAddRows = false;
            this.SignalSourcesDataGridView.AllowUserToDeleteRows = false;
            this.SignalSourcesDataGridView.AllowUserToResizeRows = false;
            this.SignalSourcesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.SignalSourcesDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SignalSourcesDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.SignalSourcesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SignalSourcesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn,
            this.FunctionBlockNameColumn,
            this.Unit,
            this.TypeColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.SignalSourcesDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.SignalSourcesDataGridView, "SignalSourcesDataGridView");
            this.SignalSourcesDataGridView.MultiSelect = false;
            this.SignalSourcesDataGridView.Name = "SignalSourcesDataGridView";
            this.SignalSourcesDataGridView.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SignalSourcesDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.SignalSourcesDataGridView.RowHeadersVisible = false;
            this.SignalSourcesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.SignalSourcesDataGridView.ShowCellToolTips = false;
            this.SignalSourcesDataGridView.ShowEditingIcon = false;
            this.SignalSourcesDataGridView.ShowRowErrors = false;
            this.SignalSourcesDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SignalSourcesDataGridView_CellDoubleClick);
            this.SignalSourcesDataGridView.SelectionChanged += new System.EventHandler(this.SignalSourcesDataGridView_SelectionChanged);
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.FillWeight = 86.52483F;
            resources.ApplyResources(this.NameColumn, "NameColumn");
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;

          
            // 
            // FunctionBlockNameColumn
            // 
            resources.ApplyResources(this.FunctionBlockNameColumn, "FunctionBlockNameColumn");
            this.FunctionBlockNameColumn.Name = "FunctionBlockNameColumn";
            this.FunctionBlockNameColumn.ReadOnly = true;


           
            // 
            // Unit
            // 
            this.Unit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.Unit.FillWeight = 113.4752F;
            resources.ApplyResources(this.Unit, "Unit");
            this.Unit.Name = "Unit";
            this.Unit.ReadOnly = true;
            // 
            // TypeColumn
            // 
            this.TypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.TypeColumn, "TypeColumn");
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            // 
            // SignalSourceCollectionsTabControl
            // 
            this.SignalSourceCollectionsTabControl.Controls.Add(this.tabPage1);
            resources.ApplyResources(this.SignalSourceCollectionsTabControl, "SignalSourceCollectionsTabControl");
            this.SignalSourceCollectionsTabControl.ImageList = this.imageListTabPage;
            this.SignalSourceCollectionsTabControl.Name = "SignalSourceCollectionsTabControl";
            this.SignalSourceCollectionsTabControl.SelectedIndex = 0;
            this.SignalSourceCollectionsTabControl.SelectedIndexChanged += new System.EventHandler(this.SignalSourceCollectionsTabControl_SelectedIndexChanged);
            this.SignalSourceCollectionsTabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.SignalSourceCollectionsTabControl_Selecting);
            this.SignalSourceCollectionsTabControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SignalSourceCollectionsTabControl_KeyDown);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.SplitContainerView);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // SplitContainerView
            // 
            resources.ApplyResources(this.SplitContainerView, "SplitContainerView");
            this.SplitContainerView.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitContainerView.Name = "SplitContainerView";
            // 
            // SplitContainerView.Panel1
            // 
            this.SplitContainerView.Panel1.Controls.Add(this.MenuTreeView);
            // 
            // SplitContainerView.Panel2
            // 
            this.SplitContainerView.Panel2.Controls.Add(this.SignalSourcesDataGridView);
            // 
            // MenuTreeView
            // 
            this.MenuTreeView.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.MenuTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.MenuTreeView, "MenuTreeView");
            this.MenuTreeView.ImageList = this.ImageList;
            this.MenuTreeView.Name = "MenuTreeView";
            // 
            // ImageList
            // 
            this.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.ImageList, "ImageList");
            this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListTabPage
            // 
            this.imageListTabPage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTabPage.ImageStream")));
            this.imageListTabPage.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTabPage.Images.SetKeyName(0, "Information.png");
            // 
            // SignalSourceSelectionView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SignalSourceCollectionsTabControl);
            this.Controls.Add(this.SearchPanel);
            this.Name = "SignalSourceSelectionView";
            this.SearchPanel.ResumeLayout(false);
            this.SearchPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchStatePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignalSourcesDataGridView)).EndInit();
            this.SignalSourceCollectionsTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.SplitContainerView.Panel1.ResumeLayout(false);
            this.SplitContainerView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerView)).EndInit();
            this.SplitContainerView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
