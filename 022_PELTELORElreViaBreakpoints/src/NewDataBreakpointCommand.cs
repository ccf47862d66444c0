namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.OnlineUI;

    /// <summary>
    /// Data breakpoints depend on hardware breakpoint support instead of general debugging support.
    /// </summary>
    [TypeGuid("{A7189C5B-C8DA-42C5-8E21-903286A5D471}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_data_breakpoint.htm")]
    [AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/New_Data_Breakpoint.htm")]
    public class NewDataBreakpointCommand : IStandardCommand
    {
        /// <summary>
        /// Uses its own batch word "databreakpoints", apart from the code breakpoint commands.
        /// </summary>
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "databreakpoints", "new" };

        private bool _bIsCommandExecuting = false;

        public string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Returns true if the command should appear in the user interface with the given usage context
        /// </summary>
        /// <param name="bContextMenu">
        ///		If true, the command is in the context menu of an object in the tree. If false, it appears as global command, for example in a command menu.
        /// </param>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                // Never in context menus, so it is reached only through global menus or batch.
                return false;
            }
            else
            {
                return OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.HardwareBreakpoint);
            }
        }

        /// <summary>
        /// Gets/returns the icon for this command
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Returns the category of this command
        /// </summary>
        public Guid Category
        {
            get { return BreakpointCommandCategory.TypeGuid; }
        }

        /// <summary>
        /// Gets/returns a longer descriptive text for this command
        /// </summary>
        public string Description
        {
            get { return Strings.NewDataBreakpointCommandDescription; }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.NewDataBreakpointCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (Common.ActiveApplicationGuid == Guid.Empty)
                {
                    return false;
                }

                // Checks the hardware breakpoint feature instead of general debugging support.
                if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.HardwareBreakpoint))
                {
                    return false;
                }

                var onlineApplication = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
                return onlineApplication != null && onlineApplication.IsLoggedIn && !onlineApplication.FlowControlActive();
            }
        }

        /// <summary>
        /// Executes the command using batch arguments
        /// </summary>
        /// <param name="arguments">	Arguments to the batch command (without the command itself)</param>
        /// <exception cref="BatchTooManyArgumentsException">More arguments than the batch command supports received</exception>
        /// <exception cref="BatchInteractiveException">Batch command does not work in batch mode; for example because its main purpose is to open a dialog</exception>
        public void ExecuteBatch(string[] arguments)
        {
            if (_bIsCommandExecuting)
            {
                return;
            }

            // ReSharper disable once HeuristicUnreachableCode
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BATCH_COMMAND1, arguments.Length, 0);
            }

            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BATCH_COMMAND1);
            }

            try
            {
                _bIsCommandExecuting = true;
                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
                Debug.Assert(APEnvironment.Engine.Frame != null);

                var breakpointDialog = new BreakpointDialog();
                var objectId = new ObjectId<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                // There is no starting breakpoint; true requests a data breakpoint and false marks
                // it as new.
                breakpointDialog.Initialize(objectId, null, true, false);
                if (breakpointDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    IBP breakpoint = breakpointDialog.Breakpoint;
                    // Set first and only enabled if the dialog asked for it.
                    APEnvironment.BPMgr.SetBreakpoint(breakpoint);
                    if (breakpointDialog.EnableImmediately)
                    {
                        APEnvironment.BPMgr.EnableBreakpoint(breakpoint);
                    }
                }
            }
            finally
            {
                _bIsCommandExecuting = false;
            }
        }

        /// <summary>
        /// Notifies the command that it was added to the user interface
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets/returns the small icon for this command
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.NewDataBreakpointSmall.ico");
            }
        }

        /// <summary>
        /// Notifies the command that it is removed from the user interface
        /// </summary>
        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND1; }
        }
    }
}
