/*
 * Reports a version mismatch. Message formats the resource string with the requested version first
 * and the current version second, and the base Exception receives no message.
 */
using System;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Thrown when a package requires a newer package manager.
  /// </summary>
  public class PackageManagerOutOfDateException : Exception
  {
    private Version _currentVersion;
    private Version _requestedVersion;

    public PackageManagerOutOfDateException(Version currentVersion, Version requestedVersion)
    {
      _currentVersion = currentVersion;
      _requestedVersion = requestedVersion;
    }

    public override string Message
    {
      get { return string.Format(Resources.RequiredInstallerVersion2, _requestedVersion, _currentVersion); }
    }
  }
}
