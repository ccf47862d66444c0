/*
 * Shows a list of settings file paths on one side of a split panel and the stored content of the
 * selected path in a text box on the other. The dictionary passed in maps each path to its
 * content. Its keys fill the list when the Load event fires, and each selection change looks the
 * chosen name up in that same dictionary.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.CustomSettings
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Control to show the data acquired in the <see cref="CustomSettingsSection"/> section.
    /// </summary>
    public class CustomSettingsControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Only the reference is stored, not a copy. Entries added to the caller's dictionary
        /// before the Load event still appear in the list.
        /// </summary>
        private readonly Dictionary<string, string> settingFiles;

        private IContainer components;

        private ContextMenuStrip contextMenuStrip1;

        private ListBox listBoxFiles;

        private SplitContainer splitContainer;

        private TextBox textBoxContent;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor. Creates a new instance of <see cref="CustomSettingsControl"/>.
        /// </summary>
        /// <param name="settingFiles">
        /// The setting files.
        /// </param>
        public CustomSettingsControl(Dictionary<string, string> settingFiles)
        {
            this.settingFiles = settingFiles;
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        private void CustomSettingsControl_Load(object sender, EventArgs e)
        {
            // Names are listed in the dictionary's enumeration order.
            foreach (string key in this.settingFiles.Keys)
            {
                this.listBoxFiles.Items.Add(key);
            }
        }

        private void listBoxFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedIndex = this.listBoxFiles.SelectedIndex;

            // The box is cleared first. A cleared selection (index -1) or a name missing from the
            // dictionary then leaves the box empty instead of showing the previous file.
            this.textBoxContent.Text = string.Empty;

            if (selectedIndex >= 0 && selectedIndex < this.listBoxFiles.Items.Count)
            {
                var itemName = this.listBoxFiles.Items[selectedIndex].ToString();
                if (this.settingFiles.ContainsKey(itemName))
                {
                    this.textBoxContent.Text = this.settingFiles[itemName];
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomSettingsControl));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.listBoxFiles = new System.Windows.Forms.ListBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.textBoxContent = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // listBoxFiles
            // 
            resources.ApplyResources(this.listBoxFiles, "listBoxFiles");
            this.listBoxFiles.FormattingEnabled = true;
            this.listBoxFiles.Name = "listBoxFiles";
            this.listBoxFiles.SelectedIndexChanged += new System.EventHandler(this.listBoxFiles_SelectedIndexChanged);
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listBoxFiles);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.textBoxContent);
            // 
            // textBoxContent
            // 
            resources.ApplyResources(this.textBoxContent, "textBoxContent");
            this.textBoxContent.Name = "textBoxContent";
            // 
            // CustomSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "CustomSettingsControl";
            this.Load += new System.EventHandler(this.CustomSettingsControl_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
