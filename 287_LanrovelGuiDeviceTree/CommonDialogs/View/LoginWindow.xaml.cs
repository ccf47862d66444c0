using System.Windows;
using Lanrovel.Wpf.CommonDialogs.ViewModel;

namespace Lanrovel.Wpf.CommonDialogs.View
{
    /// <summary>
    /// The login dialog; its DataContext is a <see cref="LoginViewModel"/> set by the caller.
    /// OK and Skip close it with a true DialogResult, Skip also marking the device skipped.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            this.InitializeComponent();
        }

        private LoginViewModel ViewModel => this.DataContext as LoginViewModel;

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.Password = this.PasswordBox.Password;
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnSkip(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.SkipDevice = true;
            }

            this.DialogResult = true;
        }
    }
}
