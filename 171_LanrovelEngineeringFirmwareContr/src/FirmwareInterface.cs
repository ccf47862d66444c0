namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Pairs the current firmware with further revisions keyed by string. Both properties stay null
    /// until set.
    /// </summary>
    public class FirmwareInterface
    {
        #region Instance Management

        /// <summary>
        /// Gets or sets the firmware.
        /// </summary>
        /// <value>The firmware.</value>
        public IFirmware Firmware { get; set; }

        /// <summary>
        /// Gets or sets the firmware revisions.
        /// </summary>
        /// <value>The firmware revisions.</value>
        public System.Collections.Generic.IDictionary<string,IFirmware> Revisions { get; set; }

        #endregion
    }
}
