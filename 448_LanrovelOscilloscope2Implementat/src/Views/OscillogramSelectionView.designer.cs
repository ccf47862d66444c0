namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    partial class OscillogramSelectionView
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OscillogramSelectionView));
            this.OscillogramSelectionPanel = new System.Windows.Forms.Panel();
            this.OscillogramsListBox = new System.Windows.Forms.ListBox();
            this.LoadFromFilePanel = new System.Windows.Forms.Panel();
            this.SelectFilenameButton = new System.Windows.Forms.Button();
            this.OscillogramFilenameTextBox = new System.Windows.Forms.TextBox();
            this.SelectOscillogramRadioButton = new System.Windows.Forms.RadioButton();
            this.LoadFromFileRadioButton = new System.Windows.Forms.RadioButton();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.ProjectOscillogramSelectionPanel = new System.Windows.Forms.Panel();
            this.FilesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TimeStampColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SelectOscillogramFromProjectRadioButton = new System.Windows.Forms.RadioButton();
            this.OscillogramSelectionPanel.SuspendLayout();
            this.LoadFromFilePanel.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.ProjectOscillogramSelectionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // OscillogramSelectionPanel
            // 
            this.OscillogramSelectionPanel.Controls.Add(this.OscillogramsListBox);
            resources.ApplyResources(this.OscillogramSelectionPanel, "OscillogramSelectionPanel");
            this.OscillogramSelectionPanel.Name = "OscillogramSelectionPanel";
            // 
            // OscillogramsListBox
            // 
            resources.ApplyResources(this.OscillogramsListBox, "OscillogramsListBox");
            this.OscillogramsListBox.FormattingEnabled = true;
            this.OscillogramsListBox.Name = "OscillogramsListBox";
            this.OscillogramsListBox.SelectedIndexChanged += new System.EventHandler(this.OscillogramsListBox_SelectedIndexChanged);
            this.OscillogramsListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OscillogramsListBox_MouseDoubleClick);
            // 
            // LoadFromFilePanel
            // 
            this.LoadFromFilePanel.Controls.Add(this.SelectFilenameButton);
            this.LoadFromFilePanel.Controls.Add(this.OscillogramFilenameTextBox);
            resources.ApplyResources(this.LoadFromFilePanel, "LoadFromFilePanel");
            this.LoadFromFilePanel.Name = "LoadFromFilePanel";
            // 
            // SelectFilenameButton
            // 
            resources.ApplyResources(this.SelectFilenameButton, "SelectFilenameButton");
            this.SelectFilenameButton.Name = "SelectFilenameButton";
            this.SelectFilenameButton.UseVisualStyleBackColor = true;
            this.SelectFilenameButton.Click += new System.EventHandler(this.SelectFilenameButton_Click);
            // 
            // OscillogramFilenameTextBox
            // 
            resources.ApplyResources(this.OscillogramFilenameTextBox, "OscillogramFilenameTextBox");
            this.OscillogramFilenameTextBox.Name = "OscillogramFilenameTextBox";
            this.OscillogramFilenameTextBox.TextChanged += new System.EventHandler(this.OscillogramFilenameTextBox_TextChanged);
            // 
            // SelectOscillogramRadioButton
            // 
            resources.ApplyResources(this.SelectOscillogramRadioButton, "SelectOscillogramRadioButton");
            this.SelectOscillogramRadioButton.Checked = true;
            this.SelectOscillogramRadioButton.Name = "SelectOscillogramRadioButton";
            this.SelectOscillogramRadioButton.TabStop = true;
            this.SelectOscillogramRadioButton.UseVisualStyleBackColor = true;
            this.SelectOscillogramRadioButton.CheckedChanged += new System.EventHandler(this.SelectOscillogramRadioButton_CheckedChanged);
            // 
            // LoadFromFileRadioButton
            // 
            resources.ApplyResources(this.LoadFromFileRadioButton, "LoadFromFileRadioButton");
            this.LoadFromFileRadioButton.Name = "LoadFromFileRadioButton";
            this.LoadFromFileRadioButton.UseVisualStyleBackColor = true;
            this.LoadFromFileRadioButton.CheckedChanged += new System.EventHandler(this.LoadFromFileRadioButton_CheckedChanged);
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.ProjectOscillogramSelectionPanel);
            this.MainPanel.Controls.Add(this.SelectOscillogramFromProjectRadioButton);
            this.MainPanel.Controls.Add(this.OscillogramSelectionPanel);
            this.MainPanel.Controls.Add(this.LoadFromFileRadioButton);
            this.MainPanel.Controls.Add(this.SelectOscillogramRadioButton);
            this.MainPanel.Controls.Add(this.LoadFromFilePanel);
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.Name = "MainPanel";
            // 
            // ProjectOscillogramSelectionPanel
            // 
            this.ProjectOscillogramSelectionPanel.Controls.Add(this.FilesListView);
            resources.ApplyResources(this.ProjectOscillogramSelectionPanel, "ProjectOscillogramSelectionPanel");
            this.ProjectOscillogramSelectionPanel.Name = "ProjectOscillogramSelectionPanel";
            // 
            // FilesListView
            // 
            this.FilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.TimeStampColumnHeader});
            resources.ApplyResources(this.FilesListView, "FilesListView");
            this.FilesListView.FullRowSelect = true;
            this.FilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.FilesListView.MultiSelect = false;
            this.FilesListView.Name = "FilesListView";
            this.FilesListView.UseCompatibleStateImageBehavior = false;
            this.FilesListView.View = System.Windows.Forms.View.Details;
            this.FilesListView.SelectedIndexChanged += new System.EventHandler(this.FilesListView_SelectedIndexChanged);
            this.FilesListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.FilesListView_MouseDoubleClick);
            // 
            // NameColumnHeader
            // 
            resources.ApplyResources(this.NameColumnHeader, "NameColumnHeader");
            // 
            // TimeStampColumnHeader
            // 
            resources.ApplyResources(this.TimeStampColumnHeader, "TimeStampColumnHeader");
            // 
            // SelectOscillogramFromProjectRadioButton
            // 
            resources.ApplyResources(this.SelectOscillogramFromProjectRadioButton, "SelectOscillogramFromProjectRadioButton");
            this.SelectOscillogramFromProjectRadioButton.Name = "SelectOscillogramFromProjectRadioButton";
            this.SelectOscillogramFromProjectRadioButton.UseVisualStyleBackColor = true;
            this.SelectOscillogramFromProjectRadioButton.CheckedChanged += new System.EventHandler(this.SelectOscillogramFromProjectRadioButton_CheckedChanged);
            // 
            // OscillogramSelectionView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.MainPanel);
            this.Name = "OscillogramSelectionView";
            this.OscillogramSelectionPanel.ResumeLayout(false);
            this.LoadFromFilePanel.ResumeLayout(false);
            this.LoadFromFilePanel.PerformLayout();
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.ProjectOscillogramSelectionPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel OscillogramSelectionPanel;
        private System.Windows.Forms.ListBox OscillogramsListBox;
        private System.Windows.Forms.Panel LoadFromFilePanel;
        private System.Windows.Forms.Button SelectFilenameButton;
        private System.Windows.Forms.TextBox OscillogramFilenameTextBox;
        private System.Windows.Forms.RadioButton SelectOscillogramRadioButton;
        private System.Windows.Forms.RadioButton LoadFromFileRadioButton;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel ProjectOscillogramSelectionPanel;
        private System.Windows.Forms.RadioButton SelectOscillogramFromProjectRadioButton;
        private System.Windows.Forms.ListView FilesListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader TimeStampColumnHeader;
    }
}
