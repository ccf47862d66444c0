using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Gui.Wizard;


namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Der Wizard Downloadseite
    /// </summary>
    internal class Download : IDefaultWizardEntry, IMyWizardEntry, System.IDisposable
    {
        #region Feldern

        /// <summary>
        /// Seitensteuerelement
        /// </summary>
        private DownloadControl wizardControl;

        /// <summary>
        /// Der Navigationstext.
        /// </summary>
        public string NavigationText
        {
            get { return this.navigationText; }
        }

        /// <summary>
        /// Der Navigationstext.
        /// </summary>
        private readonly string navigationText = Texts.Wizard_Page_Download;

        #endregion


        #region Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Download"/>-Klasse.
        /// </summary>
        public Download()
        {
            // The control receives this page so it can reach the page's settings such as
            // ApplicationData and Connection during the transfer.
            this.wizardControl = new DownloadControl(this);
        }

        #endregion


        #region IWizardEntry

        /// <summary>
        /// Das Seitensteuerelement
        /// </summary>
        public Control WizardControl
        {
            get { return this.wizardControl; }
        }

        /// <summary>
        /// Tasks vor dem Anzeigen der Wizardseite.
        /// </summary>
        public void BeforeShow()
        {
        }

        /// <summary>
        /// Tasks nach dem Anzeigen der Wizardseite
        /// </summary>
        public void AfterShow()
        {
            // The Next button stays hidden because the transfer starts on its own here; the Back
            // button remains as the way to stop it.
            this.ShowBackButton = true;
            this.ShowNextButton = false;
            // The transfer starts only after the page is shown, so the control is already visible
            // when progress is reported.
            this.wizardControl.StartTransfer();
        }

        /// <summary>
        /// Tasks vor dem Ausblenden der Wizardseite
        /// </summary>
        public void BeforeHide()
        {
            // ToStart selects the branch: when set, the page is left backwards and the running
            // transfer is stopped; otherwise the page is left forwards and the entered data is
            // kept for the following pages.
            if (ToStart)
            {
                // DEVICE INSERTION: Seite hat Abbruchmöglichkeit?
                if (wizardControl.Abort())
                {
                    // DEVICE INSERTION: Es wird forciert eine neue Identifikation durchgeführt
                    DeviceListForceReset = true;

                    // DEVICE INSERTION: Dateien des /tempfolders aufräumen
                    foreach (IApplicationDataFile content in this.ApplicationData.Content)
                    {
                        // Each content file may have no temporary folder, or one that is already
                        // gone; both cases are skipped, so a package with nothing extracted still
                        // passes through this loop without error.
                        if (content.TemporaryFolder != null && content.TemporaryFolder.Exists)
                        {
                            // Cleanup runs only after Abort returned true; if Abort refuses, the
                            // extracted files stay in place because the transfer may still be
                            // reading them.
                            content.TemporaryFolder.Delete();
                        }
                    }

                }
            }
            else
            {
                // Only reached when ToStart is false, so leaving forwards never calls Abort, never
                // deletes the temporary folders and never sets DeviceListForceReset.
                wizardControl.PersistDataByNext();
            }
        }

        /// <summary>
        /// Tasks nach dem Ausblenden der Wizardseite
        /// </summary>
        public void AfterHide()
        {
        }

        /// <summary>
        /// Ruft die Abbruchaktion auf.
        /// </summary>
        public void Cancel()
        {
            // Seite hat Abbruchmöglichkeit?
            if (wizardControl.Abort())
            {
                // Dateien des /tempfolders aufräumen
                foreach (IApplicationDataFile content in this.ApplicationData.Content)
                {
                    // Same cleanup as when going back, but afterwards the program is closed
                    // instead of forcing a new device identification.
                    if (content.TemporaryFolder != null && content.TemporaryFolder.Exists)
                    {
                        // Deletion happens before Application.Exit so the extracted files are not
                        // left behind once the message loop ends.
                        content.TemporaryFolder.Delete();
                    }
                }

                // Applikation schliessen
                Application.Exit();
            }

        }

        /// <summary>
        /// Ruft die Abschlussaktion auf.
        /// </summary>
        public void Finish()
        {
            // Seite hat Abbruchmöglichkeit?
            if (wizardControl.Abort())
            {
                // Dateien des /tempfolders aufräumen
                foreach (IApplicationDataFile content in this.ApplicationData.Content)
                {
                    // Finish behaves exactly like Cancel: it stops the transfer, removes the
                    // extracted folders and closes the program, and does nothing at all if Abort
                    // returns false.
                    if (content.TemporaryFolder != null && content.TemporaryFolder.Exists)
                    {
                        content.TemporaryFolder.Delete();
                    }
                }

                // Applikation schliessen
                Application.Exit();
            }
        }

        /// <summary>
        /// Zeigt den Zurück-Button an?
        /// </summary>
        public bool ShowBackButton { get; set; }

        /// <summary>
        /// Zeigt den Weiter-Button an?
        /// </summary>
        public bool ShowNextButton { get; set; }

        /// <summary>
        /// Zeigt den Von Vorne-Button an?
        /// </summary>
        public bool ShowBackToStartButton { get; set; }

        /// <summary>
        /// Bestimmt, ob ein Reboot des Geräts nach dem Download der Applikation durchgeführt wird.
        /// </summary>
        public bool RebootDeviceAfterDownload { get; set; }

        /// <summary>
        /// Zum Start zurück?
        /// </summary>
        public bool ToStart { get; set; }

        /// <summary>
        /// The next.
        /// </summary>
        public bool Next { get; set; }

        /// <summary>
        /// Die Containerdatei
        /// </summary>
        public IApplicationDataSet ApplicationData { get; set; }

        /// <summary>
        /// Die Verbindung zum Gerät.
        /// </summary>
        public IReadOnlyCollection<Lanrovel.Engineering.Communication.Contracts.Model.IConnection> Connection { get; set; }

        /// <summary>
        /// Das Gerät.
        /// </summary>
        public Model.Device.IDevice Device { get; set; }

        /// <summary>
        /// Ist die Verbindungssteuerung initialisiert?
        /// </summary>
        public bool ConnectionControlIsInitialized { get; set; }

        /// <summary>
        /// Verwendet der Download einen Nicht-Bus-Server?
        /// </summary>
        public NonBusServerCommunication UseNonBusServerCommunication { get; set; }

        /// <summary>
        /// Der FTP-Benutzer.
        /// </summary>
        public string FtpUser { get; set; }

        /// <summary>
        /// Das FTP-Passwort.
        /// </summary>
        public string FtpPassword { get; set; }

        /// <summary>
        /// Danach Aktuelle Liste von geräten Löschen und neu identifizieren
        /// </summary>
        public bool DeviceListForceReset { get; set; }

        /// <summary>
        /// Remains null unless set from outside; nothing in this page reads or writes it.
        /// </summary>
        public int? IntrenalNavigationIndex { get; set; }

        public void InitWizard() { }
        #endregion


        #region IDisposable

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // The field is set to null after disposal, so calling Dispose a second time does
            // nothing.
            if (this.wizardControl != null)
            {
                this.wizardControl.Dispose();
                this.wizardControl = null;
            }
        }
        #endregion
    }
}
