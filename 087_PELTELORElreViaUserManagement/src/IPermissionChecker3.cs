/*
 * Extends IPermissionChecker2 with batch updates: CreatePermissionStateSetting builds one group,
 * permission and state entry, and SetPermissionStates applies an array of them.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.UserManagement
{
   [ReleasedInterface]
   public interface IPermissionChecker3 : IPermissionChecker2
   {
      IPermissionStateSetting CreatePermissionStateSetting(Guid groupId, Guid permissionId, PermissionState permissionState);
      void SetPermissionStates(IPermissionStateSetting[] permissionStateSettings);
   }
}
