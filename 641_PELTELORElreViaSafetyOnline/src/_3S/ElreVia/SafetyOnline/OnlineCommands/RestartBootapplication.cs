namespace _3S.ElreVia.SafetyOnline.OnlineCommands
{
    using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.SafetyOnline.Commands;

    /// <summary>
    /// Restarts the boot application on the device.
    /// </summary>
    [TypeGuid("{850D05A9-A1EC-44b6-9817-C209478313CC}")]
    public class RestartBootapplication : AbstractSafetyOnlineAutoConnectCommand, IStandardCommand, ICommand, IHasAssociatedOnlineHelpTopic
    {
        #region constructors

        /// <summary>
        /// Constructs a new restart command.
        /// </summary>
        public RestartBootapplication()
            : base(new string[] { "safety", "restartBootapplication" })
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
            get { return Strings.CmdDescRestartBootapp; }
        }

        /// <summary>
        /// The name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.CmdNameRestartBootapp; }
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

                    //Restart BootApp only if it is already present
                    if (device.IsConnected && device.State.HasBootAppOnDevice)
                    {
                        device.RestartBootApp(false);
                    }
                }
            }
            finally
            {
                if ((device != null) && (lockObject != null))
                {
                    device.SharedDisconnect(lockObject);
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
            return OnlineHelpTopics.CMD_RESTART_BOOT_APP;
        }
        #endregion

        #endregion // methods
    }
}
