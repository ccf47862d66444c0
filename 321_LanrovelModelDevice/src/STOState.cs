namespace Lanrovel.Model.Device
{
    /// <summary>
    /// Unknown is the default, so an unset value is neither Active nor Inactive.
    /// </summary>
    public enum STOState
    {
        Unknown,
        Inactive,
        Active,
        // The names the device strategies library (044) uses: STO inhibits the drive, or has released it.
        Inhibit = Active,
        Released = Inactive,
        // The i500 strategies' (132) name.
        Activated = Active,
        // The i700 strategies' (440) names.
        STOActive = Active,
        STOInactive = Inactive,
        Undefined = Unknown,
        NotVerified = Unknown,
        // The I900 strategies' (327) names: STO in (active) and out.
        In = Active,
        Out = Inactive,
    }
}
