/*
 * Runs the download page: for each file of the data set it starts a transfer through a new Helper
 * and keeps the transfers still running. As the ITransferMessageHandler handed to DoDownload, it
 * then receives their progress, errors and completion. ErrorDuringDownload is reset at each start,
 * set by a null transfer or by any NotifyError, and it picks the closing message in
 * NotifyProcessFinished. When the last tracked transfer reports finished, the page offers its
 * back-to-start button. Every shown message is also written to the log file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Properties;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Page control of the download: downloads each file of the page's data set to the chosen
    /// device through the Helper and shows the progress and messages of the transfers.
    /// </summary>
    internal class DownloadControl : UserControl, ITransferMessageHandler
    {
        private readonly Download entry;
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Label percentLabel = new Label();
        private readonly ListBox messageList = new ListBox();
        /// <summary>
        /// Transfers that were Running or Initialized when started; NotifyFinished removes them,
        /// and Abort clears the list.
        /// </summary>
        private readonly List<ITransfer> running = new List<ITransfer>();

        public DownloadControl(Download download)
        {
            entry = download;
            progressBar.Dock = DockStyle.Top;
            percentLabel.Dock = DockStyle.Top;
            messageList.Dock = DockStyle.Fill;
            Controls.Add(messageList);
            Controls.Add(percentLabel);
            Controls.Add(progressBar);
        }

        /// <summary>True when a transfer reported an error.</summary>
        public bool ErrorDuringDownload { get; private set; }

        /// <summary>The messages shown so far.</summary>
        public IEnumerable<string> Messages
        {
            get
            {
                foreach (object item in messageList.Items)
                {
                    // The cast holds because AddMessage only adds strings.
                    yield return (string)item;
                }
            }
        }

        /// <summary>Starts the download of every file of the data set to the device.</summary>
        public void StartTransfer()
        {
            messageList.Items.Clear();
            ErrorDuringDownload = false;
            // With no data set or no device, nothing starts, and the messages stay cleared.
            if (entry.ApplicationData == null || entry.Device == null)
            {
                return;
            }

            foreach (IApplicationDataFile file in entry.ApplicationData.Content)
            {
                var helper = new Helper();
                helper.Message += (type, message, error) => AddMessage(message);
                var additionalData = new Dictionary<Helper.AdditionalDataKey, string>();
                // FTP credentials are passed only with a user name; a missing password is sent as
                // an empty string.
                if (!string.IsNullOrEmpty(entry.FtpUser))
                {
                    additionalData.Add(Helper.AdditionalDataKey.FtpUser, entry.FtpUser);
                    additionalData.Add(Helper.AdditionalDataKey.FtpPassword, entry.FtpPassword ?? string.Empty);
                }

                ITransfer transfer = helper.DoDownload(file.FullFileName, false, false, entry.Device, additionalData, entry.UseNonBusServerCommunication, this, Main.LogFile);
                if (transfer == null)
                {
                    ErrorDuringDownload = true;
                    AddMessage(Resources.Texts.Error_Unknown + ": " + file.FullFileName);
                }
                else if (transfer.State == TransferState.Running || transfer.State == TransferState.Initialized)
                {
                    running.Add(transfer);
                }
            }
        }

        /// <summary>Aborts the running transfers; true when the page may be left.</summary>
        public bool Abort()
        {
            // The loop runs over a copy, so the list may change during the loop, for example if a
            // transfer reports finished while aborting.
            foreach (ITransfer transfer in running.ToArray())
            {
                transfer.Abort();
            }

            running.Clear();
            return true;
        }

        public void PersistDataByNext()
        {
        }

        public void NotifyProgress(ITransfer transfer, int current, int max, string message)
        {
            // For example, current 3 and max 8 give 300 / 8 = 37. A zero max or a current above
            // max gives 0.
            int percent = max != 0 && current <= max ? (current * 100) / max : 0;
            // The clamp keeps the bar inside 0..100 when current is negative.
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
            percentLabel.Text = Convert.ToString(percent, CultureInfo.InvariantCulture) + Properties.Resources.DownloadControl_LabelPercent;
            Helper.NotifyProgressTextResult text = Helper.GetNotifyProgressTextFromResource(message);
            // Texts marked as debug update only the bar, not the list.
            if (!text.Debug)
            {
                AddMessage(text.Text);
            }
        }

        public void NotifyError(ITransfer transfer, string message)
        {
            ErrorDuringDownload = true;
            AddMessage(Helper.GetErrorObejectTextFromResource(message).Text);
        }

        public void NotifyFinished(ITransfer transfer)
        {
            running.Remove(transfer);
            // Only the last tracked transfer completes the page, so transfers that finish earlier
            // leave the bar as it is.
            if (running.Count == 0)
            {
                progressBar.Value = 100;
                entry.ShowBackToStartButton = true;
                Main.Controller?.RefreshNavigationButtons();
            }
        }

        public void NotifyProcessFinished(ITransferProcess transferProcess)
        {
            // Success needs both the process result and no error reported by any single transfer.
            AddMessage(transferProcess.Successful && !ErrorDuringDownload ? Resources.Texts.Info_ApplicationDownload_Success : Resources.Texts.Error_Unknown);
        }

        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            AddMessage(message);
        }

        public void NotifyAborting(ITransferProcess transferProcess)
        {
        }

        private void AddMessage(string message)
        {
            // Null or empty messages are neither shown nor logged.
            if (!string.IsNullOrEmpty(message))
            {
                messageList.Items.Add(message);
                Main.LogFile.WriteLogLineInternalInfo(14, message, 0, string.Empty);
            }
        }
    }
}
