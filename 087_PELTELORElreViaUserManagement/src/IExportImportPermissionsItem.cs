/*
 * Read-only record of one permission state of a named group, together with the checker, its
 * factory Guid and its name.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.UserManagement
{
   [ReleasedInterface]
   public interface IExportImportPermissionsItem
   {
      Guid CheckerFactoryGuid { get; }
      string CheckerName { get; }
      IPermissionChecker Checker { get; }
      IPermission Permission { get; }
      string GroupName { get; }
      PermissionState State { get; }
   }
}
