/*
 * Callback contract for exporting or importing permissions. At checker, permission and
 * permission-group level, a ShallProcess method returns whether that element is handled, and a
 * Processed method with the same arguments reports it. Finished receives the resulting
 * IExportImportPermissionsItem collection.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
   [ReleasedInterface]
   public interface IExportImportPermissionsCallback
   {
      bool ShallProcessPermissionChecker(Guid factoryGuid, string name, IPermissionChecker checker);
      bool ShallProcessPermission(Guid checkerFactoryGuid, string checkerName, IPermissionChecker checker, IPermission permission);
      /// <summary>
      /// The group is identified by name and paired with its PermissionState for that permission.
      /// </summary>
      bool ShallProcessPermissionGroup(Guid checkerFactoryGuid, string checkerName, IPermissionChecker checker, IPermission permission, string groupName, PermissionState state);

      void ProcessedPermissionChecker(Guid factoryGuid, string name, IPermissionChecker checker);
      void ProcessedPermission(Guid checkerFactoryGuid, string checkerName, IPermissionChecker checker, IPermission permission);
      void ProcessedPermissionGroup(Guid checkerFactoryGuid, string checkerName, IPermissionChecker checker, IPermission permission, string groupName, PermissionState state);

      void Finished(IEnumerable<IExportImportPermissionsItem> items);
   }
}
