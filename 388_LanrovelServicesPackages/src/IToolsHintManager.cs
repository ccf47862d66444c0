/*
 * Service contract for tool hints: it reads the server hint file, lists new tools, reports whether
 * tool updates exist, saves the server checksum and tracks visited tab pages.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IToolsHintManager {
        bool ToolsTabPageVisited { get; set; }
        bool PackagesTabPageVisited { get; set; }
        bool IsToolsUpdateAvailable();
        LanrovelToolHintsTool[] ReadServerHintFile();
        IList<LanrovelToolHintsTool> RetrieveNewToolsList();
        void SaveServerChecksum();
    }
}
