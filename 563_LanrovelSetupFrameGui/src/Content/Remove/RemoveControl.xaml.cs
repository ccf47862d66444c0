namespace Lanrovel.Setup.Frame.Gui.Content.Remove
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for RemoveControl.xaml.</summary>
    public partial class RemoveControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RemoveControl"/> class.</summary>
        public RemoveControl()
        {
            // Language is applied before InitializeComponent so localized resources resolve at
            // load time.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="RemoveControl"/> class.</summary>
        /// <param name="viewModel">The view model.</param>
        public RemoveControl(RemoveViewModel viewModel)
            : this()
        {
            // Set after the chained constructor so bindings from InitializeComponent pick it up.
            this.DataContext = viewModel;
        }
        #endregion Constructors
    }
}
