using Lanrovel.Setup.Frame.Gui.Common;
using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.Finish
{
    /// <summary>
    /// Interaktionslogik für FinishControl.xaml
    /// </summary>
    public partial class FinishControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishControl"/> class.
        /// </summary>
        public FinishControl()
        {
            // Components are created first, so UpdateLanguage runs on the loaded control tree.
            this.InitializeComponent();
            this.UpdateLanguage();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishControl"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public FinishControl(FinishViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control is re-attached, so OnLoaded
        /// may re-run each time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Design-time or unbound instances have no FinishViewModel; the cast then yields null
            // and nothing runs.
            var me = this.DataContext as FinishViewModel;

            me?.OnLoaded();
        }
    }
}
