/*
 * List view that adds a right-click menu copying its whole contents to the clipboard as
 * semicolon-separated text. The text is a header line of column titles, then one line per item
 * built from all of its sub-items.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;
	using Lanrovel.EASYPCDiagnostics.Properties;

	public sealed class SectionListView : ListView
    {
        public SectionListView()
        {
            // Create a context menu to copy the list value to the clipboard
            var contextMenu = new ContextMenu();
            // The caption comes from resources; other controls may add more items to this same
            // menu.
            var menuItemCopyList = new MenuItem(Resources.MenuItemCopyList);
            menuItemCopyList.Click += this.MenuItemCopyListOnClick;
            contextMenu.MenuItems.Add(menuItemCopyList);
            this.ContextMenu = contextMenu;
        }

        private void MenuItemCopyListOnClick(object sender, EventArgs eventArgs)
        {
            this.CopyListToClipboard();
        }

        private void CopyListToClipboard()
        {
            var stringBuilder = new StringBuilder();
            var headers = new List<string>();

            foreach (ColumnHeader header in this.Columns)
            {
                headers.Add(header.Text);
            }

            stringBuilder.AppendLine(string.Join(";", headers));

            // With groups, each group header line precedes its items, and only items in a group
            // are copied; without groups every item is copied in list order.
            if (this.Groups.Count > 0)
            {
                foreach (ListViewGroup group in this.Groups)
                {
                    stringBuilder.AppendLine(group.Header);
                    foreach (ListViewItem item in group.Items)
                    {
                        stringBuilder.AppendLine(GetLine(item));
                    }
                }
            }
            else
            {
                foreach (ListViewItem item in this.Items)
                {
                    stringBuilder.AppendLine(GetLine(item));
                }
            }
            Clipboard.SetText(stringBuilder.ToString());
        }

        private static string GetLine(ListViewItem item)
        {
            var items = new List<string>();

            // The first sub-item is the item's own text, so a row with a name and a version
            // becomes "name;version".
            foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
            {
                items.Add(subItem.Text);
            }

            return string.Join(";", items);
        }
    }
}
