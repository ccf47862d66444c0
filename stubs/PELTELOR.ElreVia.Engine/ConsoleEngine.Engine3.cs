// Stand-in for the IDE platform's engine (the host, not rebuilt): the level-3 engine members that
// the device repository (037) asks for. A console engine has no customization and runs every call
// in the calling thread.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Engine
{
   public partial class ConsoleEngine : IEngine3
   {
      public IOEMCustomization OEMCustomization { get; } = new HostOEMCustomization();

      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);

      public event ExitingEventHandler Exiting { add { } remove { } }
   }
}
