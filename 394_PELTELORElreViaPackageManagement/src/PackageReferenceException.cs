/*
 * Builds its message on each read of Message from a resource format string, using the reference
 * text, a newline and the detail text. The base Exception receives no message.
 */
using System;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Thrown when a package reference cannot be processed.
  /// </summary>
  public class PackageReferenceException : Exception
  {
    private string _packageReference;
    private string _exceptionMessage;

    public PackageReferenceException(string packageReference, string exceptionMessage)
    {
      _packageReference = packageReference;
      _exceptionMessage = exceptionMessage;
    }

    public override string Message
    {
      get { return string.Format(Resources.ErrorPackageReference, _packageReference, Environment.NewLine, _exceptionMessage); }
    }
  }
}
