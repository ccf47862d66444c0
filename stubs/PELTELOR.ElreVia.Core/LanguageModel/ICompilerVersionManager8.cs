// Stand-in for the host pieces the alarm configuration objects' event listener (019) names and the host stand-in
// lacks: the compiler version manager's changing event (raised before a project's compiler version is switched,
// so that a listener can still cancel the switch) and the project structure's adding of a node at the end of a
// node's children, the call form without an index.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The compiler version manager that tells listeners before a project's compiler version changes.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public partial interface ICompilerVersionManager8 : ICompilerVersionManager6
   {
      event EventHandler<CompilerVersionChangingEventArgs> CompilerVersionChanging;
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class ProjectStructureAddNode
   {
      /// <summary>Adds the object below the node, after its last child.</summary>
      public static IPSNode AddNode(this IPSNode node, Guid objectGuid, IObject obj, string stName)
      {
         return node.AddNode(objectGuid, obj, stName, -1);
      }
   }
}
