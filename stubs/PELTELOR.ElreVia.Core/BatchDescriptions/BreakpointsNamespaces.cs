// Platform namespaces that part 022 (breakpoints) names in using lines, with no type of them used (the host
// assemblies they belong to are not rebuilt). Placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.Core.BatchDescriptions
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Resource
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Imaging
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Target
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.OptionStorage
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ObjectStorage.Storage32
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Controls
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Command
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Disassembly
{
   public static class NamespaceDoc { }
}
