/*
 * Shows a single line with the device name and its connection state, and keeps it current. The
 * constructor subscribes to the connection manager's state-change event, and Dispose unsubscribes.
 * Each event triggers a fresh query for this form's device, whichever device the event concerns.
 * The form must be disposed, as DiagnosisBaseControl does with its using block, or the manager's
 * event keeps a reference to it.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.DeviceIdentification
{
    /// <summary>
    /// The fieldbus diagnosis of the station: the state of its fieldbus connection, kept up to
    /// date while the dialog is open.
    /// </summary>
    public class FieldbusControl : Form
    {
        private readonly IDevice device;
        private readonly IConnectionManager connectionManager;
        private readonly Label connectionStateLabel;

        public FieldbusControl(IDevice device)
        {
            this.device = device;
            this.Text = "Fieldbus";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Width = 320;
            this.Height = 120;
            this.connectionStateLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            this.Controls.Add(this.connectionStateLabel);

            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            // Subscribing before the first display means a change between the two calls is not
            // missed.
            this.connectionManager.ConnectionStateChanged += this.ConnectionManagerOnConnectionStateChanged;
            this.ShowConnectionState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching releases the manager's reference to this form once it is disposed.
                this.connectionManager.ConnectionStateChanged -= this.ConnectionManagerOnConnectionStateChanged;
            }
            base.Dispose(disposing);
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.ShowConnectionState();
        }

        private void ShowConnectionState()
        {
            ConnectionState state = this.connectionManager.GetConnectionState(this.device);
            // The state is shown by its enum name, such as "Station1: Online".
            this.connectionStateLabel.Text = string.Format("{0}: {1}", this.device.DisplayName, state);
        }
    }
}
