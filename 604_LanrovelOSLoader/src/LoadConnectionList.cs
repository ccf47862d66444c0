using System;
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The wizard page for the LoadConnectionList, where the user can select the connection,
    /// after LoadConnectionList was initiated during the update.
    /// </summary>
    internal class LoadConnectionList : Gui.Wizard.IDefaultWizardEntry, IMyWizardEntry, IDisposable
    {
        /// <summary> The entry in the wizard navigation control </summary>
        private readonly string navigationText = Properties.Resources.Wizard_Page_Tag_LoadConnectionList;
        /// <summary> GUI for wizard entry </summary>
        private LoadConnectionListControl wizardControl;

        /// <summary>
        /// Initializes the wizard entry for the LoadConnectionList
        /// </summary>
        public LoadConnectionList()
        {
            // The control gets this entry so it can write the selection back into the properties
            // below.
            this.wizardControl = new LoadConnectionListControl(this);
        }

        /// <summary>
        /// The entry in the wizard navigation control
        /// </summary>
        public string NavigationText
        {
            get { return this.navigationText; }
        }

        /// <summary>
        /// The GUI for the wizard entry
        /// </summary>
        public System.Windows.Forms.Control WizardControl
        {
            get { return this.wizardControl; }
        }

        /// <summary>
        /// Called before showing the wizard entry
        /// </summary>
        public void BeforeShow()
        {

        }

        /// <summary>
        /// Called after showing the wizard entry
        /// </summary>
        public void AfterShow()
        {
            // Next is hidden, so leaving this page forward depends on the control rather than the
            // wizard's Next button.
            this.ShowBackButton        = true;
            this.ShowNextButton = false;
            // Firmware must be set before the page is shown, because it is handed to the control
            // here and a null value is passed on unchanged.
            this.wizardControl.Init(Firmware);
        }

        /// <summary>
        /// Called before hiding the wizard entry
        /// </summary>
        public void BeforeHide()
        {
            // Data is saved only when leaving via Next; going Back or cancelling leaves the
            // earlier values in place.
            if (this.Next)
            {
                this.wizardControl.PersistDataByNext();
                
            }
            
        }

        /// <summary>
        /// Called after hiding the wizard entry
        /// </summary>
        public void AfterHide()
        {
        }



        /// <summary>
        /// Called when the 'Cancel' button clicked
        /// </summary>
        public void Cancel()
        {
            // Ends the whole application at once, so the Finish, hide and dispose callbacks of
            // this page are not run first.
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Called when the 'Finish' button clicked
        /// </summary>
        public void Finish()
        {
        }

        /// <summary>
        /// Flag indicating if the 'Back' button should be enabled
        /// </summary>
        public bool ShowBackButton
        {
            get;set;
        }

        /// <summary>
        /// Flag indicating if the 'Next' button should be enabled
        /// </summary>
        public bool ShowNextButton
        {
            get; set;
        }

        /// <summary>
        /// Flag indicating if the 'Back to start' button should be enabled
        /// </summary>
        public bool ShowBackToStartButton
        {
            get; set;
        }

        /// <summary>
        /// Indicates that the next button of the wizard is pushed
        /// </summary>
        public bool Next
        {
            get; set;
        }

        /// <summary>
        /// Firmware installed on the device
        /// </summary>
        public IFirmware Firmware
        {
            get; set;
        }

        /// <summary>
        /// Selected connection Id
        /// </summary>
        public string ConnectionId
        {
            get; set;
        }

        /// <summary>
        /// Communication parameters
        /// </summary>
        public object CommSetting1
        {
            get; set;
        }

        /// <summary>
        /// Communication parameters
        /// </summary>
        public object CommSetting2
        {
            get; set;
        }

        /// <summary>
        /// Communication parameters
        /// </summary>
        public object CommSetting3
        {
            get; set;
        }

        /// <summary>
        /// Communication parameters
        /// </summary>
        public object CommSetting4
        {
            get; set;
        }

        /// <summary>
        /// Selected connection string
        /// </summary>
        public string DownloadConnection
        {
            get; set;
        }

        /// <summary>
        /// Credential information
        /// </summary>
        public Engineering.Communication.Contracts.Model.Credentials Credentials
        {
            get; set;
        }

        // Members of the contracts' wizard entry that this page does not use itself: kept for the
        // controller and add-ins that read them.
        public string Identifier => GetType().Name;
        public bool Enabled { get; set; } = true;
        public System.Collections.Generic.List<ConnectionId> ConnectionIds { get; set; }
        public event PageEnabledStateChangedEventHandler PageEnabledStateChanged;
        public bool MultiDownload { get; set; }
        public bool OverWriteVersion { get; set; }
        public bool AutomaticMode { get; set; }

        /// <summary>
        /// Disposes this instance
        /// </summary>
        public void Dispose()
        {
            // The check and the null assignment make a second Dispose call do nothing. After
            // disposal, WizardControl returns null.
            if (this.wizardControl != null)
            {
                this.wizardControl.Dispose();
                this.wizardControl = null;
            }
        }
    }
}
