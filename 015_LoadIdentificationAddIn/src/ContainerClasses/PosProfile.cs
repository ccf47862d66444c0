namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// Stores all parameters for initializing a single position block.
    /// </summary>
    public class PosProfile
    {
        /// <summary>
        /// The acceleration value in the positioning block.
        /// </summary>
        public double Acceleration { get; set; }
        /// <summary>
        /// The decceleration value in the positioning block.
        /// </summary>
        public double Decceleration { get; set; }
        /// <summary>
        /// The speed in the positioning block.
        /// </summary>
        public double Speed { get; set; }
        /// <summary>
        /// The mode of the setting value in the positioning block.
        /// For usage see DS402 standard (0 = absolute, 1 = relative).
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// The target position in the positioning block.
        /// </summary>
        public double Target { get; set; }
        /// <summary>
        /// The smoothing time in the positioning block.
        /// </summary>
        public double SmoothingTime { get; set; }

        /// <summary>
        /// Builds a string from all profile parameters.
        /// </summary>
        /// <returns>All profile parameters.</returns>
        public override string ToString()
        {
            // Formats with the current culture, so decimal separators follow the system locale.
            return string.Format("Acceleration: {0} u/s². Decceleration: {1} u/s². Speed: {2} u/s. Mode: {3}. Target: {4} u. Smoothing time: {5}.", Acceleration, Decceleration, Speed, Mode, Target, SmoothingTime);
        }
    }
}
