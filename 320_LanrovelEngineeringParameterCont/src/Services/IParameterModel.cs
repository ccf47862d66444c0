using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides read and write access to the object dictionary of a device.
    /// </summary>
    public interface IParameterModel
    {
        /// <summary>
        /// Gets the textual representation of a parameter value of the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns>A string value of the specified value.</returns>
        string GetParameterValueText(IDevice device, ParameterId parameterId);
    }
}
