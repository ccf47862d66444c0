/*
 * View model for the status bar, exposing login status, read-only marker and editor version as
 * strings. The constructor stores its three services and then subscribes to the password manager's
 * log-on event. Each event becomes localized logged-in or logged-out text, which the setter keeps
 * only when the device requires a download password. ReadOnlyStatus and SafetyEditorVersion are
 * computed on every read and raise no change notification here.
 */
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;

namespace Lanrovel.Safety.StatusInformationModule.ViewModels
{
    public class StatusInformationViewModel : Observable<StatusInformationViewModel>, IDisposable, IPartImportsSatisfiedNotification
    {


        public IPasswordManager PasswordManager;
        public StatusInformationViewModel(IPasswordManager passwordmanager, ICommonSettings commonsettings, IDeviceFunctions devicefunctions)
        {
            this.PasswordManager = passwordmanager;
            this.CommonSettings = commonsettings;
            this.DeviceFunctions = devicefunctions;
            // Subscribing last matters: the handler's setter reads DeviceFunctions, which is
            // assigned just above.
            this.OnImportsSatisfied();
        }

        public ICommonSettings CommonSettings { get; set; }

        public IDeviceFunctions DeviceFunctions { get; set; }

        /// <summary>
        /// Static, so it is built once and every UserLoginStatus notification of every instance
        /// reuses the same args.
        /// </summary>
        static private readonly PropertyChangedEventArgs UserLoginStatusProperty = CreateArgs(x => x.UserLoginStatus);

        string userLoginStatus = string.Empty;
        public string UserLoginStatus
        {
            get
            {
                return userLoginStatus;
            }
            set
            {
                // When no download password is required, a logged-in text is stored as an empty
                // string, yet the change is still announced.
                this.userLoginStatus = this.DeviceFunctions.IsDownloadPasswordRequired ? value : "";
                OnPropertyChanged(UserLoginStatusProperty);
            }
        }

        public string ReadOnlyStatus
        {
            get { return this.CommonSettings.IsReadOnly ? Resources.ReadOnly : string.Empty; }
        }

        #region IDisposable
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        #region IPartImportsSatisfiedNotification

        public void OnImportsSatisfied()
        {
            // With no password manager there is no subscription, and UserLoginStatus stays empty.
            if (this.PasswordManager != null)
            {
                this.PasswordManager.LogOnStatusChanged += new EventHandler<LogOnEventArgs>(this.PasswordManager_LoginStatusChanged);
            }

        }

        void PasswordManager_LoginStatusChanged(object sender, LogOnEventArgs e)
        {
            this.UserLoginStatus = e.UserLoggedIn ? Resources.LoggedIn : Resources.LoggedOut;
        }
        #endregion

        public string SafetyEditorVersion
        {
            get
            {
                try
                {
                    Version assemblyVersion = GetType().Assembly.GetName().Version;
                    return "V" + assemblyVersion.ToString(3);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
