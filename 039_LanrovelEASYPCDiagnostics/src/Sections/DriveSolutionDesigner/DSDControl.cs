/*
 * Shows one tab per supplied version record, each holding a DSDVersionControl docked to fill it,
 * or an EmptySectionControl in place of the tabs when the list is empty. The constructor keeps the
 * list, lets InitializeComponent create the tab control, and then calls Initialize to fill it, so
 * the tab control exists before any page is added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using File = System.IO.File;
using Control = System.Windows.Forms.Control;

namespace Lanrovel.EASYPCDiagnostics.Sections.DriveSolutionDesigner
{
    internal class DSDControl : UserControl
    {
        readonly List<DSDVersionInformation> versionInformations;
        /// <summary>
        /// The list must not be null, because Initialize reads its Count. The constructor keeps a
        /// reference to the caller's list.
        /// </summary>
        public DSDControl(List<DSDVersionInformation> versionInformations)
        {
            this.versionInformations = versionInformations;
            InitializeComponent();
            // Runs after InitializeComponent because it adds pages to tabControlDsdVersions, which
            // is null until then.
            Initialize();
        }

        private void Initialize()
        {
            if (versionInformations.Count > 0)
            {
                foreach (DSDVersionInformation item in versionInformations)
                {
                    // The caption is the record's Version text, so two records with the same
                    // version give two tabs with the same caption.
                    TabPage tabPage = new TabPage(item.Version);
                    var dsdVersionControl = new DSDVersionControl(item);
                    dsdVersionControl.Dock = DockStyle.Fill;
                    tabPage.Controls.Add(dsdVersionControl);
                    tabControlDsdVersions.TabPages.Add(tabPage);
                }
            }
            else
            {
                // With zero records the tab control is hidden rather than removed, and the
                // empty-section control is added beside it.
                tabControlDsdVersions.Visible = false;
                var noSectionControl = new EmptySectionControl();
                noSectionControl.Dock = DockStyle.Fill;
                Controls.Add(noSectionControl);
            }

        }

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DSDControl));
            this.tabControlDsdVersions = new TabControl();
            this.SuspendLayout();
            // 
            // tabControlDsdVersions
            // 
            resources.ApplyResources(this.tabControlDsdVersions, "tabControlDsdVersions");
            this.tabControlDsdVersions.Name = "tabControlDsdVersions";
            this.tabControlDsdVersions.SelectedIndex = 0;
            // 
            // DSDControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControlDsdVersions);
            this.Name = "DSDControl";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
        private TabControl tabControlDsdVersions;
    }
}
