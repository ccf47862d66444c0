/*
 * Shows a point-count text box and a point-distribution drop-down for a cam track, and turns their
 * contents into typed values. The Load handler fills in defaults only for fields that are still
 * empty. NoOfPoints parses the text box, and PointDistribution maps the combo's index to the
 * contract enum and back.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System;
    using System.Windows.Forms;

    public partial class CamTrackPointControl : UserControl
    {
        #region Ctor

        public CamTrackPointControl()
        {
            InitializeComponent();
            // Defaults are applied on Load rather than here, and only to empty fields, so values
            // set through the properties before the control is shown are kept.
            Load += MotionTrackFilePointControl_Load;
        }

        #endregion Ctor

        #region Event Handlers

        /// <summary>
        /// Listens the load event of the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MotionTrackFilePointControl_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtMaxPoints.Text))
            {
                txtMaxPoints.Text = "360";
            }

            if (string.IsNullOrEmpty(cmbPointDistribution.Text))
            {
                // Index 0 is the item that the PointDistribution getter reads back as Undefined.
                cmbPointDistribution.SelectedIndex = 0;
            }
        }

        #endregion Event Handlers

        #region Public Properties

        /// <summary>
        /// Gets or sets the number off the Motion Track points among the collection of points.
        /// </summary>
        public int NoOfPoints
        {
            get
            {
                int pointCount = 0;
                // TryParse fails on empty text, non-digits or a value outside the int range, so
                // "", "abc" and "99999999999" all give -1.
                if (!int.TryParse(txtMaxPoints.Text, out pointCount))
                {
                    return -1;
                }

                return pointCount;
            }

            set => txtMaxPoints.Text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }

        public Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution PointDistribution
        {
            get
            {
                var pointDistribution = Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution.Undefined;
                // Any index other than 0 or 1, such as -1 when nothing is selected, falls through
                // to Undefined.
                switch (cmbPointDistribution.SelectedIndex)
                {
                    case 0:
                        pointDistribution = Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution.Undefined;
                        break;

                    case 1:
                        pointDistribution = Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution.Uniform;
                        break;
                }

                return pointDistribution;
            }

            // The enum's integer value is used directly as the item index, and SelectedIndex
            // throws ArgumentOutOfRangeException for anything outside -1 to Items.Count - 1.
            set => cmbPointDistribution.SelectedIndex = (int)value;
        }

        #endregion Public Properties
    }
}
