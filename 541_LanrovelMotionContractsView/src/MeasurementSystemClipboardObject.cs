using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This class is used to provide the measurement system information between the curve editors.
    /// </summary>
    [Serializable()]
    public class MeasurementSystemClipboardObject
    {
        /// <summary>
        /// Set the range minimum for the copied objects.
        /// </summary>
        public string RangeMin { get; set; }

        /// <summary>
        /// Set the range maximum for the copied objects.
        /// </summary>
        public string RangeMax { get; set; }

        /// <summary>
        /// Set the unit for the copied objects.
        /// </summary>
        public string Unit { get; set; }
    }
}
