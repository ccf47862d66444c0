using System;
using System.IO;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PackageManagement.Tests
{
   /// <summary>The host engine at the level the usage analysis asks for.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine : IEngine3
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
   }

   /// <summary>The sandbox: the common application data folder is a folder of the test run.</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ISandboxService
   {
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "PMTests" + Guid.NewGuid().ToString("N"));
      public string CommonAppDataPath => Folder;
      public bool IsSandbox => false;
   }
}
