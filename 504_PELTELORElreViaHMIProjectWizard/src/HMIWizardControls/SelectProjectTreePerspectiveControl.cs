/*
 * Lets the user pick an HMI or an ElreVia project tree perspective and shows a preview image for
 * the pick. InitControl stores whether the HMI preview should include the programming view, and
 * UseHMIPerspective reports the choice from the HMI radio button's state.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls
{
    public partial class SelectProjectTreePerspectiveControl : UserControl
    {
        private bool _bAddProgrammingView;

        public SelectProjectTreePerspectiveControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the control:
        /// 1. _bAddProgrammingView - true if the preview should include the programming view
        /// 2. Show the HMI preview image
        /// </summary>
        internal void InitControl(bool bAddProgrammingView)
        {
            _bAddProgrammingView = bAddProgrammingView;
            // Passes true whatever radio is checked; the designer starts with the HMI radio
            // checked, so on first display the image matches it.
            UpdateImage(true);
        }

        internal bool UseHMIPerspective 
        { 
            get
            {
                return _radioHMIPerspective.Checked;
            }
        }

        private void _radioHMIPerspective_CheckedChanged(object sender, EventArgs e)
        {
            UpdateImage(_radioHMIPerspective.Checked);
        }

        private void _radioElreviaPerspective_CheckedChanged(object sender, EventArgs e)
        {
            // Both handlers read the HMI radio's state, so whichever of the two grouped radios
            // raises the event, the image follows the current selection.
            UpdateImage(_radioHMIPerspective.Checked);
        }

        private void UpdateImage(bool bHMIImage)
        {
            if (bHMIImage)
            {
                // Only the HMI image has two variants; the ElreVia preview ignores the programming
                // view flag.
                if (_bAddProgrammingView)
                {
                    _pictureBoxPreview.Image = Strings.HMIwithProgrammingPreview;
                }
                else
                {
                    _pictureBoxPreview.Image = Strings.HMIPreview;
                }
            }
            else
            {
                _pictureBoxPreview.Image = Strings.ELREVIAPreview;
            }
        }
    }
}
