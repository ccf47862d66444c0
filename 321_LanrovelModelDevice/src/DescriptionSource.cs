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

        /// <summary>
        /// The description is read from an LXD in a description package
        /// </summary>
        Lxd = 2,

        /// <summary>
        /// The description comes with the engineering tool's integrated repository
        /// </summary>
        IntegratedRepository = 3,

        /// <summary>
        /// The description comes from outside the repository
        /// </summary>
        External = 4,
    }
}
