namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;

    /// <summary>
    /// Provide some safety related test methods.
    /// </summary>
    internal static class SafetyCheckers
    {
        /// <summary>
        /// Gets the <see cref="IObjectManager"/>.
        /// </summary>
        internal static IObjectManager ObjectManager
        {
            get
            {
                // The instance is resolved on every access, not cached.
                return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();
            }
        }

        /// <summary>
        /// Checks if the specified device object has a safety description.
        /// </summary>
        /// <param name="deviceObject">The device object to check.</param>
        /// <returns>Whether device has a safety description.</returns>
        internal static bool HasSafetyDescription(IDeviceObject deviceObject)
        {
            // Any exception from these lookups is swallowed and reported as false. In
            // DeviceUpdated, a false result on a device that holds safety data leads to that data
            // being removed.
            try
            {
                // The device is looked up by object guid only. A device without an LES entry
                // counts as having no safety description.
                var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObject.MetaObject.ObjectGuid)?.GetDeviceFromLes();
                if (device == null)
                {
                    return false;
                }

                // Only the Onboard drive mode for the PLCDesigner host is queried. A description
                // counts only when it carries a file.
                var safetyDescription = APEnvironment.EngineeringSystemProvider.SafetyDescriptionProvider.GetSafetyDescription(device, Lanrovel.Engineering.SafetyEditor.Contracts.Model.DriveMode.Onboard, Lanrovel.Engineering.PackageManagement.Contracts.Model.HostApplication.PlcDesigner);
                return safetyDescription?.DescriptionFile != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the specified device object contains safety data object.
        /// </summary>
        /// <param name="deviceObject">The device object to check.</param>
        /// <returns>Whether device contains safety data object.</returns>
        internal static bool HasSafetyData(IDeviceObject deviceObject)
        {
            int projectHandle = deviceObject.MetaObject.ProjectHandle;
            // Only direct children are inspected, not objects nested deeper.
            foreach (Guid subObjectGuid in deviceObject.MetaObject.SubObjectGuids)
            {
                // Children that cannot be read are skipped rather than failing the check.
                var subObject = ObjectManager.GetObjectToRead(projectHandle, subObjectGuid)?.Object;
                if (subObject is ISafetyData)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
