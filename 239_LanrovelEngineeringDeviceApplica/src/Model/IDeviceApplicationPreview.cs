using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Summary data read from a package without opening it fully.
    /// </summary>
    public interface IDeviceApplicationPreview
    {
        FileInfo File { get; }

        string PdbId { get; }

        string Name { get; }

        int ParameterCount { get; }

        string EncodedType { get; }

        IDictionary<ParameterId, string> SoftwareIdentificationPatterns { get; }

        Version Version { get; }

        string DeviceProductName { get; }

        bool HasSafetyFiles { get; }

        /// <summary>
        /// The checksum of the safety parameters (CC9).
        /// 
        /// This value may be 0, if the lda file does not provide this information
        /// or if it contains no safety parameters.
        /// </summary>
        ulong SafetyParameterChecksum { get; }

        string GetProgramDescriptionProperty(string propertyName);

        string DevicePassword { get; }

        ConnectionInformation ConnectionInformation { get; }

        IDeviceDescription DeviceDescription { get; }
    }
}
