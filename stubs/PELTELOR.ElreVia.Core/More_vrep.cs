// Stand-in for host members that the HTML5 control editor (505) calls on the platform's system instances: the primary
// thread invocation that its editor content asks of SystemInstances.Engine (declared where the editor imports it, with the component manager; the engine interface that declares it is
// IEngine3, which the host's engine implements).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.Components
{
   public static class EngineExtensions_vrep
   {
      /// <summary>Invokes the delegate in the primary thread through the engine's IEngine3.</summary>
      public static object InvokeInPrimaryThread(this IEngine engine, Delegate dlgt, object[] args, bool bAsync)
      {
         return ((IEngine3)engine).InvokeInPrimaryThread(dlgt, args, bAsync);
      }
   }
}
