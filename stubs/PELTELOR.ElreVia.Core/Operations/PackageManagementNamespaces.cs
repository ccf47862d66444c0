// Platform namespaces that part 394 (package management engine) names in using lines, with no type of them used
// (the host assemblies they belong to are not rebuilt). Placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.Core.Operations
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.EngineInternal
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ToolsAppearance
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.IniFileAccess
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Messaging
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CoreInternal
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.AddInView
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Debugging
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.IsolatedAppDomain
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Telemetry
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.VisualStyles
{
   public static class NamespaceDoc { }
}
