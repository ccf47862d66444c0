// Stand-in additions for the component directory plug-in (616). The IDE host is not rebuilt. Called members only.
namespace PELTELOR.ElreVia.Core.Objects
{
   public static class CdgObjectManagerMembers
   {
      /// <summary>The project's structure, as the object manager of the eighth version hands it out.</summary>
      public static IProjectStructure GetProjectStructure(this IObjectManager objectManager, int nProjectHandle)
      {
         return ((IObjectManager8)objectManager).GetProjectStructure(nProjectHandle);
      }
   }
}
