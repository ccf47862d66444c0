/*
 * Backs a dialog that changes the device's download password. The change command checks the old,
 * new and confirmation text in a fixed order and requires an online device connection. It then
 * pauses background communication, verifies the old password on the device and writes the new one.
 * After that it restarts the password manager's timer with the new password's hash. Any failure is
 * reported through Comment, which also drives ShowError; success sets DialogResult to true and
 * shows a confirmation message. Once the device steps begin, background communication is restarted
 * whatever the outcome.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.SafetyParameterEditor.Properties;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    /// <summary>
    /// NonShared creation gives every import a fresh instance, so typed passwords and messages do
    /// not leak between dialog openings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangePasswordViewModel : Observable<ChangePasswordViewModel>
    {
        private static readonly PropertyChangedEventArgs OldPasswordProperty = CreateArgs(x => x.OldPassword);
        private static readonly PropertyChangedEventArgs NewPasswordProperty = CreateArgs(x => x.NewPassword);
        private static readonly PropertyChangedEventArgs ConfirmPasswordProperty = CreateArgs(x => x.ConfirmPassword);
        private static readonly PropertyChangedEventArgs CommentProperty = CreateArgs(x => x.Comment);
        private static readonly PropertyChangedEventArgs DialogResultProperty = CreateArgs(x => x.DialogResult);
        private static readonly PropertyChangedEventArgs MessageImageSourceProperty = CreateArgs(x => x.MessageImageSource);

        /// <summary>
        /// Created once per instance by the field initializer; MessageImageSource always returns
        /// it, and whether it shows depends on ShowError.
        /// </summary>
        private readonly BitmapSource errorIcon = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Error.Handle,
                                                                new Int32Rect(0, 0, SystemIcons.Error.Width, SystemIcons.Error.Height),
                                                                BitmapSizeOptions.FromEmptyOptions());

        // Refrences to the Imports of this class
        private IDeviceFunctions DeviceFunctions;
        private IDeviceCommunication DeviceCommunication;
        private IPasswordManager PasswordManager;
        private IDialogService dialogService;

        // Fields of the properties of this class
        private string oldPassword = string.Empty;
        private string newPassword = string.Empty;
        private string confirmPassword = string.Empty;
        private string comment = string.Empty;
        private bool? dialogResult;
        public ChangePasswordViewModel(IDeviceFunctions devicefunctions, IDeviceCommunication devicecommunication, IPasswordManager passwordmanager, IDialogService dialogservice)
        {
            DeviceFunctions = devicefunctions;
            DeviceCommunication = devicecommunication;
            PasswordManager = passwordmanager;
            dialogService = dialogservice;
        }

        public ImageSource MessageImageSource
        {
            get { return errorIcon; }
        }

        /// <summary>
        /// Builds a new bitmap from the system information icon on every read.
        /// </summary>
        public ImageSource InformationIcon
        {
            get
            {
                return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle,
                    new Int32Rect(0, 0, SystemIcons.Information.Width, SystemIcons.Information.Height),
                    BitmapSizeOptions.FromEmptyOptions());
            }
        }

        // Relay commands
        public ICommand ChangePasswordCommand
        {
            get
            {
                return new RelayCommand(obj => this.ChangePassword_OK());
            }
        }

        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand(obj => this.BlankString_OK());
            }
        }

        public string OldPassword
        {
            get
            {
                return this.oldPassword;
            }
            set
            {
                this.oldPassword = value;
                this.OnPropertyChanged(OldPasswordProperty);
            }
        }

        public string NewPassword
        {
            get
            {
                return this.newPassword;
            }
            set
            {
                this.newPassword = value;
                this.OnPropertyChanged(NewPasswordProperty);
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
            set
            {
                this.confirmPassword = value;
                this.OnPropertyChanged(ConfirmPasswordProperty);
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
                this.OnPropertyChanged(CommentProperty);
                // ShowError has no setter and is computed from Comment, so its change notification
                // has to be raised here.
                this.OnPropertyChanged("ShowError");
            }
        }

        /// <summary>
        /// True exactly when Comment holds text.
        /// </summary>
        public bool ShowError
        {
            get
            {
                return !string.IsNullOrEmpty(Comment);
            }
        }

        public bool? DialogResult
        {
            get
            {
                return this.dialogResult;
            }
            set
            {
                this.dialogResult = value;
                this.OnPropertyChanged(DialogResultProperty);
            }
        }

        private void ChangePassword_OK()
        {
            // Clears any previous result so that a failed retry does not leave an earlier value.
            DialogResult = null;

            // Checks stop at the first failure; unlike the muting dialog, the old password is
            // always required here.
            if (string.IsNullOrEmpty(OldPassword))
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.OldPasswordEmpty;
                return;
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.NewPasswordEmpty;
                return;
            }
            if (string.IsNullOrEmpty(ConfirmPassword))
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.ConfirmPasswordEmpty;
                return;
            }
            if(NewPassword == OldPassword)
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.OldNewUnequal;
                return;
            }

            if (NewPassword != ConfirmPassword)
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.NewConfirmEqual;
                return;
            }
            // Minimum length is six: "abc12" (5) is rejected, "abc123" (6) passes.
            if (NewPassword.Length < 6)
            {
                this.Comment = Lanrovel.Safety.Common.Properties.Resources.PasswordLength;
                return;
            }

            // A missing communication service counts as offline; this check follows the text
            // checks, so text errors are reported first.
            if (DeviceCommunication == null || DeviceCommunication.ConnectionState != ConnectionState.Online)
            {
                this.Comment = Resources.DeviceOffline;
                return;
            }

            // Clears the message before the device steps, so only a device failure leaves text.
            Comment = string.Empty;

            try
            {
                // Background communication is paused before the verify and set calls; if pausing
                // fails, no password operation is tried and ChangePasswordFailed is shown.
                var stopsuccess = DeviceFunctions.StopBackgroundCommunication().Success;
                if (stopsuccess)
                {
                    // Currently this change password is only for download password
                    var verifysuccess = DeviceFunctions.VerifyDownloadPassword(OldPassword, false).Success;
                    if (verifysuccess)
                    {
                        var setsuccess = DeviceFunctions.SetDownloadPassword(NewPassword).Success;
                        if (setsuccess)
                        {
                            // Runs only after the device has accepted the new password: the
                            // manager's timer goes back to its default and is then started with
                            // the new password's hash.
                            PasswordManager.ResetTimerToDefault();
                            var hash = PasswordManager.CalculatePasswordHash(NewPassword);
                            PasswordManager.StartTimer(hash);

                            // DialogResult is set before the confirmation message box appears.
                            DialogResult = true;
                            dialogService.ShowMessage(Resources.ChangePasswordSuccess, Lanrovel.Safety.Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            this.Comment = Lanrovel.Safety.Common.Properties.Resources.ChangePasswordFailed;
                            DialogResult = null;
                        }
                    }
                    else
                    {
                        this.Comment = Lanrovel.Safety.Common.Properties.Resources.OldPasswordVerificationFailed;
                        DialogResult = null;
                    }
                }
                else
                {
                    this.Comment = Lanrovel.Safety.Common.Properties.Resources.ChangePasswordFailed;
                    DialogResult = null;
                }
            }
            finally
            {
                // Reached after every outcome of the try block, including a failed pause and
                // exceptions from device calls, but not after the validation returns above, which
                // exit before the try.
                DeviceFunctions.RestartBackgroundCommunication();
            }
        }

        /// <summary>
        /// Writes only when there is a message to clear, so typing raises no extra notifications
        /// otherwise.
        /// </summary>
        private void BlankString_OK()
        {
            if (!String.IsNullOrEmpty(Comment))
                Comment = String.Empty;
        }
    }
}
