/*
 * Implements a page of the online device insertion dialog where the user picks one connection from
 * a grid, narrowed by a PC-side combo box and a device-side combo box. Initialize fills the grid
 * and both combos from Connection.CreateConnectionList, restores the stored choices and filters
 * the rows. Changing a combo hides grid rows that don't match and rebuilds the other combo from
 * the recorded PC/device pairs. Selecting a row makes it the SelectedConnection, which swaps the
 * channel detail control shown in panelBoxDetails and relays that connection's insertion state to
 * the host. The internallyUpdating flag stops the combo handler from reacting while the code
 * itself changes combo selections.
 */
namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Common.Resources;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Configuration.Contracts.Model;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Gui.DeviceInsertion.Common;
    using Lanrovel.Gui.DeviceInsertion.Common.ChannelDetailControls;
    using Lanrovel.Gui.DeviceInsertionControls.Properties;
    using Lanrovel.Gui.DeviceInsertionControls.Online.ChannelDetailControls;
    using Lanrovel.Gui.GraphicsToolbox;
    using Lanrovel.GuiToolbox.EditControls.IPAddress;

    /// <summary>
    /// Provides a dialog page for the selection of various devices.
    /// </summary>
    public class AddOnlineDevicePage : OnlineInsertionPage
    {
        /// <summary>
        /// Provides an item of the connection combo boxes.
        /// </summary>
        private class ConnectionComboBoxItem
        {
            /// <summary>
            /// Stores the connection Id.
            /// </summary>
            private readonly ConnectionId connectionId;

            /// <summary>
            /// Stores the connection name of the item.
            /// </summary>
            private readonly string connectionName;

            /// <summary>
            /// Initializes a new instance of the <see cref="ConnectionComboBoxItem"/> class.
            /// </summary>
            public ConnectionComboBoxItem(ConnectionId connectionId)
            {
                this.connectionId = connectionId;
                // The resource key is built from the enum's integer value, so a ConnectionId whose
                // value is 3 looks up "Connection_3"; if the resource is missing,
                // ResourceManager.GetString returns null and the item's text is null.
                this.connectionName = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.ResourceManager.GetString(
                    string.Format(CultureInfo.InvariantCulture, "Connection_{0}", (int)connectionId));
            }

            /// <summary>
            /// Gets the connection ID.
            /// </summary>
            public ConnectionId ConnectionId
            {
                get
                {
                    return this.connectionId;
                }
            }

            /// <summary>
            /// This function returns the name of the item as string representation of this object.
            /// </summary>
            public override string ToString()
            {
                // The ComboBox uses this string as the item's display text.
                return this.connectionName;
            }
        }

        /// <summary>
        /// Definition of the tracing component.
        /// </summary>
        private ITracing tracing;

        /// <summary>
        /// Provides a row in the grid that is displayed when no connection is available.
        /// </summary>
        private DataGridViewRow emptyListRow;

        /// <summary>
        /// Flag if update is processing internally.
        /// </summary>
        private bool internallyUpdating;

        /// <summary>
        /// Holds one PC/device id pair for each inserted connection, with duplicates allowed;
        /// FilterComboBox reads these pairs to decide which ids the opposite combo may still offer.
        /// </summary>
        private readonly List<ValidComboboxCombination> validComboboxCombinations =
            new List<ValidComboboxCombination>();

        /// <summary>
        /// These four display names are compared case-insensitively with the bus server label in
        /// ShowChannelDetails to decide whether the info icon is shown.
        /// </summary>
        private readonly string opcChannelName = "OPC Ethernet Server";
        private readonly string tcpIpChannelName = "EASY TCP/IP";
        private readonly string opcUaChannelName = "EASY OPC UA";
        private readonly string adsEthercatChannelName = "EASY ADS EtherCAT";

        /// <summary>
        /// Holds the product of every factor passed to ScaleControl, so two scalings of 1.25 leave
        /// 1.5625 on each axis.
        /// </summary>
        private SizeF currentScaleFactor = new SizeF(1, 1);
        private Connection selectedConnection;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblBusServer;
        private Lanrovel.GuiToolbox.PanelBoxControl panelBoxSlection;
        private System.Windows.Forms.ComboBox comboBoxPC;
        private System.Windows.Forms.ComboBox comboBoxDevice;
        private System.Windows.Forms.PictureBox pictureBoxDevice;
        private System.Windows.Forms.PictureBox pictureBoxConverter;
        private System.Windows.Forms.PictureBox pictureBoxLaptop;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.Label label1;
        private Lanrovel.GuiToolbox.PanelBoxControl panelBoxDetails;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn cImage;
        private System.Windows.Forms.PictureBox pbTooltip;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lblChannel;
        private System.Windows.Forms.Label labelSoltanoInfo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Lanrovel.GuiToolbox.PanelBoxControl panelSoltanoStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddOnlineDevicePage"/> class.
        /// </summary>
        public AddOnlineDevicePage()
        {
            // The designer code has to run first, because the next lines read the label text it
            // loads from resources.
            this.InitializeComponent();

            var customizationService = SystemManager.GetService<ICustomization>();
            // Product names in the resource text are replaced through the customization service;
            // if that service is not available, the label text becomes null instead of keeping the
            // raw text.
            this.labelSoltanoInfo.Text = (customizationService != null)
                                         ? customizationService.ReplaceProductNames(this.labelSoltanoInfo.Text)
                                         : null;
        }

        #region Events

        /// <summary>
        /// Raised from grid_SelectionChanged with the IP validity of the selected connection's
        /// detail control, and with true whenever there is no connection to check.
        /// </summary>
        public event EventHandler<IpAddressValidityChangedEventArgs> IpAddressValidityChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets if the creation of a specific connection should be forced.
        /// </summary>
        [Browsable(true)]
        [Description("Restrict the selection to a single connection")]
        public bool RestrictSingleConnection { get; set; }

        /// <summary>
        /// Gets if the browse radio button within a TcpIpWithCredentialsChannelDetailControl is checked.
        /// </summary>
        public bool IsBrowseRadioButtonChecked
        {
            get
            {
                // Only the first control in the details panel is inspected; ShowChannelDetails
                // keeps at most one control there.
                if (this.panelBoxDetails.Controls.Count > 0)
                {
                    var controlAsOpcEthernetChannelDetailControl = this.panelBoxDetails.Controls[0] as OpcEthernetChannelDetailControl;
                    if (controlAsOpcEthernetChannelDetailControl != null)
                    {
                        return controlAsOpcEthernetChannelDetailControl.IsBrowseRadioButtonChecked;
                    }

                    var controlAsTcpIpWithCredentialsChannelDetailControl = this.panelBoxDetails.Controls[0] as TcpIpWithCredentialsChannelDetailControl;
                    if (controlAsTcpIpWithCredentialsChannelDetailControl != null)
                    {
                        return controlAsTcpIpWithCredentialsChannelDetailControl.IsBrowseRadioButtonChecked;
                    }
                }

                // Any other detail control type, or an empty panel, counts as not checked.
                return false;
            }
        }

        /// <summary>
        /// Gets the selected connection.
        /// </summary>
        internal Connection SelectedConnection
        {
            get
            {
                return this.selectedConnection;
            }

            set
            {
                // SelectedConnection belongs to this page, ChannelDetailControl belongs to selectedConnection, so ToCheckedApplyChanges, InsertionStateChanged and CurrentState, should be changed according to the control
                // There are two different usage patchs: 1. change ChannelDetailControl of Connection 2. Connection itself which is implemented different in CreateConnections and CreateOnlineNodesWithoutConnection
                // If used 1. We have to save the connection for future use, therefore take connection from the view and save it and after modification copy it back
                // If used 2. Connection of view and selected connection are the same, so no ned to notify outer because it automatically use it
                // If notify outside with InsertionStateChanged or AllowChange_changed then the connection is killed by the outside or when we kill outside connection then the new connection has no ChannelDetailControl
                // Event is only fired if the checked control is the real control so if we create a new connection for check we must create a real control
                if (this.selectedConnection?.ChannelDetailControl != null)
                {
                    // The handler is removed from the outgoing detail control, so a detail control
                    // that is no longer shown cannot push its state to this page.
                    this.selectedConnection.ChannelDetailControl.InsertionStateChanged -= this.ChannelDetailControlOnInsertionStateChanged;
                }

                this.selectedConnection = value;

                if (this.selectedConnection?.ChannelDetailControl != null)
                {
                    // The new detail control's current state is pushed out at once, so the host
                    // updates its buttons without waiting for the control to raise an event.
                    this.selectedConnection.ChannelDetailControl.InsertionStateChanged += this.ChannelDetailControlOnInsertionStateChanged;
                    DeviceInsertionState inList = this.selectedConnection.ChannelDetailControl.CurrentState;
                    this.OnInsertionStateChanged(new DialogStateChangedEventsArgs(inList));
                }

                this.selectedConnection = value;
                if (this.selectedConnection != null)
                {
                    // Removing the handler before adding it keeps the subscription single when the
                    // same connection is assigned again, which happens on every repeated row
                    // selection.
                    this.selectedConnection.InsertionStateChanged -= this.Connection_OnInsertionStateChangedEvent;
                    this.selectedConnection.InsertionStateChanged += this.Connection_OnInsertionStateChangedEvent;
                }
            }
        }

        /// <summary>
        /// Counts the number of visible and valid connections.
        /// </summary>
        public int VisibleValidConnectionCount
        {
            get
            {
                // The placeholder row has a null Tag, so it is never counted even while it is
                // visible.
                return this.grid.Rows.OfType<DataGridViewRow>().Count(row => row.Visible && row.Tag is Connection);
            }
        }

        private IConfiguration Configuration { get; set; }

        #endregion

        #region IInsertionDialogPage Members

        /// <summary>
        /// Gets the current state of the dialog.
        /// </summary>
        public DeviceInsertionState CurrentState
        {
            get
            {
                // With no connection selected, or none with a detail control, the page reports
                // Rejected so the insertion cannot go ahead.
                if (this.SelectedConnection?.ChannelDetailControl != null)
                {
                    return this.SelectedConnection.ChannelDetailControl.CurrentState;
                }

                return new DeviceInsertionState(DialogState.Rejected);
            }
        }
        #endregion IInsertionDialogPage Members

        #region Public Methods

        /// <summary>
        /// Initializes this page.
        /// </summary>
        public void Initialize(List<string> possibleConnectionList = null)
        {
            // The tracing instance must exist before RestoreSettings, which logs through it when
            // it fails.
            this.tracing = SystemManager.GetTracing(this);

            // Every collection is cleared, so calling Initialize again rebuilds the page from
            // scratch instead of adding duplicates.
            this.grid.Rows.Clear();
            this.comboBoxPC.Items.Clear();
            this.comboBoxDevice.Items.Clear();
            this.validComboboxCombinations.Clear();

            try
            {
                // While this flag is true, comboBox_SelectedValueChanged returns at once, so the
                // programmatic selections below don't start filtering halfway through.
                this.internallyUpdating = true;

                this.Configuration = SystemManager.GetService<IConfiguration>();

                // The All entry is added first, so index 0 of both combos is always All, and later
                // code falls back to that index.
                this.comboBoxPC.Items.Add(new ConnectionComboBoxItem(ConnectionId.All));
                this.comboBoxDevice.Items.Add(new ConnectionComboBoxItem(ConnectionId.All));

                this.InsertConnections(possibleConnectionList);

                // All is selected in both combos before the stored settings are applied, so All is
                // what remains when nothing stored matches.
                this.comboBoxPC.SelectedIndex = 0;
                this.comboBoxDevice.SelectedIndex = 0;

                // When a stored combo id matches, RestoreSettings goes through
                // SelectLastSelectedItemIfExist, which sets internallyUpdating back to false; in
                // that case the flag is already false when the next FilterConnections call runs.
                this.RestoreSettings();
                this.FilterConnections(this.comboBoxPC.SelectedItem as ConnectionComboBoxItem, this.comboBoxDevice.SelectedItem as ConnectionComboBoxItem);
            }
            finally
            {
                // The flag is cleared even if loading throws, otherwise the combos would stop
                // reacting to the user.
                this.internallyUpdating = false;
            }
        }

        /// <summary>
        /// Creates the actually selected node with the connection.
        /// </summary>
        /// <remarks>
        /// This function should only be called, when the insertion is performed.
        /// The returned connections are not owned by anyone else.
        /// </remarks>
        public ReadOnlyCollection<IConnection> CreateConnections()
        {
            if (this.SelectedConnection != null)
            {
                // The work is handed to the selected connection; the page itself builds nothing.
                return this.SelectedConnection.CreateConnections();
            }

            // With nothing selected, an empty collection is returned instead of null, so callers
            // can loop over it without a check.
            return new ReadOnlyCollection<IConnection>(new IConnection[0]);
        }

        /// <summary>
        /// Gets the connection information of the selected connection.
        /// </summary>
        public ConnectionInformation GetConnectionInformation()
        {
            if (this.SelectedConnection != null)
            {
                return this.SelectedConnection.GetConnectionInformation();
            }

            return null;
        }


        /// <summary>
        /// Saves settings.
        /// </summary>
        public void SaveSettings()
        {
            // With no configuration service nothing is stored, including the selected connection's
            // own settings.
            if (this.Configuration == null)
            {
                return;
            }

            var pcConnectionId = this.comboBoxPC.SelectedItem as ConnectionComboBoxItem;
            if (pcConnectionId != null)
            {
                // Combo choices are stored as the enum's integer value; RestoreSettings compares
                // the same integers.
                this.Configuration.SetValue(StorageOption.Global, "ConnectionSelect.PcConnection", (int)pcConnectionId.ConnectionId);
            }
            
            var deviceConnectionId = this.comboBoxDevice.SelectedItem as ConnectionComboBoxItem;
            if (deviceConnectionId != null)
            {
                this.Configuration.SetValue(StorageOption.Global, "ConnectionSelect.DeviceConnection", (int)deviceConnectionId.ConnectionId);
            }

            if (this.SelectedConnection != null)
            {
                // The connection's Id string is stored; RestoreSettings matches it against the Id
                // of each grid row's connection.
                this.Configuration.SetValue(StorageOption.Global, "ConnectionSelect.SelectedConnection", this.SelectedConnection.Id);
            }

            if (this.SelectedConnection != null)
            {
                this.SelectedConnection.SaveSettings();
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Restores settings.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                if (this.Configuration == null)
                {
                    return;
                }

                {
                    // The default is All, so on a first run, or when the key is missing, the
                    // combos stay at All.
                    var pcConnectionId = this.Configuration.GetValue("ConnectionSelect.PcConnection", (int)ConnectionId.All);
                    foreach (ConnectionComboBoxItem item in this.comboBoxPC.Items)
                    {
                        if ((int)item.ConnectionId == pcConnectionId)
                        {
                            this.comboBoxPC.SelectedItem = item;
                            // After the PC choice is restored, the device combo is narrowed to ids
                            // paired with it; its earlier selection is kept if it is still
                            // offered.
                            FilterComboBox(this.comboBoxPC, this.comboBoxDevice);
                            break;
                        }
                    }
                }

                {
                    var deviceConnectionId = this.Configuration.GetValue("ConnectionSelect.DeviceConnection", (int)ConnectionId.All);
                    foreach (ConnectionComboBoxItem item in this.comboBoxDevice.Items)
                    {
                        if ((int)item.ConnectionId == deviceConnectionId)
                        {
                            this.comboBoxDevice.SelectedItem = item;
                            // The device choice is applied to the list already narrowed by the PC
                            // step, and the PC combo is then narrowed in turn, so the final pair
                            // is one that a connection actually has.
                            FilterComboBox(this.comboBoxDevice, this.comboBoxPC);
                            break;
                        }
                    }
                }
                
                var selectedConnectionId = this.Configuration.GetValue("ConnectionSelect.SelectedConnection", string.Empty);
                // An empty string means no connection id was stored, and the grid keeps whatever
                // selection it has.
                if (!string.IsNullOrEmpty(selectedConnectionId))
                {
                    foreach (DataGridViewRow row in this.grid.Rows)
                    {
                        // Each row Tag is either a Connection or the placeholder's null, so the
                        // cast cannot fail and the null check skips the placeholder.
                        var connection = (Connection)row.Tag;
                        if (connection != null && selectedConnectionId == connection.Id)
                        {
                            this.Select(connection);
                            this.grid.CurrentCell = row.Cells[0];
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are traced and not rethrown, so a bad stored value leaves the page
                // usable with its defaults.
                this.tracing.Exception("RestoreSettings failed.", e);
            }
        }


        /// <summary>
        /// This method selects a specific connection.
        /// </summary>
        private void Select(Connection connection)
        {
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                // The connection is matched by reference against each row Tag; a null connection
                // matches no row.
                if (connection != null && row.Tag == connection)
                {
                    row.Selected = true;
                    // Setting CurrentCell also scrolls the grid so the row comes into view.
                    this.grid.CurrentCell = this.grid.Rows[row.Index].Cells[0]; // must be done, that grid row is scrolled
                }
            }

            // A null connection clears the selection, and ShowChannelDetails then empties the
            // details panel and the bus server label.
            this.SelectedConnection = connection;
            this.ShowChannelDetails(this.SelectedConnection);
        }

        private void ChannelDetailControlOnInsertionStateChanged(object sender, DialogStateChangedEventsArgs e)
        {
            // Forwards a state change of the selected detail control to the host; the
            // SelectedConnection setter attaches this handler only to the current detail control.
            this.OnInsertionStateChanged(e);
        }


        /// <summary>
        /// This method initializes the connections
        /// </summary>
        private void InsertConnections(List<string> possibleConnectionList = null)
        {
            // The placeholder row is added first, with a null Tag, and each connection row follows
            // it; FilterConnections hides the placeholder and shows it only when no connection row
            // stays visible.
            this.emptyListRow = new DataGridViewRow { Tag = null };
            this.emptyListRow.CreateCells(this.grid);
            this.emptyListRow.Cells[this.cImage.Index].Value = Resources.NoConnectionAvailable;
            this.grid.Rows.Add(this.emptyListRow);

            var connections = Connection.CreateConnectionList(this.RestrictSingleConnection, possibleConnectionList);
            foreach (var conn in connections)
            {
                this.InsertConnection(conn);
                // Every connection adds its pair, so the pairs list has one entry per connection
                // row, in grid order.
                this.validComboboxCombinations.Add(new ValidComboboxCombination(conn.PcConnectionId, conn.DeviceConnectionId));
            }

            // The status panel is shown when CheckConnectionList reports a problem with the list;
            // its second argument tells whether the caller passed a restricting list.
            this.panelSoltanoStatus.Visible = !Connection.CheckConnectionList(connections, possibleConnectionList != null);
        }

        private void Connection_OnInsertionStateChangedEvent(object sender, DialogStateChangedEventsArgs e)
        {
            // Only events from the currently selected connection are passed to the host; events
            // raised by any other connection are ignored.
            if (this.SelectedConnection.Equals((Connection)sender))
            {
                this.OnInsertionStateChanged(e);
            }
        }

        /// <summary>
        /// This method initializes a specific connection
        /// </summary>
        private void InsertConnection(Connection connection)
        {
            var gridRow = new DataGridViewRow { Tag = connection };
            // The row's single cell shows the connection text, and the Tag keeps the Connection
            // object that the selection code reads back.
            gridRow.CreateCells(this.grid, new object[] { connection.Text });
            this.grid.Rows.Add(gridRow);

            // Both combos offer only ids that occur in at least one connection, each id once.
            AddItemToComboBoxIfUnique(this.comboBoxPC, connection.PcConnectionId);
            AddItemToComboBoxIfUnique(this.comboBoxDevice, connection.DeviceConnectionId);
        }

        private static void AddItemToComboBoxIfUnique(ComboBox comboBox, ConnectionId connectionId)
        {
            // A linear scan by ConnectionId; the first item with the same id stops the insert.
            foreach (ConnectionComboBoxItem connectionComboBoxItem in comboBox.Items)
            {
                if (connectionComboBoxItem.ConnectionId == connectionId)
                {
                    return;
                }
            }

            comboBox.Items.Add(new ConnectionComboBoxItem(connectionId));
        }

        /// <summary>
        /// Filters connections by PC and device connections.
        /// </summary>
        private void FilterConnections(ConnectionComboBoxItem pcConnection, ConnectionComboBoxItem deviceConnection)
        {
            // firstVisibleConnection becomes the fallback selection; firstVisibleRow is set only
            // when the current selection is still among the visible rows.
            Connection firstVisibleConnection = null;
            DataGridViewRow firstVisibleRow = null;

            foreach (DataGridViewRow row in this.grid.Rows)
            {
                var connection = (Connection)row.Tag;
                if (connection == null)
                {
                    // The placeholder row is hidden here and shown again at the end only if no
                    // connection passed the filter.
                    row.Visible = false;
                    continue;
                }

                var visible = true;

                // A null item or the All entry does not filter; otherwise only rows whose PC id
                // equals the selection stay. With PC = A and device = All, only rows with
                // PcConnectionId A remain.
                if (pcConnection != null && pcConnection.ConnectionId != ConnectionId.All
                    && connection.PcConnectionId != pcConnection.ConnectionId)
                {
                    visible = false;
                }

                if (deviceConnection != null && deviceConnection.ConnectionId != ConnectionId.All
                    && connection.DeviceConnectionId != deviceConnection.ConnectionId)
                {
                    visible = false;
                }

                if (visible)
                {
                    if (firstVisibleConnection == null)
                    {
                        firstVisibleConnection = connection;
                    }

                    if (connection == this.SelectedConnection)
                    {
                        firstVisibleRow = row;
                    }
                }

                row.Visible = visible;
            }

            // If the current selection was filtered out, or there was none, the first visible
            // connection is selected; if no row is visible, null is selected and the details are
            // cleared.
            if (firstVisibleRow == null)
            {
                this.Select(firstVisibleConnection);
            }
            else if (!this.internallyUpdating)
            {
                // When the selection survives, it is kept and only scrolled to, and the scrolling
                // is skipped during internal updates.
                this.grid.FirstDisplayedScrollingRowIndex = firstVisibleRow.Index;
            }

            if (firstVisibleConnection == null)
            {
                this.emptyListRow.Visible = true;
            }
        }

        /// <summary>
        /// This method initializes the channel details and a warning tooltip.
        /// </summary>
        private void ShowChannelDetails(Connection connection)
        {
            // Clear channel details content
            while (this.panelBoxDetails.Controls.Count > 0)
            {
                // Each outgoing detail control saves its settings before it is removed, so values
                // entered for one connection are kept when the user switches to another.
                var channelDetailControl = this.panelBoxDetails.Controls[0] as ChannelDetailControl;
                if (channelDetailControl != null)
                {
                    channelDetailControl.SaveSettings(this.Configuration);
                }

                this.panelBoxDetails.Controls.Remove(this.panelBoxDetails.Controls[0]);
            }

            if (connection == null)
            {
                // With no connection, only the bus server label is cleared; the converter image
                // and the info icon keep their last state.
                this.lblBusServer.Text = "";
                return;
            }

            if (connection.HasAdapter)
            {
                this.pictureBoxConverter.Image = Icons_64x64.ic_converter_64x64;
            }
            else
            {
                this.pictureBoxConverter.Image = Icons_64x64.ic_no_converter_64x64;
            }

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            // The label text comes from the connection manager, and the following visibility check
            // compares against that display text, not against a type name.
            this.lblBusServer.Text = connectionManager.GetChannelDisplayText(connection.Channel);

            // Show the channel information button for OPC, TCP/IP, OPC UA and ADS EtherCAT
            this.pbTooltip.Visible = lblBusServer.Text.Equals(opcChannelName, StringComparison.InvariantCultureIgnoreCase) ||
                lblBusServer.Text.Equals(tcpIpChannelName, StringComparison.InvariantCultureIgnoreCase) ||
                lblBusServer.Text.Equals(opcUaChannelName, StringComparison.InvariantCultureIgnoreCase) ||
                lblBusServer.Text.Equals(adsEthercatChannelName, StringComparison.InvariantCultureIgnoreCase);
            
            var resources = new ComponentResourceManager(typeof(AddOnlineDevicePage));

            // Set the tool tip text depending on the channel type.
            if (connection.Channel.GetType().Name.Equals("OpcUaChannel"))
            {
                this.toolTip.SetToolTip(this.pbTooltip, Resource.OpcUaChannelIconTooltip);
            }
            else if (connection.Channel.GetType().Name.Equals("AdsLd2Channel"))
            {
                // If at a later point in time other connections are to be used, a second parameter has to be uses to access the correct connection.
                this.toolTip.SetToolTip(this.pbTooltip, Resource.ADSChannelIconTooltip);
            }
            else
            {
                // Use the same text, that is used in the content of the channel detail control itself.
                this.toolTip.SetToolTip(this.pbTooltip, resources.GetString("pbTooltip.ToolTip"));
            }
            
            // The detail control belongs to the connection and is reused whenever that connection
            // is shown again.
            var created = connection.ChannelDetailControl;
            
            // Initialize channel detail control (take settings)
            created.RestoreSettings(this.Configuration);

            // Add the new channel content
            this.panelBoxDetails.Controls.Add(created);
            created.Dock = DockStyle.Fill;
        }

        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Selections made by the code itself, while internallyUpdating is true, are ignored
            // here to avoid filtering again inside a filter step.
            if (this.internallyUpdating)
            {
                return;
            }

            // The grid is filtered with both current choices first, and only then is the other
            // combo narrowed to match the one the user changed.
            this.FilterConnections(this.comboBoxPC.SelectedItem as ConnectionComboBoxItem, this.comboBoxDevice.SelectedItem as ConnectionComboBoxItem);
            if (ReferenceEquals(sender, this.comboBoxPC))
            {
                FilterComboBox(this.comboBoxPC, this.comboBoxDevice);
            }
            else
            {
                FilterComboBox(this.comboBoxDevice, this.comboBoxPC);
            }
        }

        private void FilterComboBox(ComboBox comboBoxUpdated, ComboBox comboBoxToUpdate)
        {
            // The other combo's selection is remembered before its items are cleared, so it can be
            // selected again if it is still a valid choice.
            ConnectionId lastSelectedConnectionId = ((ConnectionComboBoxItem)comboBoxToUpdate.SelectedItem).ConnectionId;
            comboBoxToUpdate.Items.Clear();
            var item = new ConnectionComboBoxItem(ConnectionId.All);
            comboBoxToUpdate.Items.Add(item);

            // Example with pairs (A,P), (A,Q), (B,P): PC set to A rebuilds the device list as All,
            // P, Q; PC set to B gives All, P, and a previous device choice of Q falls back to All.
            // PC set to All offers every device id.
            ConnectionId comboBoxUpdatedConnectionId = ((ConnectionComboBoxItem)comboBoxUpdated.SelectedItem).ConnectionId;
            foreach (var combination in this.validComboboxCombinations)
            {
                if (comboBoxUpdated == this.comboBoxPC)
                {
                    if (comboBoxUpdatedConnectionId == combination.PcConnectionId || comboBoxUpdatedConnectionId == ConnectionId.All)
                    {
                        AddItemToComboBoxIfUnique(comboBoxToUpdate, combination.DeviceConnectionId);
                    }
                }
                else
                {
                    if (comboBoxUpdatedConnectionId == combination.DeviceConnectionId || comboBoxUpdatedConnectionId == ConnectionId.All)
                    {
                        AddItemToComboBoxIfUnique(comboBoxToUpdate, combination.PcConnectionId);
                    }
                }
            }

            SelectLastSelectedItemIfExist(comboBoxToUpdate, lastSelectedConnectionId);
        }

        private void SelectLastSelectedItemIfExist(ComboBox comboBox, ConnectionId lastSelectedConnectionId)
        {
            // The flag stops the SelectedValueChanged caused by the next selection from filtering
            // again; it is always set back to false afterwards, not to its previous value.
            this.internallyUpdating = true;

            foreach (ConnectionComboBoxItem connectionComboBoxItem in comboBox.Items)
            {
                if (connectionComboBoxItem.ConnectionId == lastSelectedConnectionId)
                {
                    comboBox.SelectedItem = connectionComboBoxItem;
                    this.internallyUpdating = false;

                    return;
                }
            }

            // When the remembered id is no longer offered, index 0, the All entry, is selected.
            comboBox.SelectedIndex = 0;
            this.internallyUpdating = false;
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            DataGridViewRow gridRow = this.grid.CurrentRow;
            // The placeholder row, or no current row, leaves the selection as it is and reports a
            // valid IP address so the host does not block on it.
            if (gridRow == null || gridRow.Tag == null || false == gridRow.Tag is Connection)
            {
                this.IpAddressValidityChangedEvent?.Invoke(this, new IpAddressValidityChangedEventArgs(true));
                return;
            }

            // The setter re-attaches the state handlers and immediately reports the new
            // connection's detail state.
            this.SelectedConnection = gridRow.Tag as Connection;

            if (this.SelectedConnection.ChannelDetailControl is IIPAddressValidation)
            {
                // Only detail controls that implement IIPAddressValidation are checked; any other
                // control counts as valid.
                var result = (this.SelectedConnection.ChannelDetailControl as IIPAddressValidation).IsIPValid();
                this.IpAddressValidityChangedEvent?.Invoke(this, new IpAddressValidityChangedEventArgs(result));
            }
            else
            {
                this.IpAddressValidityChangedEvent?.Invoke(this, new IpAddressValidityChangedEventArgs(true));
            }

            // The details panel is rebuilt after the state is reported, so the outgoing control
            // saves its settings at this point.
            this.ShowChannelDetails(this.SelectedConnection);
        }

        /// <summary>
        /// This method scrolls the selected connection to the first visible position in list.
        /// </summary>
        private void ConnectionSelectControl_Paint(object sender, PaintEventArgs e)
        {
            DataGridViewRow selectedRow = null;
            // Every row is scanned; the last row whose Tag is the selected connection is the one
            // scrolled to.
            foreach (DataGridViewRow gridRow in this.grid.Rows)
            {
                var connection = (Connection)gridRow.Tag;
                if (connection != null && connection == this.SelectedConnection)
                {
                    selectedRow = gridRow;
                }
            }

            if (selectedRow != null)
            {
                // This runs on each paint of the page, so the selected row is moved back to the
                // top of the visible rows whenever the page is redrawn.
                this.grid.FirstDisplayedScrollingRowIndex = selectedRow.Index;
            }
        }

        private void ConnectionSelectControl_Load(object sender, EventArgs e)
        {
            // These icons replace the images set by the designer code once the page has loaded.
            this.pictureBoxLaptop.Image = Icons_64x64.ic_laptop_64x64;
            this.pictureBoxDevice.Image = Icons_64x64.ic_device2_64x64;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The base scaling runs first, and the new factor is then multiplied into the running
            // total.
            base.ScaleControl(factor, specified);
            this.currentScaleFactor = new SizeF(
                    this.currentScaleFactor.Width * factor.Width,
                    this.currentScaleFactor.Height * factor.Height);
        }

        /// <summary>
        /// Disposes all managed resources.
        /// </summary>
        /// <param name="disposing">flag if managed resources should be cleaned up.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The designer container disposes the tooltip component created with it.
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.SelectedConnection != null)
                {
                    // Only the current selection's connection handler is detached here.
                    this.SelectedConnection.InsertionStateChanged -= this.Connection_OnInsertionStateChangedEvent;
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddOnlineDevicePage));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblBusServer = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelBoxSlection = new Lanrovel.GuiToolbox.PanelBoxControl();
            this.comboBoxPC = new System.Windows.Forms.ComboBox();
            this.comboBoxDevice = new System.Windows.Forms.ComboBox();
            this.pictureBoxDevice = new System.Windows.Forms.PictureBox();
            this.pictureBoxConverter = new System.Windows.Forms.PictureBox();
            this.pictureBoxLaptop = new System.Windows.Forms.PictureBox();
            this.grid = new System.Windows.Forms.DataGridView();
            this.cImage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelSoltanoInfo = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelBoxDetails = new Lanrovel.GuiToolbox.PanelBoxControl();
            this.pbTooltip = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblChannel = new System.Windows.Forms.Label();
            this.panelSoltanoStatus = new Lanrovel.GuiToolbox.PanelBoxControl();
            this.panelBoxSlection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConverter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLaptop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTooltip)).BeginInit();
            this.panelSoltanoStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblBusServer
            // 
            resources.ApplyResources(this.lblBusServer, "lblBusServer");
            this.lblBusServer.Name = "lblBusServer";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panelBoxSlection
            // 
            resources.ApplyResources(this.panelBoxSlection, "panelBoxSlection");
            this.panelBoxSlection.Controls.Add(this.comboBoxPC);
            this.panelBoxSlection.Controls.Add(this.comboBoxDevice);
            this.panelBoxSlection.Controls.Add(this.pictureBoxDevice);
            this.panelBoxSlection.Controls.Add(this.pictureBoxConverter);
            this.panelBoxSlection.Controls.Add(this.pictureBoxLaptop);
            this.panelBoxSlection.Controls.Add(this.grid);
            this.panelBoxSlection.FlatStyle = true;
            this.panelBoxSlection.Name = "panelBoxSlection";
            // 
            // comboBoxPC
            // 
            this.comboBoxPC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPC.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPC, "comboBoxPC");
            this.comboBoxPC.Name = "comboBoxPC";
            this.comboBoxPC.SelectedValueChanged += new System.EventHandler(this.comboBox_SelectedValueChanged);
            // 
            // comboBoxDevice
            // 
            this.comboBoxDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDevice.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDevice, "comboBoxDevice");
            this.comboBoxDevice.Name = "comboBoxDevice";
            this.comboBoxDevice.SelectedValueChanged += new System.EventHandler(this.comboBox_SelectedValueChanged);
            // 
            // pictureBoxDevice
            // 
            this.pictureBoxDevice.Image = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.DeviceIcon;
            resources.ApplyResources(this.pictureBoxDevice, "pictureBoxDevice");
            this.pictureBoxDevice.Name = "pictureBoxDevice";
            this.pictureBoxDevice.TabStop = false;
            // 
            // pictureBoxConverter
            // 
            this.pictureBoxConverter.Image = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.GatewayIcon;
            resources.ApplyResources(this.pictureBoxConverter, "pictureBoxConverter");
            this.pictureBoxConverter.Name = "pictureBoxConverter";
            this.pictureBoxConverter.TabStop = false;
            // 
            // pictureBoxLaptop
            // 
            this.pictureBoxLaptop.Image = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.PcIcon;
            resources.ApplyResources(this.pictureBoxLaptop, "pictureBoxLaptop");
            this.pictureBoxLaptop.Name = "pictureBoxLaptop";
            this.pictureBoxLaptop.TabStop = false;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.grid, "grid");
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cImage});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.DefaultCellStyle = dataGridViewCellStyle2;
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 85;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowEditingIcon = false;
            this.grid.StandardTab = true;
            this.grid.SelectionChanged += new System.EventHandler(this.grid_SelectionChanged);
            // 
            // cImage
            // 
            this.cImage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.cImage, "cImage");
            this.cImage.Name = "cImage";
            this.cImage.ReadOnly = true;
            this.cImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.cImage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelSoltanoInfo
            // 
            resources.ApplyResources(this.labelSoltanoInfo, "labelSoltanoInfo");
            this.labelSoltanoInfo.Name = "labelSoltanoInfo";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.message_warning_40x40;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panelBoxDetails
            // 
            resources.ApplyResources(this.panelBoxDetails, "panelBoxDetails");
            this.panelBoxDetails.FlatStyle = true;
            this.panelBoxDetails.Name = "panelBoxDetails";
            // 
            // pbTooltip
            // 
            resources.ApplyResources(this.pbTooltip, "pbTooltip");
            this.pbTooltip.Image = global::Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.info_tooltip;
            this.pbTooltip.Name = "pbTooltip";
            this.pbTooltip.TabStop = false;
            this.toolTip.SetToolTip(this.pbTooltip, resources.GetString("pbTooltip.ToolTip"));
            // 
            // lblChannel
            // 
            resources.ApplyResources(this.lblChannel, "lblChannel");
            this.lblChannel.Name = "lblChannel";
            // 
            // panelSoltanoStatus
            // 
            resources.ApplyResources(this.panelSoltanoStatus, "panelSoltanoStatus");
            this.panelSoltanoStatus.Controls.Add(this.labelSoltanoInfo);
            this.panelSoltanoStatus.Controls.Add(this.pictureBox1);
            this.panelSoltanoStatus.FlatStyle = true;
            this.panelSoltanoStatus.Name = "panelSoltanoStatus";
            // 
            // AddOnlineDevicePage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelSoltanoStatus);
            this.Controls.Add(this.lblBusServer);
            this.Controls.Add(this.pbTooltip);
            this.Controls.Add(this.panelBoxSlection);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelBoxDetails);
            this.Controls.Add(this.lblChannel);
            this.Name = "AddOnlineDevicePage";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ConnectionSelectControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ConnectionSelectControl_Paint);
            this.panelBoxSlection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConverter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLaptop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTooltip)).EndInit();
            this.panelSoltanoStatus.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
