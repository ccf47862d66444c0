// Stand-in for the IDE platform's host members that the bug report reads (the host that loads the
// plug-in parts is not rebuilt): the 32-bit common folder, creating an optional plug-in instance
// as an interface, and the engine's primary project with its file. Called members only.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>
      /// The folder of the installation's 32-bit helper programs, beside the common folder.
      /// </summary>
      public string Common32Folder
      {
         get { return Path.Combine(RootFolder, s_stRelativeCommonFolder + "32"); }
      }

      /// <summary>
      /// Creates the plug-in class with the given type guid as T, or returns the default where no
      /// loaded plug-in class has that guid.
      /// </summary>
      public T TryCreateInstance<T>(Guid typeGuid)
      {
         object instance = TryCreateInstance(typeGuid);
         return instance == null ? default(T) : (T)instance;
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class EngineProjects
   {
      extension(IEngine engine)
      {
         /// <summary>
         /// The project manager of the engine: the system instance of IProjectManager.
         /// </summary>
         public IProjectManager Projects => ComponentManager.Singleton.GetSystemInstance<IProjectManager>();
      }
   }

   /// <summary>
   /// The projects open in the host.
   /// </summary>
   [ReleasedInterface]
   public partial interface IProjectManager
   {
      /// <summary>The primary project, or null where none is open.</summary>
      IProject PrimaryProject { get; }
   }
}
