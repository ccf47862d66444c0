namespace Lanrovel.Model.Device
{
    /// <summary>
    /// Unknown is the first member, so a default value reads as Unknown rather than Stopped.
    /// </summary>
    public enum ApplicationState
    {
        Unknown,
        Stopped,
        Running,
        None,
        InvalidState,
        // Whether the device holds the right application (device strategies library, 044).
        Correct,
        Incorrect,
        Unavailable,
        // A state the device has by its type and that cannot be switched (EASY Starter commands, 040).
        Static,
        // The I900 application state's (327) names: not read, and no application on the device.
        Undefined = Unknown,
        NoValueAvailable = None,
    }
}
