/*
 * Backs the license dialog. Company, user name and key are validated through CheckLicense, which
 * asks the controller's license manager to check the key and sets IsInvalidLicense and the accept
 * command's state. OnLoaded fills the fields from the controller's current license and falls back
 * to the company reader for an empty company or user name before validating. Accept builds a
 * license through the manager, hands it to the controller and invokes the callback from
 * SetCloseCallback; cancel only invokes that callback.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common;
using Lanrovel.Setup.Frame.Contracts.License;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.LicenseDialog
{
    public class LicenseDialogViewModel : BindableBase, IDataErrorInfo
    {
        private readonly DelegateCommand acceptCommand;

        private readonly DelegateCommand cancelCommand;

        private readonly ICompanyReader companyReader;

        private readonly ISetupController controller;

        /// <summary>
        /// Stays null until SetCloseCallback is called; until then accept and cancel close nothing.
        /// </summary>
        private Action closeCallback;

        private string companyName;

        private bool isEditingLicense;

        private bool isInvalidLicense;

        private bool isKeyWriteProtected;

        /// <summary>
        /// OnLoaded writes this field directly, bypassing the setter, and raises IsTestLicense once
        /// at the end.
        /// </summary>
        private bool isTestLicense;

        private string key;

        /// <summary>
        /// Holds the result of the last CheckLicense run.
        /// </summary>
        private LicenseNumberValidationResult keyValidationResult;

        /// <summary>
        /// A value above zero counts as a known test period.
        /// </summary>
        private int testLicenseDuration;

        private string userName;

        #region Ctor

        public LicenseDialogViewModel(ISetupController controller, ICompanyReader companyReader)
        {
            this.companyReader = companyReader;
            this.controller = controller;

            // Commands
            this.cancelCommand = new DelegateCommand(this.OnCancel);
            this.acceptCommand = new DelegateCommand(this.OnAccept, this.OnCanAccept);
        }

        #endregion Ctor

        #region Public

        public ICommand AcceptCommand => this.acceptCommand;

        public ICommand CloseCommand => this.cancelCommand;

        public string CompanyName
        {
            get => this.companyName;
            set
            {
                // SetProperty returns true only on a real change, so validation runs only when the
                // value differs.
                if (this.SetProperty(ref this.companyName, value, nameof(this.CompanyName)))
                {
                    this.CheckLicense();
                }
            }
        }

        public string Error => null;

        public bool IsEditingLicense
        {
            get => this.isEditingLicense;
            set
            {
                // While editing is true the accept command is disabled, so its state must be
                // refreshed here.
                if (this.SetProperty(ref this.isEditingLicense, value, nameof(this.IsEditingLicense)))
                {
                    this.acceptCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsInvalidLicense
        {
            get => this.isInvalidLicense;
            protected set
            {
                if (this.SetProperty(ref this.isInvalidLicense, value, nameof(this.IsInvalidLicense)))
                {
                    // Raising Key makes the views bound to Key read it again when validity
                    // changes.
                    this.RaisePropertyChanged(nameof(this.Key));
                }
            }
        }

        public bool IsKeyWriteEnabled => !this.IsKeyWriteProtected;

        public bool IsKeyWriteProtected
        {
            get => this.isKeyWriteProtected;
            private set
            {
                if (this.SetProperty(ref this.isKeyWriteProtected, value, nameof(this.IsKeyWriteProtected)))
                {
                    this.RaisePropertyChanged(nameof(this.IsKeyWriteEnabled));
                }
            }
        }

        public bool IsKnownDuration => this.TestLicenseDuration > 0;

        public bool IsTestLicense
        {
            get => this.isTestLicense;
            set
            {
                if (this.SetProperty(ref this.isTestLicense, value, nameof(this.IsTestLicense)))
                {
                    this.RaisePropertyChanged(nameof(this.Key));
                }
            }
        }

        /// <summary>
        /// Negating a null bool? stays null, and the comparison turns that into false. The result
        /// is true only when a license manager exists and no test license is registered.
        /// </summary>
        public bool IsTestLicenseEnable => !this.controller?.LicenseManager?.IsTestLicenseRegistered == true;

        public bool IsUnknownDuration => !this.IsKnownDuration;

        public string Key
        {
            get => this.key;
            // Setting the key does not validate; key validation runs through the indexer and at
            // the end of OnLoaded.
            set => this.SetProperty(ref this.key, value, nameof(this.Key));
        }

        public LicenseNumberValidationResult KeyValidationResult
        {
            get => this.keyValidationResult;
            private set => this.SetProperty(ref this.keyValidationResult, value, nameof(this.KeyValidationResult));
        }

        public int TestLicenseDuration
        {
            get => this.testLicenseDuration;
            private set
            {
                if (!this.SetProperty(ref this.testLicenseDuration, value, nameof(this.TestLicenseDuration)))
                {
                    return;
                }

                this.RaisePropertyChanged(nameof(this.IsKnownDuration));
                this.RaisePropertyChanged(nameof(this.IsUnknownDuration));
            }
        }

        /// <summary>
        /// Without a controller or license manager, 0 days are reported.
        /// </summary>
        public int TrialDaysLeft => this.controller?.LicenseManager?.RemainingTestDays ?? 0;

        public string UserName
        {
            get => this.userName;
            set
            {
                if (this.SetProperty(ref this.userName, value, nameof(this.UserName)))
                {
                    this.CheckLicense();
                }
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(this.CompanyName) && string.IsNullOrWhiteSpace(this.CompanyName))
                {
                    return TextData.RequiredFieldCompany;
                }

                if (columnName == nameof(this.UserName) && string.IsNullOrWhiteSpace(this.UserName))
                {
                    return TextData.RequiredFieldUserName;
                }

                // An invalid key produces no error text here; it is only reflected through
                // IsInvalidLicense and the accept command.
                if (columnName == nameof(this.Key))
                {
                    this.CheckLicense();
                }

                return null;
            }
        }

        public void OnLoaded()
        {
            if (this.controller == null)
            {
                return;
            }

            this.isTestLicense = this.controller?.License?.State.HasFlag(LicenseState.TestLicense) == true;
            // With no license the duration is 0, which reads as an unknown duration.
            this.TestLicenseDuration = this.controller?.License?.TestPeriod ?? 0;
            if (this.controller?.License != null)
            {
                // The CompanyName and UserName setters each trigger CheckLicense as they change.
                this.CompanyName = this.controller.License.CompanyName;
                this.UserName = this.controller.License.UserName;
                this.Key = this.controller.License.LicenseNumber;
                // A read-only license locks the key field through IsKeyWriteProtected.
                this.IsKeyWriteProtected = this.controller.License.IsReadonly;
            }

            if (string.IsNullOrWhiteSpace(this.CompanyName))
            {
                // A null company from the reader becomes an empty string.
                this.CompanyName = this.companyReader.ReadCompany() ?? "";
            }

            if (string.IsNullOrWhiteSpace(this.UserName))
            {
                this.UserName = this.companyReader.CurrentUser;
            }

            // Validation runs once more after every field is filled, because the Key setter itself
            // does not validate.
            this.CheckLicense();

            // TrialDaysLeft and IsTestLicenseEnable are computed and IsTestLicense was set through
            // its field, so all three are announced explicitly.
            this.RaisePropertyChanged(nameof(this.TrialDaysLeft));
            this.RaisePropertyChanged(nameof(this.IsTestLicense));
            this.RaisePropertyChanged(nameof(this.IsTestLicenseEnable));
        }

        public void SetCloseCallback(Action cb)
        {
            this.closeCallback = cb;
        }

        #endregion Public

        #region Private

        private void CheckLicense()
        {
            // Without a controller IsInvalidLicense keeps its value, which is why the mockup sets
            // it itself.
            if (this.controller == null)
            {
                return;
            }

            try
            {
                // A missing license manager counts as an invalid number.
                var result = this.controller.LicenseManager?.ValidateLicenseNumber(this.Key)
                             ?? LicenseNumberValidationResult.InvalidNumber;
                this.KeyValidationResult = result;
                // Valid requires a Valid or ValidObservationLicense result plus non-blank user and
                // company names.
                var isValid = (result == LicenseNumberValidationResult.Valid
                               || result == LicenseNumberValidationResult.ValidObservationLicense)
                              && !string.IsNullOrWhiteSpace(this.UserName)
                              && !string.IsNullOrWhiteSpace(this.CompanyName);
                this.IsInvalidLicense = !isValid;
                this.acceptCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                this.controller.Log(ex.ToString(), LogLevelType.Error);
                // A validation failure is treated as an invalid license.
                this.IsInvalidLicense = true;
            }
        }

        private ILicenseInfo CreateLicense()
        {
            if (this.controller?.LicenseManager == null || this.IsInvalidLicense)
            {
                return null;
            }

            var manager = this.controller.LicenseManager;

            // A new test license is requested only when the user asked for one and none is
            // registered yet.
            var newTestLicense = !manager.IsTestLicenseRegistered && this.IsTestLicense;

            // This second check rejects only InvalidNumber; the stricter result check was already
            // covered through IsInvalidLicense from the last CheckLicense run.
            if (manager.ValidateLicenseNumber(this.Key) == LicenseNumberValidationResult.InvalidNumber
                || string.IsNullOrWhiteSpace(this.UserName) || string.IsNullOrWhiteSpace(this.CompanyName))
            {
                // Only valid licenses
                return null;
            }

            var info = manager.CreateLicense(this.UserName, this.CompanyName, this.Key, newTestLicense);
            return info;
        }

        private void OnAccept()
        {
            // A null license leaves the dialog open and the controller's license unchanged.
            var info = this.CreateLicense();
            if (info != null)
            {
                this.controller?.SetLicense(info);
                this.closeCallback?.Invoke();
            }
        }

        private bool OnCanAccept()
        {
            // Mirrors the validity rule from CheckLicense and additionally blocks accepting while
            // the license is being edited.
            return !this.IsInvalidLicense && !this.IsEditingLicense && !string.IsNullOrWhiteSpace(this.UserName) && !string.IsNullOrWhiteSpace(this.CompanyName);
        }

        private void OnCancel()
        {
            this.closeCallback?.Invoke();
        }
        #endregion Private
    }


    /// <summary>
    /// A design-time view model with no controller or company reader; CheckLicense and OnLoaded
    /// return early, so it is marked invalid here explicitly.
    /// </summary>
    internal class LicenseDialogViewModelMockup : LicenseDialogViewModel
    {
        public LicenseDialogViewModelMockup()
        : base(null, null)
        {
            this.IsInvalidLicense = true;
        }
    }
}
