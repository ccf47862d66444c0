using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    // Visualization
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_dlg_project_settings_visualzation_profile.htm")] //Visualization profile dialog
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_dlg_project_settings_visualzation_profile.htm")] //Visualization profile dialog
    public partial class ProfileProperties : UserControl
    {        
        private class CompatibilityEntry
        {
            private string _stProfileName;
            public CompatibilityEntry(string stProfileName)
            {
                _stProfileName = stProfileName;
            }
            public override string ToString()
            {
                return string.Format("{0} ({1})", _stProfileName, Strings.Compatibility_Profile);
            }
        }
        private class NotInstalledEntry
        {
            private IVisualizationProfile _profile;

            public NotInstalledEntry(IVisualizationProfile profile)
            {
                if (profile == null) throw new ArgumentNullException("profile");
                _profile = profile;
            }
            public override string ToString()
            {
                return string.Format("{0} ({1})", _profile.Name, Strings.NotInstalled_Profile);
            }
        }

        private IVisualizationProfile _prevSelectedProfile;        
        private AvailableExtensionsControl _availableExtensionsControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProfileProperties()
        {
            InitializeComponent();

            if(VisualProfileManager.Singleton._AvailableExtensions.Length != 0)
            if(VisualProfileManager.Singleton.ActiveExtensions != null)
            

                foreach (IVisualizationProfile profile in VisualProfileManager.Singleton.ActiveExtensions)
                    _activeExtensions.Add(profile);

            if (VisualProfileManager.Singleton._AvailableExtensions.Length != 0)            
            {   
                _availableExtensionsControl = new AvailableExtensionsControl(this);
                _availableExtensionsControl.Bounds = new Rectangle(10, 20, _groupVisualizationExtension.Bounds.Width - 15, _groupVisualizationExtension.Bounds.Height - 30);
                _groupVisualizationExtension.Controls.Add(_availableExtensionsControl);
            }
            else // if not available hide _groupExtension
            {
                _groupVisualizationExtension.Visible = false;
            }

            bool bNoProfileAvailable = false;
            bool isAnyProfileSelected = false;

            IVisualizationProfile currentProfile = VisualProfileManager.Singleton.ActiveProfile;
            //when currentProfile is null -> fall back to the profile from the options
            if (currentProfile == null)
                currentProfile = VisualProfileManager.Singleton.ProfileFromOptions;

            bNoProfileAvailable = (currentProfile == null);
                        

            //add all available to the combo box
            //also find out which one is in the target; and add it if necessary
            
            IVisualizationProfile[] availableProfile = VisualProfileManager.Singleton.AvailableProfiles;
            Array.Sort<IVisualizationProfile>(availableProfile);
            Array.Reverse(availableProfile);
            foreach (VisualizationProfile profile in availableProfile)
            {
                bool isProfileValid = VisualProfileManager.Singleton.IsProfileValidForCurrentInstallation(profile);
                if (isProfileValid)
                    _cbProfiles.Items.Add(profile);

                if (currentProfile != null && IsEqualWithCompatibility(profile, currentProfile, true))
                {
                    if (!isProfileValid)
                        _cbProfiles.Items.Add(profile);
                    _cbProfiles.SelectedItem = profile;
                    _prevSelectedProfile = profile; //we need this initial state also to prompt correctly verification of version and extensions                    
                    isAnyProfileSelected = true;                                                          
                }
            }            

            //when compatible profile and corresponding profile name are not available
            if (!isAnyProfileSelected)
            {
                foreach (VisualizationProfile profile in availableProfile)
                {
                    if (currentProfile != null && IsEqualWithCompatibility(profile, currentProfile, false))
                    {
                        _cbProfiles.SelectedItem = profile;
                        _prevSelectedProfile = profile;
                        isAnyProfileSelected = true;
                    }
                }
            }

            _errNotAvailable.SetIconAlignment(_errorLabel, ErrorIconAlignment.MiddleLeft);
            _errNotAvailable.SetIconPadding(_errorLabel, 2);
            string stError = Strings.SelectedProfileNotAvailable;
            _errNotAvailable.SetError(_errorLabel, stError);
            

            if (bNoProfileAvailable)
            {
                _cbProfiles.Items.Add(Strings.NoProfile);
                _cbProfiles.SelectedIndex = _cbProfiles.Items.Count - 1;
            }
            else if (!isAnyProfileSelected)
            {
                //find out if we are dealing to compatibility profile
                bool visible = true;
                object profile;
                if (currentProfile is VisualizationProfile && ((VisualizationProfile)currentProfile).CompatibilityProfile)
                {
                    profile = new CompatibilityEntry(currentProfile.Name);
                    visible = false;
                    //if compatibility profile with name of non available profile -> _cbProfiles shows "non-available-profile(Compatibility Profile)"
                }
                else
                {
                    profile = new NotInstalledEntry(currentProfile);
                }
                _cbProfiles.Items.Add(profile);
                _cbProfiles.SelectedItem = profile;
                _errorLabel.Visible = visible;
            }

            if (_availableExtensionsControl != null && _cbProfiles.SelectedItem is IVisualizationProfile)
                _availableExtensionsControl.ReloadContent((IVisualizationProfile)_cbProfiles.SelectedItem, this, _activeExtensions.ToArray());
        }

        private bool IsEqualWithCompatibility(IVisualizationProfile profile1, IVisualizationProfile profile2, bool bCompareName)
        {
            VisualizationProfile vizProfile1 = profile1 as VisualizationProfile;
            VisualizationProfile vizProfile2 = profile2 as VisualizationProfile;

            if (vizProfile1 == null || vizProfile2 == null)
                return false;

            return vizProfile1.IsEqual(vizProfile2, bCompareName) && (vizProfile1.CompatibilityProfile == vizProfile2.CompatibilityProfile);
        }        

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            try
            {                
                VisualizationProfile profile = null;
                if (_cbProfiles.SelectedItem != null && _cbProfiles.SelectedItem is VisualizationProfile)
                {
                    profile = (VisualizationProfile)_cbProfiles.SelectedItem;
                }

                if (profile != null && !IsEqualWithCompatibility(profile, VisualProfileManager.Singleton.ActiveProfile, true))
                {
                    switch (PromptChangeProfile())
                    {                        
                        case PromptResult.Cancel: return false;
                        case PromptResult.No: return true;
                    }
                    VisualProfileManager.Singleton.ActiveProfile = profile;
                }

                VisualProfileManager.Singleton.ActiveExtensions = _activeExtensions.ToArray();                

                return true;
            }
            catch (Exception ex)
            {
                stMessage = ex.Message;                                
                return false;
            }
        }

        List<IVisualizationProfile> _activeExtensions = new List<IVisualizationProfile>(); 

        private PromptResult PromptChangeProfile()
        {    
            return Utilities.Prompt("PromptChangeVisuProfile", null,
                PELTELOR.ElreVia.Core.PromptChoice.YesNoCancel,
                PELTELOR.ElreVia.Core.PromptResult.OK);
        }

        private PromptResult PromptChangeProfileExtension()
        {
            return Utilities.Prompt("PromptChangeVisuProfileExtension", null,
                PELTELOR.ElreVia.Core.PromptChoice.OkCancel,
                PELTELOR.ElreVia.Core.PromptResult.OK);
        }

        /// <summary>
        /// Checks if the selected profile is still available.
        /// </summary>
        private void CheckAvailability()
        {
            bool isAvailable = false;
            VisualizationProfile selectedProfile = _cbProfiles.SelectedItem as VisualizationProfile;

            // compatibility profiles are treated as available
            if (_cbProfiles.SelectedItem is CompatibilityEntry)
            {
                isAvailable = true;
            }
            else if (selectedProfile != null)
            {
                foreach (VisualizationProfile availableProfile in VisualProfileManager.Singleton.AvailableProfiles)
                    if (selectedProfile.IsEqual(availableProfile, true))
                        isAvailable = true;
            }

            _errorLabel.Visible = !isAvailable;
            string stError = isAvailable ? null : Strings.SelectedProfileNotAvailable;
            _errNotAvailable.SetError(_errorLabel, stError);
        }

        public void ChangeActiveExtensions(IVisualizationProfile oldActiveExtension, IVisualizationProfile newActiveExtension)
        {
            List<IVisualizationProfile> activeExtensions = new List<IVisualizationProfile>();

            if (((IVisualizationExtension)newActiveExtension).Active)            
                activeExtensions.Add(newActiveExtension);                           

            if (_activeExtensions != null)
            {
                foreach (IVisualizationProfile activeExtension in _activeExtensions)
                {
                    if (oldActiveExtension == null || !((VisualizationProfile)activeExtension).IsEqual((VisualizationProfile)oldActiveExtension))
                    {
                        if (((IVisualizationExtension)activeExtension).Active)
                            activeExtensions.Add(activeExtension);
                    }                    
                }
            }

            _activeExtensions = activeExtensions;
        }

        private void CheckExtensions()
        {
            if (_activeExtensions.Count > 0 && _availableExtensionsControl != null)
            {
                VisualizationProfile selectedProfile = _cbProfiles.SelectedItem as VisualizationProfile;
                IVisualizationProfile[] extensions = _activeExtensions.ToArray();

                if (extensions != null)
                {
                    bool isExtensionVersionOk = false;

                    //check if selected profile compatible with selected extensions
                    if (selectedProfile != null)
                    {
                        IVisualizationProfile3 selectedProfile3 = selectedProfile;
                        foreach (IVisualizationExtension ext in extensions)
                        {
                            if (!((IVisualizationProfile3)selectedProfile3).IsInterfaceVersionCompatible(ext))
                                isExtensionVersionOk = true;
                        }

                        if (isExtensionVersionOk)
                        {
                            switch (PromptChangeProfileExtension())
                            {
                                case PELTELOR.ElreVia.Core.PromptResult.OK: _prevSelectedProfile = _cbProfiles.SelectedItem as VisualizationProfile; break;
                                case PELTELOR.ElreVia.Core.PromptResult.Cancel: _cbProfiles.SelectedItem = _prevSelectedProfile; break;
                            }
                        }
                        else
                            _prevSelectedProfile = _cbProfiles.SelectedItem as VisualizationProfile;

                    }
                }
            }

            if (_availableExtensionsControl != null && _cbProfiles.SelectedItem is IVisualizationProfile)
                _availableExtensionsControl.ReloadContent((IVisualizationProfile)_cbProfiles.SelectedItem, this, _activeExtensions.ToArray());
        }

        private void _cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckAvailability();
            CheckExtensions();
        }
    }

    /// <summary>
    /// Option Editor for Visual Profile Properties
    /// </summary>
    [TypeGuid("{003030FB-D9FF-4f7f-AA73-03BC0D2E7E8C}")]
    public class VisualProfilePropertiesEditor : IOptionEditor
    {
        public System.Windows.Forms.Control CreateControl()
        {            
            return new ProfileProperties();            
        }

        public string Description
        {
            get { return Strings.ProfileProperties_Description; }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualElemRepository.Resources.VisualElemLarge.ico"); }
        }

        public string Name
        {
            get { return Strings.ProfileProperties_Name; }
        }

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Project_Settings; }
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            ProfileProperties profilePage = (ProfileProperties)control;
            return profilePage.Save(control, ref stMessage, ref failedControl);
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico"); }
        }
    }
}
