namespace Lanrovel.Model.Device
{
    /// <summary>
    /// Unknown is the first member, so a default value means the state was never read.
    /// </summary>
    public enum ControllerState
    {
        Unknown,
        Disabled,
        Enabled,
        Inhibit,
        InvalidState,
        // The controller platform states (device strategies library, 044).
        Booting,
        Online,
        // A state the device has by its type and that cannot be switched (EASY Starter commands, 040).
        Static,
        // The ixxx overview's name for the state it assumes before one was read.
        Ready = Unknown,
        // The names the i500 strategies (132) use: inhibit the controller, enable it again, and the
        // state beside Online when the drive's operation is not enabled.
        Inhibited = Inhibit,
        EnableInhibited = Enabled,
        Offline = Static + 1,
    }
}
