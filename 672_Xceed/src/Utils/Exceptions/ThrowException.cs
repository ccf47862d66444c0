/*
 * Static helpers that each build and throw one exception type (argument, argument-out-of-range or
 * license) and pass their parameters straight to its constructor, so none of them returns
 * normally; the private constructor prevents instances.
 */
using System;
using System.ComponentModel;

namespace Xceed.Utils.Exceptions
{
	internal class ThrowException
	{
		private ThrowException()
		{
    }

    #region Static methods

    public static void ThrowArgumentException( string message, string paramName, Exception innerExcept )
    {
      throw new ArgumentException( message, paramName, innerExcept );
    }

    public static void ThrowArgumentOutOfRangeException( string paramName, Object value, string message )
    {
      throw new ArgumentOutOfRangeException( paramName, value, message );
    }

    public static void ThrowLicenseException( Type type, Object instance, string message )
    {
      throw new LicenseException( type, instance, message );
    }
    #endregion Static methods
  }
}
