namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.OnlineUI;

    [TypeGuid("{8DE52F68-1388-4FC5-B2E1-D640C4C5A3D6}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_edit_breakpoint.htm")]
    public class EditBreakpointCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "breakpoints", "edit" };

        /// <summary>
        /// Set while the edit dialog is open, so a second invocation during the modal dialog is
        /// ignored.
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
            // In a context menu the command appears only when it can act; otherwise it follows
            // device debugging support.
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
            get { return Strings.EditBreakpointCommandDescription; }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.EditBreakpointCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Unlike disable, this accepts any breakpoint at the cursor, enabled or not, and
                // any breakpoint type.
                return BreakpointFinder.FindCurrentBreakpoint() != null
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
            // Silently ignores a call that arrives while the dialog from an earlier call is still
            // open.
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
                // These asserts restate what Enabled checks; in release builds they are skipped
                // and nothing here re-checks them.
                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
                Debug.Assert(APEnvironment.Engine.Frame != null);
                var editorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode;
                Debug.Assert(editorViewInFront != null);
                Debug.Assert(editorViewInFront.OnlineState.OnlineApplication != Guid.Empty);
                IBP breakpoint = BreakpointFinder.FindCurrentBreakpoint();
                // Only breakpoints implementing IBP5 can be edited; any other type makes the
                // command do nothing.
                IBP5 breakpoint5 = breakpoint as IBP5;
                if (breakpoint5 != null)
                {
                    bool isDataBreakpoint = breakpoint5.IsDataBreakpoint();

                    BreakpointDialog breakpointDialog = new BreakpointDialog();
                    var objectId = new ObjectId<IApplicationObject>(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                    // The last argument marks the dialog as editing an existing breakpoint, while
                    // the new-breakpoint commands pass false.
                    breakpointDialog.Initialize(objectId, breakpoint, isDataBreakpoint, true);
                    // The enabled state is captured before the dialog so it can be restored on the
                    // replacement breakpoint.
                    bool enabled = breakpoint.IsEnabled;
                    if (breakpointDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        BP dirtyBreakpoint = breakpoint as BP;
                        if (dirtyBreakpoint != null)
                        {
                            BP checkBreakpoint = breakpointDialog.Breakpoint as BP;
                            // If the dialog result equals the original, nothing is replaced, so an
                            // unchanged OK leaves the breakpoint and its state untouched.
                            if (checkBreakpoint != null && checkBreakpoint.IsSameBreakpoint(dirtyBreakpoint))
                            {
                                return;
                            }
                        }
                        // delete current breakpoint...
                        APEnvironment.BPMgr.ClearBreakpoint(breakpoint);

                        // ...and create a new one
                        APEnvironment.BPMgr.SetBreakpoint(breakpointDialog.Breakpoint);

                        // The replacement takes over the old enabled state rather than any setting
                        // in the dialog.
                        if (enabled)
                        {
                            APEnvironment.BPMgr.EnableBreakpoint(breakpointDialog.Breakpoint);
                        }
                        else
                        {
                            APEnvironment.BPMgr.DisableBreakpoint(breakpointDialog.Breakpoint);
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
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointPropertiesSmall.ico");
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
