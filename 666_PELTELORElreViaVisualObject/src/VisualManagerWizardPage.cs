/*
 * Wizard page for a visualization manager that shows the object name in a read-only text box,
 * together with a control for choosing symbol libraries. Layout and texts come from the designer
 * method and its resources. On load, the library control is initialized and hidden when it reports
 * that it should not be shown. The chosen libraries are read back through VisuSymbolLibraryInfos,
 * and validation always succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Reference;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualEditor;


namespace PELTELOR.ElreVia.VisualObject
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_manager_basic.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_manager_basic.htm")]
    [AssociatedOnlineHelpTopic("core.visualmanagereditor.editor.chm::/core_visualmanagereditor_editor_home.htm")]
    public class  VisualManagerWizardPage : System.Windows.Forms.UserControl, IValidateableControl
    {
        #region Members

        ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));
        Label _nameLabel;
        TextBox _nameTextBox;
        AvailableSymbolLibrariesControl _symbolLibs;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion


        #region Construction

        /// <summary>
        /// dedicated constructor 
        /// </summary>
		public VisualManagerWizardPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the read-only name text box, created by InitializeComponent in the constructor,
        /// so it is set once construction finishes.
        /// </summary>
        internal Control ObjectNameControl 
        {
            get
            {
                return _nameTextBox;
            }
        }

        /// <summary>
        /// Passes the library infos straight through from the library control.
        /// </summary>
        public IEnumerable<ISymbolLibraryInfo> VisuSymbolLibraryInfos 
        {
            get
            {
                return _symbolLibs.VisuSymbolLibraryInfos;
            }
        }

        #endregion

        #region Overrided Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; child controls are disposed by the base
            // UserControl.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize runs here, after the base load handling, rather than in the constructor. When
        /// the control reports that it should not be shown, it is hidden, and the page and its
        /// children are repainted so the freed area is redrawn.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _symbolLibs.Initialize(false);
            if (!_symbolLibs.ShowControl)
            {
                _symbolLibs.Visible = false;
                this.Invalidate(true);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VisualManagerWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._symbolLibs = new PELTELOR.ElreVia.VisualObject.AvailableSymbolLibrariesControl();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _symbolLibs
            // 
            resources.ApplyResources(this._symbolLibs, "_symbolLibs");
            this._symbolLibs.Name = "_symbolLibs";
            this.Controls.Add(this._symbolLibs);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "VisualManagerWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region IValidateableControl Members

        /// <summary>
        /// Always reports success and leaves stMessage and failedControl unchanged; the name box is
        /// read-only.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        }

        #endregion
  
    }
}
