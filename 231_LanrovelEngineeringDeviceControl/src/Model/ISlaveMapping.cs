namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Maps a communication path to text files.
    /// </summary>
    public interface ISlaveMapping
    {
        /// <summary>
        /// Gets the communication path.
        /// </summary>
        /// <value>
        /// The communication path.
        /// </value>
        string CommunicationPath { get; }

        /// <summary>
        /// Gets the LDP file name.
        /// </summary>
        /// <value>
        /// The LDP file name.
        /// </value>
        string LdpFileName { get; }

        /// <summary>
        /// Gets the LXD file name.
        /// </summary>
        /// <value>
        /// The LXD file name.
        /// </value>
        string LxdFileName { get; }
    }
}
