namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    /// <summary>
    /// Restriction of a package.
    /// </summary>
    public enum PackageRestriction
    {
        /// <summary>
        /// None is the first member and so the default value, meaning no restriction.
        /// </summary>
        None,
        Unusable,
        Deleted,
        Hidden
    }
}
