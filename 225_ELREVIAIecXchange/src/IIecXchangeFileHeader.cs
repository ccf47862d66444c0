using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Read-only view of the file header. CompanyName is the mandatory field, while product name,
    /// version and release are optional.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeFileHeader
    {
        /// <summary>
        /// Gets the mandatory element company name
        /// </summary>
        string CompanyName { get; }
        /// <summary>
        /// gets the company URL
        /// </summary>
        string CompanyURL { get; }
        /// <summary>
        /// gets the optional product name
        /// </summary>
        string ProductName { get; }
        /// <summary>
        /// gets the optional product version
        /// </summary>
        string ProductVersion { get; }
        /// <summary>
        /// gets the optional product release
        /// </summary>
        string ProductRelease { get; }
    }
}
