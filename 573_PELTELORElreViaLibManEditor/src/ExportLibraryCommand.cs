/*
 * Command that exports from the library manager in front through its view listener. It takes no
 * batch arguments, so CreateBatchArguments returns an empty array and the zero-argument check in
 * ExecuteBatch passes. Visibility requires a library manager in front. Enabled additionally asks
 * the listener whether the export position is enabled. The command has no icon.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{4FF87F84-9524-45E9-A19F-A6B3C55C59FA}")]
    public class ExportLibraryCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new[] { "libman", "export"};

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0]{};
        }

        /// <summary>
        /// Checks run in order: null arguments, too many arguments, no frame, then no library
        /// manager in front, and each one throws before Export is reached.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
            {
                // For example, one argument produces the exception with count 1 and expected count
                // 0.
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            if (null == APEnvironment.Engine.Frame)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            // Without a library manager in front the command cannot run and reports an error.
            System.Diagnostics.Debug.Assert(null != libManControl);
            if (null == libManControl)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            libManControl.LibManViewListener.Export();
        }

        public string Description
        {
            get
            {
                return Strings.ExportLibraryCommand_Description;
            }
        }

        public bool Enabled
        {
            get
            {
                // The null-conditional on Frame makes this return false instead of throwing when
                // no frame exists.
                LibManControl libManView = APEnvironment.Engine.Frame?.EditorViewInFront as LibManControl;
                return (null != libManView && libManView.LibManViewListener.IsEnabled(LibManCtrl.EEditorPosition.Export));
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            // In a context menu the library tree must also have focus; elsewhere a library manager
            // in front is enough.
            return bContextMenu ? null != libManControl && libManControl.IsLibraryTreeFocused : (null != libManControl);
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Strings.ExportLibraryCommand_Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                // No icon, and LargeIcon returns this same null.
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }
    }
}
