// Stand-in for platform namespaces that the input assistant (part 512) opens with using lines, with no type
// of them used (the host assemblies they belong to are not rebuilt): placeholders only, so the using lines
// resolve. A namespace only exists in an assembly through a public type, so each holds one note class.

namespace PELTELOR.ElreVia.ApplicationObjectInternal
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CaaCompileInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CommandAnnotation
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CompileControllerInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Attributes
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.CompilerIntegration
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.IdentifierList
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.InputAssistant
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.LibraryManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectData
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectView
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.TargetSettings.IEC61131
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CoreApplication.LibraryManagerEditor
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DocumentationServiceInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.EditorInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.HelpProviderInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.IECExpression
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.IECPropertyObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Internal.DeclarationEditor
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibraryManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectListObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectManagerInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Paths
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.TargetSettings.GeneratedCode
{
   public static class NamespaceDoc { }
}
