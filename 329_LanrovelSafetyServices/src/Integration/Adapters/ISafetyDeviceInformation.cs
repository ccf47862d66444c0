using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// The device a safety editor works on, as the host hands it in.
    /// </summary>
    public interface ISafetyDeviceInformation
    {
        string EncodedType { get; }

        Version Version { get; }

        object EngineeringDevice { get; }

        string DeviceType { get; }

        string DeviceName { get; }

        FileInfo DescriptionFile { get; }
    }
}
