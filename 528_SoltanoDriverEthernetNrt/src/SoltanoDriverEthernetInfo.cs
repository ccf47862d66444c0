/*
 * Builds a version string from the assembly's CodeBase, minus its first eight characters, plus its
 * version.
 */
using System.Reflection;

namespace Soltano.Driver.EthernetNrt
{
   public static class SoltanoDriverEthernetInfo
   {
      public static string Version() {
         var assembly = Assembly.GetExecutingAssembly();
         return assembly.GetName().CodeBase.Remove(0, 8) + " - " + assembly.GetName().Version;
      }
   }
}
