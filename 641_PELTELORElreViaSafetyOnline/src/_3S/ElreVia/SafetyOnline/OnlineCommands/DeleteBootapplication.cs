namespace _3S.ElreVia.SafetyOnline.OnlineCommands
{
    using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.SafetyOnline.Commands;
    using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;
    using PELTELOR.ElreVia.SafetyOnline.SK1;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Deletes the boot application from the device.
    /// </summary>
    [TypeGuid("{845FAE48-BDC5-4c11-8FBC-7DB7865A5D63}")]
    public class DeleteBootapplication: AbstractSafetyOnlineAutoConnectCommand, IStandardCommand, ICommand, IHasAssociatedOnlineHelpTopic
    {

        #region constructors
        
        /// <summary>
        /// Constructs a new delete command.
        /// </summary>
        public DeleteBootapplication()
            : base(new string[] { "safety", "deleteBootapplication" })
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
            get { return Strings.CmdDescDeleteBootapp; }
        }

        /// <summary>
        /// The name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.CmdNameDeleteBootapp; }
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

            try
            {
                if (System.Guid.Empty == this.SafetyOnlineDeviceGuid)
                {
                    device = CommHelper.OptDeviceInFrontEditor();
                }
                else
                {
                    device = CommHelper.GetSafetyOnlineDevice(this.SafetyOnlineDeviceGuid);
                }

                if (device != null)
                {
                    lockObject = new object();
                    device.SharedConnect(lockObject);

                    //Delete BootApp only if it is present
                    if (device.IsConnected && device.State.HasBootAppOnDevice)
                    {
                        device.DeleteBootApp(false);
                    }
                }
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
                    page.ResetPageView();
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
            return OnlineHelpTopics.CMD_DELETE_BOOT_APP;
        }
        #endregion

        #endregion // methods

    }
}
