/*
 * Builds its message on each read of Message from a resource format string, using the package
 * name, a newline and the detail text. The base Exception receives no message.
 */
using System;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Thrown when a package cannot be processed.
  /// </summary>
  public class PackageException : Exception
  {
    private string _packageName;
    private string _exceptionMessage;

    public PackageException(string packageName, string exceptionMessage)
    {
      _packageName = packageName;
      _exceptionMessage = exceptionMessage;
    }

    public override string Message
    {
      get { return string.Format(Resources.ErrorPackageDetail, _packageName, Environment.NewLine, _exceptionMessage); }
    }
  }
}
