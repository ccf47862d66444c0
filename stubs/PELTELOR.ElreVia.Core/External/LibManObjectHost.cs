// Stand-in for the IDE platform's external file reference that the library manager contracts (090) name
// (the host that loads the plug-in parts is not rebuilt). Called members only.
namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>
   /// A reference to a file of the project or a library, kept relative to its project.
   /// </summary>
   public partial interface IFileReference
   {
      string RelativePath { get; }

      string GetAbsolutePath(bool bResolve);
   }
}
