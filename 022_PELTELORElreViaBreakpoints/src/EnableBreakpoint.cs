namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.OnlineUI;

    [TypeGuid("{54CBCD5F-8EDB-4261-90C2-9D3B83758B58}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_edit_breakpoint.htm")]
    public class EnableBreakpoint : IStandardCommand
    {
        /// <summary>
        /// Batch words "breakpoints enable", distinct from those of DisableBreakpoint.
        /// </summary>
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "breakpoints", "enable" };

        private bool _bIsCommandoExecuting = false;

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
                return Enabled;
            }
            return OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging);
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
            get { return Strings.EnableBreakpointCommandDescription; }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.EnableBreakpointCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                // The inline out declaration receives the instance path selected in the editor,
                // which may be null or empty.
                BP breakpoint = BreakpointFinder.FindCurrentBreakpoint(out string currentSelectedInstancePath) as BP;
                // Offered when the breakpoint is not yet enabled for the selected instance,
                // including fully disabled breakpoints.
                if (breakpoint != null
                    && !breakpoint.IsEnabledForInstance(currentSelectedInstancePath)
                    && APEnvironment.Engine.Projects.PrimaryProject != null
                    && APEnvironment.Engine.Frame != null
                    && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging))
                {
                    // only enabled for the online application, so that the context is clear
                    IHasOnlineMode onlineFrame = APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode;
                    if (onlineFrame != null &&
                        onlineFrame.OnlineState.OnlineApplication != Guid.Empty &&
                        Common.ActiveApplicationGuid != Guid.Empty &&
                        Common.ActiveApplicationGuid == onlineFrame.OnlineState.OnlineApplication)
                    {
                        // Blocked while flow control is active on the active application.
                        return !ObjectIdApplication.FlowControlActive(ObjectId.ActiveApplication);
                    }
                }

                return false;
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
            if (_bIsCommandoExecuting)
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
                _bIsCommandoExecuting = true;
                string currentSelectedInstancePath;
                BP breakpoint = BreakpointFinder.FindCurrentBreakpoint(out currentSelectedInstancePath) as BP;
                if (breakpoint != null)
                {
                    // Disabled and no instance selected: clearing the paths makes the breakpoint
                    // apply to all instances before enabling it.
                    if (!breakpoint.IsEnabled && string.IsNullOrEmpty(currentSelectedInstancePath))
                    {
                        APEnvironment.BPMgr.SetInstancePaths(breakpoint, new string[0]);
                        APEnvironment.BPMgr.EnableBreakpoint(breakpoint);
                    }
                    else if (!breakpoint.IsEnabled && !string.IsNullOrEmpty(currentSelectedInstancePath))
                    {
                        APEnvironment.BPMgr.SetInstancePaths(breakpoint, new[] { currentSelectedInstancePath });
                        APEnvironment.BPMgr.EnableBreakpoint(breakpoint);
                    }
                    else if (breakpoint.IsEnabled && !breakpoint.IsEnabledForInstance(currentSelectedInstancePath))
                    {
                        APEnvironment.BPMgr.AddInstancePaths(breakpoint, currentSelectedInstancePath);
                    }
                }
            }
            finally
            {
                _bIsCommandoExecuting = false;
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
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledBreakpoint.ico");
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
