using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Configuration to check permission with IUserManager.CheckPermission(config)
   /// </summary>
   [ReleasedClass]
   public class CheckPermissionConfiguration
   {
      /// <summary>
      /// Handle of openend project (valid from beginning to end of command execution).
      /// 
      /// This is used to:
      /// - Resolve the default in IUserManager.CheckPermission(CheckPermissionConfiguration)
      /// - Determine the permissions respecting user rights on the project
      /// - Show a invalid password dialog, preventing modal dialog hell
      /// - Report permission error in error list view
      /// </summary>
      public int ProjectHandle { get; set; }

      /// <summary>
      /// Permission checker (see IUserManager.GetCurrentPermissionChecker)
      /// </summary>
      public IPermissionChecker PermissionChecker { get; set; }

      /// <summary>
      /// Permission to check
      /// </summary>
      public Guid PermissionId { get; set; }

      /// <summary>
      /// Silence mode
      /// </summary>
      public bool Silent { get; set; }
   }
}
