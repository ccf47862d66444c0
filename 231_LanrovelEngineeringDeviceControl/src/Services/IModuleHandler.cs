using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Provides services to load module information of a controller platform device.
    /// </summary>
    [Service]
    public interface IModuleHandler
    {
        /// <summary>
        /// Gets the types of the component.
        /// </summary>
        IEnumerable<ComponentType> ComponentTypes { get; }

        /// <summary>
        /// Gets the component.
        /// </summary>
        /// <param name="moduleInformation">The module information of the device.</param>
        /// <param name="instanceId">The instance id.</param>
        /// <exception cref="System.ArgumentNullException">instanceId - instanceId must not be null.</exception>
        Component GetComponent(ModuleInformation moduleInformation, uint? instanceId);

        /// <summary>
        /// Gets the device component of the specified component.
        /// </summary>
        /// <param name="moduleInformation">The module information.</param>
        /// <param name="component">The component.</param>
        /// <exception cref="System.ArgumentNullException">
        /// moduleInfo - Module infos must not be null.
        /// or
        /// instanceId - instanceId must not be null.
        /// </exception>
        Component GetDeviceComponent(ModuleInformation moduleInformation, Component component);

        /// <summary>
        /// Uploads the module information.
        /// </summary>
        /// <param name="device">The device identifier.</param>
        /// <exception cref="System.ArgumentNullException">device - Device must not be null.</exception>
        Task<ModuleInformation> UploadModuleInformation(IDevice device, CancellationToken cancellationToken);

        /// <summary>
        /// Determines whether [is module handler available] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is module handler available] [the specified device]; otherwise, <c>false</c>.
        /// </returns>
        bool IsModuleHandlerAvailable(IDevice device);
    }
}
