/*
 * Service contract that validates safety device files, reads their version and signature data, and
 * checks an encoded type against a host application.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface ISafetyDevices {
        bool IsSafetyDeviceSupported(string encodedType, HostApplication application);
        bool IsValidFile(FileSystemInfo file);
        Version GetFileVersion(FileSystemInfo file);
        string GetSignatureData(FileInfo file);
    }
}
