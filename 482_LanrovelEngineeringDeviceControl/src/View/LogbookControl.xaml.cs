/*
 * Hosts the logbook view model in two containers: an embeddable control and a standalone window,
 * both of which create a LogbookViewModel for a device and make it the DataContext. The control
 * depends on its host calling OnShow and OnHide to Activate and Deactivate the model. The window
 * activates the model once it has loaded and calls Close on it while closing. Only the window can
 * pass FilterSettings to the model.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel;
using Lanrovel.Model.Device;
using System.Windows;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    /// <summary>
    ///   Interaction logic for LogbookControl.xaml
    /// </summary>
    public partial class LogbookControl : UserControl
    {


        /// <summary>
        /// Stays null when the parameterless constructor is used, which is why OnShow and OnHide
        /// use null-conditional calls.
        /// </summary>
        private readonly LogbookViewModel viewModel;

        public LogbookControl()
        {
            InitializeComponent();
        }

        public LogbookControl(IDevice device) : this()
        {
            this.InitializeComponent();
            // Passes null for the filter settings; only LogbookWindow supplies them.
            viewModel = new LogbookViewModel(device, null);

            this.DataContext = viewModel;
        }

        public void OnShow()
        {
            viewModel?.Activate();
        }

        public void OnHide()
        {
            viewModel?.Deactivate();
        }
    }

    public partial class LogbookWindow : Window
    {
        public LogbookWindow(IDevice device) : this(device, null)
        {
        }

        public LogbookWindow(IDevice device, FilterSettings filterSettings)
        {
            this.InitializeComponent();
            var viewModel = new LogbookViewModel(device, filterSettings);

            // Activation waits for the Loaded event instead of running in the constructor.
            this.Loaded += this.LogbookWindow_OnLoaded;

            this.DataContext = viewModel;
        }

        private void LogbookWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as LogbookViewModel)?.Activate();
        }

        /// <summary>
        /// The as-cast with ?. skips the call when DataContext is not a LogbookViewModel.
        /// </summary>
        private void LogbookWindow_OnClosing(object sender, CancelEventArgs e)
        {
            (this.DataContext as LogbookViewModel)?.Close();
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
