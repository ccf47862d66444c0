/*
 * Packages one device description and a ready-made list of module results as an identification
 * result that needs no device connection. SelectedDescription, MatchingDescriptions and
 * OnlineSoftwareVersion all come from the single stored description. The reported version is
 * therefore the description's identity version, not one read from hardware.
 * RefineDeviceDescription ignores its argument, so the selection cannot change after construction.
 */
using System.Collections.Generic;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    /// <summary>
    /// Result for a device matched to exactly one description. Connection and application are
    /// always null, and it always reports a response and a Lanrovel device.
    /// </summary>
    class IdentificationResult : IIdentificationResult
    {
        private IDeviceDescription deviceDescription;
        private ReadOnlyCollection<IDeviceModuleIdentificationResult> deviceModules;

        /// <summary>
        /// Neither argument is checked. A null description makes OnlineSoftwareVersion throw when
        /// read, while a null module list is simply returned by IdentifiedDeviceModules.
        /// </summary>
        public IdentificationResult(IDeviceDescription deviceDescription, ReadOnlyCollection<IDeviceModuleIdentificationResult> deviceModules)
        {
            this.deviceDescription = deviceDescription;
            this.deviceModules = deviceModules;
        }

        public IConnection Connection
        {
            get { return null; }
        }

        public IApplicationDescription IdentifiedApplication
        {
            get { return null; }
        }

        public bool IsLanrovelDevice
        {
            get { return true; }
        }

        public ReadOnlyCollection<IDeviceModuleIdentificationResult> IdentifiedDeviceModules
        {
            get { return deviceModules; }
        }

        public ReadOnlyCollection<IDeviceDescription> MatchingDescriptions
        {
            // A new one-element collection is built on every read, so callers always see exactly
            // one match.
            get { return new ReadOnlyCollection<IDeviceDescription>(new IDeviceDescription[] { deviceDescription }); }
        }

        public System.Version OnlineSoftwareVersion
        {
            get { return deviceDescription.Identity.Version; }
        }

        public bool ResponseReceived
        {
            get { return true; }
        }

        public IDeviceDescription SelectedDescription
        {
            get { return deviceDescription; }
        }

        /// <summary>
        /// The parameter is discarded; SelectedDescription keeps returning the description given to
        /// the constructor.
        /// </summary>
        public void RefineDeviceDescription(IDeviceDescription deviceDescription) { }

        public IDictionary<int, IoLinkDeviceDescription> IoLinkDeviceDescriptions
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public CheckIfDeviceAuthenticationIsRequiredResult CheckIfDeviceAuthenticationIsRequiredResult
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public DeviceAuthenticationResult DeviceAuthenticationResult
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public IDeviceSecurity DeviceSecurity
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
