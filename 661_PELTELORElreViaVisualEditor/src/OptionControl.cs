/*
 * Shows and saves the visualization settings of a project on a user control with three tabs. The
 * constructor fills the controls from OptionHelper, the profile manager and the symbol library
 * control, and Save writes them back. _activeExtensions starts from the profile manager, is
 * rebuilt by OnChangeActiveExtension whenever the extensions control raises
 * ActiveExtensionsChanged, and is handed back to that control in Save. The "Open" flags keep the
 * values seen at construction, so Save writes those project settings only when they changed.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;
	using System.Collections.Generic;

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_visualization.htm")]
	public class OptionControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Working copy of the active extensions, passed to SetActiveExtension in Save; it stays
		/// empty when no extensions are available.
		/// </summary>
		private List<IVisualizationProfile> _activeExtensions = new List<IVisualizationProfile>();
		/// <summary>
		/// Null when the profile manager offers no extensions, which is why RegisterEvent,
		/// UnregisterEvent and Save test it.
		/// </summary>
		private readonly IAvailableExtensionsControl _availableExtensionsControl;
		private System.Windows.Forms.Label _labelGlobalTextListFilePath;
		private System.Windows.Forms.Label _labelGlobalImageFilePath;
		private System.Windows.Forms.TextBox _textBoxGlobalTextListFilePath;
		private System.Windows.Forms.Button _buttonGlobalTextListFilePath;
		private System.Windows.Forms.Button _buttonGlobalImageFilePath;
		private System.Windows.Forms.GroupBox _gbVisuDirectories;
		private System.Windows.Forms.GroupBox _gbExtended;
		private System.Windows.Forms.CheckBox _cbExtSettings;
		private System.Windows.Forms.Panel _panelExtended;
		private System.Windows.Forms.CheckBox _cbGeneralPropertySupport;
		private System.Windows.Forms.TextBox _textBoxGlobalImageFilePath;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tabPageGeneral;
		private System.Windows.Forms.TabPage _tabPageVisuSymbolLibraries;
		private System.Windows.Forms.GroupBox _gbVisuSymbolLibraries;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox _cbActivateImplicitChecksForVisualizationPOUs;
		/// <summary>
		/// Value of GeneralPropertySupport when the control was built; UpdateGeneralPropertySupport
		/// compares against it.
		/// </summary>
		private bool _bGeneralPropertySupportOpen;
		private System.Windows.Forms.TabPage _tabPageVisuExtension;
		private System.Windows.Forms.GroupBox _groupVisualizationExtension;
		private System.Windows.Forms.Panel panelVisuExtension;
		/// <summary>
		/// Value of ImplicitChecksForVisualizationPOUs when the control was built;
		/// UpdateImplicitChecksForVisualizationPOUs compares against it.
		/// </summary>
		private bool _bImplicitChecksForVisualizationPOUsOpen;
		/// <summary>
		/// Created during field initialization, before the constructor body, which later loads its
		/// configuration; Save stores it.
		/// </summary>
		private IAvailableSymbolLibrariesControl _availableSymbolLibrariesControl = APEnvironment.CreateAvailableSymbolLibrariesControl();
	
		#region InitializeComponent

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
			this._textBoxGlobalTextListFilePath = new System.Windows.Forms.TextBox();
			this._labelGlobalTextListFilePath = new System.Windows.Forms.Label();
			this._buttonGlobalTextListFilePath = new System.Windows.Forms.Button();
			this._buttonGlobalImageFilePath = new System.Windows.Forms.Button();
			this._labelGlobalImageFilePath = new System.Windows.Forms.Label();
			this._textBoxGlobalImageFilePath = new System.Windows.Forms.TextBox();
			this._gbVisuDirectories = new System.Windows.Forms.GroupBox();
			this._gbExtended = new System.Windows.Forms.GroupBox();
			this._cbExtSettings = new System.Windows.Forms.CheckBox();
			this._panelExtended = new System.Windows.Forms.Panel();
			this._cbActivateImplicitChecksForVisualizationPOUs = new System.Windows.Forms.CheckBox();
			this._cbGeneralPropertySupport = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabPageGeneral = new System.Windows.Forms.TabPage();
			this._tabPageVisuSymbolLibraries = new System.Windows.Forms.TabPage();
			this._gbVisuSymbolLibraries = new System.Windows.Forms.GroupBox();
			this._tabPageVisuExtension = new System.Windows.Forms.TabPage();
			this._groupVisualizationExtension = new System.Windows.Forms.GroupBox();
			this.panelVisuExtension = new System.Windows.Forms.Panel();
			this._gbVisuDirectories.SuspendLayout();
			this._gbExtended.SuspendLayout();
			this._panelExtended.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._tabPageGeneral.SuspendLayout();
			this._tabPageVisuSymbolLibraries.SuspendLayout();
			this._gbVisuSymbolLibraries.SuspendLayout();
			this._tabPageVisuExtension.SuspendLayout();
			this._groupVisualizationExtension.SuspendLayout();
			this.SuspendLayout();
			// 
			// _textBoxGlobalTextListFilePath
			// 
			resources.ApplyResources(this._textBoxGlobalTextListFilePath, "_textBoxGlobalTextListFilePath");
			this._textBoxGlobalTextListFilePath.Name = "_textBoxGlobalTextListFilePath";
			// 
			// _labelGlobalTextListFilePath
			// 
			resources.ApplyResources(this._labelGlobalTextListFilePath, "_labelGlobalTextListFilePath");
			this._labelGlobalTextListFilePath.Name = "_labelGlobalTextListFilePath";
			// 
			// _buttonGlobalTextListFilePath
			// 
			resources.ApplyResources(this._buttonGlobalTextListFilePath, "_buttonGlobalTextListFilePath");
			this._buttonGlobalTextListFilePath.Name = "_buttonGlobalTextListFilePath";
			this._buttonGlobalTextListFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalTextListFilePathMouseDown);
			// 
			// _buttonGlobalImageFilePath
			// 
			resources.ApplyResources(this._buttonGlobalImageFilePath, "_buttonGlobalImageFilePath");
			this._buttonGlobalImageFilePath.Name = "_buttonGlobalImageFilePath";
			this._buttonGlobalImageFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalImageFilePathMouseDown);
			// 
			// _labelGlobalImageFilePath
			// 
			resources.ApplyResources(this._labelGlobalImageFilePath, "_labelGlobalImageFilePath");
			this._labelGlobalImageFilePath.Name = "_labelGlobalImageFilePath";
			// 
			// _textBoxGlobalImageFilePath
			// 
			resources.ApplyResources(this._textBoxGlobalImageFilePath, "_textBoxGlobalImageFilePath");
			this._textBoxGlobalImageFilePath.Name = "_textBoxGlobalImageFilePath";
			// 
			// _gbVisuDirectories
			// 
			this._gbVisuDirectories.Controls.Add(this._textBoxGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._buttonGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this._labelGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._labelGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this._buttonGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._textBoxGlobalImageFilePath);
			resources.ApplyResources(this._gbVisuDirectories, "_gbVisuDirectories");
			this._gbVisuDirectories.Name = "_gbVisuDirectories";
			this._gbVisuDirectories.TabStop = false;
			// 
			// _gbExtended
			// 
			this._gbExtended.Controls.Add(this._cbExtSettings);
			this._gbExtended.Controls.Add(this._panelExtended);
			resources.ApplyResources(this._gbExtended, "_gbExtended");
			this._gbExtended.Name = "_gbExtended";
			this._gbExtended.TabStop = false;
			// 
			// _cbExtSettings
			// 
			resources.ApplyResources(this._cbExtSettings, "_cbExtSettings");
			this._cbExtSettings.Name = "_cbExtSettings";
			this._cbExtSettings.UseVisualStyleBackColor = true;
			this._cbExtSettings.CheckedChanged += new System.EventHandler(this._cbExtSettings_CheckedChanged);
			// 
			// _panelExtended
			// 
			this._panelExtended.Controls.Add(this._cbActivateImplicitChecksForVisualizationPOUs);
			this._panelExtended.Controls.Add(this._cbGeneralPropertySupport);
			resources.ApplyResources(this._panelExtended, "_panelExtended");
			this._panelExtended.Name = "_panelExtended";
			// 
			// _cbActivateImplicitChecksForVisualizationPOUs
			// 
			resources.ApplyResources(this._cbActivateImplicitChecksForVisualizationPOUs, "_cbActivateImplicitChecksForVisualizationPOUs");
			this._cbActivateImplicitChecksForVisualizationPOUs.Name = "_cbActivateImplicitChecksForVisualizationPOUs";
			this._cbActivateImplicitChecksForVisualizationPOUs.UseVisualStyleBackColor = true;
			// 
			// _cbGeneralPropertySupport
			// 
			resources.ApplyResources(this._cbGeneralPropertySupport, "_cbGeneralPropertySupport");
			this._cbGeneralPropertySupport.Name = "_cbGeneralPropertySupport";
			this._cbGeneralPropertySupport.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._tabPageGeneral);
			this._tabControl.Controls.Add(this._tabPageVisuSymbolLibraries);
			this._tabControl.Controls.Add(this._tabPageVisuExtension);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabPageGeneral
			// 
			this._tabPageGeneral.Controls.Add(this._gbVisuDirectories);
			this._tabPageGeneral.Controls.Add(this._gbExtended);
			resources.ApplyResources(this._tabPageGeneral, "_tabPageGeneral");
			this._tabPageGeneral.Name = "_tabPageGeneral";
			this._tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// _tabPageVisuSymbolLibraries
			// 
			this._tabPageVisuSymbolLibraries.Controls.Add(this._gbVisuSymbolLibraries);
			resources.ApplyResources(this._tabPageVisuSymbolLibraries, "_tabPageVisuSymbolLibraries");
			this._tabPageVisuSymbolLibraries.Name = "_tabPageVisuSymbolLibraries";
			this._tabPageVisuSymbolLibraries.UseVisualStyleBackColor = true;
			// 
			// _gbVisuSymbolLibraries
			// 
			resources.ApplyResources(this._gbVisuSymbolLibraries, "_gbVisuSymbolLibraries");
			this._gbVisuSymbolLibraries.Controls.Add(this.panel1);
			this._gbVisuSymbolLibraries.Name = "_gbVisuSymbolLibraries";
			this._gbVisuSymbolLibraries.TabStop = false;
			// 
			// _tabPageVisuExtension
			// 
			this._tabPageVisuExtension.Controls.Add(this._groupVisualizationExtension);
			resources.ApplyResources(this._tabPageVisuExtension, "_tabPageVisuExtension");
			this._tabPageVisuExtension.Name = "_tabPageVisuExtension";
			this._tabPageVisuExtension.UseVisualStyleBackColor = true;
			// 
			// _groupVisualizationExtension
			// 
			resources.ApplyResources(this._groupVisualizationExtension, "_groupVisualizationExtension");
			this._groupVisualizationExtension.Controls.Add(this.panelVisuExtension);
			this._groupVisualizationExtension.Name = "_groupVisualizationExtension";
			this._groupVisualizationExtension.TabStop = false;
			// 
			// panelVisuExtension
			// 
			resources.ApplyResources(this.panelVisuExtension, "panelVisuExtension");
			this.panelVisuExtension.Name = "panelVisuExtension";
			// 
			// OptionControl
			// 
			this.Controls.Add(this._tabControl);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControl";
			this._gbVisuDirectories.ResumeLayout(false);
			this._gbVisuDirectories.PerformLayout();
			this._gbExtended.ResumeLayout(false);
			this._gbExtended.PerformLayout();
			this._panelExtended.ResumeLayout(false);
			this._panelExtended.PerformLayout();
			this._tabControl.ResumeLayout(false);
			this._tabPageGeneral.ResumeLayout(false);
			this._tabPageVisuSymbolLibraries.ResumeLayout(false);
			this._gbVisuSymbolLibraries.ResumeLayout(false);
			this._tabPageVisuExtension.ResumeLayout(false);
			this._groupVisualizationExtension.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		public OptionControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			IVisualizationProfileManager5 profileManager = APEnvironment.VisualProfileMgr;
			// The extension tab is kept only when at least one extension is available; otherwise
			// it is removed from the tab control.
			if (profileManager.AvailableExtensions.Length > 0)
			{
				// A null ActiveExtensions leaves _activeExtensions empty.
				if (profileManager.ActiveExtensions != null)
				{
					foreach (var active in profileManager.ActiveExtensions)
					{
						_activeExtensions.Add(active);
					}
				}
				_availableExtensionsControl = APEnvironment.CreateAvailableExtensionsControl();
				// ToArray hands the control a separate array, so later changes to the list do not
				// reach it until Save.
				_availableExtensionsControl.ReloadContent(profileManager.ActiveProfile, this, _activeExtensions.ToArray());
				this.RegisterEvent();
				UserControl c = _availableExtensionsControl.UserControl;
				c.Dock = DockStyle.Fill;
				panelVisuExtension.Controls.Add(c);
			}
			else
			{
				_groupVisualizationExtension.Visible = false;
				// Suspending layout around the removal lets the tab control lay out once.
				_tabControl.SuspendLayout();
				_tabControl.Controls.Remove(_tabPageVisuExtension);
				_tabControl.ResumeLayout(false);
				_tabControl.PerformLayout();
			}

			// avoid of problem with graphics view
			if (!this.DesignMode)
			{
				// If the control is not a UserControl it is not shown, but its configuration is
				// still loaded and stored.
				UserControl availSymLibControl = _availableSymbolLibrariesControl as UserControl;
				if (availSymLibControl != null)
				{
					availSymLibControl.Dock = System.Windows.Forms.DockStyle.Fill;
					panel1.Controls.Add(availSymLibControl);
				}
			}

			this._textBoxGlobalTextListFilePath.Text = OptionHelper.GlobalTextListFilePath;
			this._textBoxGlobalImageFilePath.Text = OptionHelper.GlobalVisuImageFilePath;
			
			_cbGeneralPropertySupport.Checked = OptionHelper.GeneralPropertySupport;
			_bGeneralPropertySupportOpen = OptionHelper.GeneralPropertySupport;
			_bImplicitChecksForVisualizationPOUsOpen = OptionHelper.ImplicitChecksForVisualizationPOUs;
			_cbActivateImplicitChecksForVisualizationPOUs.Checked = OptionHelper.ImplicitChecksForVisualizationPOUs;

			_cbExtSettings.Checked = OptionHelper.ExtendedSettings;
			// Setting Checked to false raises no CheckedChanged when it already is false, so the
			// layout is applied explicitly here.
			this.SetExtendedVisibility(_cbExtSettings.Checked);

			_availableSymbolLibrariesControl.LoadSymbolLibraryConfiguration();
		}

		/// <summary>
		/// Always returns true and never sets stMessage or failedControl; paths and the extended
		/// flag go to OptionHelper unconditionally.
		/// </summary>
		public bool Save( ref string stMessage, ref System.Windows.Forms.Control failedControl )
		{
			OptionHelper.GlobalTextListFilePath = this._textBoxGlobalTextListFilePath.Text;
			OptionHelper.GlobalVisuImageFilePath = this._textBoxGlobalImageFilePath.Text;
			OptionHelper.ExtendedSettings = _cbExtSettings.Checked;
			UpdateGeneralPropertySupport(_cbGeneralPropertySupport.Checked);
			UpdateImplicitChecksForVisualizationPOUs(_cbActivateImplicitChecksForVisualizationPOUs.Checked);
			_availableSymbolLibrariesControl.StoreSymbolLibraryConfiguration();
			// Skipped when no extensions are available, since the control was never created.
			if (_availableExtensionsControl != null)
				_availableExtensionsControl.SetActiveExtension(_activeExtensions.ToArray());
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			UnregisterEvent();
		}

		#region private implementation

		private void RegisterEvent()
		{
			if (_availableExtensionsControl != null)
				_availableExtensionsControl.ActiveExtensionsChanged += this.OnChangeActiveExtension;
		}

		private void UnregisterEvent()
		{
			if (_availableExtensionsControl != null)
				_availableExtensionsControl.ActiveExtensionsChanged -= this.OnChangeActiveExtension;
		}
		/// <summary>
		/// Runs on mouse down of any button; a confirmed folder replaces the text list path.
		/// </summary>
		private void GlobalTextListFilePathMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this._textBoxGlobalTextListFilePath.Text = dlg.SelectedPath;
			}
		}

		private void GlobalImageFilePathMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Appends instead of replacing, building a semicolon-separated list: text "A" plus
				// a chosen "B" gives "A;B".
				_textBoxGlobalImageFilePath.Text += ";" + dlg.SelectedPath;
			}
		}

		private void _cbExtSettings_CheckedChanged(object sender, EventArgs e)
		{
			this.SetExtendedVisibility(_cbExtSettings.Checked);
		}

		/// <summary>
		/// Group height traced with check box height 20 and panel height 50: shown gives 20+26+50+5
		/// = 101, hidden gives 20+26 = 46. When CompilerVersions.GE_V35_16_30 is false, 26 is taken
		/// off the panel height, so shown gives 20+26+24+5 = 75.
		/// </summary>
		private void SetExtendedVisibility( bool bVisible )
		{
					try
			{
				this.SuspendLayout();

				_panelExtended.Visible = bVisible;
				int height = _panelExtended.Height;
				// When CompilerVersions.GE_V35_16_30 is false, the implicit checks box is hidden
				// on every call.
				if (!CompilerVersions.GE_V35_16_30)
				{
					_cbActivateImplicitChecksForVisualizationPOUs.Visible = false;
					height -= 26;
				}
				_gbExtended.Height = bVisible	?
					_cbExtSettings.Height + 26 + height + 5 :
					_cbExtSettings.Height + 26;
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		private void UpdateGeneralPropertySupport(bool bValue)
		{
			// An unchanged value leaves the project settings untouched.
			if (_bGeneralPropertySupportOpen == bValue) // "open" is the same as "to store"
				return;

			var projectSettings = APEnvironment.CreateVisualProjectSettings();
			projectSettings.UsePropertyHandling = bValue;
		}

		private void UpdateImplicitChecksForVisualizationPOUs(bool bValue)
		{
			if (_bImplicitChecksForVisualizationPOUsOpen == bValue) // "open" is the same as "to store"
				return;

			// Reached only when the value changed; a null provider means nothing is stored.
			IVisualProjectSettingsProvider2 projectSettings = APEnvironment.CreateVisualProjectSettings();
			if (projectSettings != null)
				projectSettings.ImplicitChecksForVisualizationPOUs = bValue;
		}

		/// <summary>
		/// Rebuilds the list with the new extension first, if it is Active. The old entries follow
		/// in their previous order, minus any whose compatibility id matches the old extension and
		/// any no longer Active. Example: [A, B] with old A and new active C gives [C, B].
		/// </summary>
		private void OnChangeActiveExtension(object sender, EventArgs e)
		{
			// Event args of another type give null for both, so the list is only filtered by
			// Active.
			IVisualizationProfile oldActive = (e as ActiveExtensionEventArgs)?.OldActiveExtension;
			IVisualizationProfile newActive = (e as ActiveExtensionEventArgs)?.NewActiveExtension;

			List<IVisualizationProfile> active = new List<IVisualizationProfile>();

			// order in list, is the same of available list of the control, the new active element has to be the first
			if(newActive != null && ((IVisualizationExtension)newActive).Active)
				active.Add(newActive);

			if (_activeExtensions != null)
			{
				foreach (var elem in _activeExtensions)
				{
					if (oldActive == null || elem.CalculateCompatibilityId() != oldActive.CalculateCompatibilityId()) // add old active profile if not replaced
					{
						if(((IVisualizationExtension)elem).Active)
							active.Add(elem);
					}
				}
			}
			_activeExtensions = active;
		}

		#endregion
	}
}
