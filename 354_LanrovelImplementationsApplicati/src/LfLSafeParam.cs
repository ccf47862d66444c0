namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Flags whether safety parameters must be transferred again after a firmware update.
    /// </summary>
    internal class LfLSafeParam
    {
        /// <summary>
        /// Indicates whether the current SafeParam file has to be downloaded
        /// due to a firmware update.
        /// The transfer should be performed after the firmware loading and
        /// the PLC STOP was performed. The following online-reset must be sent
        /// by the controlling source of the transfer.
        /// </summary>
        public bool DownloadSafeParam
        {
            // The order matters: firmware load and PLC stop come first, and the online reset
            // follows after the transfer.
            get;
            internal set;
        }
    }
}
