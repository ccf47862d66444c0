namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.OnlineUI;

    [TypeGuid("{48764EE6-13FC-4fbb-9D39-A0ACC26FBF41}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_breakpoint.htm")]
    [AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/New_Breakpoint.htm")]
    public class NewBreakpointCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "breakpoints", "new" };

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
                // Both values are read once here and then reused in the condition below.
                var ignored1 = BreakpointFinder.FindCurrentBreakpoint();
                var ignored2 = ObjectId.ActiveApplication;

                // Offered in the context menu only when no breakpoint exists at the cursor, the
                // front editor is not a device editor, it shows the active application online, and
                // flow control is off.
                return ignored1 == null
                    && APEnvironment.Engine.Projects.PrimaryProject != null
                    && APEnvironment.Engine.Frame != null
                    && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging)
                    && APEnvironment.Engine.Frame.EditorViewInFront != null
                    && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode
                    && !(APEnvironment.Engine.Frame.EditorViewInFront is IDeviceEditorFrame)
                    && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty
                    && ignored2.ObjectGuid != Guid.Empty
                    && ignored2.ObjectGuid == ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication
                    && !ObjectIdApplication.FlowControlActive(ignored2);
            }
            else
            {
                // In global menus visibility depends only on device debugging support.
                return OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging);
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
            // The description is read by resource name, unlike the name, which uses the generated
            // Strings property.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NewBreakpointCommandDescription"); }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.NewBreakpointCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                // An empty active application GUID means there is nothing to set a breakpoint in.
                if (Common.ActiveApplicationGuid == Guid.Empty)
                {
                    return false;
                }

                if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging))
                {
                    return false;
                }

                var onlineApplication = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
                // Needs a logged-in application without active flow control; a missing application
                // disables the command.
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
                // The dialog starts from a suggested breakpoint for the current position, which
                // may be null.
                IBP breakpoint = BreakpointFinder.FindSuitableBreakpoint();
                BreakpointDialog breakpointDialog = new BreakpointDialog();
                // The two false values mark a code breakpoint and a new, not edited, one.
                breakpointDialog.Initialize(
                    new ObjectId<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication),
                    breakpoint,
                    false,
                    false);
                if (breakpointDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // The dialog result replaces the suggestion; it is set first and only enabled
                    // if the dialog asked for it, so a new breakpoint may stay disabled.
                    breakpoint = breakpointDialog.Breakpoint;
                    APEnvironment.BPMgr.SetBreakpoint(breakpoint);
                    if (breakpointDialog.EnableImmediately)
                    {
                        APEnvironment.BPMgr.EnableBreakpoint(breakpoint);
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
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.NewBreakpointSmall.ico");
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
