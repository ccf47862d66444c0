/*
 * Builds a version selection page that lists the visualization profiles valid for this
 * installation and lets the user pick one to activate. InitProfiles pulls profile data from
 * VisualProfileManager.Singleton into the shared list and the active and newest fields. Initialize
 * turns that state into labels and combo items, and Save maps the chosen item back to a profile
 * and activates it. Combo items are formatted proposal strings, so Initialize and Save match
 * profiles by rebuilding that text rather than by index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{

	public class VersionSelectionControl : System.Windows.Forms.UserControl, IVersionSelectionControl
	{
		private System.Windows.Forms.ComboBox _cbVersions;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label _lbCurrentVersion;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label _lbRecommendedVersion;
		
		/// <summary>
		/// Holds profiles in the order InitProfiles sorts them. It is never cleared, so later
		/// InitProfiles calls only append profiles that are not already present.
		/// </summary>
		private List<IVisualizationProfile> _availableProfileList = new List<IVisualizationProfile>();

		private IVisualizationProfile _activeProfile = null;
		private IVisualizationProfile _newestAvailableProfile = null;
		/// <summary>
		/// Lets SetAllItemsToNewestVersion report the no-profile case only once per instance.
		/// </summary>
		private bool _bNeedToInformOfNewestVersion = true;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label _noteLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public VersionSelectionControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Reloads profile state and compares references. It returns true whenever the loaded
		/// profile is not the exact object found as newest, including when no profile is loaded but
		/// a newest one exists.
		/// </summary>
		public bool NewVersionAvailable(bool bAutomaticCheck)
		{
			InitProfiles();

			if (_activeProfile == _newestAvailableProfile)
				return false;
			else
				return true;			
		}
		
		public void Initialize()
		{
			bool bActiveVersionExisting = false;
			string originalItem = string.Empty;
			string noteMsg = string.Empty;

			List<string> versionItemList = new List<string>();
			// Loads profiles only when one of these is still empty or null, so an earlier
			// NewVersionAvailable call avoids a second load.
			if (_availableProfileList.Count == 0 || _activeProfile == null || _newestAvailableProfile == null)
				InitProfiles();
			
			if (_activeProfile != null)
				_lbCurrentVersion.Text = _activeProfile.Name;
			else
				_lbCurrentVersion.Text = Strings.NoProfile;		

			foreach (VisualizationProfile availableProfile in _availableProfileList)
			{
				// After the loop, originalItem holds the proposal for the last listed profile,
				// which is used further down when the active profile is missing.
				originalItem = GetVersionUpdateProposal(availableProfile.Name);
				versionItemList.Add(originalItem);

				if (_activeProfile == availableProfile)
					bActiveVersionExisting = true;
			}

			if (_newestAvailableProfile != null)
				_lbRecommendedVersion.Text = _newestAvailableProfile.Name;
			else
				_lbRecommendedVersion.Text = Strings.NoProfile;

			// Add returns the new item's index, so the do-not-update entry is item 0 and starts
			// selected.
			_cbVersions.SelectedIndex = _cbVersions.Items.Add(Strings.VersionSelection_DoNotUpdate);

			if (bActiveVersionExisting == true)
			{
				// Walks backwards and stops at the active profile's entry, so only entries listed
				// after it are offered. Example: list A, B, C with B active gives the items
				// do-not-update and C.
				for (int i = versionItemList.Count - 1; i >= 0; i--)
				{
					if (versionItemList[i] == GetVersionUpdateProposal(_activeProfile.Name))
						break;
					else
						_cbVersions.Items.Add(versionItemList[i]);
				}

				if (_activeProfile == _newestAvailableProfile)
					noteMsg = Strings.VersionSelection_Ok;
				else
					noteMsg = String.Format(Strings.VersionSelection_Outdated, _lbRecommendedVersion.Text);
			}
			else
			{
				// When the active profile is not in the list, every proposal is offered in reverse
				// order.
				for (int i = versionItemList.Count - 1; i >= 0; i--)
					_cbVersions.Items.Add(versionItemList[i]);
			}

			if (bActiveVersionExisting == false)
			{
                // Preselects the proposal for the last listed profile.
                _cbVersions.SelectedItem = originalItem;
				noteMsg = String.Format(Strings.VersionSelection_Missing, _lbRecommendedVersion.Text);
			}

			_noteLabel.Text = noteMsg;
		}

		public void Save()
		{
			// Item 0 keeps the current profile. Any other selection is matched back by rebuilding
			// each profile's proposal string, and the first match becomes the manager's active
			// profile.
			if (((string)_cbVersions.SelectedItem != Strings.VersionSelection_DoNotUpdate))
			{
				string selectedVersionItem = (string)_cbVersions.SelectedItem;

				foreach (VisualizationProfile availableProfile in _availableProfileList)
				{
					if (selectedVersionItem == GetVersionUpdateProposal(availableProfile.Name))
					{
						VisualProfileManager.Singleton.ActiveProfile = availableProfile;
						break;
					}
				}
			}
		}

		public void Cancel()
		{}

		/// <summary>
		/// Returns a one-entry map from the current to the recommended version name when it acts,
		/// otherwise null. With no loaded profile it reports once and never again. Otherwise it
		/// selects item 1, the first proposal after do-not-update, unless that item is already
		/// selected or absent.
		/// </summary>
		public Dictionary<string, string> SetAllItemsToNewestVersion()
		{
			if (_bNeedToInformOfNewestVersion && _lbCurrentVersion.Text == Strings.NoProfile)
			{
				_bNeedToInformOfNewestVersion = false;				
				return new Dictionary<string, string>() { { _lbCurrentVersion.Text, _lbRecommendedVersion.Text } };
			}
			else if (_cbVersions.Items.Count > 1 && _cbVersions.SelectedItem != _cbVersions.Items[1])
			{
				_cbVersions.SelectedItem = _cbVersions.Items[1];
				return new Dictionary<string, string>() { { _lbCurrentVersion.Text, _lbRecommendedVersion.Text } };
			}
			else
				return null;
		}
		

		private string GetVersionUpdateProposal(string version)
		{
			return String.Format(Strings.VersionSelection_UpdateToVersion, version);	
		}

		/// <summary>
		/// Order matters here. The newest profile is fetched before sorting because
		/// SpecialWorkaroundFor34Sorting may replace it. The active profile is read only after
		/// AssureLoadedIfPrimaryProject has run.
		/// </summary>
		private void InitProfiles()
		{
			List<VisualizationProfile> tempProfiles = new List<VisualizationProfile>();

			//get newest available profile
			_newestAvailableProfile = VisualProfileManager.Singleton.FindNewestProfile();

			//find all available profiles
			tempProfiles.AddRange(VisualProfileManager.Singleton._AvailableProfiles);

			//remove all profiles which are not valid for current installation.  
			tempProfiles.RemoveAll((VisualizationProfile profile) => { return !VisualProfileManager.Singleton.IsProfileValidForCurrentInstallation(profile); });

			//sort profile
			tempProfiles.Sort();

			//because of a special case in the sorting of 3.4 to 3.4 Patch1, this has to be handled specially
			SpecialWorkaroundFor34Sorting(tempProfiles);
			
			//copy the profiles from the temp list to the current list, and remove duplicate items
			foreach (VisualizationProfile curProfile in tempProfiles)
			{
				// Skips profiles already present, which also drops duplicates that the
				// workaround's fallback may add.
				if (!_availableProfileList.Contains(curProfile))
					_availableProfileList.Add(curProfile);
			}

			//assure that the necessary extension and extension data have been loaded
			VisualProfileManager.Singleton.AssureLoadedIfPrimaryProject();

			_activeProfile = VisualProfileManager.Singleton.LoadedProfile;
		}

		/// <summary>
		/// Moves the SP1 entry one slot earlier when the Patch 1 entry also exists and SP1 is not
		/// first. Example: X, Patch 1, SP1 becomes X, SP1, Patch 1. If SP1 was the newest, the
		/// newest becomes tempProfiles[2], which is Patch 1.
		/// </summary>
		private void SpecialWorkaroundFor34Sorting(List<VisualizationProfile> tempProfiles)
		{
			try
			{
				//if both 3.4 and 3.4-Patch1 are existing, the patch has to be sorted below the normal 3.4
				//because of a bug in the sort method, this is currently not working

				VisualizationProfile p34 = null;
				bool bPatch34Found = false;
				int p34Index = -1;
				
				for (int i = 0; i < tempProfiles.Count; i++)
				{
					if (tempProfiles[i].Name == "ElreVia V3.4 SP1")
					{
						p34Index = i;
						p34 = tempProfiles[i];
					}
					else if (tempProfiles[i].Name == "ElreVia V3.4 SP1 Patch 1")
					{
						bPatch34Found = true;
					}
				}

				if (bPatch34Found && p34Index > 0)
				{
					tempProfiles.RemoveAt(p34Index);
					tempProfiles.Insert(p34Index - 1, p34);

					//if the profile 3.4 was the newest, this has to be changed also
					if (_newestAvailableProfile.Name == "ElreVia V3.4 SP1")
					{
						_newestAvailableProfile = tempProfiles[p34Index];
					}
				}

			}
			catch
			{
				//in case of an exception, the whole sorting is afflicted
				//try first without the sorting
				tempProfiles.AddRange(VisualProfileManager.Singleton._AvailableProfiles);
				// The fallback re-adds every available profile to the same list and sorts again.
				// Repeated entries are filtered out later by the Contains check in InitProfiles.
				tempProfiles.Sort();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases designer components only on explicit disposal.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionSelectionControl));
			this._cbVersions = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._lbCurrentVersion = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._lbRecommendedVersion = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._noteLabel = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cbVersions
			// 
			resources.ApplyResources(this._cbVersions, "_cbVersions");
			this._cbVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbVersions.FormattingEnabled = true;
			this._cbVersions.Name = "_cbVersions";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _lbCurrentVersion
			// 
			resources.ApplyResources(this._lbCurrentVersion, "_lbCurrentVersion");
			this._lbCurrentVersion.Name = "_lbCurrentVersion";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _lbRecommendedVersion
			// 
			resources.ApplyResources(this._lbRecommendedVersion, "_lbRecommendedVersion");
			this._lbRecommendedVersion.Name = "_lbRecommendedVersion";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this._cbVersions);
			this.groupBox1.Controls.Add(this._lbRecommendedVersion);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this._lbCurrentVersion);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _noteLabel
			// 
			resources.ApplyResources(this._noteLabel, "_noteLabel");
			this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._noteLabel.ForeColor = System.Drawing.Color.Blue;
			this._noteLabel.Name = "_noteLabel";
			// 
			// VersionSelectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._noteLabel);
			this.Controls.Add(this.groupBox1);
			this.MinimumSize = new System.Drawing.Size(580, 486);
			this.Name = "VersionSelectionControl";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
