namespace _3S.ElreVia.SafetyOnline.OnlineCommands
{
	#region usings

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.OnlineWin;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.SafetyOnline.Commands;
	using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;

    #endregion // usings

    /// <summary>
    /// Invokes a refresh of the presented information within SafetyOnline information page. <br/>
    /// Enabled only if currently a SafetyOnline information page is shown. <br/>
    /// </summary>
    [TypeGuid("{8F80ABC8-5224-47F6-97D2-EC8C3FF1E936}")]
    public class RefreshSafetyOnlinePage : AbstractSafetyOnlineAutoConnectCommand, IStandardCommand, ICommand, IHasAssociatedOnlineHelpTopic
    {
        #region constructors

        /// <summary>
        /// Constructs a new refresh command.
        /// </summary>
        public RefreshSafetyOnlinePage()
            :base(new string[] { "safety", "refreshSafetyOnlinePage" })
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
            get { return Strings.CmdDescRefreshSafetyOnlinePage; }
        }

        /// <summary>
        /// The name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.CmdNameRefreshSafetyOnlinePage; }
        }

        /// <summary>
        /// Enabled if currently a SafetyOnline information page is shown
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

            try
            {
                SafetyOnlineInformationPage page = CommHelper.GetSafetyOnlineInformationPageInFront();
                if (page != null)
                {
                    page.UpdateContent();
                }
            }
            catch { }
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
            return OnlineHelpTopics.PAGE_SAFETY_INFORMATION;
        }
        #endregion

        #endregion // methods
    }
}
