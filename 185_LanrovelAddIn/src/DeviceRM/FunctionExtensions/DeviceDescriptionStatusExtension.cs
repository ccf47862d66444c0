using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.AddIn.DeviceRM.FunctionExtensions
{
    /// <summary>
    /// Implementation of IDeviceDescriptionStatusExtension.
    /// </summary>
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        /// <summary>
        /// Gets or sets the device to examine
        /// </summary>
        public IDevice Device
        {
            // The device is assigned by the factory right after construction and is read on every
            // access to WarningSections.
            get;
            set;
        }

        /// <summary>
        /// Context: not in use
        /// </summary>
        public object Context
        {
            // Nothing in this class reads the context, so assigning it changes no result.
            get;
            set;
        }

        /// <summary>
        /// Gets an intance of warning sections for communication device
        /// </summary>
        public ICollection<IWarningSection> WarningSections
        {
            // A new list is built on every read, so callers never share or change a cached
            // collection, and the connection manager is queried again each time.
            get
            {
                // create output variable of communication device warning sections
                List<IWarningSection> warningSections = new List<IWarningSection>();

                // in case no identification result is available for communication device, method ends
                IIdentificationResult identificationResult = SystemManager.GetService<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>().GetIdentificationResult((Lanrovel.Model.ProjectManager.IConnectableElement)this.Device);
                // With no identification result there is no connected hardware to compare, so an
                // empty list is returned rather than null, letting callers iterate without a
                // check.
                if (identificationResult == null)
                {
                    // no identification result available, return empty collection of warning sections
                    return warningSections;
                }

                // create warning section with information on outdated device description
                OldDeviceDescriptionSection deviceDescriptionStatusSection = OldDeviceDescriptionSection.CreateWarningSection(this.Device, identificationResult);
                // A null section means no warning is added, and the returned list stays empty.
                if (deviceDescriptionStatusSection != null)
                {
                    // add warning section of outdated device description
                    warningSections.Add(deviceDescriptionStatusSection);
                }

                // return collection of warning sections
                return warningSections;
            }
        }
    }
}
