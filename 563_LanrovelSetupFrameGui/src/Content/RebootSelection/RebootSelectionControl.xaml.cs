using Prism.Events;
using Prism.Mvvm;

using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.RebootSelection {
    /// <summary>
    /// Interaction logic for RebootSelectionControl.xaml
    /// </summary>
    public partial class RebootSelectionControl : UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="RebootSelectionControl"/> class.
        /// </summary>
        public RebootSelectionControl() {

            // The language is updated before InitializeComponent, so the XAML loads its text
            // resources in the chosen culture.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="RebootSelectionControl"/> class.
        ///</summary>
        ///<param name="viewmodel">
        /// The viewModel.
        ///</param>
        public RebootSelectionControl(RebootSelectionViewModel viewmodel) : this() {
            // The view model is set after the default constructor has built the XAML tree.
            this.DataContext = viewmodel;
        }
    }
}
