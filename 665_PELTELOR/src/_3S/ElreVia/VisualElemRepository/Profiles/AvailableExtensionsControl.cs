using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// The installed visualization extensions, each with a check box that tells whether the project uses it (in no
    /// part: written from its callers, the profile properties page and the visual editor's options page). Of the
    /// versions of one extension (the same compatibility id) one at most is used: checking another version replaces
    /// it. Each change goes to the profile properties page that holds the control and to ActiveExtensionsChanged.
    /// </summary>
    [TypeGuid("{5C0E6A61-2B7D-4D4B-9F0E-3A1C2D7B8E41}")]
    public class AvailableExtensionsControl : UserControl, IAvailableExtensionsControl
    {
        private readonly ProfileProperties _profileProperties;
        private readonly CheckedListBox _lstExtensions = new CheckedListBox();
        private bool _bReloading;

        public AvailableExtensionsControl()
        {
            _lstExtensions.Name = "_lstExtensions";
            _lstExtensions.CheckOnClick = true;
            _lstExtensions.Dock = DockStyle.Fill;
            _lstExtensions.ItemCheck += OnItemCheck;
            Controls.Add(_lstExtensions);
        }

        public AvailableExtensionsControl(ProfileProperties profileProperties)
            : this()
        {
            _profileProperties = profileProperties;
        }

        public UserControl UserControl
        {
            get { return this; }
        }

        public event ActiveExtensionsChangedEventHandler ActiveExtensionsChanged;

        public void SetActiveExtension(IVisualizationProfile[] activeExtensions)
        {
            _bReloading = true;
            try
            {
                for (int i = 0; i < _lstExtensions.Items.Count; i++)
                {
                    VisualizationExtension extension = (VisualizationExtension)_lstExtensions.Items[i];
                    bool bActive = activeExtensions != null && activeExtensions.Any(active => extension.IsEqual(active, true));
                    extension.Active = bActive;
                    _lstExtensions.SetItemChecked(i, bActive);
                }
            }
            finally
            {
                _bReloading = false;
            }
        }

        /// <summary>Lists the installed extensions, those of the project checked.</summary>
        public void ReloadContent(IVisualizationProfile profile, Control parent, IVisualizationProfile[] activeExtensions)
        {
            _lstExtensions.Items.Clear();
            foreach (VisualizationExtension extension in VisualProfileManager.Singleton._AvailableExtensions.OfType<VisualizationExtension>())
            {
                _lstExtensions.Items.Add(extension);
            }
            SetActiveExtension(activeExtensions);
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_bReloading)
            {
                return;
            }
            VisualizationExtension newExtension = (VisualizationExtension)_lstExtensions.Items[e.Index];
            VisualizationExtension oldExtension = newExtension;
            newExtension.Active = e.NewValue == CheckState.Checked;
            if (newExtension.Active)
            {
                // The version of the same extension used so far is replaced (none where no version of it was used).
                oldExtension = null;
                _bReloading = true;
                try
                {
                    for (int i = 0; i < _lstExtensions.Items.Count; i++)
                    {
                        VisualizationExtension other = (VisualizationExtension)_lstExtensions.Items[i];
                        if (i != e.Index && other.Active && other.CalculateCompatibilityId() == newExtension.CalculateCompatibilityId())
                        {
                            other.Active = false;
                            _lstExtensions.SetItemChecked(i, false);
                            oldExtension = other;
                        }
                    }
                }
                finally
                {
                    _bReloading = false;
                }
            }
            if (_profileProperties != null)
            {
                _profileProperties.ChangeActiveExtensions(oldExtension, newExtension);
            }
            if (ActiveExtensionsChanged != null)
            {
                ActiveExtensionsChanged(this, new ActiveExtensionEventArgs(oldExtension, newExtension));
            }
        }
    }
}
