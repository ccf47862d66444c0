// Stand-in for the IDE platform's image pool contracts and for platform namespaces that the alarm
// configuration contracts (116) open with using lines, with no type of them used (the host assemblies
// they belong to are not rebuilt). Called members only; placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.ImagePool
{
   public interface IImagePoolItem
   {
      string ID { get; }

      /// <summary>The file of the image: the folder's guid and the file name, separated by '|'.</summary>
      string FileID { get; set; }
   }

   public partial interface IImagePoolObject : PELTELOR.ElreVia.Core.Objects.IObject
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
