using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// This dialog is used to allow the use to select one profile of all given
    /// </summary>
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public partial class SelectProfileDialog : Form
    {
        /// <summary>
        /// Fill must run before UpdateControlStates, which reads the item count to enable the OK
        /// button.
        /// </summary>
        public SelectProfileDialog()
        {
            InitializeComponent();

            Fill();

            UpdateControlStates();
        }

        private void Fill()
        {
            // get the availabe profiles from the environment
            IVisualizationProfile[] names = VisualProfileManager.Singleton.AvailableProfiles;
            // sort them by name
            Array.Sort(names);
            // Reversing gives descending order, so index 0, which is selected below, is the
            // profile that sorts last. Array.Sort needs the profiles to be comparable and throws
            // otherwise.
            Array.Reverse(names);
            // ... and give them to the guy who cares
            foreach (IVisualizationProfile v in names)
            {
                // Only names are added, so SelectedProfile returns a name, not the profile object.
                _cbProfiles.Items.Add(v.Name);
            }

            // select first -> enables ok button
            if (_cbProfiles.Items.Count > 0)
                _cbProfiles.SelectedIndex = 0;
        }


        private void UpdateControlStates()
        {
            _okButton.Enabled = (_cbProfiles.Items.Count > 0);
        }

        /// <summary>Gets or sets the text that is shown in the dialog's Label</summary>
        /// <value>the text that is shown</value>
        public string ProfileSelectionReason
        {
            get { return _lblText.Text; }
            set { _lblText.Text = value; }
        }

        /// <summary>Gets the selected profile</summary>
        /// <value>the name of the selected profile</value>
        public string SelectedProfile
        {
            get
            {
                // Null means there is nothing to choose. With the DropDownList style, any other
                // result is always one of the listed names.
                if (_cbProfiles.Items.Count == 0)
                {
                    return null;
                }

                if (_cbProfiles.SelectedItem == null)
                {
                    return null;
                }

                return _cbProfiles.SelectedItem.ToString();
            }
        }
    }
}
