namespace Lanrovel.Model.Device
{
    /// <summary>
    /// Unknown is the default, so an unset value is neither Fault nor NoFault.
    /// </summary>
    public enum DriveFaultState
    {
        Unknown,
        Fault,
        NoFault,
    }
}
