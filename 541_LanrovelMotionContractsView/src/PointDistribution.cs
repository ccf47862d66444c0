namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Supported point distributions as provided by cam commander
    /// </summary>
    public enum PointDistribution
    {
        /// <summary>
        /// Points are distributed equidistantly
        /// </summary>
        Equidistant = 0,

        /// <summary>
        /// Points are distributed optimized
        /// </summary>
        Optimized = 1,

        // The names the editor facade (544) uses.
        Age = Equidistant,
        Space = Optimized
    }
}
