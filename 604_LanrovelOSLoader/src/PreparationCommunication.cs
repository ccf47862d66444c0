/*
 * Wizard page that wraps a PreparationControl and carries the download data the controller hands
 * from page to page. Leaving the page persists the control's input, and showing it fills the
 * control's grid from the handed-over firmware. Cancel ends the application, and ShowWarning
 * passes the controller's unreachable-address message to the control.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Gui.Wizard;
using Lanrovel.OSLoader.Contracts;
using Lanrovel.OSLoader.Properties;

namespace Lanrovel.OSLoader
{
  using Lanrovel.Engineering.Firmware.Contracts.Model;

  internal class PreparationCommunication : IDefaultWizardEntry, IMyWizardEntry, IDisposable
  {
    private PreparationControl wizardControl;

    public string NavigationText
    {
      get { return this.navigationText; }
    }

    /// <summary>
    /// Caption the controller collects for the wizard's navigation list.
    /// </summary>
    private readonly string navigationText = Resources.Wizard_Page_Tag_Preparation;

    /// <summary>
    /// Constructor
    /// </summary>
    public PreparationCommunication()
    {
      //Create wizard control
      wizardControl = new PreparationControl(this);
    }

    #region IWizardEntry Members

    public Control WizardControl
    {
      get
      {
        return wizardControl;
      }
    }

    public void BeforeShow()
    {
    }

    public void AfterShow()
    {
      this.ShowBackButton = true;
      // The controller ANDs this into the Next and Finish state, so both stay off on this page
      // unless ShowNextButton is set again.
      this.ShowNextButton = false;

      this.wizardControl.SetupDataGridView(this.Firmware);
    }

    public void BeforeHide()
    {
      // The controller calls this before reading ConnectionId for its ping check, so the entered
      // address is current.
      this.wizardControl.PersistDataByNext();
    }

    public void AfterHide()
    {
    }

    public void Cancel()
    {
      Application.Exit();
    }

    public void Finish()
    {
    }

    #endregion

    #region IMyWizardEntry Members

    public bool ShowBackButton { get; set; }

    public bool ShowNextButton { get; set; }

    public bool ShowBackToStartButton { get; set; }

    public bool Next { get; set; }

    public IFirmware Firmware { get; set; }

    public string ConnectionId { get; set; }

    public object CommSetting1 { get; set; }

    public object CommSetting2 { get; set; }

    public object CommSetting3 { get; set; }

    public object CommSetting4 { get; set; }

    public string DownloadConnection { get; set; }
    public Credentials Credentials { get; set; }

    // Members of the contracts' wizard entry that this page does not use itself: kept for the
    // controller and add-ins that read them.
    public string Identifier => GetType().Name;
    public bool Enabled { get; set; } = true;
    public System.Collections.Generic.List<ConnectionId> ConnectionIds { get; set; }
    public event PageEnabledStateChangedEventHandler PageEnabledStateChanged;
    public bool MultiDownload { get; set; }
    public bool OverWriteVersion { get; set; }
    public bool AutomaticMode { get; set; }

    #endregion

    #region InteractionorProject

    public void ShowWarning(string message)
    {
      this.wizardControl.ShowWarningMessageForFileSystemFolder(message);
    }

    #endregion

    public void Dispose()
    {
      // A second Dispose finds the control null and does nothing.
      if (this.wizardControl != null)
      {
        this.wizardControl.Dispose();
        this.wizardControl = null;
      }
    }
  }
}
