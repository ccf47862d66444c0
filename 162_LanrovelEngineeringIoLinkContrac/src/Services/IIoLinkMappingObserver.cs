using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Encapsulates the IO-Link mapping handling. This interface is directed towards the actual mappings. 
    /// </summary>
    [Service]
    public interface IIoLinkMappingObserver
    {
        /// <summary>
        /// StartObservation and StopObservation bracket the use of the observer for a device; with
        /// MappingDataSource.Observer, data is taken from the internal observer instance.
        /// </summary>
        void StartObservation(IDevice device);

        /// <summary>
        /// Reads mapping data according to the <paramref name="mappingDataSource"/>.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="terminalNumber">Terminal (one-based).</param>
        /// <param name="mappingDataSource">If <see cref="MappingDataSource.Observer"/>, mapping data will be taken from the internal observer instance where as <see cref="MappingDataSource.Device"/> enforces a direct access to the device.</param>
        PortMapping GetInputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observer);

        /// <summary>
        /// Reads mapping data according to the <paramref name="mappingDataSource"/>.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="terminalNumber">Terminal (one-based).</param>
        /// <param name="mappingDataSource">If <see cref="MappingDataSource.Observer"/>, mapping data will be taken from the internal observer instance where as <see cref="MappingDataSource.Device"/> enforces a direct access to the device.</param>
        PortMapping GetOutputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observer);
        /// <summary>
        /// Ends the observation started by StartObservation for the same device.
        /// </summary>
        void StopObservation(IDevice device);
    }
}
