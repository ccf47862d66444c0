namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Maps communication paths to text files.
    /// </summary>
    /// <remarks>
    /// This information is obtained from the LMH file of a ControllerPlatform device.
    /// </remarks>
    public interface ISlaveMappings
    {
        /// <summary>
        /// Gets the mapping for the specified communication path.
        /// </summary>
        /// <value>
        /// The mapping for the specified communication path or <c>null</c> if no mapping exists for the communication path.
        /// </value>
        ISlaveMapping this[string communicationPath] { get; }

        /// <summary>
        /// Gets the LDP file name for the specified communication path.
        /// </summary>
        /// <param name="communicationPath">The communication path.</param>
        /// <returns>The LDP file name for the specified communication path or <c>null</c> if no mapping exists for the communication path.</returns>
        string GetLdpFileName(string communicationPath);

        /// <summary>
        /// Gets the LXD file name for the specified communication path.
        /// </summary>
        /// <param name="communicationPath">The communication path.</param>
        /// <returns>The LXD file name for the specified communication path or <c>null</c> if no mapping exists for the communication path.</returns>
        string GetLxdFileName(string communicationPath);

        /// <summary>
        /// Determines whether a communication path has a mapping.
        /// </summary>
        /// <param name="communicationPath">The communication path.</param>
        /// <returns><c>true</c> if a mapping exists for the communication path. <c>false</c> if no mapping exists.</returns>
        bool HasMapping(string communicationPath);
    }
}
