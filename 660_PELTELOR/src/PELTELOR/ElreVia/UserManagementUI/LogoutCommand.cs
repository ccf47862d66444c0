/*
 * Command that logs the current user out of one project session. CreateBatchArguments decides
 * which project that is. It counts the open projects whose session has a logged-on user, then
 * either reports that no one is logged in, picks the only such project directly, or lets the user
 * choose in a dialog. ExecuteBatch takes the chosen handle as its single string argument and logs
 * that session out. Logout failures are shown as messages, not thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.UserManagementUI
{
    [TypeGuid("{70C28E64-65D9-498b-A80A-2F9CCBC09E5A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_usermanagement_logoff.htm")]
    [AssociatedOnlineHelpTopic("core.UserManagementUI.UserManagement.chm::/Logoff.htm")]
    public class LogoutCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[]
        {
            "usermgmt", "logout"
        };

        public string[] CreateBatchArguments()
        {
            // projectHandle ends up holding the last project found with a user, and it is returned
            // only when countLoggedIn is 1, so it is then that one project. Example: users in
            // projects 3 and 7 give a count of 2 and the dialog decides; a user only in project 7
            // gives {"7"}.
            int countLoggedIn = 0;
            int projectHandle = -1;

            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                // A session counts as logged in when its LoggedOnUserId is not Guid.Empty.
                if (APEnvironment.UserManagement.GetSession(project.Handle).LoggedOnUserId != Guid.Empty)
                {
                    countLoggedIn++;
                    projectHandle = project.Handle;
                }
            }

            switch (countLoggedIn)
            {
                case 0:
                    // With no one logged in there is nothing to do, so the user is told and null
                    // is returned.
                    APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotLoggedIn"), "NotLoggedIn");
                    return null;
                case 1:
                    return new string[] { projectHandle.ToString() };
                default:
                    // The handle comes from the dialog's choice, not from the loop, because the
                    // loop kept only the last match.
                    LogoutDialog dialog = new LogoutDialog();
                    if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        return new string[] { dialog.ProjectHandle.ToString() };
                    }
                    return null;
            }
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

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.LogoutLarge.ico");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LogoutCommandDescription");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LogoutCommandName");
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
            // Exactly one argument, the project handle as a string, is accepted.
            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            }
            // Parsing on its own first separates the two kinds of failure. A malformed handle
            // throws BatchWrongArgumentTypeException to the caller, while a failed logout is only
            // shown as an error message by the catch below.
            try
            {
                int.Parse(arguments[0]);
            }
            catch
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, "int");
            }
            try
            {
                int projectHandle = int.Parse(arguments[0]);
                APEnvironment.UserManagement.GetSession(projectHandle).Logout();
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "LogoutError", e);
            }
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.LogoutSmall.ico");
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
