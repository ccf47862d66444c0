// Stand-in for the IDE platform's image pool contracts and for platform namespaces that the alarm
// configuration contracts (116) open with using lines, with no type of them used (the host assemblies
// they belong to are not rebuilt). Called members only; placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.ImagePool
{
   public interface IImagePoolItem
   {
   }

   public interface IImagePoolObject
   {
   }
}

namespace PELTELOR.ElreVia.Core.Containers
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Objects.Functions
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.RuntimeStorage
{
   public static class NamespaceDoc { }
}
