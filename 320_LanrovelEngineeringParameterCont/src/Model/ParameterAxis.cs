namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Options for filtering the parameter list by the axis.
    /// </summary>
    public enum ParameterAxis
    {
        /// <summary>
        /// All is zero, which is the default when no axis filter is given.
        /// </summary>
        All = 0,

        /// <summary>
        /// Left and Right are exclusive filter values, not flags, so they cannot be combined.
        /// </summary>
        Left = 1,

        Right = 2,

        // The LES adapter's (623) names.
        NotDefined = All,
        AxisA = Left,
        AxisB = Right
    }
}
