/*
 * A wizard page that sets up a connection to a device. The constructor creates one
 * ConnectDeviceControl bound to this page, and that control is reused every time the page is
 * shown. AfterShow starts the connection from the Firmware, DownloadConnection and ConnectionId
 * properties. BeforeHide reads the Next flag to choose between persisting the control's data and
 * resetting its lock. Dispose releases the control once.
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
    class ConnectDevice : IDefaultWizardEntry, IMyWizardEntry, IDisposable
    {
        private ConnectDeviceControl wizardControl;
        private readonly string navigationText = Resources.Wizard_Page_Establish_connection;

        public ConnectDevice()
        {
            // The control receives this entry itself, so it is tied to this page instance for the
            // page's whole lifetime.
            wizardControl = new ConnectDeviceControl(this);
        }

        public string NavigationText
        {
            get
            {
                return navigationText;
            }
        }

        public Control WizardControl => wizardControl;

        public void BeforeShow()
        {
            //do nothing here
        }

        public void AfterShow()
        {
            // Next stays hidden while the connection is being established, but Back remains
            // available.
            ShowBackButton = true;
            ShowNextButton = false;

            // These properties are read on every show, so they must already hold their values
            // before AfterShow runs.
            wizardControl.EstablishConnection(Firmware, DownloadConnection, ConnectionId);
        }

        public void BeforeHide()
        {
            // Only a forward move keeps the control's data; any other exit, such as Back, releases
            // the lock instead.
            if (Next)
                wizardControl.PersistDataByNext();
            else
                wizardControl.ResetLock();
        }

        public void AfterHide()
        {
            // nothing to do here
        }

        public void Cancel()
        {
            // Cancel closes the whole application rather than returning to an earlier page.
            Application.Exit();
        }

        public void Finish()
        {
            //nothing to do here
        }

        //IDefaultWizardEntry members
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

        public void Dispose()
        {
            // The null check, together with clearing the field below, turns any repeated Dispose
            // call into a no-op.
            if (wizardControl == null)
                return;
            
            wizardControl.Dispose();
            wizardControl = null;
        }
    }
}
