/*
 * Builds version text from the running assembly's code base, with its first eight characters
 * removed, plus its version.
 */
using System.Reflection;

namespace Soltano.Protocol.Ip
{
  public static class SoltanoProtocolIpInfo
  {
    public static string Version()
    {
      var assembly = Assembly.GetExecutingAssembly();
      return assembly.GetName().CodeBase.Remove(0,8) + " - " + assembly.GetName().Version;
    }
  } // SoltanoProtocolIpInfo
}
