// Stand-in for the host pieces the alarm configuration objects (019) name: the third language-model provider
// version, the expression finder contract, the compiler version's changing arguments, the project
// structure's move change, and placeholders for host namespaces named only in using lines.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A language-model provider that tells whether it needs a compile context to provide its model.</summary>
   [ReleasedInterface]
   public interface ILanguageModelProvider3 : ILanguageModelProvider2
   {
      bool NeedsContextForLanguageModelProvision { get; }
   }

   /// <summary>Finds expressions in the language model (created by the host; 019 only hands it on).</summary>
   [ReleasedInterface]
   public interface IExpressionFinder
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The compiler version of a project is about to change; a listener may cancel the change.</summary>
   public class CompilerVersionChangingEventArgs : EventArgs
   {
      public CompilerVersionChangingEventArgs(Version previousCompilerVersion, Version newCompilerVersion)
      {
         PreviousCompilerVersion = previousCompilerVersion;
         NewCompilerVersion = newCompilerVersion;
      }

      public Version PreviousCompilerVersion { get; }

      public Version NewCompilerVersion { get; }

      /// <summary>The reason a listener cancelled the change, or null.</summary>
      public Exception CancelReason { get; private set; }

      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object moved in the project structure, from one parent node to another.</summary>
   public interface IPSMove : IPSChange
   {
      IPSNode OldParentNode { get; }

      IPSNode NewParentNode { get; }
   }
}

namespace PELTELOR.ElreVia.Core.CodeGeneration { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.LanguageModel.LanguageEntities { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.UndoHistory { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ImageList { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ExceptionHandling { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.OSLibraryAccess { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.DataSources { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Tracing { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Reader { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.StandardAction { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ConflictManagement { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ImplementationMetadata { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Reference { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.SystemCategories { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Tasks { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.View { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Poi { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Serialization { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.IdManagement { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Storage { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.CompilerInterface { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.EngineInterface { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.TargetSettingsInterface { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Controls.CodeEditor { public static class AlarmObjectsNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Tasks.Views { public static class AlarmObjectsNamespaceDoc { } }
