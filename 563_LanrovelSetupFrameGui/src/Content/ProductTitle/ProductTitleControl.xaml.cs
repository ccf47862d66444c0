using Prism.Events;
using Prism.Mvvm;

using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.ProductTitle {
    /// <summary>
    /// Interaction logic for ProductTitleControl.xaml
    /// </summary>
    public partial class ProductTitleControl : UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductTitleControl"/> class.
        /// </summary>
        public ProductTitleControl() {
            // The language is set before InitializeComponent so the XAML text resolves in the
            // chosen culture.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductTitleControl" />
        /// class.
        /// </summary>
        /// <param name="viewModel"> The <see cref="ProductTitleViewModel" />. </param>
        public ProductTitleControl(ProductTitleViewModel viewModel) : this() {
            // The view model is assigned after the default constructor has built the tree.
            this.DataContext = viewModel;
        }
    }
}
