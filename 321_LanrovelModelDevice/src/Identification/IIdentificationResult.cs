/*
 * Everything gathered by identifying a device on one connection: whether a response came back, its
 * online software version, the matching and selected device descriptions, per-slot module results,
 * the identified application, and security findings.
 */
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using System;
using System.Collections.Generic;

namespace Lanrovel.Model.Device.Identification
{
    public interface IIdentificationResult
    {
        IConnection Connection { get; }

        bool ResponseReceived { get; }

        Version OnlineSoftwareVersion { get; }

        IDeviceDescription SelectedDescription { get; }

        ReadOnlyCollection<IDeviceDescription> MatchingDescriptions { get; }

        ReadOnlyCollection<IDeviceModuleIdentificationResult> IdentifiedDeviceModules { get; }

        IApplicationDescription IdentifiedApplication { get; }

        bool IsLanrovelDevice { get; }

        /// <summary>
        /// The only member that takes input; the rest are read-only properties.
        /// </summary>
        void RefineDeviceDescription(IDeviceDescription deviceDescription);

        /// <summary>
        /// Maps int keys to IoLinkDeviceDescription values from the Iodd.Abstractions namespace.
        /// </summary>
        IDictionary<int, IoLinkDeviceDescription> IoLinkDeviceDescriptions { get; }

        IDeviceSecurity DeviceSecurity { get; }
    }
}
