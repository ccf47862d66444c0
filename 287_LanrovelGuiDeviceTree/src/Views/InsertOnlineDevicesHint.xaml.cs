/*
 * Hint window whose button closes it with a true dialog result.
 */
using System.Windows;

namespace Lanrovel.Gui.DeviceTree.Views
{
    /// <summary>
    /// Interaktionslogik für InsertOnlineDevicesHintWindow.xaml
    /// </summary>
    public partial class InsertOnlineDevicesHintWindow : Window
    {
        public InsertOnlineDevicesHintWindow()
        {
            this.InitializeComponent();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns true.
            this.DialogResult = true;
        }
    }
}
