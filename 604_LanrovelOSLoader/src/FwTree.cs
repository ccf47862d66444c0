namespace Lanrovel.OSLoader
{
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using System;
    using System.Windows.Forms;
    using Lanrovel.Gui.Wizard;
    using Lanrovel.OSLoader.Contracts;
    using Properties;
    using Lanrovel.Engineering.Communication.Contracts.Model;

    /// <summary>
    /// FwTree implements IDefaultWizardEntry to use the wizard functionality.
    /// This contract is an interface including methods to call back before showing so calculations for example can be done or
    /// after showing to reactivate previous filled user input. A back and forward button can be shown and is enabled by
    /// respecting the next and back flag.
    /// </summary>
    internal class FwTree : IDefaultWizardEntry, IMyWizardEntry, IDisposable
    {
        #region private data
        /// <summary>
        /// The navigation text is shown in navigation
        /// </summary>
        private readonly string navigationText = Properties.Resources.Wizard_Page_Tag_Firmware_selection;

        /// <summary>
        /// The wizard control is the wizard entry
        /// </summary>
        private SelectFirmwareControl wizardControl;
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FwTree"/> class.
        /// </summary>
        public FwTree()
        {
            // The control receives this entry so it can write the user's selections back onto its
            // properties.
            this.wizardControl = new SelectFirmwareControl(this);
        }

        #endregion //constructors

        #region IDefaultWizardEntry Members

        /// <summary>
        /// Declare abilities of this wizard entry
        /// </summary>
        public string NavigationText
        {
            get { return this.navigationText; }
        }

        /// <summary>
        /// This page has a control to show when it's entry point is selected
        /// </summary>
        public Control WizardControl
        {
            // Returns null after Dispose has run, because the control reference is cleared there.
            get { return this.wizardControl as Control; }
        }

        /// <summary>
        /// Called before wizard entry is show.
        /// </summary>
        public void BeforeShow()
        {
        }

        /// <summary>
        /// Called after wizard entry has been show. Usually used to set state of navigation if not empty
        /// </summary>
        public void AfterShow()
        {
            //Show "back" and "next" button in wizard control
            this.ShowBackButton = true;
            // Both buttons are set visible on every show, so a value another page changed does not
            // carry over.
            this.ShowNextButton = true;
        }

        /// <summary>
        /// Called before wizard entry control is hidden.
        /// </summary>
        public void BeforeHide()
        {
            //Set data
            if (this.Next == true)
            {
                // Data is persisted only when leaving forward; going back or browsing (Next false)
                // keeps the page without committing the selection. This is a static call, not a
                // call on this entry's control.
                SelectFirmwareControl.PersistDataByNext();
            }
        }

        /// <summary>
        /// Called after wizard entry has been hidden.
        /// </summary>
        public void AfterHide()
        {
        }

        /// <summary>
        /// Called when wizard entry is cancelled by user. Exits the application.
        /// </summary>
        public void Cancel()
        {
            // Cancel ends the whole application, not just this page.
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Called when the "Finish" button is hit at a wizard page.
        /// </summary>
        public void Finish()
        {
        }

        /// <summary>
        /// Gets or sets the back button visibility
        /// </summary>
        public bool ShowBackButton { get; set; }

        /// <summary>
        /// Gets or sets the next button visibility
        /// </summary>
        public bool ShowNextButton { get; set; }

        /// <summary>
        /// Gets or sets the back to button visibility
        /// </summary>
        public bool ShowBackToStartButton { get; set; }

        /// <summary>
        /// Gets or sets if the wizard component should display the next wizard entry.Browse is just an action that shouldn't navigate to 
        /// the next entry but should stay at the current wizard page. The wizard framework navigates, if Next is true, to the next entry
        /// step.
        /// </summary>
        public bool Next { get; set; }


        /// <summary>
        /// Gets or sets the correct firmware.
        /// </summary>
        public IFirmware Firmware { get; set; }

        /// <summary>
        /// Gets or sets the connection id.
        /// </summary>
        public string ConnectionId { get; set; }

        /// <summary>
        /// Gets or sets the first setting param of the communication channel
        /// </summary>
        public object CommSetting1 { get; set; }

        /// <summary>
        /// Gets or sets the second setting param of the communication channel
        /// </summary>
        public object CommSetting2 { get; set; }

        /// <summary>
        /// Gets or sets the third setting param of the communication channel
        /// </summary>
        public object CommSetting3 { get; set; }

        /// <summary>
        /// Gets or sets the fourth setting param of the communication channel
        /// </summary>
        public object CommSetting4 { get; set; }

        /// <summary>
        /// Gets or sets the "ConnectionPart" parameter for the Config Manager
        /// </summary>
        public string DownloadConnection { get; set; }

        /// <summary>
        /// Gets or sets the credentials including user name and password given by the user.
        /// </summary>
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
        #region IDisposable

        /// <summary>
        /// Called by the wizard component to clean up resources.
        /// </summary>
        public void Dispose()
        {
            // Clearing the reference after disposing makes repeated Dispose calls harmless.
            if (this.wizardControl != null)
            {
                this.wizardControl.Dispose();
                this.wizardControl = null;
            }
        }

        #endregion
    }
}
