using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Result of permission check by IUserManager.CheckPermission(config)
   /// </summary>
   [ReleasedClass]
   public class CheckPermissionResult
   {
      /// <summary>
      /// Returns true if the permission has been granted to the user, otherwise false.
      /// </summary>
      public bool PermissionGranted { get; set; }

      /// <summary>
      /// Returns true if the check function already put the error to system's output window. 
      /// Then it should not be reported again.
      /// </summary>
      public bool AlreadyReported { get; set; }

      /// <summary>
      /// Returns Cancel == true if the user has clicked the cancel button. 
      /// This can happen if command is executed by a user and an invalid password dialog shall be shown.
      /// </summary>
      public bool Cancel { get; set; }
   }
}
