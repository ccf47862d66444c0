using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Tells whether the description of a device has warnings, and gives them as sections of the
    /// device information page.
    /// </summary>
    public interface IDescriptionWarnings
    {
        bool HasWarnings(IDevice device);

        IEnumerable<IWarningSection> GetWarnings(IDevice device);
    }
}
