using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace VisualEditor.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins (the project archive asks for it): no frame.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IEngine10, IOEMCustomization
   {
      public event EngineStateHandler Initialized;
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }
}
