/*
 * Command that opens the permissions dialog of the user management. It takes no batch arguments:
 * CreateBatchArguments returns an empty array and ExecuteBatch rejects any argument. The dialog
 * needs the main frame, so ExecuteBatch refuses to run without one. The command is enabled only
 * while a primary project exists.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
    [TypeGuid("{7A979090-1138-4b26-AABC-9A10983D6B4D}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_user_management_rights.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Permissions.htm")]
    [AssociatedOnlineHelpTopic("core.UserManagementUI.UserManagement.chm::/Permissions....htm")]
    public class PermissionsCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[]
        {
            "usermgmt", "permissions"
        };

        public string[] CreateBatchArguments()
        {
            // An empty array, not null, is returned, which matches the zero-argument count that
            // ExecuteBatch demands.
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>
        /// Both icons come back null, because LargeIcon just returns SmallIcon.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PermissionsCommandDescription");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PermissionsCommandName");
            }
        }

        public bool Enabled
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Any argument at all is reported as too many, with zero given as the allowed count.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            // Without a frame, as in batch mode, no dialog can be shown, so the command throws
            // BatchInteractiveException instead of opening one.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            PermissionsDialog dialog = new PermissionsDialog();
            // The dialog's result is not examined; the command's work ends when the dialog closes.
            dialog.ShowDialog(APEnvironment.FrameForm);
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return UserManagementCommandCategory.TypeGuid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
    }
}
