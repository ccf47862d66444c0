/*
 * Code-behind for a modal window whose button handler reports acceptance to the caller through
 * DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Engineering.Certificates.Gui.ViewModels;

namespace Lanrovel.Engineering.Certificates.Gui.Views
{
    /// <summary>
    /// Interaktionslogik für CertificateTrustWindow.xaml
    /// </summary>
    public partial class CertificateTrustWindow : Window
    {
        public CertificateTrustWindow()
        {
            InitializeComponent();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }
    }
}
