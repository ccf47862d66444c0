/*
 * Shared base for the add-library commands: each subclass supplies its batch command words and an
 * availability flag, and this class handles batch execution, visibility and icons. A batch run
 * needs an interactive frame. It uses the library manager editor in front, or else the only one
 * open. It then parses the arguments against the subclass's command words and passes them to that
 * editor's view listener inside a single undo compound action.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
    public abstract class AbstractAddLibraryCommand : AbstractLibraryCategoryCommand
    {
        /// <summary>
        /// Command words of the concrete subclass, used both to parse the batch arguments and to
        /// name the command in a BatchInteractiveException.
        /// </summary>
        public abstract string[] BatchCommand
        {
            get;
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException(nameof(arguments));

            // Without a frame there is no editor to add to, so the batch run fails at once.
            if (null == APEnvironment.Engine.Frame)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // The library manager in front is preferred, and the open views are searched only when
            // some other view is in front.
            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (null == libManControl)
            {
                LibManControl[] libManViews = APEnvironment.Engine.Frame.GetViews().OfType<LibManControl>().ToArray();
                if (1 == libManViews.Length)
                {
                    libManControl = libManViews[0];
                }
                else
                {
                    // No unique library manager editor is open, so there is nothing to add to.
                    return;
                }
            }

            // Parsing happens before the compound action begins, so an exception from parsing
            // leaves no undo action open.
            IEnumerable<AbstractAddInfo> addItems = AbstractAddInfo.ParseBatchArgumentsList(BatchCommand, arguments);

            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(libManControl.ProjectHandle);
            // Every library added in this call is grouped into one undo step, which has an empty
            // description.
            undoManager.BeginCompoundAction(string.Empty);
            try
            {
                libManControl.LibManViewListener.AddNewLibraries(arguments, addItems);
            }
            finally
            {
                // Reload and EndCompoundAction run even if adding throws, so the view is refreshed
                // and the compound action is closed in every case.
                libManControl.Reload();
                undoManager.EndCompoundAction();
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            bool isLibraryManager = null != libManControl;
            // In a context menu the library tree must also have focus; in both cases the subclass
            // must report IsCommandAvailable.
            return bContextMenu ? isLibraryManager && libManControl.IsLibraryTreeFocused && IsCommandAvailable : isLibraryManager && IsCommandAvailable;
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Always enabled, so availability is expressed only through IsVisible.
                return true;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                // The icon is resolved against AbstractAddLibraryCommand, so every subclass, and
                // LargeIcon, share this one resource.
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractAddLibraryCommand), "PELTELOR.ElreVia.LibManEditor.Resources.AddLibrary.ico");
            }
        }
        /// <summary>
        /// Lets a subclass hide the command; IsVisible combines it with the check for a library
        /// manager in front.
        /// </summary>
        protected abstract bool IsCommandAvailable
        {
            get;
        }
    }
}
