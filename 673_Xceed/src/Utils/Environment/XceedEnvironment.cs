/*
 * Exposes the platform newline through a class that cannot be instantiated.
 */
using System;
using Microsoft.Win32;

namespace Xceed.Utils.Environment
{
  internal class XceedEnvironment
  {
    private XceedEnvironment()
    {
    }

    public static string NewLine
    {
      get { return System.Environment.NewLine; }
    }
  }
}
