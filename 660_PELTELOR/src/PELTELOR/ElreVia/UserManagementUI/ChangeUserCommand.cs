/*
 * Command that changes the logged-on user of the primary project or logs that user out, in two
 * steps. CreateBatchArguments asks the user in a dialog and packs the answer as a user name and a
 * password. ExecuteBatch then acts on those strings through the project's session. Which dialog
 * appears depends on whether someone is logged on at the time. The command reports itself as
 * Hidden, yet IsVisible always returns true, and it is enabled only while a primary project
 * exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
    [TypeGuid("{AA65559B-3BCB-40B3-A6FE-871E3BAA8191}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_logon_via_user_account.htm")]
    public class ChangeUserCommand : IStandardCommand, IHasConditionalVisibility
    {
        /// <summary>
        /// Returned by BatchCommand and passed into the batch argument exceptions so that they can
        /// name this command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[]
        {
            "usermgmt", "changeuser"
        };

        public string[] CreateBatchArguments()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;

            // When the session implements ISession4, the current user is looked up by
            // NonPromotedLoggedOnUserId rather than LoggedOnUserId. A null session leaves
            // loggedOnUser null, which leads to the plain login dialog.
            IUser loggedOnUser = null;
            var session = APEnvironment.UserManagement.GetSession(project.Handle);
            if (session is ISession4)
                loggedOnUser = APEnvironment.UserManagement.GetUsers(project.Handle)[((ISession4)session).NonPromotedLoggedOnUserId];
            else if (session != null)
                loggedOnUser = APEnvironment.UserManagement.GetUsers(project.Handle)[session.LoggedOnUserId];

            // no user logged in : force login dialog
            if (loggedOnUser == null)
            {
                // Both branches return the same shape, {userName, password}, which is the order
                // ExecuteBatch reads. Both return null when the dialog ends with anything but OK.
                var dialog = new SimplePlainLoginDialog();
                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    return new string[] { dialog.UserName, dialog.Password };
                return null; 
            }

            // user logged in : ask for login or logout
            else
            {
                var dialog = new LoginLogoutDialog();
                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    return new string[] { dialog.UserName, dialog.Password };
                return null;
            }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return UserManagementCommandCategory.TypeGuid; }
        }

        public string Name
        {
            get { return "Change user"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Accepts one or two arguments: a user name and an optional password. A null or empty user
        /// name logs the session out. Otherwise a missing or null password becomes an empty string,
        /// so {"operator"} logs in as operator with the password "".
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

            if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);

            // Without a primary project the command returns silently and does not throw, even
            // though the arguments have already passed validation.
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return;

            var userName = arguments[0];
            if (string.IsNullOrEmpty(userName))
            {
                // The session is fetched again for each call, not taken from CreateBatchArguments,
                // so ExecuteBatch also works when called with arguments built elsewhere.
                APEnvironment.UserManagement.GetSession(project.Handle).Logout();
            }
            else
            {
                var password = arguments.Length > 1 ? arguments[1] : null;
                if (password == null)
                    password = string.Empty;
                APEnvironment.UserManagement.GetSession(project.Handle).Login(userName, password);
            }
        }

        public bool Hidden
        {
            get { return true; }
        }
    }
}
