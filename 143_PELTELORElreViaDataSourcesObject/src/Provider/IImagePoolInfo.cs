namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Image pool referenced by a datasource, identified by name only, with its images listed as
    /// items.
    /// </summary>
    [ReleasedInterface]
    public interface IImagePoolInfo
    {
        string Name { get; }

        /// <summary>
        /// Returns an array snapshot of the items; an empty array means a pool without images.
        /// </summary>
        IImagePoolItemInfo[] GetImagePoolItems();
    }

    [ReleasedInterface]
    public interface IImagePoolItemInfo
    {  
        /// <summary>
        /// The ID string of the image in the datasource.
        /// </summary>
        string ID  { get; }

        /// <summary>
        /// The file ID of the image in the datasource.
        /// </summary>
        string FileID { get; }

        /// <summary>
        /// Only use this proeprty if a file ID was provided. The byte content of the image; Size of the array is the length of the image in the datasource
        /// </summary>
        byte[] FileContent { get; set; }
    }
}
