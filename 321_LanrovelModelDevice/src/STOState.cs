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
    }
}
