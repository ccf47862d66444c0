/*
 * Backs the license terms view. IsAccepted mirrors and sets the controller's acceptance, and
 * ShowControl reports whether a license URL or terms text exists. ShowTermsCommand opens the URL
 * or, failing that, shows the terms text in a dialog. If neither exists at construction, this is
 * logged and acceptance is set to true.
 */
#region Using
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Mvvm;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Terms
{
  public class TermsViewModel : BindableBase
  {
    #region Fields...
    private readonly ISetupController controller;
    private readonly IDialogService dialogService;
    private readonly DelegateCommand showTermsCommand;
    #endregion

    #region Constructor(s)...
    public TermsViewModel(
        ISetupController controller,
        IDialogService dialogService)
    {
      this.controller = controller;
      this.dialogService = dialogService;
      this.showTermsCommand = new DelegateCommand(this.OnShowTerms);

      // ShowControl reads controller.Messages, so construction needs a controller with Messages.
      // When both sources are empty, acceptance is granted here.
      if (this.ShowControl == false)
      {
        controller.Log(TextData.LogMissingLicenseTerms);
        controller.SetLicenseTermsAccepted(true);
      }
    }
    #endregion

    #region Properties...
    // ReSharper disable once UnusedMember.Global
    public bool IsAccepted
    {
      // A null controller reads as not accepted.
      get => this.controller?.LicenseTermsAccepted ?? false;
      set
      {
        // Unchanged values and a missing controller are ignored, so the notification fires only on
        // a real change.
        if (this.controller == null || value == this.IsAccepted)
          return;

        this.controller.SetLicenseTermsAccepted(value);
        this.RaisePropertyChanged(nameof(IsAccepted));
      }
    }

    public bool ShowControl
    {
      get
      {
        // True when either source is non-empty. For example, an empty URL with terms text present
        // gives true.
        return string.IsNullOrEmpty(this.controller.Messages.LicenseAgreementUrl) == false ||
               string.IsNullOrEmpty(this.controller.Messages.LicenseTerms) == false;
      }
    }

    public ICommand ShowTermsCommand => this.showTermsCommand;
    #endregion

    #region Event-Handlers...
    private void OnShowTerms()
    {
      // The URL takes priority: when present it is opened and the text dialog is skipped, even if
      // text also exists.
      if (string.IsNullOrEmpty(this.controller.Messages.LicenseAgreementUrl) == false)
      {
        Process.Start(this.controller.Messages.LicenseAgreementUrl);
        return;
      }

      // Without a dialog service, the command does nothing when there is no URL.
      if (this.dialogService == null)
        return;

      this.dialogService.ShowConfirmationAsync(TextData.CaptionLicense,
          this.controller.Messages.LicenseTerms,
          DialogIcon.Info,
          DialogButtons.Ok | DialogButtons.CopyMessage | DialogButtons.SaveMessage | DialogButtons.Close).HandleTaskEnd(this.controller);
    }
    #endregion
  }
}
