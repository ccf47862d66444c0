namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    /// <summary>
    /// Kind of comparison between packages.
    /// </summary>
    public enum PackageCompareType
    {
        /// <summary>
        /// None is the default value, meaning no comparison kind is set.
        /// </summary>
        None,
        PackageIdentification,
        OnlineIdentificationAttributes,
        ProductName,
        Equal,
        OnlineIdentification = OnlineIdentificationAttributes
    }
}
