/*
 * Command that logs a user into a project session, both when the user asks and when the user
 * management raises RequestAuthorization. CreateBatchArguments collects a project handle, a user
 * name and a password from a dialog as three strings. ExecuteBatch parses these and logs in; after
 * a failed login it shows the error and asks again. AddedToUI subscribes OnRequestAuthorization to
 * the event and RemovedFromUI unsubscribes it, so the handler runs only while the command is in
 * the UI. The handler chooses its dialog by whether the request carries a permission checker.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
    [TypeGuid("{C0130D68-F78B-4e12-9C50-AC27371EEA79}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_usermanagement_logon.htm")]
    [AssociatedOnlineHelpTopic("core.UserManagementUI.UserManagement.chm::/Logon.htm")]
    public class LoginCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[]
        {
            "usermgmt", "login"
        };

        public string[] CreateBatchArguments()
        {
            // The arguments are ordered handle, user name, password, which are the indices
            // ExecuteBatch reads. The handle is written with ToString so that int.Parse can read
            // it back.
            PlainLoginDialog dialog = new PlainLoginDialog();
            if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                return new string[] { dialog.ProjectHandle.ToString(), dialog.UserName, dialog.Password };
            }
            return null;
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// The command is left out of context menus and shown everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.LoginLarge.ico");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoginCommandDescription");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoginCommandName");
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
            if (arguments.Length < 3)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);
            }
            if (arguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
            }
            // The handle is parsed once here only to turn a malformed value into
            // BatchWrongArgumentTypeException. Without this step the parse failure would land in
            // the catch below and be shown as a login error followed by a new prompt.
            try
            {
                int.Parse(arguments[0]);
            }
            catch (Exception)
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, "int");
            }
            try
            {
                int projectHandle = int.Parse(arguments[0]);
                string userName = arguments[1];
                // A null password is replaced by an empty string before Login is called.
                string password = arguments[2] != null ? arguments[2] : string.Empty;
                APEnvironment.UserManagement.GetSession(projectHandle).Login(userName, password);
            }
            catch (Exception e)
            {
                // After a failed login the error is shown, the dialog appears again, and its
                // answer goes back through ExecuteBatch. This repeats until a login succeeds or
                // the user cancels, at which point CreateBatchArguments returns null and the
                // recursion stops.
                APEnvironment.MessageService.Error(e.Message, "LoginError", e);

                string[] args = CreateBatchArguments();
                if (args != null)
                    ExecuteBatch(args);
            }
        }

        public void AddedToUI()
        {
            APEnvironment.UserManagement.RequestAuthorization += OnRequestAuthorization;
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.LoginSmall.ico");
            }
        }

        public void RemovedFromUI()
        {
            APEnvironment.UserManagement.RequestAuthorization -= OnRequestAuthorization;
        }

        public Guid Category
        {
            get { return UserManagementCommandCategory.TypeGuid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        private void OnRequestAuthorization(object sender, RequestAuthorizationEventArgs e)
        {
            if (APEnvironment.Engine.Frame == null)
            {
                return; // ignore if running in batch mode
            }

            // With a permission checker, the dialog is told which groups hold the requested
            // permission. Without one, a plain login dialog filtered to this project is shown
            // instead.
            if (e.PermissionChecker != null)
            {
                // Collects the name of each group of the project for which CheckPermissionForGroup
                // grants e.PermissionId. The ArrayList is then copied into a string array for
                // Initialize.
                ArrayList list = new ArrayList();
                foreach (IGroup group in APEnvironment.UserManagement.GetGroups(e.ProjectHandle))
                {
                    if (APEnvironment.UserManagement.CheckPermissionForGroup(e.ProjectHandle, e.PermissionChecker, e.PermissionId, group.Id))
                    {
                        list.Add(group.Name);
                    }
                }
                string[] groups = new string[list.Count];
                list.CopyTo(groups);

                DecoratedLoginDialog dialog = new DecoratedLoginDialog();
                dialog.Initialize(e.ProjectHandle, groups);

                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    try
                    {
                        APEnvironment.UserManagement.GetSession(e.ProjectHandle).Login(dialog.UserName, dialog.Password);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "LoginError", ex);

                        // The handler calls itself with the same sender and event args, so the
                        // dialog reappears. If the user then cancels, e.Cancel is set on the same
                        // event args object that the raiser of the event holds.
                        OnRequestAuthorization(sender, e);
                    }
                }
                else
                {
                    // Declining the dialog is reported back to the caller only through e.Cancel;
                    // no login is attempted.
                    e.Cancel = true;
                }
            }
            else
            {
                PlainLoginDialog dialog = new PlainLoginDialog();
                dialog.SetProjectFilter(e.ProjectHandle);

                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    try
                    {
                        APEnvironment.UserManagement.GetSession(e.ProjectHandle).Login(dialog.UserName, dialog.Password);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "LoginError", ex);

                        // Same retry as in the branch above: the error is shown and the dialog
                        // reappears until a login succeeds or the user cancels.
                        OnRequestAuthorization(sender, e);
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
