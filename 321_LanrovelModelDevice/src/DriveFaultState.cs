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
        // The names the device strategies library (044) uses.
        Present = Fault,
        Active = Fault,
        NotPresent = NoFault,
        Inactive = NoFault,
        // The names the i500 strategies (132) use.
        FaultActive = Fault,
        Yes = Fault,
        NoFaultActive = NoFault,
        No = NoFault,
        // The i700 strategies' (440) names.
        DriveFault = Fault,
        NoDriveFault = NoFault,
        // The I900 strategies' (327) names.
        Undefined = Unknown,
        Error = Fault,
        NoError = NoFault,
    }
}
