using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Model.Device;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Page control of the device selection: searches the channels of the registered
    /// communication adapters for connections, identifies the device behind each and lists the
    /// devices found. The chosen device and its connection go to the page.
    /// </summary>
    internal class DeviceSelectionControl : UserControl
    {
        private readonly DeviceSelection entry;
        private readonly ListView deviceList = new ListView();
        private readonly Button searchButton = new Button();
        private readonly List<KeyValuePair<IDevice, IConnection>> found = new List<KeyValuePair<IDevice, IConnection>>();

        public DeviceSelectionControl(DeviceSelection deviceSelection)
        {
            entry = deviceSelection;
            deviceList.Dock = DockStyle.Fill;
            deviceList.View = View.Details;
            deviceList.FullRowSelect = true;
            deviceList.MultiSelect = false;
            deviceList.Columns.Add("Device", 260);
            deviceList.Columns.Add("Connection", 300);
            deviceList.SelectedIndexChanged += (s, e) =>
            {
                entry.ShowNextButton = deviceList.SelectedIndices.Count == 1;
                Main.Controller?.RefreshNavigationButtons();
            };
            searchButton.Text = "Search";
            searchButton.Dock = DockStyle.Bottom;
            searchButton.Click += (s, e) => Search();
            Controls.Add(deviceList);
            Controls.Add(searchButton);
        }

        /// <summary>The devices found by the last search.</summary>
        public IList<KeyValuePair<IDevice, IConnection>> Devices => found;

        /// <summary>Shows the page; searches when nothing was found yet or a new search is forced.</summary>
        public void Init()
        {
            if (found.Count == 0 || entry.DeviceListForceReset)
            {
                entry.DeviceListForceReset = false;
                Search();
            }
        }

        /// <summary>Selects the device at index (for the command line and tests).</summary>
        public void Select(int index)
        {
            deviceList.Items[index].Selected = true;
        }

        /// <summary>Hands the selected device and its connection to the page when going on.</summary>
        public void PersistDataByNext(bool next)
        {
            if (!next || deviceList.SelectedIndices.Count != 1)
            {
                return;
            }

            var selected = found[deviceList.SelectedIndices[0]];
            entry.Device = selected.Key;
            entry.Connection = new ReadOnlyCollection<IConnection>(new List<IConnection> { selected.Value });
        }

        /// <summary>
        /// Opens every available channel, identifies the device behind each of its connections
        /// and lists those identified.
        /// </summary>
        public void Search()
        {
            found.Clear();
            deviceList.Items.Clear();
            var status = Main.StatusBar != null ? new StatusBarHelper(Main.StatusBar) : null;
            status?.StatusOnOff(true, searchButton.Text);
            var communication = SystemManager.GetService<ICommunication>();
            var pool = SystemManager.GetService<ICommunicationAdapterPool>();
            var identification = SystemManager.GetService<IIdentification>();
            var applicationLogic = SystemManager.GetService<IApplicationLogic>();
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            if (communication != null && pool != null && identification != null && applicationLogic != null)
            {
                foreach (IChannel channel in pool.GetAvailableChannels())
                {
                    if (communication.Open(channel).HasError)
                    {
                        continue;
                    }

                    foreach (IConnection connection in communication.GetAvailableConnections(channel))
                    {
                        if (communication.Open(connection).HasError || applicationLogic.IsConnectionInUse(connection))
                        {
                            continue;
                        }

                        var result = identification.Identify(connection, null);
                        if (result.ResponseReceived && result.SelectedDescription != null)
                        {
                            IDevice device = applicationLogic.CreateDevice(result);
                            connectionManager?.Connect(device, connection);
                            found.Add(new KeyValuePair<IDevice, IConnection>(device, connection));
                            deviceList.Items.Add(new ListViewItem(new[] { device.DisplayName, connection.Id }));
                        }
                    }
                }
            }

            status?.StatusOnOff(false, string.Empty);
        }
    }
}
