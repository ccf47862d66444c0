/*
 * Supplies package name and version strings, which IFirmware inherits.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IPackageInfo
    {
        string PackageName { get; }

        string PackageVersion { get; }
    }
}
