namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// Extension methods for the <see cref="SelectionState"/>
    /// </summary>
    public static class FlagExtensions
    {
        /// <summary>
        /// Determines whether the specified flag has the value
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="value">The flag value.</param>
        /// <returns><c>true</c> if the specified flags contains the value ; otherwise, <c>false</c>.</returns>
        public static bool ContainsAll(
            this SelectionState flags, 
            SelectionState value)
        {
            // This is true only when every bit of value is set. An empty value (zero) always
            // returns true.
            return (flags & value) == value;
        }

        /// <summary>
        /// Determines whether the specified flag misses the value
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="value">The flag value.</param>
        /// <returns><c>true</c> if the specified flags does not contain the value ; otherwise, <c>false</c>.</returns>
        public static bool MissesFlag(
            this SelectionState flags,
            SelectionState value)
        {
            // This is the exact negation of ContainsAll. It is true when any bit of value is
            // missing, not only when all are missing, and always false for zero.
            return ((flags & value) == value) == false;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="value">The value.</param>
        public static SelectionState AddFlag(
            this SelectionState flags,
            SelectionState value)
        {
            // SelectionState is a value type, so the result must be assigned back. The flags
            // argument itself is not changed.
            return flags | value;
        }

        /// <summary>
        /// Removes the value.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="value">The value.</param>
        public static SelectionState RemoveFlag(
            this SelectionState flags,
            SelectionState value)
        {
            // Clearing bits that are not set leaves the flags unchanged. The result must be
            // assigned back.
            return flags & (~value);
        }
    }
}
