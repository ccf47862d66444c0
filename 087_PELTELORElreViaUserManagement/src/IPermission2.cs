using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Represents a permission which belongs to a certain permission checker
   /// </summary>
   [ReleasedInterface]
   public interface IPermission2 : IPermission
   {
      /// <summary>
      /// Name of the target in short form. Targets may be menu items or objects for instance.
      /// The short target name may be = null if there is no short form for the target name.
      /// </summary>
      string ShortTargetName { get; }
   }
}
