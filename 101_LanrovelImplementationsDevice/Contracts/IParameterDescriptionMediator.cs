using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Reads parameter data that the description of a device holds.
    /// </summary>
    public interface IParameterDescriptionMediator
    {
        /// <summary>The ids of the parameters in the named parameter group of the description; empty when there is no such group.</summary>
        ReadOnlyCollection<ParameterId> GetParameterGroupMemberIds(IDeviceDescription deviceDescription, string groupName);
    }
}
