/*
 * Mutable triple of group id, permission id and state; arrays of it go to
 * IPermissionChecker3.SetPermissionStates.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.UserManagement
{
   [ReleasedInterface]
   public interface IPermissionStateSetting
   {
      Guid GroupId { get; set; }
      Guid PermissionId { get; set; }
      PermissionState PermissionState { get; set; }
   }
}
