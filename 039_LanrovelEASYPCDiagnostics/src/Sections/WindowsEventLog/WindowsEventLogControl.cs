/*
 * Shows the events held by a Windows event log section in a four-column list that is filled when
 * the control loads. A context menu item copies the details of all selected rows, and a left
 * double-click opens a dialog showing the first selected row. Both handlers read sub-items by
 * position 0 to 3 (event id, time, source, message), so the column order used when filling must
 * stay the same.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
	using Lanrovel.EASYPCDiagnostics.HelperClasses;
	using System;
	using System.Globalization;
	using System.Windows.Forms;
	using Properties;

	public partial class WindowsEventLogControl : UserControl
    {
        /// <summary>
        /// Null when built with the parameterless constructor; Load then does nothing, not even
        /// adding the menu item.
        /// </summary>
        private readonly WindowsEventLogSection windowsEventLogSection;

        public WindowsEventLogControl()
        {
            this.InitializeComponent();
        }

        public WindowsEventLogControl(WindowsEventLogSection windowsEventLogSection)
            : this()
        {
            this.windowsEventLogSection = windowsEventLogSection;
        }

        private void WindowsEventLogControl_Load(object sender, EventArgs e)
        {
            if (this.windowsEventLogSection == null)
            {
                return;
            }

            var menuItemCopyEventDetails = new MenuItem(Resources.MenuItemCopyEventDetails);
            menuItemCopyEventDetails.Click += this.copyToolStripMenuItem_Click;

            // SectionListView already sets a context menu, so this usually appends to it, leaving
            // the copy-list item next to the new one.
            if (this.listviewEventLog.ContextMenu == null)
            {
                this.listviewEventLog.ContextMenu = new ContextMenu();
            }

            this.listviewEventLog.ContextMenu.MenuItems.Add(menuItemCopyEventDetails);
            
            try
            {
                // Events is null if the section never retrieved or loaded data; the foreach then
                // throws and the outer catch logs it.
                foreach (var eventItem in this.windowsEventLogSection.Events)
                {
                    // A try per event, so one failing row is logged and the rest are still added.
                    try
                    {
                        // The column order here is what the copy and double-click handlers index
                        // by.
                        var listViewItem = new ListViewItem(eventItem.EventId);
                        listViewItem.SubItems.Add(eventItem.Timestamp);
                        listViewItem.SubItems.Add(eventItem.EventSource);
                        listViewItem.SubItems.Add(eventItem.Message);
                        this.listviewEventLog.Items.Add(listViewItem);
                    }
                    catch (Exception exception)
                    {
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void listviewEventLog_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Copy to clipboard
                var clipboardTextSb = new System.Text.StringBuilder();

                // Each selected row becomes a line of asterisks and four labelled lines; e.g. two
                // selected rows give ten lines.
                for (int index = 0; index < this.listviewEventLog.SelectedItems.Count; index++)
                {
                    // A failing row is logged and the loop continues with the next one.
                    try
                    {
                        clipboardTextSb.AppendLine("***************************************************************");
                        clipboardTextSb.AppendLine(Resources.EventID + this.listviewEventLog.SelectedItems[index].SubItems[0].Text.ToString(CultureInfo.InvariantCulture));
                        clipboardTextSb.AppendLine(Resources.TimeStamp + this.listviewEventLog.SelectedItems[index].SubItems[1].Text.ToString(CultureInfo.InvariantCulture));
                        clipboardTextSb.AppendLine(Resources.EventSource + this.listviewEventLog.SelectedItems[index].SubItems[2].Text.ToString(CultureInfo.InvariantCulture));
                        clipboardTextSb.AppendLine(Resources.Message + this.listviewEventLog.SelectedItems[index].SubItems[3].Text.ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception exception)
                    {
                        EasyPCDiagnosticsLogger.Log(exception.Message.ToString(CultureInfo.InvariantCulture), EasyPCDiagnosticsLogType.Error);
                    }
                }

                Clipboard.SetDataObject(clipboardTextSb.ToString());
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message.ToString(CultureInfo.InvariantCulture), EasyPCDiagnosticsLogType.Error);
            }
        }

        private void listviewEventLog_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only the left button counts, and only the first selected row is shown; other
            // selected rows are ignored.
            if (e.Button == MouseButtons.Left && this.listviewEventLog.SelectedItems.Count > 0)
            {
                var eventStatus = new System.Text.StringBuilder();

                try
                {
                    eventStatus.AppendLine(Resources.EventID + this.listviewEventLog.SelectedItems[0].SubItems[0].Text.ToString(CultureInfo.InvariantCulture));
                    eventStatus.AppendLine(Resources.TimeStamp + this.listviewEventLog.SelectedItems[0].SubItems[1].Text.ToString(CultureInfo.InvariantCulture));
                    eventStatus.AppendLine(Resources.EventSource + this.listviewEventLog.SelectedItems[0].SubItems[2].Text.ToString(CultureInfo.InvariantCulture));
                    eventStatus.AppendLine(Resources.Message + this.listviewEventLog.SelectedItems[0].SubItems[3].Text.ToString(CultureInfo.InvariantCulture));

                    var dlg = new EASYPCDiagnosticsEventLogForm { EventMessage = eventStatus.ToString(), StartPosition = FormStartPosition.CenterParent };
                    // ShowDialog blocks until the user closes the dialog, so BringToFront runs
                    // only afterwards.
                    dlg.ShowDialog();
                    dlg.BringToFront();
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message.ToString(CultureInfo.InvariantCulture), EasyPCDiagnosticsLogType.Error);
                }
            }
        }
    }
}
