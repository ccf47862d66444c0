namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// Interface for TargetInfo
    /// </summary>
    public interface ITargetInfo
    {
        /// <summary>
        /// Gets the merged information to be shown to the user concerning target, version and used controller
        /// </summary>
        string DisplayInfo { get; }

        /// <summary>
        /// Gets the TargetType. This is not supported yet
        /// </summary>
        string TargetType { get; }

        /// <summary>
        /// Gets the Version
        /// </summary>
        string Version { get; }
    }
}
