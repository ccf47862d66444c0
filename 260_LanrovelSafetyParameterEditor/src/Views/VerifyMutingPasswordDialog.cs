using System.ComponentModel.Composition;
using System.Windows;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Services;
using Lanrovel.SafetyParameterEditor.ViewModels;

namespace Lanrovel.SafetyParameterEditor.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class VerifyMutingPasswordDialog : Window, IVerifyMutingPasswordDialog, IPartImportsSatisfiedNotification
    {
        private VerifyMutingPasswordViewModel ViewModel;

        public VerifyMutingPasswordDialog(VerifyMutingPasswordViewModel viewmodel)
        {
            // Creates a DefaultTriggerAttribute and discards it, so this line has no effect on the
            // dialog's own state.
            new Microsoft.Xaml.Behaviors.DefaultTriggerAttribute(typeof(Trigger), typeof(Microsoft.Xaml.Behaviors.TriggerBase), null);
            this.ViewModel = viewmodel;
            InitializeComponent();
            // Owner must be set before ShowDialog so that CenterOwner in the XAML has a window to
            // center on.
            WindowExtensions.SetOwner(this);
            // Called directly because construction goes through the constructor with the view
            // model, so DataContext is set even if MEF never raises this notification.
            OnImportsSatisfied();
        }

        #region Implementation of IPartImportsSatisfiedNotification

        public void OnImportsSatisfied()
        {
            this.DataContext = ViewModel;
        }

        #endregion

        #region IDialogControl

        /// <summary>
        /// If the view model fails to initialise, the dialog is never shown and ControlResult stays
        /// null, which callers must treat as neither confirmed nor cancelled.
        /// </summary>
        public void ShowControl()
        {
            var initializeresult = ViewModel.Initialize();
            if (!initializeresult)
                return;

            this.ShowDialog();
        }

        public bool? ControlResult
        {
            get
            {
                return this.DialogResult;
            }
            set
            {
                this.DialogResult = value;
            }
        }

        #endregion

        /// <summary>
        /// Handles the GotFocus event of the password control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PasswordGotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the previous error text as soon as the user returns to the password box to
            // retry.
            this.lblComment.Text = string.Empty;
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
