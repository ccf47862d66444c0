/*
 * Keeps, per device, the list of parameter identifiers shown in monitor windows and turns it into
 * parameter objects. The first GetParameters call seeds the list from the device description's
 * code and object monitors. Later calls resolve the cached identifiers through the parameter
 * manager. StoreParameters replaces the list, but only after that first call has created it.
 */
using System.Collections.Generic;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.MonitorWindowManager
{
    /// <summary>
    /// Provides data for project management
    /// </summary>
    public class MonitorDataElement : IDataElement
    {
        /// <summary>
        /// Stays null until GetParameters first runs, and both methods use that null state to tell
        /// whether the description-based defaults have been loaded.
        /// </summary>
        private List<ParameterId> parameterIds;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static MonitorDataElement GetInstance(IDevice device)
        {
            // The project manager hands back the data element attached to this device, so all
            // callers for one device share the same cached list. The device must also be an
            // IProjectElement, or the cast throws InvalidCastException.
            return SystemManager.GetService<IProjectManager>().GetDataElement<MonitorDataElement>((IProjectElement)device);
        }

        /// <summary>
        /// Initializes the specified project element.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        public void Initialize(IProjectElement projectElement)
        {
        }

        /// <summary>
        /// Stores the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void StoreParameters(IEnumerable<IParameter> parameters)
        {
            // Before the list exists this call does nothing. Stored parameters are kept only after
            // GetParameters has loaded the defaults on this instance.
            if (parameterIds == null)
            {
                return;
            }

            // Clearing and refilling the same list keeps it non-null. An empty input leaves an
            // empty monitor set rather than bringing the defaults back.
            this.parameterIds.Clear();
            foreach (IParameter parameter in parameters)
            {
                this.parameterIds.Add(parameter.Id);
            }
        }

        /// <summary>
        /// Gets the parameters from monitor configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public IEnumerable<IParameter> GetParameters(IDevice device)
        {
            if (this.parameterIds == null)
            {
                // Seeding happens only once, and later calls reuse the stored identifiers even if
                // the device description changes.
                this.parameterIds = CreateMonitorConfiguration(device);
            }

            List<IParameter> parameters = new List<IParameter>(this.parameterIds.Count);
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            foreach (ParameterId parameterId in this.parameterIds)
            {
                // Each identifier is resolved against the given device in stored order, and the
                // manager's result is added unchanged.
                parameters.Add(parameterManager.GetParameter(device, parameterId));
            }

            return parameters;
        }

        /// <summary>
        /// Creates the monitor configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private static List<ParameterId> CreateMonitorConfiguration(IDevice device)
        {
            List<ParameterId> ids = new List<ParameterId>();

            // A missing description or monitor configuration yields an empty list, not null, so
            // GetParameters does not try to seed again.
            LXDDevice lxdDevice = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxdDevice != null)
            {
                LXDMonitorWindowsConfiguration monitorWindowsConfiguration = lxdDevice.MonitorWindowsConfiguration;
                if (monitorWindowsConfiguration != null)
                {
                    // Code monitors come first, then object monitors. For example, two code
                    // monitors and one object monitor give [CodeId, CodeId, IndexId].
                    foreach (LXDCodeMonitor codeMonitor in monitorWindowsConfiguration.CodeMonitors)
                    {
                        ids.Add(new CodeId(codeMonitor.Number, codeMonitor.SubCode));
                    }

                    foreach (LXDObjectMonitor objectMonitor in monitorWindowsConfiguration.ObjectMonitors)
                    {
                        ids.Add(new IndexId(objectMonitor.Index, objectMonitor.SubIndex));
                    }
                }
            }

            return ids;
        }
    }
}
