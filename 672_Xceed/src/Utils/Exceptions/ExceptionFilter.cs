/*
 * IsPublicException returns true only for license, out-of-memory, security, unauthorized-access,
 * argument and target-invocation exceptions, including their subclasses such as
 * ArgumentNullException.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Security;

namespace Xceed.Utils.Exceptions
{
  internal class ExceptionFilter
  {
    #region Static methods

    public static bool IsPublicException( Exception exception )
    {
      return ( exception is LicenseException ) || ( exception is OutOfMemoryException )
        || ( exception is SecurityException ) || ( exception is UnauthorizedAccessException )
        || ( exception is ArgumentException ) || ( exception is TargetInvocationException );
    }

    #endregion
  }
}
