using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Maps object permissions to permission ids and back, per project.
   /// </summary>
   [ReleasedInterface]
   public interface IObjectPermissionChecker
   {
      /// <summary>
      /// Calculates the permission Id for a certain object specified by its object guid and permission kind
      /// </summary>
      Guid GetPermissionId(int nProjectHandle, Guid objectGuid, ObjectPermissionKind permissionKind);

      /// <summary>
      /// Vice versa of GetPermissionId
      /// Gets the object guid for the given permission id
      /// If the permission Id does not correspond to an object it will return Guid.Empty
      /// </summary>
      Guid GetObjectGuid(int nProjectHandle, Guid permissionId, out ObjectPermissionKind permissionKind);
   }
}
