// Stand-in for IDE platform namespaces that the safety checker (part 637) opens with a using line and
// that no part declares: the host assemblies they belong to are not rebuilt. Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.ActiveMessageStorage
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.FormatLibKeelAsn
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Services
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Storages
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Engine.Reporting
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Tus.DataCollection
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Tus.QueryClient
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.XmlSerialization
{
   public static class NamespaceDoc { }
}

