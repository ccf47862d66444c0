// Stand-in for the IDE platform's global variable list interface (its interface assembly is in no
// part; part 413 implements it): the type that the utilities contracts (part 291) name. Called members only.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
   /// <summary>
   /// A global variable list object of a project.
   /// </summary>
   [ReleasedInterface]
   public interface IGVLObject : IObject
   {
   }
}
