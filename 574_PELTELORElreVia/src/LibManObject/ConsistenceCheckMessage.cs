/*
 * Wraps a repository consistency check result as a message with no project, object or source
 * position. When a checker is attached, the message offers a details handler that opens a context
 * menu with one action: deleting corrupted libraries. DetailsHandler and DetailsHandlerData both
 * read RepositoryConsistencyChecker, so it must be set before the message is shown or no quick fix
 * appears. Text and Severity are set internally by whoever creates the message.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManObject
{
    class ConsistenceCheckMessage : IMessage3
    {
        #region IMessage3 Members

        public Color FontColor
        {
            get { return Color.Empty; }
        }

        /// <summary>
        /// Returns null when no checker is set, so the message offers no details action. Otherwise
        /// it binds ShowQuickFixMenuDelegate, which expects the checker as its data argument.
        /// </summary>
        public MessageDetailsHandler DetailsHandler
        {
            get
            {
                if (null == RepositoryConsistencyChecker)
                    return null;
                return new MessageDetailsHandler(ShowQuickFixMenuDelegate);
            }
        }

        public object DetailsHandlerData
        {
            get
            {
                return RepositoryConsistencyChecker;
            }
        }

        internal IRepositoryConsistencyChecker RepositoryConsistencyChecker { get; set; }

        internal MessageProvider MessageProvider { get; set; }
        #endregion

        /// <summary>
        /// Builds the menu only when data is a checker, and the item's click calls
        /// DeleteCorruptedLibraries on it. The menu opens at the mouse cursor, converted to client
        /// coordinates of the active view. Nothing is shown if that view is not a WinForms Control.
        /// </summary>
        private void ShowQuickFixMenuDelegate(IMessage msg, object data)
        {
            IRepositoryConsistencyChecker checker = data as IRepositoryConsistencyChecker;
            if (checker != null)
            {
                ContextMenu contextMenu = new ContextMenu();
                MenuItem item = new MenuItem(Strings.ConsistencyCheckFailedDeleteCorruptedLibraries);
                item.Click += (sender, e) => checker.DeleteCorruptedLibraries();
                contextMenu.MenuItems.Add(item);

                Control control = APEnvironment.Engine.Frame.ActiveView as Control;
                if (control != null)
                    contextMenu.Show(control, control.PointToClient(Cursor.Position));
            }
        }

        #region IMessage Members

        /// <summary>
        /// These are fixed values: project handle -1, an empty object GUID and no position, so the
        /// message carries no navigation target.
        /// </summary>
        public int ProjectHandle{get { return -1; }}

        public Guid ObjectGuid{get { return Guid.Empty; }}

        public long Position{get { return -1; }}

        public short PositionOffset{get { return 0; }}

        public short Length{get { return 0; }}

        public string Text{get; internal set;}

        public Severity Severity{get; internal set;}
        #endregion
    }
}
