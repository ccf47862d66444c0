namespace Lanrovel.Setup.Frame.Gui.Content.Repair
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for RepairControl.xaml.</summary>
    public partial class RepairControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RepairControl"/> class.</summary>
        public RepairControl()
        {
            // Language is applied before InitializeComponent so localized resources resolve at
            // load time.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="RepairControl"/> class.</summary>
        /// <param name="viewmodel">The viewmodel.</param>
        public RepairControl(RepairViewModel viewmodel)
            : this()
        {
            // Set after the chained constructor so bindings from InitializeComponent pick it up.
            this.DataContext = viewmodel;
        }
        #endregion Constructors
    }
}
