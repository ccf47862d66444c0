namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Modes of the reference lines
    /// </summary>
    public enum RulerState
    {
        /// <summary>
        /// Reference lines are off
        /// </summary>
        Off = 0,

        /// <summary>
        /// Reference lines are set manually
        /// </summary>
        Manual = 1,

        /// <summary>
        /// Reference lines are set automatically
        /// </summary>
        Auto = 2
    }
}
