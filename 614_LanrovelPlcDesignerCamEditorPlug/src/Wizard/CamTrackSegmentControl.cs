namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public partial class CamTrackSegmentControl : UserControl
    {
        #region Ctor

        /// <summary>
        /// The Load handler that fills the default is wired in the designer file.
        /// </summary>
        public CamTrackSegmentControl()
        {
            InitializeComponent();
        }

        #endregion Ctor

        #region Properties

        /// <summary>
        /// Gets or sets the maximum number of the Motion Track segments.
        /// </summary>
        public int MaximumSegments
        {
            get
            {
                int segmentCount = 0;
                if (!int.TryParse(txtMaxSegments.Text, out segmentCount))
                {
                    // -1 means the text is not an integer, for example empty or "abc".
                    return -1;
                }

                return segmentCount;
            }

            set => txtMaxSegments.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        #endregion Properties

        #region Event Handlers

        /// <summary>
        /// Listens the load event of the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MotionTrackFileSegmentControl_Load(object sender, EventArgs e)
        {
            // The default is applied only to an empty box, so a value assigned through
            // MaximumSegments before load survives.
            if (string.IsNullOrEmpty(txtMaxSegments.Text))
            {
                txtMaxSegments.Text = "20";
            }
        }

        #endregion Event Handlers
    }
}
