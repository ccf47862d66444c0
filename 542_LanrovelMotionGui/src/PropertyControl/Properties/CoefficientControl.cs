namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;

    /// <summary>
    /// Defines the <see cref="CoefficientControl" />
    /// </summary>
    public partial class CoefficientControl : UserControl
    {
        /// <summary>
        /// Defines the numberAlign
        /// </summary>
        private HorizontalAlignment numberAlign;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoefficientControl"/> class.
        /// </summary>
        public CoefficientControl()
        {
            this.InitializeComponent();
            // Text length is capped by the shared property settings so all coefficient fields
            // accept the same maximum input.
            this.txtBox.MaxLength = PropertySettings.TextBoxMaxLength;
        }

        /// <summary>
        /// Gets or sets the CoefficientValue
        /// </summary>
        public string CoefficientValue
        {
            get => this.txtBox.Text;
            set => this.txtBox.Text = value;
        }

        /// <summary>
        /// Gets or sets the CoefficientName
        /// </summary>
        public string CoefficientName
        {
            get => this.lblCoefficient.Text;
            set => this.lblCoefficient.Text = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ReadOnly
        /// </summary>
        public bool ReadOnly
        {
            get => this.txtBox.ReadOnly;
            set => this.txtBox.ReadOnly = value;
        }

        /// <summary>
        /// Gets or sets the NumberAlignment
        /// </summary>
        public HorizontalAlignment NumberAlignment
        {
            get => this.numberAlign;
            set
            {
                // The alignment is also kept in a field so the getter returns what was set,
                // independent of the text box.
                this.numberAlign = value;
                this.txtBox.TextAlign = this.numberAlign;
            }
        }
    }
}
