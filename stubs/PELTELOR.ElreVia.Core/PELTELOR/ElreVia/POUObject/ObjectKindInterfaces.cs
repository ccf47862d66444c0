// The POU, action and method object interfaces that the navigator control (part 594) tests object types against.
// They are declared by no part; their namespaces belong to parts 377, 289 and 584, which are not built yet:
// held here until those parts come in, then moved there.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
   [ReleasedInterface]
   public partial interface IPOUObject : IObject { }
}

namespace PELTELOR.ElreVia.ActionObject
{
   [ReleasedInterface]
   public interface IActionObject : IObject
   {
      // Read by the PLCopenXML plug-in (370).
      PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; }
   }
}

namespace PELTELOR.ElreVia.MethodObject
{
   [ReleasedInterface]
   public interface IPOUMethodObject : IObject
   {
      // Read and set by the POU object (377).
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }

      PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
   }
}
