using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The boot application settings of a configuration generated as its own application; set
    /// from its parent application.
    /// </summary>
    internal sealed class SymbolConfigBootApplicationSettings : IBootApplicationSettings
    {
        internal SymbolConfigBootApplicationSettings(bool bCreateOnDownload, bool bCreateOnOnlineChange, bool bRemindOnProjectClose)
        {
            CreateBootApplicationOnDownload = bCreateOnDownload;
            CreateBootApplicationOnOnlineChange = bCreateOnOnlineChange;
            RemindBootApplicationOnProjectClose = bRemindOnProjectClose;
        }

        public bool CreateBootApplicationOnDownload { get; set; }

        public bool CreateBootApplicationOnOnlineChange { get; set; }

        public bool RemindBootApplicationOnProjectClose { get; set; }
    }
}
