/*
 * Exposes the platform newline through a static wrapper; the private constructor prevents
 * instances.
 */
using System;
using System.Security.Permissions;

namespace Xceed.Utils.Environment
{
  internal class XceedEnvironment
  {
    private XceedEnvironment( )
    {
    }

    #region Static methods

    public static string NewLine
    {
      get
      {
        return System.Environment.NewLine;
      }
    }
    #endregion
  }
}
