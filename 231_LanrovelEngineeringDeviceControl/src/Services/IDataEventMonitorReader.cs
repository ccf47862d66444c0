using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Allows retrieve data from an offline 'Data Event Monitor file'.
    /// </summary>
    public interface IDataEventMonitorReader
    {
        /// <summary>
        /// Gets the loaded 'Data Event Monitor file'.
        /// </summary>
        DataEventMonitor DataEventMonitor { get; }

        /// <summary>
        /// Read the 'Data Event Monitor file'.
        /// </summary>
        /// <param name="buffer">The 'Data Event Monitor file'.</param>
        /// <returns>
        ///   <c>true</c> if 'Data Event Monitor file' is read successfully; otherwise <c>false</c>.
        /// </returns>
        bool ReadDataEventMonitor(byte[] buffer);

        /// <summary>
        /// Checks the validity of the 'Data Event Monitor' by checking the checksum.
        /// </summary>
        /// <param name="buffer">The 'Data Event Monitor file'.</param>
        /// <returns>
        ///   <c>true</c> if checksum is valid; otherwise <c>false</c>.
        /// </returns>
        bool CheckChecksum(byte[] buffer);
    }
}
