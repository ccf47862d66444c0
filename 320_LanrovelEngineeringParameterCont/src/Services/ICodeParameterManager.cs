using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides functionality for managing of parameters addressable by a code.
    /// </summary>
    [Service]
    public interface ICodeParameterManager : IParameterManager
    {
        /// <summary>
        /// Retrieves all parameters for the specified device and its possible modules.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<ICodeParameter> GetCodeParameters(IDevice device);

        /// <summary>
        /// Returns the code parameter for the specified device and corresponding <see cref="IDeviceModule">module</see> with the specified parameters.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="code"></param>
        /// <param name="subCode"></param>
        /// <returns>The <c>ICodeParameter</c> object or <c>null</c> if the requested parameter doesn't exist.</returns>
        ICodeParameter GetCodeParameter(IDevice device, int code, int subCode);
    }
}
