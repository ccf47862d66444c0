namespace Lanrovel.Model.Device
{
    /// <summary>
    /// None is the default value, so an unset access level grants no access.
    /// </summary>
    public enum ApplicationStateAccess
    {
        None,
        Read,
        ReadWrite,
        Full,
        // The I900 application state's (327) name.
        ReadOnly = Read,
    }
}
