/*
 * Lets the user choose between a channel's own scan and a typed list of addresses, and turns that
 * choice into connections for the channel. Typing checks the Address option. That unchecks Browse,
 * whose CheckedChanged raises InsertionStateChanged with CurrentState. CreateConnections and
 * GetConnectionInformation read the typed text each time they are called. SaveSettings and
 * RestoreSettings keep that text under the key Id + ".Addresses".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.Gui.DeviceInsertion.Common.ChannelDetailControls
{
    /// <summary>
    /// The details of one connection kind on the online insertion page (written from its callers):
    /// the addresses to look for devices at, typed by the user and kept in the configuration under
    /// the connection's id. Without addresses, or with browsing chosen, the channel's own scan
    /// gives the connections.
    /// </summary>
    public class ChannelDetailControl : UserControl
    {
        private readonly TextBox addresses = new TextBox { Dock = DockStyle.Top };
        private readonly RadioButton browse = new RadioButton { Dock = DockStyle.Top, Text = "Browse", Checked = true };
        private readonly RadioButton enter = new RadioButton { Dock = DockStyle.Top, Text = "Address" };

        public ChannelDetailControl(string id)
        {
            this.Id = id;
            this.Controls.Add(this.addresses);
            this.Controls.Add(this.enter);
            // Docked controls are laid out from the last added, so browse sits topmost, then
            // enter, then the text box.
            this.Controls.Add(this.browse);
            // Both radio buttons share this control, so checking enter unchecks browse. Clearing
            // the text unchecks enter without rechecking browse, which is why CreateConnections
            // also tests for an empty address list.
            this.addresses.TextChanged += (sender, e) => this.enter.Checked = this.addresses.Text.Length > 0;
            // CheckedChanged fires both when browse gains and when it loses the check, so a switch
            // either way notifies the page.
            this.browse.CheckedChanged += (sender, e) => this.OnInsertionStateChanged();
        }

        public event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        public string Id { get; }

        public bool IsBrowseRadioButtonChecked => this.browse.Checked;

        /// <summary>Gets the addresses typed, separated by commas, semicolons or blanks.</summary>
        public IList<string> Addresses
        {
            get { return this.addresses.Text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
            // The ", " separator splits back into the same entries, and the new text raises
            // TextChanged like typing.
            set { this.addresses.Text = string.Join(", ", value); }
        }

        public virtual DeviceInsertionState CurrentState => new DeviceInsertionState(DialogState.DescriptionText, this.IsBrowseRadioButtonChecked ? "Browse" : "Insert");

        public virtual ReadOnlyCollection<IConnection> CreateConnections(IChannel channel)
        {
            var communication = SystemManager.GetService<ICommunication>();
            if (this.IsBrowseRadioButtonChecked || this.Addresses.Count == 0)
            {
                // With browse chosen or no address typed, the channel's own list of connections is
                // used.
                return communication.GetAvailableConnections(channel);
            }

            // An address whose connection fails (HasError) is dropped silently, so typed addresses
            // can still yield an empty collection.
            return new ReadOnlyCollection<IConnection>(this.Addresses.Select(address => communication.CreateConnection(channel, address)).Where(result => !result.HasError).Select(result => result.ResultObject).ToList());
        }

        public virtual ConnectionInformation GetConnectionInformation(IChannel channel)
        {
            // The first typed address names the connection; with none typed, the control's Id
            // does.
            return new ConnectionInformation(this.Addresses.FirstOrDefault() ?? this.Id, channel.Id);
        }

        public virtual void SaveSettings(IConfiguration configuration)
        {
            // For Id "Can" the text is kept under "Can.Addresses"; a null configuration stores
            // nothing.
            configuration?.SetValue(StorageOption.Global, this.Id + ".Addresses", this.addresses.Text);
        }

        public virtual void RestoreSettings(IConfiguration configuration)
        {
            if (configuration != null)
            {
                // A non-empty restored text checks the Address option through TextChanged.
                this.addresses.Text = configuration.GetValue(this.Id + ".Addresses", string.Empty);
            }
        }

        protected void OnInsertionStateChanged()
        {
            this.InsertionStateChanged?.Invoke(this, new DialogStateChangedEventsArgs(this.CurrentState));
        }
    }
}
