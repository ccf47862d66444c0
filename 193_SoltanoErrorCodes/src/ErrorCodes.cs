namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Driver error codes by the names the simulation driver uses.
    /// </summary>
    public enum ErrorCodes : uint
    {
        EC_SOLTANO_DRV_NOT_INITIALIZED = SoltanoErrDrv.DriverNotInitialized,
        EC_SOLTANO_DRV_NO_TYPE_SELECTED = SoltanoErrDrv.InvalidConfig,
    }
}
