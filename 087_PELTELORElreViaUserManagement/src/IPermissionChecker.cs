using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Represents an object to check the permissions of groups
   /// </summary>
   [ReleasedInterface]
   public interface IPermissionChecker
   {
      /// <summary>
      /// Returns the permission which corresponds to the given permission id 
      /// </summary>
      /// <param name="permissionId">permission id which is owned by this permission checker</param>
      /// <returns>The permission which corresponds to the given permission id</returns>
      /// <exception cref="ArgumentNullException">The parameter is null</exception>
      /// <exception cref="ArgumentOutOfRangeException">The given permission id does not exist in this permission checker</exception>
      IPermission GetPermission(Guid permissionId);

      /// <summary>
      /// Gets all permissions that can be attributed to user groups.
      /// </summary>
      IPermission[] GetAllPermissions();

      /// <summary>
      /// Returns the permission state of the specified group
      /// </summary>
      /// <param name="groupId">Guid of group</param>
      /// <param name="permissionId">Guid of permission</param>
      /// <param name="bResolveDefault">IF true (default) the default state is resolved when PermissionState.Default is reached</param>
      /// <returns>Permission state</returns>
      /// <exception cref="ArgumentNullException">Group guid is null or not valid</exception>
      /// <exception cref="ArgumentNullException">Permission guid is null or not valid</exception>
      PermissionState GetPermissionState(Guid groupId, Guid permissionId, bool bResolveDefault);

      /// <summary>
      /// Sets the permission state of the specified group
      /// </summary>
      /// <param name="groupId">Guid of group</param>
      /// <param name="permissionId">Guid of permission</param>
      /// <param name="permissionState">New permission state</param>
      /// <exception cref="ArgumentNullException">Group guid is null or not valid</exception>
      /// <exception cref="ArgumentNullException">Permission guid is null or not valid</exception>
      /// <exception cref="PermissionException">Permission can not be set to selected state</exception>
      void SetPermissionState(Guid groupId, Guid permissionId, PermissionState permissionState);

      /// <summary>
      /// Sets multiple permission states of multiple groups.
      /// </summary>
      void SetPermissionState(Guid[] groupIds, Guid[] permissionIds, PermissionState permissionState);
   }
}
