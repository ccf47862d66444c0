/*
 * Tabbed dialog for verifying one device. A VerificationViewModel is the window's DataContext, and
 * the first VerificationSetViewModel in it becomes the DataContext of the address verification
 * panel. Each tab change maps the tab index to a verification type on both the stored set view
 * model and the window's view model, so the same device can run confirmation, encoder, release,
 * reset-error or restart verification. Selecting the release type also reads the parameterset
 * checksum into the Checksum text box. Tab changes have no effect until AddAddressVerificationSet
 * has stored a set.
 */
namespace Lanrovel.Safety.VerificationsModule.Views
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.View;
    using Lanrovel.Safety.VerificationsModule.Properties;
    using Lanrovel.Safety.VerificationsModule.ViewModels;

    using VerificationType = Lanrovel.Safety.View.VerificationType;

    /// <summary>
    /// Interaktionslogik für ConfirmationWindow.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ConfirmationWindow : SafetyWindowBase, IVerificationWindow, IWindow, IConfirmationWindow
    {
        /// <summary>
        /// Set returned by the last AddAddressVerificationSet call. It is null when no view model
        /// is attached or the device did not support the current type, and tab changes then do
        /// nothing.
        /// </summary>
        private VerificationSetViewModel verificationSet;

        /// <summary>
        /// Sets the view model as DataContext before the markup is loaded, so the markup's bindings
        /// have it from the start.
        /// </summary>
        public ConfirmationWindow(VerificationViewModel viewmodel)
        {
            this.ViewModel = viewmodel;
            InitializeComponent();
        }

        /// <summary>
        /// Backed by DataContext, so it reads null whenever DataContext holds anything other than a
        /// VerificationViewModel.
        /// </summary>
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

        private void SetChildrenDataContext()
        {
            if (this.ViewModel == null)
            {
                return;
            }

            var addressVerificationSets = this.ViewModel.AddressVerificationSets;
            if (addressVerificationSets == null)
            {
                return;
            }

            // Always takes the first set in the collection, even when later calls add more; it is
            // null when the collection is empty.
            var verificationSet = addressVerificationSets.FirstOrDefault();
            this.addressVerficationPanel.DataContext = verificationSet;
        }

        public void AddAddressVerificationSet(object engineeringDevice, string deviceType, string deviceName, IVerificationParameters parameters)
        {
            if (this.ViewModel != null)
            {
                // May be null for an unsupported device. The panel's DataContext is still
                // refreshed from the collection.
                this.verificationSet = this.ViewModel.AddAddressVerificationSet(engineeringDevice, deviceType, deviceName, parameters);
                this.SetChildrenDataContext();
            }
        }

        public VerificationType VerificationType
        {
            get
            {
                // Reads None when no view model is attached; the setter likewise does nothing
                // without one.
                return this.ViewModel?.VerificationType ?? VerificationType.None;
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

        /// <summary>
        /// Changes VerificationType and the Status of the VerificationSet when changing the selected Tab.
        /// If the selected Tab is Release Parameters the Checksum is set.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event args</param>
        private void ConfirmationWindowTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab changes are ignored until AddAddressVerificationSet has stored a set.
            if (verificationSet == null)
            {
                return;
            }

            // The set view model and the window's view model are both switched from the same
            // SelectedIndex. The VerificationType checked below is the view model's, just updated.
            verificationSet.ChangeVerificationType(ConfirmationWindowTabControl.SelectedIndex);
            ChangeViewModelVerificationType();

            // Set Checksum when Release Parameters is selected
            if (VerificationType == VerificationType.Release)
            {
                // For example, selecting tab index 2 sets Release on both, reads the checksum from
                // the device and copies it into the text box. If no checksum is read, the box
                // receives the previous value.
                verificationSet.GetChecksum();
                Checksum.Text = verificationSet.ParametersetChecksum;
            }
        }

        /// <summary>
        /// changes the verification type of the view model.
        /// </summary>
        private void ChangeViewModelVerificationType()
        {
            // Uses the same index order as VerificationSetViewModel.ChangeVerificationType, so
            // both must change together if the tabs are reordered. Other indices leave the type as
            // it is.
            switch (ConfirmationWindowTabControl.SelectedIndex)
            {
                case 0:
                    VerificationType = VerificationType.Confirmation;
                    break;
                case 1:
                    VerificationType = VerificationType.Encoder;
                    break;
                case 2:
                    VerificationType = VerificationType.Release;
                    break;
                case 3:
                    VerificationType = VerificationType.ResetError;
                    break;
                case 4:
                    VerificationType = VerificationType.Restart;
                    break;
            }
        }
    }
}
