using System;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// An identification strategy that refines the selected description from the device (for example
    /// by the package the device names).
    /// </summary>
    public interface IIdentificationWithRefinement : IIdentification
    {
        IDeviceDescription RefineDeviceDescription(IDeviceDescription deviceDescription, IProgress<Percentage> progress);
    }
}
