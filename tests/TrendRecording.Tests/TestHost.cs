using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace TrendRecording.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins (the project archive asks for it): no frame.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IEngine8, IEngine10, IOEMCustomization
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
      public event EngineStateHandler ConsoleReady;
      public void ReportConsoleReady() { }
      public void SetMessageService(IMessageService messageService) { }
   }

   /// <summary>An application made for the tests, known to the object manager by its type (the real application object
   /// asks for the whole device and online host).</summary>
   [TypeGuid("{3D0C8E51-7A2B-4F96-B1E4-5C6F2A9D8B17}")]
   public class TestApplication : PELTELOR.ElreVia.Core.Objects.FolderObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject
   {
      public Guid DeviceGuid => Guid.Empty;
      public Guid ParentApplicationGuid => Guid.Empty;
      public Guid ApplicationGuid => MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid;
   }
}
