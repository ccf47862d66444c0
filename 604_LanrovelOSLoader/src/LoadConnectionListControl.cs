/*
 * Fills a list with the ids of the connections available on the entry's channel and, on Next,
 * stores the chosen id back into the entry. Next is enabled exactly while an item is selected,
 * because the SelectedIndexChanged handler sets it. A preselection made by Init can therefore
 * offer Next without a click.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The connection list page: the connections the chosen channel finds after the update, of
    /// which the user selects one.
    /// </summary>
    internal class LoadConnectionListControl : UserControl
    {
        private readonly IMyWizardEntry entry;
        private readonly ListBox connectionList = new ListBox();

        public LoadConnectionListControl(IMyWizardEntry entry)
        {
            this.entry = entry;
            this.Dock = DockStyle.Fill;
            this.connectionList.Dock = DockStyle.Fill;
            // Fires for user clicks and for the programmatic selection in Init alike.
            this.connectionList.SelectedIndexChanged += (sender, e) =>
            {
                this.entry.ShowNextButton = this.connectionList.SelectedItem != null;
                Main.Controller?.RefreshNavigationButtons();
            };
            this.Controls.Add(this.connectionList);
        }

        /// <summary>
        /// Lists the connections of the page's channel (its first communication setting); the
        /// current connection is selected.
        /// </summary>
        public void Init(IFirmware firmware)
        {
            this.connectionList.Items.Clear();
            var communication = SystemManager.GetService<ICommunication>();
            // A setting that is not a string, or a missing communication service, gives no
            // channel.
            var channel = this.entry.CommSetting1 is string channelName && communication != null
                ? CommunicationHelper.GetChannel(SystemManager.GetService<ICommunicationAdapterPool>(), channelName)
                : null;
            if (channel == null)
            {
                // The list stays empty, so nothing can be selected.
                return;
            }

            foreach (var connection in communication.GetAvailableConnections(channel))
            {
                this.connectionList.Items.Add(connection.Id);
            }

            // A stored id that is not in the list gives null from FirstOrDefault, and nothing is
            // selected.
            this.connectionList.SelectedItem = this.connectionList.Items.Cast<string>().FirstOrDefault(id => id == this.entry.ConnectionId);
        }

        public void PersistDataByNext()
        {
            // Without a selection the entry keeps its previous id.
            if (this.connectionList.SelectedItem is string connectionId)
            {
                this.entry.ConnectionId = connectionId;
            }
        }
    }
}
