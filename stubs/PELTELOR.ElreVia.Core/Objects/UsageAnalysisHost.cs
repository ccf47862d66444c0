// Stand-in for the IDE platform host (not rebuilt): the members that the usage analysis (part 421) reads,
// the bitness of the running process and the types of an object's embedded objects. Called members only.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>True where the host runs as a 64-bit process.</summary>
      public bool Is64BitProcess => Environment.Is64BitProcess;
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IMetaObjectStub
   {
      /// <summary>The types of the objects embedded in the object, or null where it embeds none.</summary>
      Type[] EmbeddedObjectTypes { get; }
   }

   public partial class MetaObjectStub
   {
      /// <summary>The types of the objects the object embeds (a POU its declaration and body), taken with the stub; null where it embeds none.</summary>
      public Type[] EmbeddedObjectTypes { get; private set; }
   }
}
