/*
 * Serves as the device-selection page of a wizard. It builds its DeviceSelectionControl at
 * construction, passing itself in, and exposes that control as the page's view. On showing, it
 * hides the Back button, then hides the Next button and initialises the control. On hiding, it
 * hands the current Next flag to the control to persist data. Cancelling ends the whole
 * application, and disposing releases the control.
 */
namespace Lanrovel.ApplicationLoader
{
    using System;

    using Engineering.ApplicationData.Contracts.Model;
    using Engineering.Communication.Contracts.Model;
    using Engineering.LorlatixFilesTransfer.Contracts.Model;

    using Lanrovel.Model.Device;
    using Gui.Wizard;
    using Resources;
    using Engineering;

    internal class DeviceSelection : IDefaultWizardEntry, IMyWizardEntry, IDisposable
    {
        public string NavigationText => navigationText;

        private readonly string navigationText = Texts.Wizard_Page_Select_device;

        private DeviceSelectionControl wizardControl;
        public DeviceSelection()
        {
            // The control receives this page itself, so it holds a reference back to this entry.
            wizardControl = new DeviceSelectionControl(this);
        }

        #region IWizardEntry implementation

        public System.Windows.Forms.Control WizardControl { get { return wizardControl; } }

        public void BeforeShow()
        {
            ShowBackButton = false;
        }

        public void AfterShow()
        {
            ShowNextButton = false;
            // Init runs after the buttons are set, once the page is already visible.
            wizardControl.Init();
        }

        public void BeforeHide()
        {
            // Next is read at hide time, so it must be set before the wizard hides this page.
            wizardControl.PersistDataByNext(Next);
        }

        public void AfterHide()
        {
        }

        public void Cancel()
        {
            // Cancel here exits the entire Windows Forms application rather than just leaving the
            // wizard.
            System.Windows.Forms.Application.Exit();
        }

        public void Finish() { }
        #endregion

        #region IMyWizardEntry implementation
        public bool ShowBackButton { get; set; }
        public bool ShowNextButton { get; set; }
        public bool ShowBackToStartButton { get; set; }
        public bool ToStart { get; set; }
        public bool Next { get; set; }
        public bool RebootDeviceAfterDownload { get; set; }
        public IApplicationDataSet ApplicationData { get; set; }
        public IReadOnlyCollection<IConnection> Connection { get; set; }
        public IDevice Device { get; set; }
        public bool ConnectionControlIsInitialized { get; set; }
        public NonBusServerCommunication UseNonBusServerCommunication { get; set; }
        public string FtpUser { get; set; }
        public string FtpPassword { get; set; }

        public bool DeviceListForceReset { get; set; }

        public int? IntrenalNavigationIndex { get; set; }

        public void InitWizard() { }
        #endregion
        #region IDisposable

        public void Dispose()
        {
            // The null check plus nulling makes repeated Dispose calls harmless. After disposal,
            // WizardControl returns null.
            if (wizardControl != null)
            {
                wizardControl.Dispose();
                wizardControl = null;
            }
        }

        #endregion
    }
}
