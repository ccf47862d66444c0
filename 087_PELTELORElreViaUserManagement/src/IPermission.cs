using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Represents a permission which belongs to a certain permission checker
   /// </summary>
   [ReleasedInterface]
   public interface IPermission
   {
      /// <summary>
      /// Localizable id of the permission. It is only unique for the permission checker which owns it.
      /// </summary>
      Guid Id { get; }

      /// <summary>
      /// Name of the target. Targets may be menu items or objects for instance. 
      /// </summary>
      string TargetName { get; }

      /// <summary>
      /// Name of the action. 
      /// </summary>
      string ActionName { get; }

      /// <summary>
      /// Can this permission be edited in the permission editor?
      /// </summary>
      bool Editable { get; }
   }
}
