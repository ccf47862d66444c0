using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The preparation page: how to connect the device for the chosen download connection, and a
    /// grid in which the channel and the address of the device are chosen.
    /// </summary>
    internal class PreparationControl : UserControl
    {
        private const int ChannelColumn = 0;
        private const int AddressColumn = 1;

        private readonly IMyWizardEntry entry;
        private readonly Label stepsLabel = new Label();
        private readonly Label warningLabel = new Label();
        private readonly DataGridView connectionGrid = new DataGridView();

        public PreparationControl(IMyWizardEntry entry)
        {
            this.entry = entry;
            this.Dock = DockStyle.Fill;
            this.stepsLabel.Dock = DockStyle.Top;
            this.stepsLabel.Height = 60;
            this.warningLabel.Dock = DockStyle.Bottom;
            this.warningLabel.ForeColor = System.Drawing.Color.Red;
            this.connectionGrid.Dock = DockStyle.Fill;
            this.connectionGrid.AllowUserToAddRows = false;
            this.connectionGrid.Columns.Add(new DataGridViewComboBoxColumn { Name = "Channel", HeaderText = "Channel", Width = 200 });
            this.connectionGrid.Columns.Add("Address", "Address");
            this.connectionGrid.CellValueChanged += (sender, e) => this.CheckInput();
            this.Controls.Add(this.connectionGrid);
            this.Controls.Add(this.stepsLabel);
            this.Controls.Add(this.warningLabel);
        }

        /// <summary>
        /// Shows the connection steps for the firmware and one row with the available channels;
        /// an address entered before is kept.
        /// </summary>
        public void SetupDataGridView(IFirmware firmware)
        {
            this.warningLabel.Text = string.Empty;
            this.stepsLabel.Text = CommunicationHelper.ConnectionText(this.entry.DownloadConnection, firmware);
            var channelColumn = (DataGridViewComboBoxColumn)this.connectionGrid.Columns[ChannelColumn];
            channelColumn.Items.Clear();
            var pool = SystemManager.GetService<ICommunicationAdapterPool>();
            if (pool != null)
            {
                channelColumn.Items.AddRange(pool.GetAvailableChannels().Select(channel => (object)channel.Name).ToArray());
            }

            if (this.connectionGrid.Rows.Count == 0)
            {
                this.connectionGrid.Rows.Add(channelColumn.Items.Count > 0 ? channelColumn.Items[0] : null, this.entry.ConnectionId);
            }

            this.CheckInput();
        }

        /// <summary>
        /// Hands the chosen channel (as the first communication setting) and address to the page.
        /// </summary>
        public void PersistDataByNext()
        {
            if (this.connectionGrid.Rows.Count == 0)
            {
                return;
            }

            var row = this.connectionGrid.Rows[0];
            this.entry.CommSetting1 = row.Cells[ChannelColumn].Value as string;
            this.entry.ConnectionId = row.Cells[AddressColumn].Value as string;
        }

        public void ShowWarningMessageForFileSystemFolder(string message)
        {
            this.warningLabel.Text = message;
        }

        /// <summary>
        /// Next is offered once a channel and an address are given.
        /// </summary>
        private void CheckInput()
        {
            var row = this.connectionGrid.Rows.Count > 0 ? this.connectionGrid.Rows[0] : null;
            this.entry.ShowNextButton = row != null
                && !string.IsNullOrEmpty(row.Cells[ChannelColumn].Value as string)
                && !string.IsNullOrEmpty(row.Cells[AddressColumn].Value as string);
            Main.Controller?.RefreshNavigationButtons();
        }
    }
}
