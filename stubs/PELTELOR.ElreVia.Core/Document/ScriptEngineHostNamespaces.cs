// Stand-in for IDE platform namespaces that the script engine contracts (part 409) open with a using line and
// that no part declares: the host assemblies they belong to are not rebuilt. Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.Core.Document
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Scripting
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LogicObject
{
   public static class NamespaceDoc { }
}
