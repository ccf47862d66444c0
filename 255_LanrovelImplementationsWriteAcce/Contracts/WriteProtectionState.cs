namespace Lanrovel.Engineering.WriteAccessProtection.Contracts.Model
{
    /// <summary>
    /// Write access protection state of a device; a device starts unprotected.
    /// </summary>
    public enum WriteProtectionState
    {
        Unprotected,
        WriteProtectedOwning,
        WriteProtectedNotOwning,
    }
}
