using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This class is used to transport the tappet object information from Cam editor to
    /// Cam commander.
    /// </summary>
    [Serializable()]
    public class TappetClipboardObject
    {
        /// <summary>
        /// Tappet ID of the tappet.
        /// </summary>
        public string TappetId { get; set; }

        /// <summary>
        /// Mode of the tappet.
        /// </summary>
        public string TappetMode { get; set; }

        /// <summary>
        /// X-Axis start position of tappet.
        /// </summary>
        public string XStartPosition { get; set; }

        /// <summary>
        /// X-Axis end position of curve.
        /// </summary>
        public string XEndPosition { get; set; }

        /// <summary>
        /// Version of the curve.
        /// </summary>
        public string CurveVersion { get; set; }
    }
}
