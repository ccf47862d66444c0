namespace Lanrovel.Engineering.Configuration.Contracts.Model
{
    /// <summary>
    /// Lookup priority runs the other way from declaration order: ApplicationUser is most specific,
    /// GlobalAllUsers least.
    /// </summary>
    public enum StorageOption
    {
        GlobalAllUsers,
        GlobalUser,
        ApplicationAllUsers,
        ApplicationUser,
        Volatile,
        Permanent,
        /// <summary>The name the connection manager and the application logic use for <see cref="ApplicationUser"/>.</summary>
        UserSettings = ApplicationUser,
        /// <summary>The name the application logic stores the last session under (reconnect, reopen, reselect); read back at the next start.</summary>
        SessionStorage = ApplicationUser,
        /// <summary>The name the display settings and device add-ins use for <see cref="ApplicationUser"/>.</summary>
        User = ApplicationUser,
        /// <summary>The name the parameter list stores its column widths under, the same for every device.</summary>
        DeviceIndependent = ApplicationUser,
        /// <summary>The name the EASY Starter commands store the last chosen folder under.</summary>
        LocalStorage = ApplicationUser,
        Global = GlobalUser,
        /// <summary>The name the welcome dialog stores its size under, for every user of the machine.</summary>
        Machine = ApplicationAllUsers,
    }
}
