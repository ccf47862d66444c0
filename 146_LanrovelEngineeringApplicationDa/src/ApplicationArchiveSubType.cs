namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The sub types of an application archive.
    /// </summary>
    public enum ApplicationArchiveSubType
    {
        /// <summary>
        /// The numeric values are fixed; the Undefined fallback in ApplicationDataType relies on
        /// Undefined staying distinct from the three real subtypes.
        /// </summary>
        LflClassic = 0,
        LflIncludedFolders = 1,
        Lda = 2,
        Undefined = 3,
        DeviceDataset = 4,
        CompactProject = 5
    }
}
