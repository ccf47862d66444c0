/*
 * A wizard page user control that takes a name in a text box and shows a symbol library selection
 * control only when that control says it should be shown. InitializeComponent builds the children
 * and applies their layout and texts from resources. On load, the library control is initialized,
 * its visibility is set from ShowControl, and the page repaints. Callers read the name box and the
 * selected libraries through properties, and Validate always reports success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualObject
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_editor.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_editor.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_editor.htm")]
	public class VisualWizardPage : UserControl, IValidateableControl
    {
        private Label _nameLabel;
        private TextBox _nameTextBox;
        private AvailableSymbolLibrariesControl _symbolLibs;
        private System.ComponentModel.Container components;

        private ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public VisualWizardPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Returns the text box control itself rather than its text, so code in the same assembly
        /// can work with the control directly.
        /// </summary>
        internal Control ObjectNameControl
        {
            get
            {
                return _nameTextBox;
            }
        }

        /// <summary>
        /// Get symbols selected by user.
        /// </summary>
        public IEnumerable<ISymbolLibraryInfo> VisuSymbolLibraryInfos
        {
            get
            {
                // Passes the request to the library control, so the result is whatever that
                // control holds at the time of the call.
                return _symbolLibs.VisuSymbolLibraryInfos;
            }
        }

        /// <summary>
        /// <c>true</c> if <see cref="_symbolLibs"/> is visible.
        /// </summary>
        public bool IsAvailableSymbolLibrariesControlVisible
        {
            get
            {
                return _symbolLibs.Visible;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The null check covers the case where no component container was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Initialize runs before ShowControl is read, so the visibility choice uses the state
            // it sets up.
            _symbolLibs.Initialize(false);
            if (!_symbolLibs.ShowControl)
            {
                _symbolLibs.Visible = false;
                // Invalidate(true) repaints the page and its child controls after the visibility
                // change.
                this.Invalidate(true);
            }
            else
            {
                _symbolLibs.Visible = true;
                this.Invalidate(true);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualWizardPage));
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
            // 
            // _symbolLibs
            // 
            resources.ApplyResources(this._symbolLibs, "_symbolLibs");
            this._symbolLibs.Name = "_symbolLibs";
            this.Controls.Add(this._symbolLibs);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "VisualWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IValidateableControl Members

        /// <summary>
        /// Accepts any input: the name is not checked, and the message and failed control are left
        /// unchanged.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        }
        #endregion
    }
}
