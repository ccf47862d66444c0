using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using System.Collections.Generic;

namespace Lanrovel.OSLoader.Contracts
{
    /// <summary>
    /// The identifier tells the listener which page changed its enabled state.
    /// </summary>
    public delegate void PageEnabledStateChangedEventHandler(bool enabled, string identifier);

    public interface IMyWizardEntry
    {
        string Identifier { get; }
        bool Enabled { get; set; }

        /// <summary>
        /// Mehr Seiten vorhanden (dient per Default auch für die Verwaltung der MultiDownload-Prozedur)
        /// </summary>
        bool Next { get; set; }


        bool ShowBackButton { get; set; }
        bool ShowNextButton { get; set; }
        bool ShowBackToStartButton { get; set; }


        /// <summary>
        /// Ausgewählte Firmware
        /// </summary>
        IFirmware Firmware { get; set; }
        List<ConnectionId> ConnectionIds { get; set; }

        /// <summary>
        /// The single connection the wizard pages hand on and the controller pings before leaving
        /// the connection page.
        /// </summary>
        string ConnectionId { get; set; }

        /// <summary>
        /// Typed as object, so each consumer must cast to whatever type the setting holder stored.
        /// </summary>
        object CommSetting1 { get; set; }
        object CommSetting2 { get; set; }
        object CommSetting3 { get; set; }
        object CommSetting4 { get; set; }


        string DownloadConnection { get; set; }


        Credentials Credentials { get; set; }


        /// <summary>
        /// Raised so the wizard can follow a page's Enabled changes, passing the new state and the
        /// page Identifier.
        /// </summary>
        event PageEnabledStateChangedEventHandler PageEnabledStateChanged;

        bool MultiDownload { get; set; }

        bool OverWriteVersion { get; set; }

        bool AutomaticMode { get; set; }
    }
}
