/*
 * Menu and batch command that opens the call stack view. The host reads its strings, icon,
 * category and batch keyword. ExecuteBatch checks its arguments and that a frame exists, then
 * opens the view through CallstackViewFactory's type GUID and activates it.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    #region ViewCallstack

    /// <summary>
    /// Opens the callstack view.
    /// Implementation of IStandardCommand.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.Commands.IStandardCommand"/>
    [TypeGuid("{E4B1FA4F-62FD-4972-9242-43F6828A3EBB}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_call_stack.htm")]
    [AssociatedOnlineHelpTopic("core.Breakpoints.View.chm::/Call_Stack.htm")]
    public class ViewCallstackCommand : IStandardCommand
    {
        /// <summary>
        /// The category of <see cref="ViewCallstackCommand"/>: VIEWCOMMANDCATEGORY
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new("{7550cc92-8a35-4635-a6a8-7b1882215928}");

        /// <summary>
        /// The batch command of <see cref="ViewCallstackCommand"/>: view callstack
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new[] { "view", "callstack", };

        #region IStandardCommand members
        /// <summary>
        /// The command takes no arguments, so the generated argument list is always empty, matching
        /// the check in ExecuteBatch.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        public string ToolTipText
        {
            get
            {
                // The tooltip repeats the localized command name.
                return this.Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown everywhere except in context menus.
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Strings.ViewCallstackCommandDescription;
            }
        }

        public string Name
        {
            get
            {
                return Strings.ViewCallstackCommandName;
            }
        }

        public bool Enabled
        {
            get
            {
                // Enabled unconditionally; a missing frame is only caught when ExecuteBatch runs.
                return true;
            }
        }

        /// <summary>
        /// Checks run in order: null arguments, then any argument at all (reported with the count
        /// given and zero allowed), then a missing frame, reported as BatchInteractiveException.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if(arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }
            if(arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            if(APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }
            // OpenView gets the factory GUID and null; if it returns null, the active view stays
            // as it was.
            IView view = APEnvironment.Engine.Frame.OpenView(CallstackViewFactory.TypeGuid, null);
            if(view != null)
            {
                APEnvironment.Engine.Frame.ActiveView = view;
            }
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                // Same resource as the call stack view factory's icon, so the command and its view
                // show one icon.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.CallstackViewSmall.ico");
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GUID_VIEWCOMMANDCATEGORY;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion
    }

    #endregion
}
