/*
 * Exposes per-device offline settings (device password, save-all-parameter flag, excluded
 * parameter groups and invalid parameter values) by reading and writing the offline data element
 * that ApplicationLogic returns for a device, with most calls wrapped in tracing enter/leave
 * calls. SupportsProperties answers from the type of the device file.
 * SetInvalidParameterValuesToDefault writes each invalid value's parameter default through
 * ParameterManager, then marks the device modified through ProjectManager. StartUp calls
 * SystemManager.InjectServices to fill the dependency properties that the public members use.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Strategies;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.ApplicationLogic
{
    [Component]
    public class OfflineDeviceFacade : IOfflineDeviceFacade
    {
        private readonly ITracing tracing;

        public OfflineDeviceFacade()
        {
            // Tracing is obtained at construction, so it is available before StartUp injects the
            // other services.
            this.tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        #region IOfflineDeviceFacade implementation

        /// <summary>
        /// Returns false only for a DeviceFileGdc device file; any other file type, and a null
        /// result, yields true.
        /// </summary>
        public bool SupportsProperties(IDevice device)
        {
            var file = ApplicationLogic.GetDeviceFileFromDevice(device);
            if (file is Implementations.ApplicationLogic.DeviceFiles.DeviceFileGdc)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This accessor and the other password, flag and group accessors expect ApplicationLogic
        /// to return an offline data element for the device, since they read or write it directly.
        /// </summary>
        public string GetDevicePassword(IDevice device)
        {
            this.tracing.EnterService(device);
            string result = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device).DevicePassword;
            this.tracing.LeaveService();
            return result;
        }

        public void SetDevicePassword(IDevice device, string devicePassword)
        {
            this.tracing.EnterService(device);
            ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device)
                .DevicePassword = devicePassword;
            this.tracing.LeaveService();
        }

        public bool GetSaveAllParameter(IDevice device)
        {
            this.tracing.EnterService(device);
            bool result = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device)
                .SaveAllParameter;
            this.tracing.LeaveService(result);
            return result;
        }

        public void SetSaveAllParameter(IDevice device, bool value)
        {
            this.tracing.EnterService(device, value);
            ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device)
                .SaveAllParameter = value;
            this.tracing.LeaveService();
        }

        public ParameterGroups GetExcludedParameterGroups(IDevice device)
        {
            this.tracing
                .EnterService(device);
            ParameterGroups result = ApplicationLogic
                .GetOfflineDeviceDataElementFromDevice(device)
                .ExcludedParameterGroups;
            this.tracing
                .LeaveService(result);
            return result;
        }

        public void SetExcludedParameterGroups(IDevice device, ParameterGroups excludedParameterGroups)
        {
            this.tracing.EnterService(device, excludedParameterGroups);
            ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device)
                .ExcludedParameterGroups = excludedParameterGroups;
            this.tracing.LeaveService();
        }

        public System.Collections.Generic.IList<Engineering.Parameter.Contracts.Model.IParameterValue>
            GetInvalidParameterValues(IDevice device)
        {
            this.tracing.EnterService(device);
            var offlineData = ApplicationLogic
                .GetOfflineDeviceDataElementFromDevice(device);
            // A device without offline data yields null rather than an empty list.
            if (offlineData == null)
            {
                return null;
            }

            this.tracing
                .LeaveService();
            return offlineData.InvalidParameterValues;
        }

        /// <summary>
        /// Returns the list of values that were reset, or null when there is no offline data or the
        /// list is null or empty. Example: with three invalid values, three defaults are written,
        /// SetIsModified is called once, and that list is returned.
        /// </summary>
        public System.Collections.Generic.IList<Engineering.Parameter.Contracts.Model.IParameterValue>
            SetInvalidParameterValuesToDefault(IDevice device)
        {
            this.tracing.EnterService(device);
            System.Collections.Generic.IList<Engineering.Parameter.Contracts.Model.IParameterValue>
                invalidParameterValues = null;

            var offlineData = ApplicationLogic
                .GetOfflineDeviceDataElementFromDevice(device);
            if (offlineData?.InvalidParameterValues != null
                && 0 < offlineData.InvalidParameterValues.Count)
            {
                invalidParameterValues = offlineData.InvalidParameterValues;
                foreach (var parameterValue in offlineData.InvalidParameterValues)
                {
                    // Writes the parameter's default value object, not the invalid value itself.
                    ParameterManager.Write(parameterValue.Parameter.DefaultValue);
                }

                // Called once after all writes, and only when at least one value was reset, so the
                // project is not flagged modified for an empty list.
                ProjectManager.SetIsModified(device, offlineData);
            }

            this.tracing.LeaveService(invalidParameterValues);
            return invalidParameterValues;
        }

        #endregion
    }
}
