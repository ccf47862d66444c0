using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides functionality for managing of parameters addressable by an index.
    /// </summary>
    [Service]
    public interface IIndexParameterManager : IParameterManager
    {
        /// <summary>
        /// Retrieves all index parameters for the specified device and its possible modules.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<IIndexParameter> GetIndexParameters(IDevice device);

        /// <summary>
        /// Gets the index parameter for the specified device and corresponding <see cref="IDeviceModule">module</see> with the specified parameters.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <returns>The <c>IIndexParameter</c> object or <c>null</c> if the requested parameter doesn't exist.</returns>
        IIndexParameter GetIndexParameter(IDevice device, int index, int subIndex);
    }
}
