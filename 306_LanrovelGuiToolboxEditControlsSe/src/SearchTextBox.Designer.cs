using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.GuiToolbox.Properties;

namespace Lanrovel.GuiToolbox.EditControls.Search
{
    partial class SearchTextBox
    {
        private IContainer components;
        private TextBox    textBox;
        private PictureBox pictureBoxSearch;
        private PictureBox pictureBoxDelete;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SearchTextBox));
            this.textBox = new TextBox();
            this.pictureBoxSearch = new PictureBox();
            this.pictureBoxDelete = new PictureBox();
            ((ISupportInitialize)this.pictureBoxSearch).BeginInit();
            ((ISupportInitialize)this.pictureBoxDelete).BeginInit();
            this.SuspendLayout();
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            this.textBox.TextChanged += new EventHandler(this.textBox_TextChanged);
            this.textBox.Enter += new EventHandler(this.textBox_Enter);
            this.textBox.Leave += new EventHandler(this.textBox_Leave);
            // 
            // pictureBoxSearch
            // 
            resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
            this.pictureBoxSearch.Cursor = Cursors.Hand;
            this.pictureBoxSearch.Image = Resources.search_16x16;
            this.pictureBoxSearch.Name = "pictureBoxSearch";
            this.pictureBoxSearch.TabStop = false;
            // 
            // pictureBoxDelete
            // 
            resources.ApplyResources(this.pictureBoxDelete, "pictureBoxDelete");
            this.pictureBoxDelete.Cursor = Cursors.Hand;
            this.pictureBoxDelete.Image = Resources.delete_16x16;
            this.pictureBoxDelete.Name = "pictureBoxDelete";
            this.pictureBoxDelete.TabStop = false;
            this.pictureBoxDelete.Click += new EventHandler(this.pictureBoxDelete_Click);
            // 
            // SearchTextBox
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBoxSearch);
            this.Controls.Add(this.pictureBoxDelete);
            this.Controls.Add(this.textBox);
            this.Name = "SearchTextBox";
            resources.ApplyResources(this, "$this");
            this.Load += new EventHandler(this.SearchTextBox_Load);
            this.Resize += new EventHandler(this.SearchTextBox_Resize);
            ((ISupportInitialize)this.pictureBoxSearch).EndInit();
            ((ISupportInitialize)this.pictureBoxDelete).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
