using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This class is used to transport the curve object information from Cam editor to Cam commander.
    /// </summary>
    [Serializable()]
    public class CurveClipboardObject
    {
        /// <summary>
        /// Curve Id of the curve.
        /// </summary>
        public string CurveId { get; set; }

        /// <summary>
        /// Mode of the curve.
        /// </summary>
        public string CurveMode { get; set; }

        /// <summary>
        /// X-Axis start position of curve.
        /// </summary>
        public string XStartPosition { get; set; }

        /// <summary>
        /// X-Axis end position of curve.
        /// </summary>
        public string XEndPosition { get; set; }

        /// <summary>
        /// Y-Axis start position of curve.
        /// </summary>
        public string YStartPosition { get; set; }

        /// <summary>
        /// Y-Axis end position of curve.
        /// </summary>
        public string YEndPosition { get; set; }

        /// <summary>
        /// Velocity start condition of curve.
        /// </summary>
        public string VelocityStartCondition { get; set; }

        /// <summary>
        /// Velocity end condition of curve.
        /// </summary>
        public string VelocityEndCondition { get; set; }

        /// <summary>
        /// Acceleration start condition of curve.
        /// </summary>
        public string AccelerationStartCondition { get; set; }

        /// <summary>
        /// Acceleration end condition of curve.
        /// </summary>
        public string AccelerationEndCondition { get; set; }

        /// <summary>
        /// Jerk start condition of curve.
        /// </summary>
        public string JerkStartCondition { get; set; }

        /// <summary>
        /// Jerk end condition of curve.
        /// </summary>
        public string JerkEndCondition { get; set; }

        /// <summary>
        /// Version of the curve.
        /// </summary>
        public string CurveVersion { get; set; }

		/// <summary>
		/// comment of the curve.
		/// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CurveClipboardObject()
        {
        }
    }
}
