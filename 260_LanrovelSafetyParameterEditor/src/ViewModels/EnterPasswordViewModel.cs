/*
 * Runs a password dialog. It checks the typed password against the device and, on success, either
 * starts a timer keyed by the password's hash or sets that password as the download password. It
 * reports problems through Comment, which also sets or clears an error icon. The view reads
 * DialogResult to learn the outcome, and TextChangedCommand clears any shown message while the
 * user types.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using PasswordResources = Lanrovel.Safety.Common.Properties.Resources;
using SystemIcons = System.Drawing.SystemIcons;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    /// <summary>
    /// MEF creates a new instance for each import, so every dialog starts with an empty password,
    /// an empty comment and a null result.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EnterPasswordViewModel : Observable<EnterPasswordViewModel>
    {
        #region Properties
        private static readonly PropertyChangedEventArgs PasswordProperty =
            CreateArgs<EnterPasswordViewModel>(x => x.Password);
        private string password = string.Empty;
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged(PasswordProperty);
            }
        }

        private static readonly PropertyChangedEventArgs CommentProperty =
            CreateArgs<EnterPasswordViewModel>(x => x.Comment);
        /// <summary>
        /// The error icon is built once per instance from the system error icon and reused each
        /// time a message is shown.
        /// </summary>
        private BitmapSource bs = Imaging.CreateBitmapSourceFromHIcon(
            SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        private string comment = string.Empty;
        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                OnPropertyChanged(CommentProperty);
                // The icon follows the text: any non-empty comment shows it, and null or empty
                // removes it.
                if (string.IsNullOrEmpty(comment))
                {
                    MessageImageSource = null;
                }
                else
                {
                    MessageImageSource = bs;
                }
            }
        }

        private static readonly PropertyChangedEventArgs CheckDefaultPasswordProperty =
            CreateArgs<EnterPasswordViewModel>(x => x.CheckDefaultPassword);
        private bool checkDefaultPassword;
        public bool CheckDefaultPassword
        {
            get { return checkDefaultPassword; }
            set
            {
                checkDefaultPassword = value;
                OnPropertyChanged(CheckDefaultPasswordProperty);
            }
        }

        private static readonly PropertyChangedEventArgs DialogResultProperty =
            CreateArgs<EnterPasswordViewModel>(x => x.DialogResult);
        /// <summary>
        /// Only null or true is ever assigned: null for a failed attempt and true for a finished
        /// one.
        /// </summary>
        private bool? dialogResult;
        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                OnPropertyChanged(DialogResultProperty);
            }
        }

        private static readonly PropertyChangedEventArgs MessageImageSourceProperty =
            CreateArgs<EnterPasswordViewModel>(x => x.MessageImageSource);
        private ImageSource messageImageSource;

        private IDeviceFunctions DeviceFunctions { get; set; }
        private IPasswordManager PasswordManager { get; set; }

        public ImageSource MessageImageSource
        {
            get { return messageImageSource; }
            set
            {
                messageImageSource = value;
                OnPropertyChanged(MessageImageSourceProperty);
            }
        }
        #endregion Properties
        public EnterPasswordViewModel(IDeviceFunctions devicefunctions, IPasswordManager passwordmanager)
        {
            DeviceFunctions = devicefunctions;
            PasswordManager = passwordmanager;
        }

        #region Commands
        /// <summary>
        /// Each read of the property builds a new RelayCommand around the same handler.
        /// </summary>
        public ICommand EnterPasswordCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    EnterPassword_OK();
                });
            }
        }
        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    BlankString_OK();
                });
            }
        }
        #endregion Commands

        /// <summary>
        /// Validates, verifies, then acts on the CheckDefaultPassword mode. The two success paths
        /// differ: the normal path starts the password timer, and the default path writes the
        /// password to the device and stops the timer.
        /// </summary>
        private void EnterPassword_OK()
        {
            // An empty password never reaches the device; the message is shown and DialogResult
            // keeps its previous value.
            if (string.IsNullOrEmpty(Password))
            {
                Comment = PasswordResources.PasswordNotEmpty;
                return;
            }
            // Clears any earlier message and its icon before the device call, so a stale error is
            // not left beside a new result.
            Comment = string.Empty;

            // The mode flag goes to the device with the password, so the same text is verified
            // differently in default-password mode.
            bool verifyResult = DeviceFunctions.VerifyDownloadPassword(Password, CheckDefaultPassword).Success;
            if (!verifyResult)
            {
                Comment = PasswordResources.VerifyPasswordFailed;
            }
            else
            {
                // In normal mode a verified password resets the timer to its default, hashes the
                // password and starts the timer with that hash.
                if (!CheckDefaultPassword)
                {
                    PasswordManager.ResetTimerToDefault();
                    PasswordHash hash = PasswordManager.CalculatePasswordHash(Password);
                    PasswordManager.StartTimer(hash);
                }
            }
            if (!verifyResult)
            {
                // A failed verification leaves the result null, not false, and the message set
                // above stays visible.
                DialogResult = default(bool?);
                return;
            }
            // Normal mode is finished after verification; only default-password mode goes on to
            // write a new password.
            if (!CheckDefaultPassword)
            {
                DialogResult = true;
                return;
            }

            // The verified text is now set as the download password; a failure shows its own
            // message and leaves the result null.
            OperationResult setResult = DeviceFunctions.SetDownloadPassword(Password);
            if (!setResult.Success)
            {
                Comment = Properties.Resources.SetDownloadFailed;
                DialogResult = default(bool?);
            }
            else
            {
                PasswordManager.StopTimer();
                DialogResult = true;
            }
        }

        /// <summary>
        /// Runs on each text change. It writes Comment only when a message is shown, so unchanged
        /// empty comments raise no extra notifications.
        /// </summary>
        private void BlankString_OK()
        {
            if (!string.IsNullOrEmpty(Comment)) Comment = string.Empty;
        }
    }
}
