// Platform namespaces that the cross-reference view (part 404) names in using lines, with no type of them used (the
// host assemblies they belong to are not rebuilt). Placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.Objects
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.WatchValues
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel.Utilities
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.TreeList
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.Printing
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ResourceManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Debug
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.InputAssistant.Commands
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Objects.UIObject
{
   public static class NamespaceDoc { }
}
