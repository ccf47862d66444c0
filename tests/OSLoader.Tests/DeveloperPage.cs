/*
 * A wizard page that serves as both a default wizard entry and a developer control, whose answers
 * a test fixes in advance. Suitable and Show return the two constructor flags unchanged for any
 * firmware. Enable only sets Enabled, and the show, hide, cancel and finish hooks do nothing. The
 * remaining members are plain settable storage or constants: the text and identifier are both
 * "Developer", and the position and sub-position are both zero.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Gui.Wizard;
using Lanrovel.OSLoader.Contracts;

namespace OSLoader.Tests
{
    /// <summary>
    /// A developer add-in page as the loader finds them in its add-in folder: it says whether it
    /// suits the firmware and whether it shows.
    /// </summary>
    internal class DeveloperPage : IDefaultWizardEntry, IDeveloperControl
    {
        /// <summary>
        /// The answer Suitable gives. The firmware argument is ignored, so one page answers the
        /// same way for every firmware and for none.
        /// </summary>
        private readonly bool suitable;
        private readonly bool show;

        public DeveloperPage(bool suitable, bool show)
        {
            this.suitable = suitable;
            this.show = show;
        }

        public string NavigationText => "Developer";
        /// <summary>
        /// One Panel is created with the page and returned on every read, so comparing it with the
        /// wizard's current control by reference is meaningful.
        /// </summary>
        public Control WizardControl { get; } = new Panel();
        public string Identifier => "Developer";
        public bool Enabled { get; set; }
        public bool Next { get; set; }
        public bool ShowBackButton { get; set; }
        public bool ShowNextButton { get; set; }
        public bool ShowBackToStartButton { get; set; }
        public IFirmware Firmware { get; set; }
        public List<ConnectionId> ConnectionIds { get; set; }
        public string ConnectionId { get; set; }
        public object CommSetting1 { get; set; }
        public object CommSetting2 { get; set; }
        public object CommSetting3 { get; set; }
        public object CommSetting4 { get; set; }
        public string DownloadConnection { get; set; }
        public Credentials Credentials { get; set; }
        public event PageEnabledStateChangedEventHandler PageEnabledStateChanged;
        public bool MultiDownload { get; set; }
        public bool OverWriteVersion { get; set; }
        public bool AutomaticMode { get; set; }
        public int Position => 0;
        public int SubPosition => 0;

        public bool Suitable(IFirmware firmware) => this.suitable;

        public bool Show(IFirmware firmware) => this.show;

        /// <summary>
        /// Sets Enabled whatever firmware is passed and whether or not the page is suitable;
        /// nothing in this class sets it back to false.
        /// </summary>
        public void Enable(IFirmware firmware) => this.Enabled = true;

        public void BeforeShow() { }
        public void AfterShow() { }
        public void BeforeHide() { }
        public void AfterHide() { }
        public void Cancel() { }
        public void Finish() { }
    }
}
