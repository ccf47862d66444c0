using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>
    /// The communication path of an offline device, chosen among the connections the online
    /// insertion page offers (in no part, written from the extras view models and views, its
    /// callers): Load lists them and selects the one stored for the device, a selection is stored
    /// with the device's offline data, Unload releases them.
    /// </summary>
    public class SelectConnectionViewModel : BindableObject
    {
        private readonly IDevice device;
        private List<Connection> connections = new List<Connection>();
        private string selectedConnection;

        public SelectConnectionViewModel(IDevice device)
        {
            this.device = device;
        }

        /// <summary>Gets the texts of the connections offered.</summary>
        public IList<string> Connections => this.connections.Select(connection => connection.Text).ToList();

        /// <summary>Gets or sets the text of the connection chosen; null removes the stored path.</summary>
        public string SelectedConnection
        {
            get
            {
                return this.selectedConnection;
            }

            set
            {
                var connection = this.connections.FirstOrDefault(candidate => candidate.Text == value);
                this.selectedConnection = connection?.Text;
                var facade = SystemManager.GetService<IOfflineFrameFacade>();
                if (connection == null)
                {
                    facade.RemoveConnectionInformation(this.device);
                }
                else
                {
                    facade.StoreConnectionInformation(this.device, connection.GetConnectionInformation());
                }

                this.OnPropertyChanged();
            }
        }

        public void Load()
        {
            this.Unload();
            this.connections = Connection.CreateConnectionList(true);
            var stored = SystemManager.GetService<IOfflineFrameFacade>().GetConnectionInformation(this.device);
            this.selectedConnection = stored == null ? null : this.connections.FirstOrDefault(connection => connection.Channel.Id == stored.ChannelId && connection.GetConnectionInformation().ConnectionId == stored.ConnectionId)?.Text;
            this.OnPropertyChanged(nameof(this.Connections));
            this.OnPropertyChanged(nameof(this.SelectedConnection));
        }

        public void Unload()
        {
            this.connections.ForEach(connection => connection.Dispose());
            this.connections = new List<Connection>();
        }
    }
}
