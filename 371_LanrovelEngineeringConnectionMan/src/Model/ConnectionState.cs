namespace Lanrovel.Engineering.ConnectionManager.Contracts.Model
{
    /// <summary>
    /// NotConnected is the default value (0), so an uninitialized ConnectionState reads as not
    /// connected.
    /// </summary>
    public enum ConnectionState
    {
        NotConnected, 
        Ok,
        Error
    }
}
