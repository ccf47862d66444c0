namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// The attributes a package gives for identifying a device online.
    /// </summary>
    public interface IOnlineIdentificationAttributes
    {
        /// <summary>The attributes as text, for messages.</summary>
        string GetAttributeText { get; }
    }
}
