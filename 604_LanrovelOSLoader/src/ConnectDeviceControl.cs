/*
 * Runs the wizard page that connects to the device and loads the firmware. EstablishConnection
 * opens the connection on the channel held in the entry's first communication setting, then hands
 * the firmware to a download strategy picked for the download connection. Show writes each step's
 * outcome to the list, the log and the status bar. The channel and id kept from that call are what
 * PersistDataByNext stores and what ResetLock closes, so both rely on EstablishConnection having
 * run first.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;
using Lanrovel.OpcUaClient.Errors;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The connection page: opens the connection to the device on the chosen channel and address,
    /// then loads the firmware with the download strategy of the download connection and shows
    /// what the device answered.
    /// </summary>
    internal class ConnectDeviceControl : UserControl
    {
        private readonly IMyWizardEntry entry;
        private readonly ListBox messages = new ListBox();
        private readonly ProgressBar progressBar = new ProgressBar();
        /// <summary>
        /// Both fields are set on every EstablishConnection, even when opening fails. ResetLock
        /// only closes when the channel name is non-empty.
        /// </summary>
        private string channelName;
        private string connectionId;

        public ConnectDeviceControl(IMyWizardEntry entry)
        {
            this.entry = entry;
            this.Dock = DockStyle.Fill;
            this.messages.Dock = DockStyle.Fill;
            this.progressBar.Dock = DockStyle.Bottom;
            this.Controls.Add(this.messages);
            this.Controls.Add(this.progressBar);
        }

        /// <summary>The lines the page has shown, first to last.</summary>
        public ListBox.ObjectCollection Messages => this.messages.Items;

        /// <summary>
        /// Connects, downloads, and offers Next once the download has ended, however it ended.
        /// </summary>
        public void EstablishConnection(IFirmware firmware, string downloadConnection, string connectionId)
        {
            // Clearing first makes the list show only the current attempt.
            this.messages.Items.Clear();
            this.channelName = this.entry.CommSetting1 as string;
            this.connectionId = connectionId;
            OpcUaError error;
            // An empty channel name short-circuits, so OpenConnection is never called with it.
            if (string.IsNullOrEmpty(this.channelName) || !CommunicationHelper.OpenConnection(this.channelName, connectionId, out error, this.entry.Credentials))
            {
                this.Show("No connection to " + connectionId + " on " + this.channelName);
                // This return leaves ShowNextButton untouched, so a failed connection does not
                // offer Next.
                return;
            }

            this.Show("Connected to " + connectionId + " on " + this.channelName);
            // Download reports its own failures through Show and returns nothing, so Next is
            // offered below whether the download succeeded or not.
            this.Download(firmware, downloadConnection);
            this.entry.ShowNextButton = true;
            Main.Controller?.RefreshNavigationButtons();
        }

        public void PersistDataByNext()
        {
            this.entry.ConnectionIds = new System.Collections.Generic.List<ConnectionId> { new ConnectionId(this.connectionId, CommunicationHelper.IsValidIp(this.connectionId)) };
        }

        /// <summary>
        /// Leaving backwards releases the device: its connection is closed.
        /// </summary>
        public void ResetLock()
        {
            if (!string.IsNullOrEmpty(this.channelName))
            {
                CommunicationHelper.CloseConnection(this.channelName, this.connectionId);
            }
        }

        private void Download(IFirmware firmware, string downloadConnection)
        {
            var provider = SystemManager.GetService<IFirmwareProvider>();
            // A missing firmware or a missing provider skips the lookup and ends in the same
            // message as a lookup that finds no strategy.
            IFirmwareDownload strategy = firmware == null || provider == null ? null : CommunicationHelper.GetFirmwareDownloadStrategy(firmware, downloadConnection, provider);
            if (strategy == null)
            {
                this.Show("No download strategy for " + downloadConnection);
                return;
            }

            // The using disposes the strategy on every way out, including the early return after a
            // failed Connect.
            using (strategy)
            {
                // Clamping keeps ProgressBar.Value within its default maximum of 100. A larger
                // value would make the setter throw.
                strategy.ProgressChanged += (progress, single) => this.progressBar.Value = (int)Math.Min(progress, 100);
                strategy.NewMsg += message => this.Show(message.Message);
                // Only strategies that need a transfer connection implement this interface.
                // Others, such as the removable medium one, get no connect step here.
                var connect = strategy as IFirmwareDownloadTransferConnect;
                var credentials = this.entry.Credentials;
                if (connect != null)
                {
                    var connected = connect.Connect(CommunicationHelper.ElementalCommunicationDefine(downloadConnection), this.connectionId, string.Empty, credentials?.Username,
                        credentials == null ? null : new OpcUaAuthentication(0, credentials.Password), null);
                    if (connected.HasError)
                    {
                        this.Show("Download connection failed: " + connected.ErrorObject);
                        // A failed connect returns before the try, so Disconnect is not called on
                        // this path; only Dispose runs.
                        return;
                    }
                }

                try
                {
                    var timeouts = CommunicationHelper.GetTimeouts(firmware, SystemManager.GetService<IConfiguration>());
                    this.Show(strategy.Download(firmware, timeouts, credentials)
                        ? "Download finished"
                        : "Download failed: " + strategy.LastError + " " + strategy.Message?.Message);
                }
                catch (Exception ex)
                {
                    // The device's answer ends the download; it is shown as it came.
                    this.Show("Download ended: " + ex.Message);
                }
                finally
                {
                    // Runs after success, failure or exception. For the Soltano strategy this
                    // closes the connection on the channel it found.
                    strategy.Disconnect();
                }
            }
        }

        /// <summary>
        /// Each line goes to the list, the log file and the status bar. Log and status bar are
        /// skipped while their static holders are null.
        /// </summary>
        private void Show(string message)
        {
            this.messages.Items.Add(message);
            EnvironmentInitialisation.LogFile?.WriteLogLineInternalInfo(0, message, 0, string.Empty);
            if (Main.StatusBar != null)
            {
                Main.StatusBar.StatusDisplayText = message;
            }
        }
    }
}
