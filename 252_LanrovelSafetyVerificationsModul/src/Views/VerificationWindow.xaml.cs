/*
 * Window that collects verification sets for devices under one verification type. A
 * VerificationViewModel is its DataContext, and AddAddressVerificationSet forwards each device to
 * it; the view model adds a row only if the device supports the current type. Unlike
 * ConfirmationWindow, it keeps no reference to the added sets and has no tab switching. The
 * verification type is read from and written to the view model, reading None when no view model is
 * attached, and the button closes the window.
 */
namespace Lanrovel.Safety.VerificationsModule.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.View;
    using Lanrovel.Safety.VerificationsModule.Properties;
    using Lanrovel.Safety.VerificationsModule.ViewModels;

    /// <summary>
    /// Interaktionslogik für VerificationWindow.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class VerificationWindow : SafetyWindowBase, IVerificationWindow, IWindow
    {
        public VerificationWindow(VerificationViewModel viewmodel)
        {
            this.ViewModel = viewmodel;
            InitializeComponent();
        }

        internal VerificationViewModel ViewModel
        {
            get
            {
                return DataContext as VerificationViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        public void AddAddressVerificationSet(object engineeringDevice, string deviceType, string deviceName, IVerificationParameters parameters)
        {
            if (this.ViewModel != null)
            {
                // The returned set view model, or null for an unsupported device, is not used
                // here.
                this.ViewModel.AddAddressVerificationSet(engineeringDevice, deviceType, deviceName, parameters);
            }
        }

        public View.VerificationType VerificationType
        {
            get
            {
                return this.ViewModel?.VerificationType ?? View.VerificationType.None;
            }

            set
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.VerificationType = value;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
