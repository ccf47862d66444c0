using Prism.Events;
using Prism.Mvvm;

using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.Progress {
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressControl"/> class.
        /// </summary>
        public ProgressControl() {
            // The language is set before InitializeComponent so that the resource strings resolve
            // in the chosen culture.
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProgressControl" />
        /// class.
        /// </summary>
        /// <param name="viewModel">
        /// The <see cref="ProgressViewModel" />.
        /// </param>
        public ProgressControl(ProgressViewModel viewModel) : this() {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// The cast assumes the DataContext is a ProgressViewModel; anything else throws on load.
        /// </summary>
        private ProgressViewModel ViewModel => (ProgressViewModel)this.DataContext;

        // track visibility
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // Becoming visible makes the view model fetch an estimate at once instead of waiting
            // for the timer.
            this.ViewModel.IsVisible = true;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            // Hiding only clears the flag; the timer keeps running once it has started.
            this.ViewModel.IsVisible = false;
        }
    }
}
