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

        /// <summary>
        /// True when every bit of the value is set (the graph and tappet views' selection checks).
        /// </summary>
        public static bool IsSelected(
            this SelectionState flags,
            SelectionState value)
        {
            return flags.ContainsAll(value);
        }

        /// <summary>
        /// True when the selection of the value is shown, that is, when all its bits are set.
        /// </summary>
        public static bool GetVisibilityState(
            this SelectionState flags,
            SelectionState value)
        {
            return flags.ContainsAll(value);
        }

        /// <summary>
        /// True when any bit of the value is set.
        /// </summary>
        public static bool HasSelection(
            this SelectionState flags,
            SelectionState value)
        {
            return (flags & value) != 0;
        }

        /// <summary>
        /// True when every bit of the value is set (the toolbar's selected components).
        /// </summary>
        public static bool Contains(
            this SelectionState flags,
            SelectionState value)
        {
            return flags.ContainsAll(value);
        }

        /// <summary>
        /// True when every bit of the value is set (the toolbar's locally selected tappets).
        /// </summary>
        public static bool Matches(
            this SelectionState flags,
            SelectionState value)
        {
            return flags.ContainsAll(value);
        }

        /// <summary>
        /// True when anything is selected.
        /// </summary>
        public static bool ToBool(this SelectionState flags)
        {
            return flags != SelectionState.None;
        }

        /// <summary>
        /// True when any bit of the value is set (the derived graph view's selection per degree).
        /// </summary>
        public static bool ToBool(this SelectionState flags, SelectionState value)
        {
            return flags.HasSelection(value);
        }
    }
}
