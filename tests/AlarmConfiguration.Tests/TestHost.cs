// Test helper: the host services the alarm configuration objects (019) ask the component manager for and that no
// built part serves here (the IDE host is not rebuilt; the event listener that serves the project structure events
// and the visual parts' token replacer and alarm table delegate are out of the build). None does work in these jobs.
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace AlarmConfiguration.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class AlarmTestOnlineManager : IOnlineManager9
   {
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event DuringApplicationDownloadEventHandler DuringApplicationDownload { add { } remove { } }
      public event AfterApplicationDownload2EventHandler AfterApplicationDownload2 { add { } remove { } }
      public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication { add { } remove { } }
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
      public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
      public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IEngine8")]
   public class AlarmTestEngine : IEngine8
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public void SetMessageService(IMessageService messageService) { }
      public void ReportConsoleReady() { }
      public event EngineStateHandler ConsoleReady { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.AlarmConfigurationObjects.IProjectStructureEventListenerManager")]
   public class AlarmTestEventListenerManager : IProjectStructureEventListenerManager
   {
      public bool EnableProjectStructureEvents { get; set; } = true;
   }

   [SystemInterface("PELTELOR.ElreVia.VisualElem.IAlarmTableComplexElementDelegate")]
   public class AlarmTestAlarmTableDelegate : IAlarmTableComplexElementDelegate
   {
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IExpressionFinder")]
   public class AlarmTestExpressionFinder : IExpressionFinder
   {
   }

   [SystemInterface("PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms")]
   public class AlarmTestVisualObjectSearch : IVisualObjectSearchAlgorithms3
   {
      public bool FindVisualization(string stPath, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization) => null;
      public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp) => null;
      public string GetLibraryDisplayName(int iProjectHandle) => null;
      public bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public string GetVisualizationPathWithContext(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp) => null;
      public string GetObjectPathWithContext(int iProjectHandle, Guid gdObject, int iProjectHandleApp, Guid gdApp) => null;
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class AlarmTestLanguageModelUtilities : ILanguageModelUtilities
   {
      public IPreCompileUtilities PreCompileUtils => null;
   }
}
