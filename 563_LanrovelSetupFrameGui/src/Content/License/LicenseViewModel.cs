/*
 * Presents the current license to the view: OnLoaded reads the controller's License, turns it into
 * company, user and type texts through the LicenseManager, and re-raises IsValidLicense, which is
 * computed on each read. The same refresh runs whenever the license event is published, so the
 * texts follow license changes without the view being reloaded. ShowDialogCommand opens the
 * license dialog through the dialog service.
 */
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.License
{
  public class LicenseViewModel : BindableBase
  {
    private readonly ISetupController controller;
    private readonly IDialogService dialogService;
    private readonly DelegateCommand showDialogCommand;
    private string licenseCompanyText;
    private string licenseTypeText;
    private string licenseUserText;

    public LicenseViewModel(IDialogService dialogService, ISetupController controller, IEventAggregator eventAggregator)
    {
      this.dialogService = dialogService;
      this.controller = controller;
      this.showDialogCommand = new DelegateCommand(this.OnShowDialog);
      ThreadOption validThreadOption = eventAggregator.GetValidThreadOption();
      // The event payload is ignored; each publish just repeats the full refresh.
      eventAggregator?.GetEvent<SetupControllerLicenseEvent>().Subscribe(l => this.OnLoaded(), validThreadOption);
    }

    public bool IsValidLicense
    {
      get
      {
        // A null controller or null License yields null, which GetValueOrDefault turns into false;
        // otherwise the result is true only when the Valid flag is set.
        bool? nullable = this.controller?.License?.State.HasFlag(LicenseState.Valid);
        return nullable.GetValueOrDefault();
      }
    }

    public string LicenseCompanyText
    {
      get
      {
        return this.licenseCompanyText;
      }
      protected set
      {
        this.SetProperty(ref this.licenseCompanyText, value);
      }
    }

    public string LicenseTypeText
    {
      get
      {
        return this.licenseTypeText;
      }
      protected set
      {
        this.SetProperty(ref this.licenseTypeText, value);
      }
    }

    public string LicenseUserText
    {
      get
      {
        return this.licenseUserText;
      }
      protected set
      {
        this.SetProperty(ref this.licenseUserText, value);
      }
    }

    public ICommand ShowDialogCommand
    {
      get
      {
        return this.showDialogCommand;
      }
    }

    public void OnLoaded()
    {
      if (this.controller == null)
        return;
      var mgr = this.controller.LicenseManager;
      // A missing manager or description falls through to empty company and user texts and the
      // default type text.
      LicenseDescription licenseDescription = mgr?.GetLicenseDescription(this.controller.License);
      this.LicenseCompanyText = licenseDescription?.CompanyName ?? "";
      this.LicenseUserText = licenseDescription?.UserName ?? "";
      this.LicenseTypeText = licenseDescription?.GetUiText() ?? TextData.LicenceDefaultType;
      // IsValidLicense has no backing field, so bindings learn of a change only through this
      // explicit notification.
      this.RaisePropertyChanged("IsValidLicense");
    }

    private async void OnShowDialog()
    {
      if (this.dialogService == null)
        return;
      await this.dialogService.ShowDialogAsync<LicenseDialog.LicenseDialogControl>();
    }
  }

  /// <summary>
  /// Design-time data with fixed sample texts; because the controller is null, OnLoaded returns at
  /// once and leaves them in place.
  /// </summary>
  internal class LicenseViewModelMockup : LicenseViewModel
  {
    public LicenseViewModelMockup() : base(null, null, null)
    {
      this.LicenseTypeText = "Ungültig (Benutzer- oder Firmenname fehlt)";
      this.LicenseUserText = "License user";
      this.LicenseCompanyText = "License company";
    }
  }
}
