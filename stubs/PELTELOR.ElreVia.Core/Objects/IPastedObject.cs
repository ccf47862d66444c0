// Stand-in for the IDE platform host (not rebuilt): the pasted-object type of the object manager's paste
// event, which the PLC designer parameter contracts (part 363) name. Called members only (none yet).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object that is being pasted into the project.</summary>
   [ReleasedInterface]
   public interface IPastedObject
   {
      // Read and set by the POU object (377).
      IObject Object { get; set; }

      System.Guid ObjectGuid { get; }

      // The guid the object had where it was copied from; read by the cam editor plug-in (614).
      System.Guid OldObjectGuid { get; }

      System.Guid ParentSVNodeGuid { get; }
   }
}
