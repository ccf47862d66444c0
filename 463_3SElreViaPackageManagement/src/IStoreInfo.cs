using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Information about an online store
    /// </summary>
    [ReleasedInterface("3.5.0.0")]
    public interface IStoreInfo
    {
        /// <summary>
        /// The SKU number of the package in the online store.
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        string SKUNumber { get; }
    }
}
