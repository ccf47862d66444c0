namespace Lanrovel.Setup.Frame.Gui.Content.Terms
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    using Lanrovel.Setup.Frame.Contracts;
    using Lanrovel.Setup.Frame.Gui.Contracts;

    using Prism.Commands;
    using Prism.Mvvm;

    /// <summary>Viewmodel for view <see cref="TermsControl"/> .</summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class TermsViewModel : BindableBase
    {
        #region Fields

        /// <summary>The controller.</summary>
        private readonly ISetupController controller;

        /// <summary>The dialog service.</summary>
        private readonly IDialogService dialogService;

        /// <summary>The show terms command.</summary>
        private readonly DelegateCommand showTermsCommand;
        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="TermsViewModel" /> class.</summary>
        /// <param name="controller">The controller.</param>
        /// <param name="dialogService">The dialog service.</param>
        public TermsViewModel(ISetupController controller, IDialogService dialogService)
        {
            this.controller = controller;
            this.dialogService = dialogService;
            this.showTermsCommand = new DelegateCommand(this.OnShowTerms);
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets or sets a value indicating whether this instance is accepted.</summary>
        /// <value><c>true</c> if this instance is accepted; otherwise, <c>false</c>.</value>
        public bool IsAccepted
        {
            // A missing controller reads as not accepted, so the checkbox starts unchecked in
            // designer use.
            get => this.controller?.LicenseTermsAccepted == true;
                
            set
            {
                // Skipping an unchanged value avoids a redundant controller call and a change
                // notification loop with the binding.
                if (this.controller == null || value == this.IsAccepted)
                {
                    return;
                }

                this.controller.SetLicenseTermsAccepted(value);
                this.RaisePropertyChanged();
            }
        }

        /// <summary>Gets the show terms command.</summary>
        /// <value>The show terms command.</value>
        public ICommand ShowTermsCommand => this.showTermsCommand;
        #endregion Properties

        #region Other methods

        /// <summary>Called when show terms was selected.</summary>
        private async void OnShowTerms()
        {
            // An external licence URL takes precedence; the inline terms text is shown only when
            // no URL is set.
            if (!string.IsNullOrEmpty(this.controller.Messages.LicenseAgreementUrl))
            {
                // Process.Start opens the URL with the system's default handler.
                Process.Start(this.controller.Messages.LicenseAgreementUrl);
            }
            else if (this.dialogService != null)
            {
                // async void is needed for the command handler; exceptions here are not caught and
                // reach the dispatcher.
                await this.dialogService.ShowConfirmationAsync(
                    TextData.CaptionLicense,
                    this.controller.Messages.LicenseTerms,
                    DialogIcon.Info,
                    DialogButtons.Ok | DialogButtons.CopyMessage | DialogButtons.SaveMessage | DialogButtons.Close);
            }
        }
        #endregion Other methods
    }
}
