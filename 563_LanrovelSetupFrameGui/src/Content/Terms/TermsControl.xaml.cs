namespace Lanrovel.Setup.Frame.Gui.Content.Terms
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for TermsControl.xaml.</summary>
    public partial class TermsControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="TermsControl"/> class.</summary>
        public TermsControl()
        {
            // UpdateLanguage runs before InitializeComponent so the XAML resources are loaded in
            // the chosen language.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="TermsControl"/> class.</summary>
        /// <param name="viewModel">The view model.</param>
        public TermsControl(TermsViewModel viewModel)
            : this()
        {
            // Applied after the chained constructor has built the visual tree.
            this.DataContext = viewModel;
        }
        #endregion Constructors
    }
}
