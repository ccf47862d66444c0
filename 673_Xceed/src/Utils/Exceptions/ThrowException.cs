/*
 * Static helpers that each build one exception from their arguments and throw it, so a call never
 * returns normally. The private constructor keeps the class from being instantiated.
 */
using System;


namespace Xceed.Utils.Exceptions
{
  internal class ThrowException
  {
    private ThrowException()
    {
    }

    public static void ThrowArgumentException( string message, string paramName, Exception innerExcept )
    {
      throw new ArgumentException( message, paramName, innerExcept );
    }

    public static void ThrowArgumentOutOfRangeException( string paramName, System.Object value, string message )
    {
      throw new System.ArgumentOutOfRangeException( paramName, value, message );
    }

    public static void ThrowLicenseException( Type type, object instance, string message )
    {
      throw new System.ComponentModel.LicenseException( type, instance, message );
    }
  }
}
