// Test helper: beside the GVL tests' host doubles, the host services the FAST plug-in's error lists ask for (the IDE
// host is not rebuilt): an engine whose frame opens no views, and the host's raising of the object manager's events
// (the stand-in keeps them, as the host raises them after its changes).
using System;
using System.Reflection;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace Fast.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine5")]
   public class TestEngine : IEngine5
   {
      public IFrame Frame { get; } = Mock.Of<IFrame>();
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   internal static class Host
   {
      /// <summary>Raises an event of the object manager as the host does after it changed the project.</summary>
      public static void Raise(IObjectManager objectMgr, string stEvent, EventArgs e)
      {
         var handler = (Delegate)objectMgr.GetType().GetField(stEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objectMgr);
         handler?.DynamicInvoke(objectMgr, e);
      }
   }
}
