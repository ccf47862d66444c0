namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Defines what to do when a format difference is found to be corrected by the users.
    /// </summary>
    public enum GuessAction
    {
        /// <summary>Leave structure unchanged.</summary>
        LeaveAsIs = 0,
        /// <summary>
        /// ClearModifier and TransferRight are the two changes that can be applied instead of
        /// leaving the structure as is.
        /// </summary>
        ClearModifier = 1,
        TransferRight = 2,
        // No guess: the repair prompt asks without a default action (nwlformatcheck).
        None = 3,
    }
}
