using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceRM.FunctionExtensions;
using System;

namespace Lanrovel.AddIn.RemoteMaintenance
{
    /// <summary>
    /// The main class of the remote maintenance add-in. This class implements the Lanrovel.Engineering.AddInManagement.Contracts.Model.IAddIn 
    /// interface to integrate the add-in in the LE-AE. 
    /// </summary>
    public class InformationRemoteMaintenanceAddIn : IAddIn, IFunctionStrategyFactory
    {
        /// <summary>
        /// Startup the add-in
        /// </summary>
        public void StartUpAddIn()
        {
            // register add-in as function strategy factory
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(this);
        }

        /// <summary>
        /// Shutdown the add-in
        /// </summary>
        public void ShutDownAddIn()
        { }

        /// <summary>
        /// Gets the available add-in graphical user interfaces according to the passed context.
        /// In this add-in, no additional GUIs are provided.
        /// </summary>
        /// <param name="context">The context where the asset was called from (Component, ProjectExplorer, Communication, etc.).</param>
        /// <returns>Always returns null</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Returning null rather than an empty collection signals that this add-in contributes
            // no GUIs for any context; callers get the same result whatever context is passed.
            return null;
        }

        /// <summary>
        /// Gets the add-in interface instance
        /// </summary>
        /// <param name="controlDescription">Identifies the GUI that is to be displayed.</param>
        /// <param name="context">Contains additional information depending on the context,</param>
        /// <returns>Always returns null</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // No control descriptions are ever handed out, so there is no description this method
            // could match and it returns null for every request.
            return null;
        }

        /// <summary>
        /// Releases an add-in GUI to the add-in system.
        /// Since no controls are provided, this method does nothing.
        /// </summary>
        /// <param name="addInControl">Add-in GUI to be released.</param>
        public void ReleaseAddInControl(IAddInControl addInControl)
        { }

        /// <summary>
        /// Checks if provided device is a remote maintenance device
        /// </summary>
        /// <param name="device">Device to be checked</param>
        /// <returns>True if device is remote maintenance device, false otherwise</returns>
        private static bool IsRemoteMaintenanceDevice(IDevice device)
        {
            // try to get device description
            Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager descriptionManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager>();
            // The description manager is fetched from the system manager on every check, so each
            // call to GetFunctionStrategy repeats this lookup for the device.
            Lanrovel.Model.Device.IDeviceDescription deviceDescription = descriptionManager.GetDescription(device);

            // if there is no device description available, the strategy isn't available since device type is unknow and cannot be checked 
            // device description may be unsupported if new device type does not match open engineering software version
            if (deviceDescription == null)
            {
                // A device whose description cannot be resolved is treated as not remote
                // maintenance, so no strategy is offered instead of a check against a description
                // that cannot be read.
                return false;
            }

            // retrieve the identity of the devices from device description
            string deviceIdentity = deviceDescription.Identity.EncodedType;
            if (string.IsNullOrEmpty(deviceIdentity))
            {
                // An empty or missing encoded type cannot match either prefix, and returning early
                // keeps StartsWith from being called on null.
                return false;
            }

            // check if the device identity is of remote maintenance device
            return deviceIdentity.StartsWith("2180F_", StringComparison.OrdinalIgnoreCase) || deviceIdentity.StartsWith("2181F_", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the add-in provides the requested strategy for the passed context.
        /// </summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // check if passed context is device
            IDevice device = context as IDevice;
            // Contexts that are not devices, including null, get no strategy; the default of a
            // reference type is null.
            if (device == null)
            {
                // Callers must be ready for null here and in every other branch that does not
                // build an extension.
                return default(TStrategyType);
            }

            // check if selected device is remote maintenance device
            if (!IsRemoteMaintenanceDevice(device))
            {
                // Only devices whose encoded type begins with "2180F_" or "2181F_", compared
                // without regard to case, get the status extension; every other device gets null.
                return default(TStrategyType);
            }

            // check if requested interface is device description status extension
            if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Device.Contracts.FunctionStrategies.IDeviceDescriptionStatusExtension))
            {
                // create device description status extension and return for requested strategy interface
                return new DeviceDescriptionStatusExtension() { Device = device } as TStrategyType;
            }

            // strategy is not available for requested type
            return default(TStrategyType);
        }
    }
}
