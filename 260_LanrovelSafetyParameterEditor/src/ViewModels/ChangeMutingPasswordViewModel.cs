/*
 * Backs a dialog that sets or changes the muting password through the injected IMuting service.
 * Initialize must be called after construction: it reads the stored hash and decides whether the
 * current password is required. The change command checks the text fields in a fixed order and
 * reports the first failure through Comment. It then verifies the current password, if one is
 * required, and writes the new one; on success it sets DialogResult to true and shows an
 * information message. Comment is also the error channel: any text in it shows the system error
 * icon through MessageImageSource, and the text-changed command clears it.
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
using Lanrovel.Safety.Common.Properties;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so passwords and messages typed into
    /// one dialog do not carry over to the next.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangeMutingPasswordViewModel : Observable<ChangeMutingPasswordViewModel>
    {
        /// <summary>
        /// Event args are built once per type and reused for every notification of that property;
        /// the args at the next line carry the IsMutingPasswordAlreadySet name.
        /// </summary>
        private static readonly PropertyChangedEventArgs CurrentPasswordProperty = CreateArgs(x => x.CurrentPassword);
        private static readonly PropertyChangedEventArgs CurrentPasswordIsEnabledProperty = CreateArgs(x => x.IsMutingPasswordAlreadySet);
        private static readonly PropertyChangedEventArgs NewPasswordProperty = CreateArgs(x => x.NewPassword);
        private static readonly PropertyChangedEventArgs ConfirmNewPasswordProperty = CreateArgs(x => x.ConfirmNewPassword);
        private static readonly PropertyChangedEventArgs DialogResultProperty = CreateArgs(x => x.DialogResult);
        private static readonly PropertyChangedEventArgs CommentProperty = CreateArgs(x => x.Comment);
        private static readonly PropertyChangedEventArgs MessageImageSourceProperty = CreateArgs(x => x.MessageImageSource);
        /// <summary>
        /// Error icon built once in the constructor and assigned to MessageImageSource whenever
        /// Comment holds text.
        /// </summary>
        private readonly BitmapSource bs;

        // Refrences to the Imports of this class
        private IMuting Muting;
        private IDialogService dialogService;

        // Fields of the properties of this class
        private string comment = string.Empty;
        private bool? dialogResult;
        private string currentPassword = string.Empty;
        private bool isMutingPasswordAlreadySet;
        private string newPassword = string.Empty;
        private string confirmNewPassword = string.Empty;
        /// <summary>
        /// Set together with isMutingPasswordAlreadySet by Initialize; until Initialize runs both
        /// stay false, so validation does not require a current password.
        /// </summary>
        private bool isCurrentPasswordEnabled;
        private ImageSource messageImageSource;

        public ChangeMutingPasswordViewModel(IMuting muting, IDialogService dialogservice)
        {
            Muting = muting;
            dialogService = dialogservice;
            // Converts the system error icon handle into a WPF BitmapSource at the icon's own
            // width and height.
            bs = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Error.Handle,
                new Int32Rect(0, 0, SystemIcons.Error.Width, SystemIcons.Error.Height),
                BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Needed to initialise some parameters depending on imports
        /// </summary>
        public void Initialize()
        {
            var mutingPasswordHash = Muting.GetMutingPasswordHash(false);
            // A password counts as set when the hash is nonzero; a failed read is treated the
            // same as a set password, so the current password is still required.
            IsMutingPasswordAlreadySet = IsCurrentPasswordEnabled = !mutingPasswordHash.Success || mutingPasswordHash.ResultObject != 0;
        }

        public ImageSource MessageImageSource
        {
            get
            {
                return this.messageImageSource;
            }
            set
            {
                this.messageImageSource = value;
                this.OnPropertyChanged(MessageImageSourceProperty);
            }
        }

        /// <summary>
        /// Each read returns a new command; when bound to text edits, it clears any shown message
        /// as soon as the user types.
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand(obj => this.BlankString_OK());
            }
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                return new RelayCommand(obj => this.ChangePassword_OK());
            }
        }

        public string CurrentPassword
        {
            get
            {
                return this.currentPassword;
            }
            set
            {
                this.currentPassword = value;
                this.OnPropertyChanged(CurrentPasswordProperty);
            }
        }

        public bool IsMutingPasswordAlreadySet
        {
            get
            {
                return this.isMutingPasswordAlreadySet;
            }
            set
            {
                this.isMutingPasswordAlreadySet = value;
                // Notifies bindings through the cached args created for
                // IsMutingPasswordAlreadySet.
                this.OnPropertyChanged(CurrentPasswordIsEnabledProperty);
            }
        }
        public bool IsCurrentPasswordEnabled
        {
            get
            {
                return isCurrentPasswordEnabled;
            }
            set
            {
                isCurrentPasswordEnabled = value;
                // Notifies by string name rather than through cached args like the other
                // properties.
                this.OnPropertyChanged("IsCurrentPasswordEnabled");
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

        public string ConfirmNewPassword
        {
            get
            {
                return this.confirmNewPassword;
            }
            set
            {
                this.confirmNewPassword = value;
                this.OnPropertyChanged(ConfirmNewPasswordProperty);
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

                // Keeps the icon in step with the text: a null or empty comment hides the icon and
                // any text shows it, so the validation branches below get the icon even where they
                // do not set it themselves.
                if (string.IsNullOrEmpty(comment))
                    MessageImageSource = null;
                else
                    MessageImageSource = bs;
            }
        }

        /// <summary>
        /// Null means no outcome yet; only a successful store of the new password sets it to true.
        /// </summary>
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
            // Clears any earlier result so that a failed retry does not leave a previous value in
            // place.
            DialogResult = null;

            // Checks run in order and stop at the first failure, so with both new and confirmation
            // fields empty only NewPasswordEmpty is shown; the current password is demanded only
            // when IsCurrentPasswordEnabled is set.
            if(IsCurrentPasswordEnabled && string.IsNullOrEmpty(CurrentPassword))
            {
                this.Comment = Resources.OldPasswordEmpty;
                MessageImageSource = bs;
                return;
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                this.Comment = Resources.NewPasswordEmpty;
                MessageImageSource = bs;
                return;
            }
            if (string.IsNullOrEmpty(ConfirmNewPassword))
            {
                this.Comment = Resources.ConfirmPasswordEmpty;
                MessageImageSource = bs;
                return;
            }
            if(NewPassword == CurrentPassword)
            {
                this.Comment = Resources.OldNewUnequal;
                MessageImageSource = bs;
                return;
            }

            if (NewPassword != ConfirmNewPassword)
            {
                this.Comment = Resources.NewConfirmEqual;
                MessageImageSource = bs;
                return;
            }
            // Minimum length is six characters: "abc12" (5) is rejected here, "abc123" (6) passes.
            if (NewPassword.Length < 6)
            {
                this.Comment = Resources.PasswordLength;
                return;
            }

            // Clears the message before the service calls, so only a failure from them leaves text
            // behind.
            Comment = string.Empty;

            // Starts true so that when no current password is required the verify step is skipped
            // and the new password is written directly.
            var operationresult = true;
            try
            {
                if (isCurrentPasswordEnabled)
                {
                    // Only runs when a muting password exists or could not be read; otherwise
                    // operationresult stays true and the new password is set directly.
                    operationresult = Muting.VerifyMutingPassword(CurrentPassword, false).Success;
                }

                if (operationresult)
                {
                    operationresult = Muting.SetMutingPassword(NewPassword).Success;
                    if (operationresult)
                    {
                        // DialogResult is set before the message box is shown.
                        DialogResult = true;
                        dialogService.ShowMessage(Resources.ChangePasswordPreparationSuccess, Resources.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        this.Comment = Resources.ChangePasswordFailed;
                        DialogResult = null;
                    }
                }
                else
                {
                    this.Comment = Resources.PasswordVerificationFailed;
                    DialogResult = null;
                }
            }
            finally
            {
                // Runs even when a service call throws, and the exception still propagates;
                // whenever a message is present it reapplies the error icon.
                if (!string.IsNullOrEmpty(comment)) MessageImageSource = bs;
            }
        }

        /// <summary>
        /// Writes only when there is something to clear, so typing into empty-comment fields raises
        /// no extra notifications.
        /// </summary>
        private void BlankString_OK()
        {
            if(!String.IsNullOrEmpty(Comment))
                Comment = String.Empty;
        }
    }
}
