/*
 * Supplies the host services that the plug-ins ask for, which the component manager finds through
 * the SystemInterface and TypeGuid attributes. The engine answers customization queries from a
 * static dictionary that the tests fill. The project manager reports every handle as an ordinary
 * project. The application object class is the type created for the application added below a PLC
 * logic.
 */
using System;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PlcLogic.Tests
{
   /// <summary>
   /// The host engine that the platform hands to its plug-ins: no frame, the installation's
   /// customization values from the tests.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      /// <summary>
      /// Keys join section and key with "/", for example
      /// "PlcLogicObject/AutomaticallyCreateApplicationObject". GetValue indexes the dictionary
      /// directly and throws KeyNotFoundException for an absent key.
      /// </summary>
      public static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);
      public object GetValue(string stSection, string stKey) => Customization[stSection + "/" + stKey];
      /// <summary>
      /// The delegate always runs at once on the calling thread, whatever bAsync says.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }

   /// <summary>The host's projects: every project handle is an ordinary (non-library) project.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject => null;
      public IProject[] Projects => new IProject[0];
      /// <summary>
      /// Each call returns a new Moq object that carries the requested handle and reports Library
      /// as false.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>The application object (its part is not in this test): found by its type guid.</summary>
   [TypeGuid("{639B491C-5557-464c-AF91-1471BAC9F549}")]
   public class TestApplicationObject : IApplicationObject
   {
      public void HandleRenamed() { }
      public Guid Namespace => Guid.Empty;
      public Guid ParentApplicationGuid => Guid.Empty;
      /// <summary>
      /// ApplicationGuid is the meta object's guid, or Guid.Empty while MetaObject is unset.
      /// </summary>
      public Guid ApplicationGuid => MetaObject?.ObjectGuid ?? Guid.Empty;
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public Guid DeviceGuid { get; set; }
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }
}
