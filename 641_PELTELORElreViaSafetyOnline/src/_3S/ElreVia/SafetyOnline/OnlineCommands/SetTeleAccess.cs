using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.SafetyOnline.Commands;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;
using System.Windows.Forms;

namespace _3S.ElreVia.SafetyOnline.OnlineCommands
{
    /// <summary>
    /// Enables or disables the tele access at the connected safety device.
    /// </summary>
    [TypeGuid("{912775A5-7BCB-4E3E-BFA3-1DD45D9CCAA4}")]
    public class SetTeleAccess : AbstractSafetyOnlineAutoConnectCommand, IStandardCommand, ICommand, IHasAssociatedOnlineHelpTopic
    {
        #region constructors

        /// <summary>
        /// Constructs a new tele access set command.
        /// </summary>
        public SetTeleAccess()
            : base(new string[] { "safety", "setTeleAccess" })
        {
        }

        #endregion // constructors

        #region properties

        /// <summary>
        /// The tool tip of the command.
        /// </summary>
        public string ToolTipText
        {
            get { return this.Description; }
        }

        /// <summary>
        /// The description of the command.
        /// </summary>
        public string Description
        {
            get { return Strings.CmdDescSetTeleAccess; }
        }

        /// <summary>
        /// The name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.CmdNameSetTeleAccess; }
        }

        /// <summary>
        /// Enabled if single safety device is selected (state is not checked here)
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return CommHelper.IsSafetyOnlineDeviceInFrontEditor;
            }
        }

        #endregion // properties

        #region methods
        
        /// <summary>
        /// Command can be invoked via the scripting console / scripting language.
        /// </summary>
        /// <param name="arguments">command specific arguments, not evaluated here</param>
        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments); // throws an exception if an uncaught exception already occurred because of we are in batch mode

            SafetyOnlineDevice device = null;
            object lockObject = null;

            // Check if logged in user is valid for setting password (not anonymous, not empty)
            bool isLoggedInValidUser = false;
            IUserManagement userManagement = APEnvironment.UserManagementOrNull;
            if (userManagement != null)
            {
                // get actual user in primary project
                int projectHandle = CommHelper.GetPrimaryProjectHandle();
                IUserList userList = userManagement.GetUsers(projectHandle);
                ISession2 session = userManagement.GetSession(projectHandle) as ISession2;
                if ((session != null) && (userList != null))
                {
                    Guid id = (Guid)session.LoggedOnUserId;
                    IUser user = userList[id];
                    if ((user != null) && (user.Name != string.Empty) && (user.Name != ""))
                    {
                        isLoggedInValidUser = true;
                    }
                }
            }

            // specify messages
            string noPwMsg = "";
            string PwErrorMsg = "";

            try
            {
                if (Guid.Empty == this.SafetyOnlineDeviceGuid)
                {
                    device = CommHelper.OptDeviceInFrontEditor();
                }
                else
                {
                    device = CommHelper.GetSafetyOnlineDevice(this.SafetyOnlineDeviceGuid);
                }

                if (device != null)
                {
                    #region batch mode fault injection
                    // Batch mode fault injection for FENVAVEL user name check
                    if (SrtsTestHelper.DataManipulationManager != null)
                    {
                        isLoggedInValidUser = (bool)SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(isLoggedInValidUser, "OverrideInvalidFenvavelUser");
                    }
                    #endregion batch mode fault injection


                    if (isLoggedInValidUser == false)
                    {
                        // show error message
                        SosMessageService.ShowMessage(device.GetNodeName(true), ResourcesSK1.ErrorNoValidUserForPwd, "OnlineCommands_ErrorNoValidUserForPwd");
                        return;
                    }

                    if (device.IsConnected == false)
                    {
                        lockObject = new object();
                        device.SharedConnect(lockObject);
                    }

                    if (device.IsConnected)
                    {
                        // security check is provided here:
                        DialogResult dialogResult = DialogResult.Cancel;
                        byte[] currHash = null;
                        byte[] newHash = null;

                        DialogSetPassword dialogSetPw = new DialogSetPassword(device.GetNodeName(false), DialogSetPasswordType.SETPW_TELEACCESS); //don't display the safety logicals name in dialog
                        dialogResult = dialogSetPw.ShowDialog(SosHelper.FrameForm);
                        currHash = dialogSetPw.GetCurrAdminPasswordHash();
                        newHash = dialogSetPw.GetNewPasswordHash();

                        if (dialogResult == DialogResult.OK) // user accepted to set teleaccess to "enabled"
                        {
                            noPwMsg = Strings.ErrorTeleaccessEnablePWnoAuth;
                            PwErrorMsg = Strings.ErrorTeleaccessEnablePW;
                            device.SetTeleAccess(currHash, newHash);
                        }
                        else if (dialogResult == DialogResult.Ignore) // user accepted to set teleaccess to "disabled"
                        {
                            noPwMsg = Strings.ErrorTeleAccessDisablePWnoAuth;
                            PwErrorMsg = Strings.ErrorTeleaccessDisablePW;
                            device.DisableTeleAccess(currHash);
                        }
                    }
                }
            }
            catch (SrtsAuthenticationFailedException)
            {
                device.ResetAuthentication();
                SosMessageService.ShowMessage(device.GetNodeName(true), noPwMsg + "\n" + ResourcesSK1.FeedbackErrNoWriteAccess, "OnlineCommands_MissingAuthWhileSettingPwd");
            }
            catch (SrtsOnlineException srote)
            {
                SosMessageService.ShowMessage(device.GetNodeName(true), PwErrorMsg + "\n" + srote.Message, "OnlineCommands_ErrorInTeleAccess");
            }
            finally
            {
                if ((device != null) && (lockObject != null))
                {
                    device.SharedDisconnect(lockObject);
                }

                SafetyOnlineInformationPage page = CommHelper.GetSafetyOnlineInformationPageInFront();
                if (page != null)
                {
                    page.UpdateContent();
                }
            }
        }

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// This function returns the search keyword for the commands help that is used by the
        /// Elrevia help system.
        /// </summary>
        /// <returns>Returns the keyword for Elrevia online help.</returns>
        public string GetOnlineHelpKeyword()
        {
            string keyword = null;
            return keyword;
        }


        /// <summary>
        /// This function returns the search keyword for the commands help that is used by the
        /// Elrevia help system.
        /// </summary>
        /// <returns>Returns the URL for Elrevia online help.</returns>
        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CMD_SET_TELEACCESS;
        }
        #endregion

        #endregion // methods
    }
}
