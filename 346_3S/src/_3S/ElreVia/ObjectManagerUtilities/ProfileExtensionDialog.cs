/*
 * Lets the user pick add-on package versions for types that a profile lacks, then reports through
 * Result and ProfileToUse how the caller should continue. The Initalize overload that takes
 * missing types must run before Execute, because it stores the informational profile, its name and
 * the missing types and fills the add-on model. Yes extends that profile with the plug-ins of the
 * checked package versions, No keeps the original profile and Cancel aborts. Save Profile writes a
 * named custom profile, which Yes then uses while the check box stays checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.ObjectManagerUtilities.Properties;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.ObjectManagerUtilities;


namespace _3S.ElreVia.ObjectManagerUtilities
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project_as.htm")]
	[TypeGuid("{0EC215B4-22F1-446F-A2F4-6F14121741F8}")]
	public partial class ProfileExtensionDialog : System.Windows.Forms.Form, IProfileExtensionDialog2
	{
		/// <summary>
		/// Set only by the Yes handler. It holds the stored custom profile name for
		/// UseCustomizedProfile, or a full file path in the temp folder for
		/// UseSemiCustomizedProfile.
		/// </summary>
		public string ProfileToUse { get; private set; }
		public ProfileExtensionResult Result { get; private set; }
		/// <summary>
		/// Set by Initalize and changed by ExtendProfileBySelection, which adds extensions to this
		/// same instance each time it runs.
		/// </summary>
		private Profile _informationalProfile;
		private IEnumerable<MissingTypeInformation2> _missingTypes;

		/// <summary>
		/// The currently selected informational profile, eg. the currenly 
		/// selected device profile. Not the controlled profile, which is stored
		/// in _stStoredProfile.
		/// </summary>
		private string _stSelectedProfileName; 
		private string _stStoredProfile; // controlled profile, only set if stored by user
		private AddOnModel _model = new AddOnModel();

		public ProfileExtensionDialog()
		{
			InitializeComponent();
			if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Icon"))
				Icon = (System.Drawing.Icon)APEnvironment.Engine.OEMCustomization.GetValue(null, "Icon");
			else
				Icon = Properties.Resources.ELREVIA;
			_addonView.Model = _model;
			_addonView.Model.NodesChanged += OnModelChanged;
		}

		void OnModelChanged(object sender, TreeTableModelEventArgs e)
		{
			_cbUseStoredProfile.Checked = false; // users have to make sure that they don't use a stale profile
		}

		#region IProfileExtensionDialog Members

		public void Initalize(Profile informationalProfile, string stInformationalProfile, IDictionary<Guid, IPackageInstallationInfo> incompatibleTypesToPackage)
		{
			// Only the overload that takes missing types is supported, and this one always throws.
			throw new NotSupportedException();
		}

		#endregion IProfileExtensionDialog Members
		private void OnSaveProfileClick(object sender, System.EventArgs e)
		{
			// The suggested name is the selected profile name, an underscore and the localized
			// suffix.
			EnterProfileNameDialog dlg = new EnterProfileNameDialog(_stSelectedProfileName + "_" + Strings.ExtendedProfileSuffix);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					string stProfileName = dlg.ProfileName;
					ExtendProfileBySelection(_informationalProfile, stProfileName);
					Common.SaveCustomInformationalProfile(_informationalProfile, stProfileName);
					// Remembering the name and checking the box makes a later Yes use this saved
					// profile instead of building a temporary one.
					_stStoredProfile = stProfileName;
					_cbUseStoredProfile.Enabled = true;
					_cbUseStoredProfile.Checked = true;
				}
				catch (Exception ex)

				{
					APEnvironment.MessageService.Error(ex.Message, "SaveProfileFailed");
				}
			}
		}

		private void ExtendProfileBySelection(Profile profile, string stSelectedProfile)
		{
			List<MissingTypeInformation2> remainingMissingTypes = new List<MissingTypeInformation2>();

			// Only top-level rows are read. Column 0 holds the check state as text parsed to a
			// bool, and column 2 holds a version choice whose selected item is a Version.
			for (int n = 0; n < _addonView.Model.Sentinel.ChildCount; n++)
			{
				bool b;
				AddOnNode node = _addonView.Model.Sentinel.GetChild(n) as AddOnNode;
				if (node != null && bool.TryParse(node.GetValue(0).ToString(), out b) && b)
				{
					FixedChoiceCellTreeTableViewCellData cc = node.GetValue(2) as FixedChoiceCellTreeTableViewCellData;
					if (cc != null)
					{
						Version v = (Version)cc.Items[cc.Selection];

						// Only an installed package that matches both the id and the chosen
						// version, and that exposes plug-in infos, contributes extensions.
						IPackageInstallationInfo2 pii = Common.InstalledPackages.Value.FirstOrDefault(p => p.Id == node.PackageId && p.Version == v) as IPackageInstallationInfo2;
						if (pii != null)
						{
							foreach (var pi in pii.PluginInfos)
							{
								// Each plug-in becomes a controlled extension under a key built
								// from the profile name without its extension, e.g. "Dev.profile"
								// gives "FileSaveAs:Dev".
								_informationalProfile.AddControlledExtension(String.Format("FileSaveAs:{0}", Path.GetFileNameWithoutExtension(stSelectedProfile)), pi.PluginGuid, pi.PluginVersion);
							}
						}

						// Missing types of each checked row are collected even when no installed
						// package matched, and types with an empty owning id are never collected.
						foreach (var mt in _missingTypes.Where(p => p.OwningPackageId != Guid.Empty && p.OwningPackageId == node.PackageId))
						{
							remainingMissingTypes.Add(mt);
						}
					}
				}
			}

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				// The collected list goes to the primary project's auxiliary entry, and with no
				// primary project it is not stored.
				Common.SaveToAuxilaryFile(project.Handle, remainingMissingTypes);
			}
		}

		private void OnYesClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Yes;
			// Both the check box and a saved name are needed, and the check box is cleared
			// whenever the model's nodes change.
			if (_cbUseStoredProfile.Checked && !String.IsNullOrEmpty(_stStoredProfile))
			{
				ProfileToUse = _stStoredProfile;
				Result = ProfileExtensionResult.UseCustomizedProfile;
			}
			else
			{
				ExtendProfileBySelection(_informationalProfile, _stSelectedProfileName);
				// For a selected name "Dev", the profile is written to <temp folder>\Dev.profile,
				// and that path becomes ProfileToUse.
				ProfileToUse = Path.Combine(Path.GetTempPath(), _stSelectedProfileName + ".profile");
				Common.SaveProfile(_informationalProfile, ProfileToUse);
				Result = ProfileExtensionResult.UseSemiCustomizedProfile;
			}
		}

		private void OnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Result = ProfileExtensionResult.UserCanceled;
		}

		private void OnNo_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.No;
			Result = ProfileExtensionResult.UseOriginalProfile;
		}

		public void Execute()
		{
			ShowDialog(APEnvironment.FrameForm);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			_addonView.Model.NodesChanged -= OnModelChanged;
			base.OnHandleDestroyed(e);
		}

		public void Initalize(Profile informationalProfile, string stInformationalProfile, IEnumerable<MissingTypeInformation2> missingTypes)
		{
			#region Requirements Check

			// Each argument is stored right after its own check, so a later failure leaves earlier
			// fields set. An empty name also throws ArgumentNullException.
			if (String.IsNullOrEmpty(stInformationalProfile))
			{
				throw new ArgumentNullException("stInformationalProfile");
			}
			_stSelectedProfileName = stInformationalProfile;

			if (informationalProfile == null)
			{
				throw new ArgumentNullException("informationalProfile");
			}
			_informationalProfile = informationalProfile;

			if (missingTypes == null)
			{
				throw new ArgumentNullException("missingTypes");
			}
			_missingTypes = missingTypes;

			#endregion Requirements Check

			_lbInfo.Text = string.Format(Strings.DataLossInfoText, _stSelectedProfileName);

			_model.Refill(missingTypes);
		}
	}
}
