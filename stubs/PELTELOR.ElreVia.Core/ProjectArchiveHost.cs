// Stand-in for the IDE platform's host interfaces that the project archive (parts 165 and 631)
// reads: the engine's later level, the feature groups
// and the project update configurator (the host that loads the plug-in parts is not rebuilt).
// Called members only.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The engine as the project archive asks for it, with the members of its earlier levels.</summary>
   [ReleasedInterface]
   public interface IEngine8 : IEngine7, IEngine5
   {
   }

   public partial interface IProgressCallback
   {
      /// <summary>Whether the user asked to abort the operation.</summary>
      bool Aborting { get; }
   }

   /// <summary>Hands out temporary files that are removed when the host ends.</summary>
   [ReleasedInterface]
   public partial interface ITemporaryFileService
   {
      /// <summary>Creates an empty temporary file whose name starts with the prefix and returns its path.</summary>
      string GetTempFile(string stPrefix);
   }

   [SystemInterface("PELTELOR.ElreVia.Core.ITemporaryFileService")]
   public sealed partial class HostTemporaryFileService : ITemporaryFileService
   {
      public string GetTempFile(string stPrefix)
      {
         string stPath = Path.Combine(Path.GetTempPath(), stPrefix + "_" + Guid.NewGuid().ToString("N") + ".tmp");
         File.Create(stPath).Dispose();
         return stPath;
      }
   }

   public static class EngineProjectArchiveServices
   {
      extension(IEngine engine)
      {
         /// <summary>The temporary file service of the engine: the system instance of ITemporaryFileService.</summary>
         public ITemporaryFileService TemporaryFileService => ComponentManager.Singleton.GetSystemInstance<ITemporaryFileService>();
      }

      extension(IOEMCustomization customization)
      {
         /// <summary>The folder name of the product in paths such as the temporary folder ("Product", "PathComponent"; else "ElreVia").</summary>
         public string ProductPathComponent => customization.HasValue("Product", "PathComponent") ? Convert.ToString(customization.GetValue("Product", "PathComponent")) : "ElreVia";
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   public static partial class DialogHelper
   {
      /// <summary>Gives the dialog the size it was last stored with; its place stays the one it starts at.</summary>
      public static void RestoreState(Form form, Guid guid)
      {
         Rectangle bounds;
         if (s_states.TryGetValue(guid, out bounds))
         {
            form.Size = bounds.Size;
         }
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>Draws a path in one line.</summary>
      public static readonly LabelTreeTableViewRenderer PathString = new LabelTreeTableViewRenderer(false);
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>A group of feature settings, which settings name by the group provider's type guid.</summary>
   [ReleasedInterface]
   public interface IFeatureGroupProvider
   {
      string Id { get; }

      string Name { get; }

      string Description { get; }
   }
}

namespace ELREVIA.ProjectUpdateConfigurator
{
   /// <summary>What the project inspection after an update or extraction may do.</summary>
   public enum ProjectInspectionOptions
   {
      DONT_DELETE_BACKUP,
      DoNotAbort,
      AbortAndOpenProject
   }

   /// <summary>The settings of the project update that follows opening a project.</summary>
   [ReleasedInterface]
   public partial interface IProjectUpdateConfigurator
   {
      void SetProjectInspectionOptions(ProjectInspectionOptions options);

      /// <summary>The options set for the next inspection, or null where none are set.</summary>
      ProjectInspectionOptions? GetProjectInspectionOptions();
   }
}
