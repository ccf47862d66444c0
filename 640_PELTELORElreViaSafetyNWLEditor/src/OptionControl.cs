/*
 * Lets the user view and change four display options of the NWL editor through check boxes on one
 * tab page. The constructor builds the controls and then loads each box from the matching property
 * of Options.Singleton. Save writes the box states back to those same properties, so nothing
 * changes in the options until Save is called. Each box must be paired with the same property in
 * both places.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.SafetyNWLEditor;

	#region class OptionControl
	/// <summary>
	/// Control for safety NWL editor options
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_editor_option.htm")]
	public class OptionControl : UserControl {
		#region fields
		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private System.Windows.Forms.TabControl tabControl;
		private TabPage _viewTabPage;
		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private CheckBox showSymbolCommentCheckBox;
		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private CheckBox showNetworkCommentCheckBox;
		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private CheckBox showNetworkTitleCheckBox;
		private CheckBox _straightLinesCheckBox;
		/// <summary>
		/// The components.
		/// </summary>
		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private System.ComponentModel.Container components = null;
		#endregion
		#region constructors
		/// <summary>
		/// Creates a new <see cref="OptionControl"/>.
		/// </summary>
		public OptionControl() {
			// InitializeComponent has to run first, because the check box fields are only created
			// there and would still be null before it.
			InitializeComponent();
			_straightLinesCheckBox.Checked = Options.Singleton.DisplayStraightConnections;
			showNetworkTitleCheckBox.Checked = Options.Singleton.ShowNetworkTitle;
			showNetworkCommentCheckBox.Checked = Options.Singleton.ShowNetworkComment;
			showSymbolCommentCheckBox.Checked = Options.Singleton.ShowSymbolComment;
		}
		#endregion
		#region private methods
		#region Initialize
		/// <summary>
		/// Called from designer to initialize the designed components.
		/// </summary>
		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this.tabControl = new System.Windows.Forms.TabControl();
            this._viewTabPage = new System.Windows.Forms.TabPage();
            this.showSymbolCommentCheckBox = new System.Windows.Forms.CheckBox();
            this.showNetworkCommentCheckBox = new System.Windows.Forms.CheckBox();
            this.showNetworkTitleCheckBox = new System.Windows.Forms.CheckBox();
			this._straightLinesCheckBox = new CheckBox();
            this.tabControl.SuspendLayout();
            this._viewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this._viewTabPage);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // _viewTabPage
            // 
            this._viewTabPage.Controls.Add(showSymbolCommentCheckBox);
            this._viewTabPage.Controls.Add(showNetworkCommentCheckBox);
            this._viewTabPage.Controls.Add(showNetworkTitleCheckBox);
			this._viewTabPage.Controls.Add(_straightLinesCheckBox);
            resources.ApplyResources(this._viewTabPage, "_viewTabPage");
            this._viewTabPage.Name = "_viewTabPage";
            // 
            // showSymbolCommentCheckBox
            // 
            resources.ApplyResources(this.showSymbolCommentCheckBox, "showSymbolCommentCheckBox");
            this.showSymbolCommentCheckBox.Name = "showSymbolCommentCheckBox";
            // 
            // showNetworkCommentCheckBox
            // 
            resources.ApplyResources(this.showNetworkCommentCheckBox, "showNetworkCommentCheckBox");
            this.showNetworkCommentCheckBox.Name = "showNetworkCommentCheckBox";
            // 
            // showNetworkTitleCheckBox
            // 
            resources.ApplyResources(this.showNetworkTitleCheckBox, "showNetworkTitleCheckBox");
            this.showNetworkTitleCheckBox.Name = "showNetworkTitleCheckBox";
            // 
            // _straightLinesCheckBox
            // 
			resources.ApplyResources(this._straightLinesCheckBox, "_straightLinesCheckBox");
			this._straightLinesCheckBox.Name = "_straightLinesCheckBox";
            // 
            // OptionControl
            // 
            this.Controls.Add(this.tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControl";
            this.tabControl.ResumeLayout(false);
            this._viewTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion
		#endregion
		#region overrides
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// The components field is private and only ever set to null at its declaration, so the
			// null check lets disposal finish without error. The child controls are disposed
			// through base.Dispose, which goes through the Controls collection.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region public methods
        /// <summary>
        /// Saves the options for this NWL editor.
        /// </summary>
        /// <param name="stMessage">
        /// The error message in case of failure.
        /// </param>
        /// <param name="failedControl">
        /// When returning <c>false</c>, this is the control which caused the failure, which should be activated.
        /// </param>
        public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl) {
			// Both ref parameters are left unchanged and the method always returns true, so
			// callers never receive a failure from this control.
			Options.Singleton.DisplayStraightConnections = _straightLinesCheckBox.Checked;
			Options.Singleton.ShowNetworkTitle = showNetworkTitleCheckBox.Checked;
			Options.Singleton.ShowNetworkComment = showNetworkCommentCheckBox.Checked;
			Options.Singleton.ShowSymbolComment = showSymbolCommentCheckBox.Checked;
            return true;
        }
        #endregion
    }
	#endregion
}
