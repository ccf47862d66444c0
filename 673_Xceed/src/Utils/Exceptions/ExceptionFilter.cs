/*
 * Tells whether an exception is one of a fixed set of types. The is tests also match derived
 * types, so an ArgumentNullException counts through ArgumentException.
 */
using System;

namespace Xceed.Utils.Exceptions
{
  internal class ExceptionFilter
  {
    static public bool IsPublicException( Exception exception )
    {
      bool retval = ( exception is System.OutOfMemoryException );
      retval |= ( exception is System.ComponentModel.LicenseException );
      retval |= ( exception is System.Security.SecurityException );
      retval |= ( exception is System.UnauthorizedAccessException );
      retval |= ( exception is System.ArgumentException );
      retval |= ( exception is System.Reflection.TargetInvocationException );

      return retval;
    }
  }
}
