// Stand-in for IDE platform namespaces that the application object (part 122) opens with a using line and that
// no part declares: the host assemblies they belong to are not rebuilt. Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.Core.Documents
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Xml
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Security.Xml
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ExtendedGUI.Controls
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Utilities
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.MessageService
{
   public static class NamespaceDoc { }
}
