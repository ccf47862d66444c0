/*
 * Callbacks that decide which permission checkers, permissions and group entries an export covers,
 * and report the result. The abstract base accepts every checker, leaves out group entries whose
 * state is Denied, ignores the Processed notifications, and when finished shows an information
 * message with the item count, attaching the items. Subclasses decide only which permissions to
 * include. One accepts every permission; the other accepts editable permissions that the given
 * dialog reports as selected for export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.UserManagementUI
{
    internal abstract class AbstractExportPermissionsCallback : IExportImportPermissionsCallback
    {
        public abstract bool ShallProcessPermission(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission);

        public bool ShallProcessPermissionChecker(Guid factoryGuid, String name, IPermissionChecker checker)
        {
            return true;
        }

        /// <summary>
        /// Only group entries in the Denied state are left out; every other state is exported.
        /// </summary>
        public bool ShallProcessPermissionGroup(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission, String groupName, PermissionState state)
        {
            return (state != PermissionState.Denied);
        }

        public void ProcessedPermissionChecker(Guid factoryGuid, String name, IPermissionChecker checker)
        {
        }

        public void ProcessedPermission(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission)
        {
        }

        public void ProcessedPermissionGroup(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission, String groupName, PermissionState state)
        {
        }

        public void Finished(IEnumerable<IExportImportPermissionsItem> items)
        {
            // Count() enumerates the items once to fill the result text; the same sequence is then
            // attached to the message as its argument.
            String info = String.Format(Strings.ExportPermissionsResult, items.Count());
            APEnvironment.MessageService.Information(info, "ExportPermissionsResult", new object[] { items });
        }
    }


    internal class ExportAllPermissionsCallback : AbstractExportPermissionsCallback
    {
        public override bool ShallProcessPermission(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission)
        {
            return true;
        }
    }


    internal class ExportSelectedPermissionsCallback : AbstractExportPermissionsCallback
    {
        private PermissionsDialog _permissionsDialog;

        /// <summary>
        /// The dialog is required because ShallProcessPermission asks it about each permission.
        /// </summary>
        public ExportSelectedPermissionsCallback(PermissionsDialog permissionsDialog)
        {
            if (permissionsDialog == null)
            {
                throw new ArgumentNullException("permissionsDialog");
            }

            _permissionsDialog = permissionsDialog;
        }


        public override bool ShallProcessPermission(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission)
        {
            // A permission that is not editable is excluded before the dialog is asked, even if it
            // is selected.
            return permission.Editable && _permissionsDialog.IsSelectedForExport(permission);
        }
    }
}
