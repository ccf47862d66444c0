namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for <see cref="RepairInfoControl"/>.</summary>
    public partial class RepairInfoControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RepairInfoControl"/> class.</summary>
        public RepairInfoControl()
        {
            // Language is applied before InitializeComponent so localized resources resolve at
            // load time.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="RepairInfoControl" /> class.</summary>
        /// <param name="viewModel">The view model.</param>
        public RepairInfoControl(RepairInfoViewModel viewModel) : this()
        {
            // Set after the chained constructor so bindings from InitializeComponent pick it up.
            this.DataContext = viewModel;
        }
        #endregion Constructors
    }
}
