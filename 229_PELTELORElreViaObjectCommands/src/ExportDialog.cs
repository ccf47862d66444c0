/*
 * Shows a modal export dialog in which the user picks project objects from tabbed navigator trees
 * and a target profile, then hands the choice to the caller. OnLoad builds the POU, device and
 * optional module navigators, wraps each tree's existing filter with MyCallback, and checks or
 * selects every node. It then fills the profile combo box from the current environment, the
 * primary project, installer profiles and the local and informational profile lists. Profiles from
 * those lists are offered only when SupportsNewStorageFormat accepts them. The OK handler copies
 * the checked or selected nodes, the one-file flag and the chosen profile into fields, so the
 * public properties are meaningful only after ShowDialog has returned OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerIntegration;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Implementation dialog window for the ElreVia export command.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_export.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/Export_as_XML.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.ObjectCommands.Objects.chm::/Export_as_XML....htm")]
	public class ExportDialog : Form
	{
		static readonly Guid GUID_APPLICATIONCOMPOSERPLUGIN = new Guid("{EFCD1ED8-8EB7-4d92-851D-45FE1A455B79}");
		/// <summary>
		/// Looked up among a profile's version constraints by SupportsNewStorageFormat.
		/// </summary>
		static readonly Guid GUID_OBJECTMANAGERPLUGIN       = new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}");
		/// <summary>
		/// Identifies the project object whose info function GUIDs MyCallback hides from the POU
		/// tree.
		/// </summary>
		static readonly Guid GUID_PROJECTINFOOBJECT         = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		static readonly Version V3_3_0_0 = new Version("3.3.0.0");

		/// <summary>
		/// Null until the OK button is clicked; it then holds POU, device and module nodes in that
		/// order.
		/// </summary>
		ICollection<ISVNode> _selectedSVNodes = null;

		bool _bOneFilePerSubtree = false;

		/// <summary>
		/// Set from the combo box's selected item in the OK handler; Profile and ProfileName
		/// dereference it, so they must not be read before then.
		/// </summary>
		ProfileData _profileData = null;

		/// <summary>
		/// Created in OnLoad. The module navigator stays null when no module tree factory is
		/// available, and every later use of it checks for null.
		/// </summary>
		INavigatorControl _pousNavigator = null;
		INavigatorControl _deviceNavigator = null;
		INavigatorControl _moduleNavigator = null;

		/// <summary>
		/// Maps an installer profile's display name (its installation description) to its profile
		/// path; filled by CollectInstallerProfiles during OnLoad.
		/// </summary>
		IDictionary<string, string> _profileToPath = null;

		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.GroupBox _divider;
		private System.Windows.Forms.CheckBox _oneFilePerSubtreeCheckBox;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _pousTabPage;
		private System.Windows.Forms.TabPage _deviceTabPage;
		/// <summary>
		/// Items are ProfileData objects; because their equality is by name, Contains and
		/// SelectedItem match entries by name only.
		/// </summary>
		private System.Windows.Forms.ComboBox _profileComboBox;
		private System.Windows.Forms.TabPage _moduleTabPage;
		private System.Windows.Forms.Label _storageVersionLabel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor of the ExportDialog class
		/// </summary>
		public ExportDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The set of selected tree nodes
		/// </summary>
		/// <value>The set of selected tree nodes</value>
		public ICollection<ISVNode> SelectedSVNodes => this._selectedSVNodes;

		/// <summary>
		/// Flag, flags is one file per selected TreeNode should be generated
		/// </summary>
		/// <value>Flag, flags is one file per selected TreeNode should be generated</value>
		public bool OneFilePerSubtree => this._bOneFilePerSubtree;

		/// <summary>
		/// The profile to be used for export.
		/// </summary>
		/// <value>The profile to be used for export.</value>
		public Profile Profile => this._profileData.Profile;

		/// <summary>
		/// Returns the profile path when the chosen entry came from an installer profile, looked up
		/// by display name, and otherwise the name itself; a local profile's name is therefore
		/// returned unchanged.
		/// </summary>
		public string ProfileName
		{
			get { return _profileToPath.TryGetValue(this._profileData.ProfileName, out string stProfilePath) ? stProfilePath : this._profileData.ProfileName; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				// The wait cursor covers the tree and profile loading, and the finally block
				// restores it even if a step throws.
				this.Cursor = Cursors.WaitCursor;

				IViewFactory pousFactory = APEnvironment.CreatePOUsNavigatorFactory();
				IViewFactory deviceFactory = APEnvironment.CreateDeviceNavigatorFactory();
				// Only the module factory may be missing; the other two are asserted non-null.
				IViewFactory moduleFactory = APEnvironment.TryCreateModuleTreeFactoryExport();

				Debug.Assert(pousFactory != null);
				Debug.Assert(deviceFactory != null);

				// Without a module factory the module tab is removed, so the tab control keeps
				// only the device and POU pages at indexes 0 and 1.
				if (moduleFactory == null)
				{
					_tabControl.TabPages.Remove(_moduleTabPage);
				}

				_pousNavigator = (INavigatorControl)pousFactory.Create();
				_deviceNavigator = (INavigatorControl)deviceFactory.Create();
				_moduleNavigator = moduleFactory != null ? (INavigatorControl)moduleFactory.Create() : null;
				Debug.Assert(_pousNavigator != null);
				Debug.Assert(_deviceNavigator != null);

				// Every tree is read-only with no default action and allows multiple selection,
				// since it only serves to pick objects.
				_pousNavigator.ShowTools = true;
				_pousNavigator.ReadOnly = true;
				_pousNavigator.EnablePerformAction = false;
				_pousNavigator.MultiSelect = true;
				_pousNavigator.PersistenceGuid= Guid.Empty;
				// UpdateGlobalSelection exists only on INavigatorControl6, so it is set only when
				// the control implements that interface.
				if  (_pousNavigator is INavigatorControl6)
				{
					((INavigatorControl6)_pousNavigator).UpdateGlobalSelection = false;
				}

				_deviceNavigator.ShowTools = true;
				_deviceNavigator.ReadOnly = true;
				_deviceNavigator.EnablePerformAction = false;
				_deviceNavigator.MultiSelect = true;
				_deviceNavigator.PersistenceGuid= Guid.Empty;
				if (_deviceNavigator is INavigatorControl6)
				{
					((INavigatorControl6)_deviceNavigator).UpdateGlobalSelection = false;
				}

				if (_moduleNavigator != null)
				{
					_moduleNavigator.ShowTools = true;
					_moduleNavigator.ReadOnly = true;
					_moduleNavigator.EnablePerformAction = false;
					_moduleNavigator.MultiSelect = true;
					_moduleNavigator.PersistenceGuid = Guid.Empty;
					if (_moduleNavigator is INavigatorControl6)
					{
						((INavigatorControl6)_moduleNavigator).UpdateGlobalSelection = false;
					}
				}

				// Node check boxes need INavigatorControl2; a navigator without it falls back to
				// plain multi-selection, which the event handlers and the OK handler honour.
				if (_pousNavigator is INavigatorControl2)
				{
					((INavigatorControl2)_pousNavigator).CheckableNodes = true;
				}
				if (_deviceNavigator is INavigatorControl2)
				{
					((INavigatorControl2)_deviceNavigator).CheckableNodes = true;
				}
				if (_moduleNavigator is INavigatorControl2)
				{
					((INavigatorControl2)_moduleNavigator).CheckableNodes = true;
				}

				// The navigator's current filter and its data are saved so MyCallback can call
				// them first and only narrow what they already allow. The content is reset with
				// the same project handle and view GUID but with MyCallback as the filter.
				OldCallbackData oldCallbackData = new OldCallbackData();
				oldCallbackData.Callback = this._pousNavigator.Callback;
				oldCallbackData.CallbackData = this._pousNavigator.CallbackData;
				this._pousNavigator.SetContent(this._pousNavigator.ProjectHandle, this._pousNavigator.StructuredViewGuid, new NavigatorControlFilterCallback(MyCallback), oldCallbackData);

				OldCallbackData oldCallbackDataDevice = new OldCallbackData();
				oldCallbackDataDevice.Callback = this._deviceNavigator.Callback;
				oldCallbackDataDevice.CallbackData = this._deviceNavigator.CallbackData;
				this._deviceNavigator.SetContent(this._deviceNavigator.ProjectHandle, this._deviceNavigator.StructuredViewGuid, new NavigatorControlFilterCallback(MyCallback), oldCallbackDataDevice);

				if (_moduleNavigator != null)
				{
					OldCallbackData oldCallbackDataModule = new OldCallbackData();
					oldCallbackDataModule.Callback = this._moduleNavigator.Callback;
					oldCallbackDataModule.CallbackData = this._moduleNavigator.CallbackData;
					this._moduleNavigator.SetContent(this._moduleNavigator.ProjectHandle, this._moduleNavigator.StructuredViewGuid, new NavigatorControlFilterCallback(MyCallback), oldCallbackDataModule);
				}

				// Refill runs after SetContent so the tree is built through the new filter; every
				// node is then selected, so by default everything is chosen for export.
				this._pousNavigator.Refill();
				this._pousNavigator.Control.Dock = DockStyle.Fill;
				_pousTabPage.Controls.Add(this._pousNavigator.Control);
				this._pousNavigator.SelectedSVNodes = this._pousNavigator.AllSVNodes;
				this._pousNavigator.Focus();

				this._deviceNavigator.Refill();
				this._deviceNavigator.Control.Dock = DockStyle.Fill;
				_deviceTabPage.Controls.Add(this._deviceNavigator.Control);
				this._deviceNavigator.SelectedSVNodes = this._deviceNavigator.AllSVNodes;
				this._deviceNavigator.Focus();

				if (_moduleNavigator != null)
				{
					this._moduleNavigator.Refill();
					this._moduleNavigator.Control.Dock = DockStyle.Fill;
					_moduleTabPage.Controls.Add(this._moduleNavigator.Control);
					this._moduleNavigator.SelectedSVNodes = this._moduleNavigator.AllSVNodes;
					this._moduleNavigator.Focus();
				}

				// Checkable trees start with every node checked and report changes through
				// CheckChanged, while the others report through SelectionChanged.
				if (_pousNavigator is INavigatorControl2)
				{
					((INavigatorControl2)this._pousNavigator).CheckedSVNodes = this._pousNavigator.AllSVNodes;
					((INavigatorControl2)this._pousNavigator).CheckChanged += OnNavigatorCheckChanged;
				}
				else
				{
					this._pousNavigator.SelectionChanged += OnNavigatorSelectionChanged;
				}
				if (_deviceNavigator is INavigatorControl2)
				{
					((INavigatorControl2)this._deviceNavigator).CheckedSVNodes = this._deviceNavigator.AllSVNodes;
					((INavigatorControl2)this._deviceNavigator).CheckChanged += OnNavigatorCheckChanged;
				}
				else
				{
					this._deviceNavigator.SelectionChanged += OnNavigatorSelectionChanged;
				}
				if (_moduleNavigator is INavigatorControl2)
				{
					((INavigatorControl2)this._moduleNavigator).CheckedSVNodes = this._moduleNavigator.AllSVNodes;
					((INavigatorControl2)this._moduleNavigator).CheckChanged += OnNavigatorCheckChanged;
				}
				else if (_moduleNavigator != null)
				{
					this._moduleNavigator.SelectionChanged += OnNavigatorSelectionChanged;
				}

				// The running environment's profile is always the first combo entry, and it stays
				// the default selection unless a primary project exists.
				ProfileData defaultProfileData = new ProfileData(APEnvironment.Profile, APEnvironment.ProfileName);
				this._profileComboBox.Items.Add(defaultProfileData);

				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					// With a primary project open, its profile becomes the default selection; it
					// is added to the combo box only when no entry with that name is already
					// present.
					APEnvironment.ObjectMgr.GetProfile(APEnvironment.Engine.Projects.PrimaryProject.Handle, out Profile profile, out string stProfileName);

					defaultProfileData = new ProfileData(profile, stProfileName);
					if (!this._profileComboBox.Items.Contains(defaultProfileData))
					{
						this._profileComboBox.Items.Add(defaultProfileData);
					}
				}

				// Sources are gathered in this order: installer, local, local informational, then
				// custom informational. Since entries are compared by name, the first one with a
				// given name wins.
				List<ProfileData> profileNameList = new List<ProfileData>();
				CollectInstallerProfiles(profileNameList, out this._profileToPath);

				CollectLocalProfiles(profileNameList);
				CollectLocalInformationalProfiles(profileNameList);
				CollectCustomInformationalProfiles(profileNameList);


				foreach (ProfileData profileData in profileNameList)
				{
					if (!this._profileComboBox.Items.Contains(profileData))
					{
						this._profileComboBox.Items.Add(profileData);
					}
				}

				// SelectedItem is matched by name, so this selects the entry already in the list
				// that has the default profile's name.
				this._profileComboBox.SelectedItem = defaultProfileData;

				// The setting must both exist and be true. Hiding the controls still leaves the
				// default profile selected, which the OK handler then reports.
				if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineCommands", "HideExportStorageVersion")
					&& APEnvironment.Engine.OEMCustomization.GetBoolValue("OnlineCommands", "HideExportStorageVersion"))
				{
					this._profileComboBox.Visible = false;
					this._storageVersionLabel.Visible = false;
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private static IEnumerable<IInstallationProfile> LoadInstallerProfiles()
		{
			if (APEnvironment.InstallerServiceOrNull == null || APEnvironment.InstallerServiceOrNull.InstallerVersion < new Version(1, 3, 0, 0))
				return Enumerable.Empty<IInstallationProfile>();
			return APEnvironment.InstallerServiceOrNull.GetAllProfiles();
		}


		/// <summary>
		/// Adds each installer profile that passes ConsiderCompatibilityProfile, shown under its
		/// installation description, and records the description-to-path mapping. Two profiles with
		/// the same description leave the later path in the map, and an exception for one profile
		/// skips only that profile.
		/// </summary>
		private static void CollectInstallerProfiles(List<ProfileData> profileNameList, out IDictionary<string, string> profileToPath)
		{
			profileToPath = new Dictionary<string, string>();

			foreach (IInstallationProfile installationProfile in LoadInstallerProfiles())
			{
				try
				{
					if (ConsiderCompatibilityProfile(installationProfile.Profile))
					{
						string stDisplayName = installationProfile.InstallationDescription;
						profileToPath[stDisplayName] = installationProfile.ProfilePath;
						profileNameList.Add(new ProfileData(installationProfile.Profile, stDisplayName));
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Adds each local profile that is not already listed by name and passes the name-based
		/// compatibility check; a profile that fails to load is skipped through the empty catch.
		/// </summary>
		private static void CollectLocalProfiles(List<ProfileData> profileList)
		{
			foreach (string stProfileName in ComponentManager.Singleton.ProfileList.GetProfiles())
			{
				try
				{
					ProfileData profileData = new ProfileData(ComponentManager.Singleton.ProfileList.GetProfile(stProfileName), stProfileName);
					if (!profileList.Contains(profileData) && ConsiderCompatibilityProfile(stProfileName, false))
					{
						profileList.Add(profileData);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Same pattern as CollectLocalProfiles, but over the informational profile list and
		/// checked as informational.
		/// </summary>
		private static void CollectLocalInformationalProfiles(List<ProfileData> profileNameList)
		{
			foreach (string stProfileName in ComponentManager.Singleton.InformationalProfileList.GetProfiles())
			{
				try
				{
					ProfileData profile = new ProfileData(ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName), stProfileName);
					if (!profileNameList.Contains(profile) && ConsiderCompatibilityProfile(stProfileName, true))
					{
						profileNameList.Add(profile);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Same pattern over the names reported by the custom informational profile service.
		/// </summary>
		private static void CollectCustomInformationalProfiles(List<ProfileData> profileNameList)
		{
			foreach (string stProfileName in ObjectCommandHelper.CustomInformationalProfileService.ProfileNames)
			{
				try
				{
					ProfileData profile = new ProfileData(ObjectCommandHelper.CustomInformationalProfileService.GetProfile(stProfileName), stProfileName);
					if (!profileNameList.Contains(profile) && ConsiderCompatibilityProfile(stProfileName, true))
					{
						profileNameList.Add(profile);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// A null profile is never offered; any other profile is judged only by
		/// SupportsNewStorageFormat.
		/// </summary>
		internal static bool ConsiderCompatibilityProfile(Profile profile)
		{
			if (profile == null)
				return false;

			return SupportsNewStorageFormat(profile);
		}

		/// <summary>
		/// The environment's own profile name is rejected, since the combo box already lists that
		/// profile first. Otherwise the profile is loaded again by name, and any exception counts
		/// as incompatible.
		/// </summary>
		private static bool ConsiderCompatibilityProfile(string stProfileName, bool bInformationalProfile)
		{
			// Figure out if the profile is compatible with the export-as-xml format
			// 
			// We don't want to export-as-xml of the profiles that claim an incompatible version.
			// So we first figure it out if we can read the profile data without a problem;
			// a failure there means the profile is not considered.

			if (stProfileName == APEnvironment.ProfileName)
				return false;
			Profile profile;
			try
			{
				// Informational names are tried in the component manager's informational list
				// first; if that throws or returns null, the custom informational service is asked
				// instead.
				if (bInformationalProfile)
				{
					try
					{
						profile = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
					}
					catch
					{
						profile = ObjectCommandHelper.CustomInformationalProfileService.GetProfile(stProfileName);
					}
					if (profile == null) profile = ObjectCommandHelper.CustomInformationalProfileService.GetProfile(stProfileName);
				}
				else
					profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);

				return SupportsNewStorageFormat(profile);
			}
			catch
			{
				return false;
			}
		}

		private static bool SupportsNewStorageFormat(Profile profile)
		{
			VersionConstraint vc = profile?.GetVersionConstraint(GUID_OBJECTMANAGERPLUGIN);
			if (vc == null)
				return false;

			// The object manager plugin states specifically which profiles the new storage format shall apply to 
			ExactVersionConstraint evc = vc as ExactVersionConstraint;
			return evc == null || evc.Version >= V3_3_0_0;
		}


		#region Event handling
		/// <summary>
		/// Callback handler for the custom filter
		/// </summary>
		/// <param name="control">the INavigatorControl requesting this callback</param>
		/// <param name="mos">MetaObjectStub for filter action</param>
		/// <param name="data">user data for this callback</param>
		/// <returns>true if the mos should be visible in the navigator, false otherwise</returns>
		static bool MyCallback(INavigatorControl control, IMetaObjectStub mos, object data)
		{
			// The data is always the OldCallbackData passed to SetContent in OnLoad, so the cast
			// holds.
			OldCallbackData oldCallbackData = (OldCallbackData)data;

			// The original filter decides first, and anything it hides stays hidden.
			if (!oldCallbackData.Callback(control, mos, oldCallbackData.CallbackData))
				return false;

			// Objects whose type implements ITransientObject are never shown and so cannot be
			// exported.
			if (typeof(ITransientObject).IsAssignableFrom(mos.ObjectType))
			{
				return false;
			}
			// A POU is hidden only when the project has the project-info object, that object can
			// be read as IProjectInfoObject4, and its info function GUIDs include this object's
			// GUID; a project-info object without that interface hides nothing.
			if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType)
				&& APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, GUID_PROJECTINFOOBJECT))
			{
				// Only the info functions of the project information are filtered out

				IProjectInfoObject4 projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, GUID_PROJECTINFOOBJECT).Object as IProjectInfoObject4;
				if (projectInfoObject != null && projectInfoObject.RetrieveInfoFunctionGuids().Contains(mos.ObjectGuid))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Event handler for check changed events of the tree views
		/// </summary>
		/// <param name="sender">sender of the event</param>
		void OnNavigatorCheckChanged (object sender, EventArgs e)
		{
			// Sums the checked nodes across all trees and enables OK when the total is at least
			// one; for example, 0 POUs and 2 devices with no module tab gives 2 and enables it.
			int nodesCount = 0;
			nodesCount += ((INavigatorControl2)_pousNavigator).CheckedSVNodes.Length;
			nodesCount += ((INavigatorControl2)_deviceNavigator).CheckedSVNodes.Length;
			if (_moduleNavigator != null)
			{
				nodesCount += ((INavigatorControl2)_moduleNavigator).CheckedSVNodes.Length;
			}
			this._okButton.Enabled = nodesCount > 0;
		}

		/// <summary>
		/// Event handler for selection changed events of the tree views
		/// </summary>
		/// <param name="sender">sender of the event</param>
		void OnNavigatorSelectionChanged (object sender, EventArgs e)
		{
			// Selection-based counterpart for trees without check boxes; with nothing selected
			// anywhere the sum is 0 and OK is disabled.
			int nodesCount = 0;
			nodesCount += _pousNavigator.SelectedSVNodes.Length;
			nodesCount += _deviceNavigator.SelectedSVNodes.Length;
			if (_moduleNavigator != null)
			{
				nodesCount += _moduleNavigator.SelectedSVNodes.Length;
			}
			_okButton.Enabled = nodesCount > 0;
		}
		#endregion

		#region Initialize
		/// <summary>
		/// Initialize the dialog components.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportDialog));
			this._storageVersionLabel = new System.Windows.Forms.Label();
			this._label = new System.Windows.Forms.Label();
			this._oneFilePerSubtreeCheckBox = new System.Windows.Forms.CheckBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._divider = new System.Windows.Forms.GroupBox();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._deviceTabPage = new System.Windows.Forms.TabPage();
			this._pousTabPage = new System.Windows.Forms.TabPage();
			this._moduleTabPage = new System.Windows.Forms.TabPage();
			this._profileComboBox = new System.Windows.Forms.ComboBox();
			this._tabControl.SuspendLayout();
			this.SuspendLayout();

			// _storageVersionLabel
			resources.ApplyResources(this._storageVersionLabel, "_storageVersionLabel");
			this._storageVersionLabel.Name = "_storageVersionLabel";

			// _label
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";

			// _oneFilePerSubtreeCheckBox
			resources.ApplyResources(this._oneFilePerSubtreeCheckBox, "_oneFilePerSubtreeCheckBox");
			this._oneFilePerSubtreeCheckBox.Name = "_oneFilePerSubtreeCheckBox";

			// _okButton
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this._okButton_Click);

			// _cancelButton
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";

			// _divider
			resources.ApplyResources(this._divider, "_divider");
			this._divider.Name = "_divider";
			this._divider.TabStop = false;

			// _tabControl
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._deviceTabPage);
			this._tabControl.Controls.Add(this._pousTabPage);
			this._tabControl.Controls.Add(this._moduleTabPage);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);

			// _deviceTabPage
			resources.ApplyResources(this._deviceTabPage, "_deviceTabPage");
			this._deviceTabPage.Name = "_deviceTabPage";
			this._deviceTabPage.UseVisualStyleBackColor = true;

			// _pousTabPage
			resources.ApplyResources(this._pousTabPage, "_pousTabPage");
			this._pousTabPage.Name = "_pousTabPage";
			this._pousTabPage.UseVisualStyleBackColor = true;

			// _moduleTabPage
			resources.ApplyResources(this._moduleTabPage, "_moduleTabPage");
			this._moduleTabPage.Name = "_moduleTabPage";
			this._moduleTabPage.UseVisualStyleBackColor = true;

			// _profileComboBox
			resources.ApplyResources(this._profileComboBox, "_profileComboBox");
			this._profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._profileComboBox.FormattingEnabled = true;
			this._profileComboBox.Name = "_profileComboBox";

			// ExportDialog
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._profileComboBox);
			this.Controls.Add(this._tabControl);
			this.Controls.Add(this._label);
			this.Controls.Add(this._oneFilePerSubtreeCheckBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._storageVersionLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Runs before the dialog closes with DialogResult.OK, so the caller can read the result
		/// properties after ShowDialog returns. Checked nodes are taken from checkable trees and
		/// selected nodes from the others: POUs first, then devices, then modules.
		/// </summary>
		private void _okButton_Click(object sender, System.EventArgs e)
		{
			LList<ISVNode> list = new LList<ISVNode>();

			if (_pousNavigator is INavigatorControl2)
			{
				list.AddRange(((INavigatorControl2)_pousNavigator).CheckedSVNodes);
			}
			else
			{
				list.AddRange(_pousNavigator.SelectedSVNodes);
			}
			if (_deviceNavigator is INavigatorControl2)
			{
				list.AddRange(((INavigatorControl2)_deviceNavigator).CheckedSVNodes);
			}
			else
			{
				list.AddRange(_deviceNavigator.SelectedSVNodes);
			}
			if (_moduleNavigator is INavigatorControl2)
			{
				list.AddRange(((INavigatorControl2)_moduleNavigator).CheckedSVNodes);
			}
			else if (_moduleNavigator != null)
			{
				list.AddRange(_moduleNavigator.SelectedSVNodes);
			}

			_selectedSVNodes = list;

			_bOneFilePerSubtree = this._oneFilePerSubtreeCheckBox.Checked;

			_profileData = this._profileComboBox.SelectedItem as ProfileData;
		}

		private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 is the device page and 1 the POU page because of the order in
			// InitializeComponent; index 2 exists only when the module page was not removed.
			switch (_tabControl.SelectedIndex)
			{
				default:
					break;
				case 0: // device
					_deviceNavigator.Focus();
					break;
				case 1:
					_pousNavigator.Focus();
					break;
				case 2:
					if (_moduleNavigator != null)
					{
						_moduleNavigator.Focus();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Holds a navigator's previous filter and its data so MyCallback can chain to them.
	/// </summary>
	internal class OldCallbackData
	{
		public NavigatorControlFilterCallback Callback = null;
		public object CallbackData = null;
	}

	/// <summary>
	/// Combo box entry whose displayed text is the name. Equality and hashing use the name only, so
	/// two entries with equal names but different profiles count as the same.
	/// </summary>
	internal class ProfileData
	{
		internal readonly Profile Profile;
		internal readonly string ProfileName;

		internal ProfileData(Profile profile, string stProfileName)
		{
			this.Profile = profile;
			this.ProfileName = stProfileName;
		}

		public override string ToString()
		{
			return ProfileName;
		}

		public override bool Equals(object obj)
		{
			return obj is ProfileData && ProfileName == ((ProfileData)obj).ProfileName;
		}

		public override int GetHashCode()
		{
			return ProfileName.GetHashCode();
		}
	}
}
