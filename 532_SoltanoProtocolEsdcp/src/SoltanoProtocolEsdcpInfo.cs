/*
 * Reports the executing assembly's code base and version as one string.
 */
using System.Reflection;

namespace Soltano.Protocol.Esdcp
{
  public static class SoltanoProtocolEsdcpInfo
  {
    public static string Version()
    {
      var assembly = Assembly.GetExecutingAssembly();
      return $"{assembly.GetName().CodeBase.Remove(0, 8)} - {assembly.GetName().Version}";
    }
  }
}
