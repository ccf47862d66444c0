/*
 * Hosts one tab for each offline insertion page the layout turns on, with insert, cancel and
 * stay-open controls below. The insert button acts on the page of the selected tab. It is enabled
 * from that page's IsInsertEnabled and InsertingDevices whenever the tab or any page's state
 * changes. A finished insertion closes the dialog with OK unless it failed or stay-open is
 * checked. On closing, the window size is written back to the configuration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls.Descriptions;
using Lanrovel.Gui.DeviceInsertionControls.Files;
using Lanrovel.Gui.DeviceInsertionControls.Properties;

namespace Lanrovel.Gui.DeviceInsertionControls.DeviceInsertion
{
    /// <summary>
    /// The dialog that inserts devices into the project as its layout asks (in no part, written
    /// from its callers, EASY Starter's Open and Add device commands): a tab for each offline page
    /// the layout shows (device descriptions, device files), the insert button under the layout's
    /// text acting on the chosen tab, and the size kept in the configuration.
    /// </summary>
    public class DevicesInsertionForm : Form
    {
        /// <summary>
        /// Kept for the width and height option names written when the form closes.
        /// </summary>
        private readonly IDevicesInsertionLayout layout;
        private readonly TabControl pages = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Index i here is the page on tab i, since AddPage adds to both together; InsertionControl
        /// depends on that.
        /// </summary>
        private readonly List<IDeviceInsertionControl> insertionControls = new List<IDeviceInsertionControl>();
        private readonly Button insert = new Button { Dock = DockStyle.Right };
        /// <summary>
        /// Clicking it closes a modal dialog with Cancel through its DialogResult.
        /// </summary>
        private readonly Button cancel = new Button { Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        private readonly CheckBox stayOpened = new CheckBox { Dock = DockStyle.Left, AutoSize = true };

        public DevicesInsertionForm(IDevicesInsertionLayout layout)
        {
            this.layout = layout;
            this.Text = layout.Title;
            this.insert.Text = layout.InsertButtonText;
            this.cancel.Text = Resources.Cancel;
            this.stayOpened.Text = Resources.StayOpened;
            this.stayOpened.Visible = layout.StayOpenedEnabled;
            var configuration = SystemManager.GetService<IConfiguration>();
            // Without a configuration service, the layout's default width and a height of 200 are
            // used.
            this.Width = configuration?.GetValue(layout.OptionWidthName, layout.DefaultWidth) ?? layout.DefaultWidth;
            this.Height = configuration?.GetValue(layout.OptionHeightName, 200) ?? 200;

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(this.insert);
            // Docked controls are laid out from the last added, so cancel sits at the far right
            // with insert to its left.
            buttons.Controls.Add(this.cancel);
            buttons.Controls.Add(this.stayOpened);
            if (layout.ShowOfflineFromPackages)
            {
                // Tabs appear in the order added: descriptions first, then files.
                this.AddPage(new SelectDescriptionControl { Dock = DockStyle.Fill }, Resources.DeviceDescriptions);
            }

            if (layout.ShowOfflineFromFiles)
            {
                // Docked to the top, the file page keeps the 30-pixel height it sets itself.
                this.AddPage(new SelectFileControl { Dock = DockStyle.Top }, Resources.DeviceFiles);
            }

            // Switching tabs makes the button follow the newly selected page.
            this.pages.SelectedIndexChanged += (sender, e) => this.UpdateInsert();
            this.Controls.Add(this.pages);
            // The button panel is added after the tab control, so it docks first at the bottom and
            // the tab control fills what remains.
            this.Controls.Add(buttons);
            this.AcceptButton = this.insert;
            this.CancelButton = this.cancel;
            // The stay-open choice goes to the page; with no tabs, InsertionControl is null and
            // nothing happens.
            this.insert.Click += (sender, e) => this.InsertionControl?.StartInsertDevices(this.stayOpened.Checked);
            // A fresh page has nothing chosen, so the button starts disabled, as it does when
            // there are no tabs.
            this.UpdateInsert();
        }

        /// <summary>Gets the page of the chosen tab, which inserts the devices.</summary>
        public IDeviceInsertionControl InsertionControl => this.pages.SelectedIndex < 0 ? null : this.insertionControls[this.pages.SelectedIndex];

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing is refused only while the selected page is inserting and its DoCancel
            // declines.
            if (this.InsertionControl != null && this.InsertionControl.InsertingDevices() && !this.InsertionControl.DoCancel())
            {
                e.Cancel = true;
                return;
            }

            // Every page is told, not just the selected one.
            this.insertionControls.ForEach(control => control.Closing());
            var configuration = SystemManager.GetService<IConfiguration>();
            // The size is saved however the dialog closes, Cancel included.
            configuration?.SetValue(StorageOption.ApplicationUser, this.layout.OptionWidthName, this.Width);
            configuration?.SetValue(StorageOption.ApplicationUser, this.layout.OptionHeightName, this.Height);
            base.OnFormClosing(e);
        }

        private void AddPage(IDeviceInsertionControl insertionControl, string text)
        {
            var page = new TabPage(text);
            page.Controls.Add(insertionControl.Control);
            this.pages.TabPages.Add(page);
            this.insertionControls.Add(insertionControl);
            // Any page's change triggers this, but UpdateInsert looks only at the selected page.
            insertionControl.InsertionStateChanged += (sender, e) => this.UpdateInsert();
            insertionControl.InsertionFinished += this.OnInsertionFinished;
        }

        private void UpdateInsert()
        {
            // Example: a file page with "a.xml" typed and no insertion running enables the button;
            // an empty page or one mid-insertion disables it.
            this.insert.Enabled = this.InsertionControl != null && this.InsertionControl.IsInsertEnabled && !this.InsertionControl.InsertingDevices();
        }

        /// <summary>Closes the dialog once the devices are in, unless it is to stay open.</summary>
        private void OnInsertionFinished(object sender, InsertionFinishedEventArgs e)
        {
            // Re-evaluated first, so a failed or kept-open insertion leaves the button usable
            // again.
            this.UpdateInsert();
            if (!e.HasError && !this.stayOpened.Checked)
            {
                this.DialogResult = DialogResult.OK;
                // Close also ends a dialog shown without ShowDialog, where setting DialogResult
                // alone does not.
                this.Close();
            }
        }
    }
}
