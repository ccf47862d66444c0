using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Extended interface of IPermissionChecker with copy function
   /// </summary>
   [ReleasedInterface]
   public interface IPermissionChecker2 : IPermissionChecker
   {
      /// <summary>
      /// Copies all permissions of the given group to the given group
      /// </summary>
      /// <param name="fromGroupId">Guid of the source group</param>
      /// <param name="toGroupId">Guid of the target group</param>
      void CopyAllPermissions(Guid fromGroupId, Guid toGroupId);
   }
}
