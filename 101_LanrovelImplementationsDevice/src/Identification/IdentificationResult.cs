/*
 * Holds the outcome of identifying one device. The identification code fills in the values through
 * internal setters, and consumers read them through the result interface.
 */
using System;
using System.Collections.Generic;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Implementations.Device.Identification
{
    /// <summary>
    /// Represents the result of a device identification process.
    /// </summary>
    internal class IdentificationResult : IIdentificationResult
    {
        /// <inheritdoc />
        public Lanrovel.Engineering.Communication.Contracts.Model.IConnection Connection
        {
            get; internal set;
        }

        /// <inheritdoc />
        public bool ResponseReceived
        {
            // Set independently of IsLanrovelDevice; each flag is assigned on its own.
            get; internal set;
        }

        /// <inheritdoc />
        public Version OnlineSoftwareVersion
        {
            get; internal set;
        }

        /// <inheritdoc />
        public IDeviceDescription SelectedDescription
        {
            // Replaced by RefineDeviceDescription; MatchingDescriptions is left unchanged when
            // that happens.
            get; internal set;
        }

        /// <inheritdoc />
        public ReadOnlyCollection<IDeviceDescription> MatchingDescriptions
        {
            get; internal set;
        }

        /// <inheritdoc />
        public ReadOnlyCollection<IDeviceModuleIdentificationResult> IdentifiedDeviceModules
        {
            get; internal set;
        }

        /// <inheritdoc />
        public IApplicationDescription IdentifiedApplication
        {
            get; internal set;
        }

        /// <inheritdoc />
        public bool IsLanrovelDevice
        {
            get; internal set;
        }

        /// <inheritdoc />
        public IDictionary<int, IoLinkDeviceDescription> IoLinkDeviceDescriptions
        {
            // Created empty with each result and never replaced, since it has no setter; callers
            // fill in the dictionary itself.
            get;
        } = new Dictionary<int, IoLinkDeviceDescription>();

        /// <inheritdoc />
        public IDeviceSecurity DeviceSecurity
        {
            // A new DeviceSecurity is created for each result and exposed without a setter.
            get;
        } = new DeviceSecurity();

        /// <inheritdoc />
        public void RefineDeviceDescription(IDeviceDescription deviceDescription)
            => SelectedDescription = deviceDescription;
    }
}
