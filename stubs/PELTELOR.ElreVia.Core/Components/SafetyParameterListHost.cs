// Stand-in addition for the safety parameter list plug-in (629): the instance factory also names the
// plug-in whose class serves a system instance. The IDE host is not rebuilt. Called members only.
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
   public sealed partial class InstanceFactory
   {
      /// <summary>The system instance of the interface and the plug-in (assembly) that holds its class.</summary>
      public T GetSystemInstance<T>(out PlugInName plugInName) where T : class
      {
         T instance = _componentManager.GetSystemInstance<T>();
         Assembly assembly = instance.GetType().Assembly;
         plugInName = new PlugInName(PlugInCache.GetPlugInGuid(assembly), assembly.GetName().Version);
         return instance;
      }
   }
}
