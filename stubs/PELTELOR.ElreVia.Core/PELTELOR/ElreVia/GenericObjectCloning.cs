// Stand-in for host pieces the visual editor (661) names: the platform's generic objects are cloneable (a copy through
// the object's own ICloneable, as GenericObject is); declared in PELTELOR.ElreVia so that callers find it as they find
// an interface member, without a using line. Called members only.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia
{
   public static class GenericObjectCloning
   {
      extension(IGenericObject obj)
      {
         /// <summary>A copy of the object (GenericObject copies its serializable values).</summary>
         public object Clone() => ((ICloneable)obj).Clone();
      }
   }
}
