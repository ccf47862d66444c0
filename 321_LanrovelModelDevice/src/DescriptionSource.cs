namespace Lanrovel.Model.Device
{
    /// <summary>
    /// describes the source from which the description used for matching has originally been taken
    /// </summary>
    public enum DescriptionSource
    {
        /// <summary>
        /// Source for description is unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The description has been uploaded from a device that actually is connected to the engineering network
        /// </summary>
        UploadedFromOnlineDevice = 1,
    }
}
