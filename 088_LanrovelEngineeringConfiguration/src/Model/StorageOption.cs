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
    }
}
