namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.OnlineUI;

    [TypeGuid("{3040e1af-a3d0-444f-8905-db5643f7bfbc}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_run_to_cursor.htm")]
    [AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Run_to_Cursor.htm")]
    public class RunToCursorCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND1 = new string[2] { "breakpoints", "runtocursor" };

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
            // Outside a context menu this part is always true; inside one, the active view must be
            // the front editor, which shows an online application and is not a device editor.
            var enabledInContext = !bContextMenu || (APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.Engine.Frame != null
                && APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront
                && APEnvironment.Engine.Frame.EditorViewInFront != null
                && !(APEnvironment.Engine.Frame.EditorViewInFront is IDeviceEditorFrame)
                && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode
                && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty);

            return enabledInContext && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging);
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
            get { return Strings.RunToCursorCommandDescription; }
        }

        /// <summary>
        /// Gets/returns the short and descriptive name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.RunToCursorCommandName; }
        }

        /// <summary>
        /// Determines whether the command is currently enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null
                    && APEnvironment.Engine.Frame != null
                    && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debugging)
                    && APEnvironment.Engine.Frame.EditorViewInFront != null
                    && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode
                    && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty)
                {
                    // Lookup of the online application for the active one; null when it is not
                    // online, which disables the command.
                    var onlineApp = ObjectIdApplication.TryGetOnlineApplication(ObjectId.ActiveApplication);
                    if (onlineApp != null)
                    {
                        // Whether running to the cursor is possible right now is left to the
                        // breakpoint manager.
                        return APEnvironment.BPMgr.CanRunToCursor(onlineApp.ApplicationGuid);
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
                throw new BatchInteractiveException(BatchCommand);
            }

            // Has no re-entry guard, unlike the other commands, and acts on the active
            // application, not the one shown in the front editor.
            APEnvironment.BPMgr.RunToCursor(Common.ActiveApplicationGuid);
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
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.RunToCursorSmall.ico");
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
