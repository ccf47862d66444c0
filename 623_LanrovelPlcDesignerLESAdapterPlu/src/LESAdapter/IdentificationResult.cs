/*
 * Presents a fixed identification outcome for one device description and its module results. It
 * has no connection and no identified application, while IsLanrovelDevice and ResponseReceived are
 * always true. Its matching and selected descriptions are both the single description passed in,
 * and the software version is read from that description's identity each time it is asked for.
 */
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    class IdentificationResult : Lanrovel.Model.Device.Identification.IIdentificationResult
    {
        Lanrovel.Model.Device.IDeviceDescription deviceDescription;
        Lanrovel.Engineering.ReadOnlyCollection<IDeviceModuleIdentificationResult> deviceModules;

        /// <summary>
        /// Neither argument is checked; a null description only fails later, when
        /// OnlineSoftwareVersion dereferences it.
        /// </summary>
        public IdentificationResult(Lanrovel.Model.Device.IDeviceDescription deviceDescription, Lanrovel.Engineering.ReadOnlyCollection<IDeviceModuleIdentificationResult> deviceModules)
        {
            this.deviceDescription = deviceDescription;
            this.deviceModules = deviceModules;
        }

        public Lanrovel.Engineering.Communication.Contracts.Model.IConnection Connection
        {
            get { return null; }
        }

        public Lanrovel.Model.Device.IApplicationDescription IdentifiedApplication
        {
            get { return null; }
        }

        public bool IsLanrovelDevice
        {
            get { return true; }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<IDeviceModuleIdentificationResult> IdentifiedDeviceModules
        {
            get { return deviceModules; }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Model.Device.IDeviceDescription> MatchingDescriptions
        {
            // Each read builds a new one-element collection, so the count is always 1, even when
            // deviceDescription is null.
            get { return new Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Model.Device.IDeviceDescription>(new Model.Device.IDeviceDescription[] { deviceDescription }); }
        }

        public System.Version OnlineSoftwareVersion
        {
            get { return deviceDescription.Identity.Version; }
        }

        public bool ResponseReceived
        {
            get { return true;
            }
        }

        public Lanrovel.Model.Device.IDeviceDescription SelectedDescription
        {
            get { return deviceDescription; }
        }

        #region IIdentificationResult Members - not implemented

        public IDictionary<int, Iodd.Abstractions.IoLinkDeviceDescription> IoLinkDeviceDescriptions => throw new System.NotImplementedException();

        public CheckIfDeviceAuthenticationIsRequiredResult CheckIfDeviceAuthenticationIsRequiredResult => throw new System.NotImplementedException();

        public DeviceAuthenticationResult DeviceAuthenticationResult => throw new System.NotImplementedException();

        public Lanrovel.Model.Device.Identification.IDeviceSecurity DeviceSecurity => throw new System.NotImplementedException();

        #endregion

        #region IIdentificationResult Members - because of the change to SDK 3.0.4

        /// <summary>
        /// The description passed here is not stored; SelectedDescription and MatchingDescriptions
        /// keep returning the one from the constructor.
        /// </summary>
        public void RefineDeviceDescription(Model.Device.IDeviceDescription deviceDescription)
        {
        }

        #endregion
    }
}
