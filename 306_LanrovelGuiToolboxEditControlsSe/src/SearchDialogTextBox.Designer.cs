namespace Lanrovel.GuiToolbox.EditControls.Search
{
    public partial class SearchDialogTextBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private AutoCompleteTextBox textBox;
        private System.Windows.Forms.PictureBox pictureBoxSearch;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrevious;
        private System.Windows.Forms.Button buttonDelete;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchDialogTextBox));
            this.pictureBoxSearch = new System.Windows.Forms.PictureBox();
            this.lblCount = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.textBox = new AutoCompleteTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxSearch
            // 
            resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
            this.pictureBoxSearch.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.pictureBoxSearch.Image = Lanrovel.GuiToolbox.Properties.Resources.search_16x16;
            this.pictureBoxSearch.Name = "pictureBoxSearch";
            this.pictureBoxSearch.TabStop = false;
            // 
            // lblCount
            // 
            resources.ApplyResources(this.lblCount, "lblCount");
            this.lblCount.Name = "lblCount";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 2000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 2000;
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNext.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.buttonNext.FlatAppearance.BorderSize = 0;
            this.buttonNext.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonNext.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonNext.Image = Lanrovel.GuiToolbox.Properties.Resources.next_16x16;
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            this.buttonNext.MouseHover += new System.EventHandler(this.buttonNext_MouseHover);
            // 
            // buttonPrevious
            // 
            resources.ApplyResources(this.buttonPrevious, "buttonPrevious");
            this.buttonPrevious.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonPrevious.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.buttonPrevious.FlatAppearance.BorderSize = 0;
            this.buttonPrevious.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonPrevious.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonPrevious.Image = Lanrovel.GuiToolbox.Properties.Resources.previous_16x16;
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
            this.buttonPrevious.MouseHover += new System.EventHandler(this.buttonPrevious_MouseHover);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonDelete.FlatAppearance.BorderSize = 0;
            this.buttonDelete.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonDelete.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonDelete.Image = Lanrovel.GuiToolbox.Properties.Resources.delete_16x16;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.IsListVisible = false;
            this.textBox.Name = "textBox";
            this.textBox.TabStop = false;
            this.textBox.Values = null;
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBox.MouseHover += new System.EventHandler(this.textBox_MouseHover);
            this.textBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
            // 
            // SearchDialogTextBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.pictureBoxSearch);
            this.Name = "SearchDialogTextBox";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.SearchDialogTextBox_Load);
            this.Leave += new System.EventHandler(this.SearchDialogTextBox_Leave);
            this.Resize += new System.EventHandler(this.SearchDialogTextBox_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
