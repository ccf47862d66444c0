/*
 * Dialog for picking a second offline device to pair with a given one, bound to
 * DoubleAxesSelectionViewModel; Apply performs the pairing inside the view model and then closes.
 */
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Gui.DeviceToolbox.DeviceDetails;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.DeviceToolbox.DeviceSelection
{
    /// <summary>
    ///     Interaction logic for DoubleAxesDeviceSelectionWindow.xaml.
    /// </summary>
    public partial class DoubleAxesDeviceSelectionWindow : Window
    {
        private readonly DoubleAxesSelectionViewModel viewModel;

        public DoubleAxesDeviceSelectionWindow(IOfflineFolder offlineFolder, IDevice offlineDevice)
        {
            this.InitializeComponent();
            // Close is passed directly, so no DialogResult is set and callers read SelectedDevice
            // instead.
            viewModel = new DoubleAxesSelectionViewModel(offlineFolder, offlineDevice, Close);
            DataContext = viewModel;
        }

        public IDevice SelectedDevice => viewModel.SelectedDeviceInDialog;

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
