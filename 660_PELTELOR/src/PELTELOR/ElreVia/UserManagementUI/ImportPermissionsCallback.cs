/*
 * Callback for a permissions import that accepts every checker and permission, and leaves out
 * group entries in the Denied state. It records each processed group entry as a message tied to
 * the project. Constructing it clears the import message category, so the stored messages reflect
 * only the current run. When finished it shows an information message with the item count,
 * attaching the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.UserManagement;


namespace PELTELOR.ElreVia.UserManagementUI
{
    internal class ImportPermissionsCallback : IExportImportPermissionsCallback
    {
        /// <summary>
        /// Kept so that each recorded message can name the project it belongs to.
        /// </summary>
        int _projectHandle;

        public ImportPermissionsCallback(int projectHandle)
        {
            _projectHandle = projectHandle;
            APEnvironment.MessageStorage.ClearMessages((IMessageCategory)ImportPermissionsMessageCategory.Instance);
        }

        public bool ShallProcessPermissionChecker(Guid factoryGuid, String name, IPermissionChecker checker)
        {
            return true;
        }

        public bool ShallProcessPermission(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission)
        {
            return true;
        }

        public bool ShallProcessPermissionGroup(Guid checkerFactoryGuid, String checkerName, IPermissionChecker checker, IPermission permission, String groupName, PermissionState state)
        {
            // Denied group entries are skipped, so only other states reach
            // ProcessedPermissionGroup and produce messages.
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
            // One message per processed group entry, holding the permission's target and action
            // names together with the group name and its state.
            APEnvironment.MessageStorage.AddMessage((IMessageCategory)ImportPermissionsMessageCategory.Instance, (IMessage)new ImportPermissionMessage(_projectHandle, permission.TargetName, permission.ActionName, groupName, state));
        }

        public void Finished(IEnumerable<IExportImportPermissionsItem> items)
        {
            // The count comes from enumerating the items once before they are attached to the
            // message.
            String str = String.Format(Strings.ImportPermissionsResult, items.Count());
            APEnvironment.MessageService.Information(str, "ImportPermissionsResult", new object[] { items });
        }
    }
}
