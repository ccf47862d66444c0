using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.PrivacyLink {
    /// <summary>
    /// Interaction logic for PrivacyLinkControl.xaml
    /// </summary>
    public partial class PrivacyLinkControl : UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivacyLinkControl" />
        /// class.
        /// </summary>
        public PrivacyLinkControl() {
            // Here the language is updated after InitializeComponent, unlike the other controls,
            // so the XAML loads before the culture is set.
            this.InitializeComponent();
            this.UpdateLanguage();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivacyLinkControl" />
        /// class.
        /// </summary>
        /// <param name="viewModel"> The view model. </param>
        public PrivacyLinkControl(PrivacyLinkViewModel viewModel) : this() {
            // The view model is set after the tree is built by the default constructor.
            this.DataContext = viewModel;
        }
    }
}
