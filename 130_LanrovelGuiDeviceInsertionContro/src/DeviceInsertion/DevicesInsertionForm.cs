using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls.Files;
using Lanrovel.Gui.DeviceInsertionControls.Properties;

namespace Lanrovel.Gui.DeviceInsertionControls.DeviceInsertion
{
    /// <summary>
    /// The dialog that inserts devices into the project as its layout asks (in no part, written
    /// from its caller, EASY Starter's Open command): the page of device files where the layout
    /// shows it, the insert button under the layout's text, and the size kept in the configuration.
    /// </summary>
    public class DevicesInsertionForm : Form
    {
        private readonly IDevicesInsertionLayout layout;
        private readonly IDeviceInsertionControl insertionControl;
        private readonly Button insert = new Button { Dock = DockStyle.Right };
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
            this.Width = configuration?.GetValue(layout.OptionWidthName, layout.DefaultWidth) ?? layout.DefaultWidth;
            this.Height = configuration?.GetValue(layout.OptionHeightName, 200) ?? 200;

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(this.insert);
            buttons.Controls.Add(this.cancel);
            buttons.Controls.Add(this.stayOpened);
            if (layout.ShowOfflineFromFiles)
            {
                this.insertionControl = new SelectFileControl { Dock = DockStyle.Top };
                this.Controls.Add(this.insertionControl.Control);
                this.insertionControl.InsertionStateChanged += (sender, e) => this.UpdateInsert();
                this.insertionControl.InsertionFinished += this.OnInsertionFinished;
            }

            this.Controls.Add(buttons);
            this.AcceptButton = this.insert;
            this.CancelButton = this.cancel;
            this.insert.Click += (sender, e) => this.insertionControl?.StartInsertDevices(this.stayOpened.Checked);
            this.UpdateInsert();
        }

        /// <summary>Gets the page that inserts the devices.</summary>
        public IDeviceInsertionControl InsertionControl => this.insertionControl;

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.insertionControl != null && this.insertionControl.InsertingDevices() && !this.insertionControl.DoCancel())
            {
                e.Cancel = true;
                return;
            }

            this.insertionControl?.Closing();
            var configuration = SystemManager.GetService<IConfiguration>();
            configuration?.SetValue(StorageOption.ApplicationUser, this.layout.OptionWidthName, this.Width);
            configuration?.SetValue(StorageOption.ApplicationUser, this.layout.OptionHeightName, this.Height);
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.insertionControl?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void UpdateInsert()
        {
            this.insert.Enabled = this.insertionControl != null && this.insertionControl.IsInsertEnabled && !this.insertionControl.InsertingDevices();
        }

        /// <summary>Closes the dialog once the devices are in, unless it is to stay open.</summary>
        private void OnInsertionFinished(object sender, InsertionFinishedEventArgs e)
        {
            this.UpdateInsert();
            if (!e.HasError && !this.stayOpened.Checked)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
