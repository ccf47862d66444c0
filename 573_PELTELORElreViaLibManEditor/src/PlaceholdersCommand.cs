/*
 * Command that shows the placeholders of the library manager in front through its view listener.
 * It takes no batch arguments and has no icon. It appears only outside context menus and only
 * while a library manager is in front. It is enabled only when the listener reports the
 * placeholders position as enabled.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using System;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{C8D936B4-32B6-47ca-BAFD-EAD29338DEB4}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
    public class PlaceholdersCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new[] { "libman", "placeholders" };

        public string[] CreateBatchArguments()
        {
            // The empty array satisfies the zero-argument check in ExecuteBatch.
            return new string[0] { };
        }

        public string Name
        {
            get { return Strings.PlaceholdersCommandName; }
        }

        public string Description
        {
            get { return Strings.PlaceholdersCommandDescription; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            // Mirrors SmallIcon, so both icons are null.
            get { return SmallIcon; }
        }

        public bool Enabled
        {
            get 
            {
                // The null-conditional on Frame makes this return false instead of throwing when
                // no frame exists.
                LibManControl libManView = APEnvironment.Engine.Frame?.EditorViewInFront as LibManControl;
                return (null != libManView && libManView.LibManViewListener.IsEnabled(LibManCtrl.EEditorPosition.Placeholders));
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Never shown in a context menu, whatever has focus; outside one it needs a library
            // manager in front.
            return !bContextMenu && (null != APEnvironment.Engine.Frame.EditorViewInFront as LibManControl);
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Checks run in order: null arguments, any argument, no frame, then no library manager in
        /// front, and each one throws before ShowPlaceholders is reached.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            if (null == APEnvironment.Engine.Frame)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            // Without a library manager in front the command cannot run and reports an error.
            Debug.Assert(null != libManControl);
            if (null == libManControl)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // Reached only with zero arguments, an interactive frame and a library manager in
            // front.
            libManControl.LibManViewListener.ShowPlaceholders();
        }
    }
}
