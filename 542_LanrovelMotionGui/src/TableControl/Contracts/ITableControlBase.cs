// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;

namespace Lanrovel.Motion.Gui.TableControl.Contracts
{
    /// <summary>
    /// What the data table and the tappet table share: the grid control, its columns, its
    /// shortcuts and context menu, and the columns shown.
    /// </summary>
    public interface ITableControlBase
    {
        Control Control { get; }

        event EventHandler<DataChangedEventArgs> DataChanged;

        event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        event EventHandler<ActionNameEventArgs> ShortcutKeyPress;

        event EventHandler<CancelEventArgs> ContextMenuOpenning;

        event EventHandler<EventArgs> GridClick;

        event EventHandler<MotionSettingTableViewChangedEventArgs> MotionTableViewSettingChanged;

        void Initialize(ReadOnlyCollection<Column> columns);

        void AddShortcutKeyAction(string action, ModifierShortcutKeys modifier, Keys shortcutKey);

        ToolStripMenuItem AddContextMenuItem(string text, string action, Image icon, string shortcut);

        void AddContextMenuItemSeparator();

        void UpdateTableView(int view);

        void CloseContextMenu();
    }
}
