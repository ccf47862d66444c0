namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Number helpers of the property view's characteristics (written from its calls; no part
    /// holds them).
    /// </summary>
    public static class StrokeLineHelper
    {
        /// <summary>
        /// The adapter's number as the motion editor's number: the adapters' numbers already are.
        /// </summary>
        public static INumber ToNumber(INumber value)
        {
            return value;
        }

        /// <summary>
        /// The largest magnitude a curve reaches between its maximum and minimum, for example 500
        /// for a range of (-500, 100).
        /// </summary>
        public static INumber GetAnchorPointValue(INumber maximum, INumber minimum)
        {
            var maximumMagnitude = maximum.IsLessThan(0) ? maximum.Mul(-1) : maximum;
            var minimumMagnitude = minimum.IsLessThan(0) ? minimum.Mul(-1) : minimum;
            return minimumMagnitude.IsGreaterThan(maximumMagnitude) ? minimumMagnitude : maximumMagnitude;
        }
    }
}
