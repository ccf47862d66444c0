namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.OnlineUI;

    [TypeGuid("{79F0A788-5E37-4F60-8C12-A320B09194C1}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_edit_breakpoint.htm")]
    public class DisableBreakpoint : IStandardCommand
    {
        /// <summary>
        /// Batch words "breakpoints disable", distinct from those of EnableBreakpoint.
        /// </summary>
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "breakpoints", "disable" };

        /// <summary>
        /// Guards against re-entry while the command is already running; a nested call returns
        /// without doing anything.
        /// </summary>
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
            // In a context menu the command only appears where it can act; in global menus it
            // stays visible whenever the device supports debugging, even if disabled.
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
            get { return Strings.DisableBreakpointCommandDescription; }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.DisableBreakpointCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                string currentSelectedInstancePath;
                // The finder also yields the instance path selected in the editor, which may be
                // null or empty when no instance is selected.
                BP breakpoint = BreakpointFinder.FindCurrentBreakpoint(out currentSelectedInstancePath) as BP;
                // Requires the breakpoint to be enabled for this instance and the front editor to
                // show the active application online, so the command never acts on a different
                // application.
                return breakpoint != null && breakpoint.IsEnabled && breakpoint.IsEnabledForInstance(currentSelectedInstancePath)
                   && APEnvironment.Engine.Projects.PrimaryProject != null
                   && APEnvironment.Engine.Frame != null
                   && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging)
                   && APEnvironment.Engine.Frame.EditorViewInFront != null
                   && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode
                   && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty
                   && Common.ActiveApplicationGuid != Guid.Empty
                   && Common.ActiveApplicationGuid == ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication;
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
            // Silently ignores a call that arrives while this command is still executing.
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

            // Without a frame there is no interactive context to pick a breakpoint from.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BATCH_COMMAND1);
            }

            try
            {
                // Reset in finally so an exception from the breakpoint manager cannot leave the
                // command blocked.
                _bIsCommandoExecuting = true;
                string currentSelectedInstancePath;
                BP breakpoint = BreakpointFinder.FindCurrentBreakpoint(out currentSelectedInstancePath) as BP;
                if (breakpoint != null && breakpoint.IsEnabled)
                {
                    // A breakpoint with no instance paths applies to all instances, so it is
                    // disabled as a whole.
                    if (!breakpoint.InstancePaths.Any())
                    {
                        APEnvironment.BPMgr.DisableBreakpoint(breakpoint);
                    }
                    else
                    {
                        // With instance paths, only the selected instance is removed; the
                        // breakpoint itself stays enabled for the rest. With no selected path
                        // nothing changes.
                        if (!string.IsNullOrEmpty(currentSelectedInstancePath) && breakpoint.IsEnabledForInstance(currentSelectedInstancePath))
                        {
                            APEnvironment.BPMgr.RemoveInstancePaths(breakpoint, currentSelectedInstancePath);
                        }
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
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledBreakpoint.ico");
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
            get
            {
                return BATCH_COMMAND1;
            }
        }
    }
}
