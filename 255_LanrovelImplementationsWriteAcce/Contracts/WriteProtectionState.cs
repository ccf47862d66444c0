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
        // The device's own write protection (0x2040, device strategies library 044).
        Unlocked = Unprotected,
        Locked,
        PermanentlyLocked,
        // The parameter list's names: protected by another user, and protected by this user, who
        // may still edit the favorites menu.
        WriteProtected = WriteProtectedNotOwning,
        WriteProtectedFavoritesMenuEnabled = WriteProtectedOwning,
        // The parameter dialogs' names: no protection (the dialogs' inputs may change values),
        // protected by this user (partially: the favorites stay open), protected by another.
        None = Unprotected,
        ReadWrite = Unprotected,
        Disabled = Unprotected,
        Changeable = Unprotected,
        NotProtected = Unprotected,
        WriteAccessAllowed = Unprotected,
        Deactivated = Unprotected,
        // The i900 pages' names: no protection is active, and the state not (yet) read from the device.
        Inactive = Unprotected,
        NotActive = Unprotected,
        Off = Unprotected,
        NoProtection = Unprotected,
        NoWriteProtection = Unprotected,
        // The I900 observation's (327) names for the 0x2040 bits: locked by the parameter, and
        // write access only with the password.
        ProtectedByParameter = PermanentlyLocked,
        WriteAccessByPassword = Locked,
        Modifiable = Unprotected,
        Unknown = -1,
        PartiallyProtected = WriteProtectedOwning,
        Protected = WriteProtectedNotOwning,
    }
}
