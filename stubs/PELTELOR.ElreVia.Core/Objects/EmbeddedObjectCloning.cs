// Stand-in for the platform's cloning of an embedded object (an implementation of a POU), which the POU editor's
// diff viewer (201) copies from one POU to the other: the object's own Clone.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class EmbeddedObjectCloning
   {
      extension(IEmbeddedObject obj)
      {
         public object Clone() => ((ICloneable)obj).Clone();
      }
   }
}
