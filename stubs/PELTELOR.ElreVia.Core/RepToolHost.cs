// Stand-in for the IDE platform host (not rebuilt): the engine, component manager and project
// members that the repository tool (part 593) calls, and the platform namespace that its main file
// names in a using line. Called members only; the engine itself is stubs/PELTELOR.ElreVia.Engine.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Texts
{
   // A namespace only exists in an assembly through a public type, so it holds this one note class.
   /// <summary>The platform texts namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>The component manager that console programs start.</summary>
   public class ComponentManager4 : ComponentManager5
   {
   }

   public static class ComponentManagerConsole
   {
      /// <summary>
      /// Reads the plug-ins into the cache as the form with the load-error result does; this host
      /// offers no remoting services, so the flag is left as the caller set it.
      /// </summary>
      public static void InitializePlugInCache(this ComponentManager componentManager, object callback, ILicensingInitializationReporter reporter, ref bool bRemotingServicesAvailable)
      {
         bool bLoadError;
         componentManager.InitializePlugInCache(callback, reporter, out bLoadError);
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The engine that takes the message service of a console program.</summary>
   [ReleasedInterface]
   public interface IEngine2 : IEngine
   {
      void SetMessageService(IMessageService messageService);
   }

   /// <summary>The engine that is told when a console program is ready.</summary>
   [ReleasedInterface]
   public partial interface IEngine7 : IEngine2
   {
      void ReportConsoleReady();
   }

   /// <summary>The engine's lifetime and its projects.</summary>
   public interface IEngineLifetime
   {
      void Initialize();

      void Shutdown();
   }

   public static class EngineLifetime
   {
      extension(IEngine engine)
      {
         /// <summary>Starts the engine (an engine with no lifetime has nothing to start).</summary>
         public void Initialize() => (engine as IEngineLifetime)?.Initialize();

         /// <summary>Closes the engine.</summary>
         public void Shutdown() => (engine as IEngineLifetime)?.Shutdown();
      }

      extension(ProjectAttributes)
      {
         /// <summary>The project is the primary one.</summary>
         public static Guid Primary => new Guid("{3E1F7A52-6C0B-4B8E-9F6D-2A5C1B7E4D01}");

         /// <summary>The project's objects feed the language model.</summary>
         public static Guid ProvidesLanguageModel => new Guid("{3E1F7A52-6C0B-4B8E-9F6D-2A5C1B7E4D02}");

         /// <summary>The project is opened to be read only.</summary>
         public static Guid ReadOnly => new Guid("{3E1F7A52-6C0B-4B8E-9F6D-2A5C1B7E4D03}");
      }

      extension(IProjectManager projects)
      {
         /// <summary>Opening project files needs the platform's project storage, which this host does not hold.</summary>
         public IProject OpenProject(string stPath, params Guid[] attributes) => throw NotHosted();

         /// <summary>The stand-in's own project manager creates an empty project in the object manager; another has no storage.</summary>
         public IProject CreateProject(string stFolder, string stName, params Guid[] attributes)
            => projects is StandaloneProjectManager manager ? manager.CreateProject(stFolder, stName, attributes) : throw NotHosted();
      }

      extension(IProject project)
      {
         /// <summary>Whether the project has unsaved changes.</summary>
         public bool Dirty => false;

         public bool Save() => throw NotHosted();

         /// <summary>Closes the project in the object manager.</summary>
         public bool Close() { SystemInstances.ObjectMgr.CloseProject(project.Handle); return true; }
      }

      private static NotSupportedException NotHosted()
      {
         return new NotSupportedException("The stand-in host holds no project storage.");
      }
   }
}
