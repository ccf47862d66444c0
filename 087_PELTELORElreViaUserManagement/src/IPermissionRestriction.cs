using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Restrictions need checking only when DeniedPerDefault is true.
   /// </summary>
   [ReleasedInterface]
   public interface IPermissionRestriction
   {
      /// <summary>
      /// Returns true if default for the permission is denied. Only for such permissions we have to check restrictions.
      /// </summary>
      bool DeniedPerDefault { get; }
   }
}
