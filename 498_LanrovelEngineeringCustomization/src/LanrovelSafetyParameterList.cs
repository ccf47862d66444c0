using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// Defaults applied when a safety parameter list is downloaded or printed.
    /// </summary>
    public class LanrovelSafetyParameterList : ISafetyParameterList
    {
        /// <summary>
        /// The standard download password with which the safety parameter list should be loaded to
        /// </summary>
        public string DefaultDownloadPassword => "<DEFAULT_DOWNLOAD_PASSWORD>";

        /// <summary>
        /// Flag that defines if a print header should be used or not
        /// </summary>
        public bool UsePrintHeader => true;
    }

}
