using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC.Logbook
{
    /// <summary>
    /// The logbook dialog of the diagnosis page: when shown it reads the device logbook through a
    /// LogReader, lists the entries in the columns of the logbook header and shows the reader's
    /// messages below them. Closing the dialog cancels a read that is still running.
    /// </summary>
    public class LogbookForm : Form
    {
        private readonly DataGridView grid = new DataGridView();
        private readonly Label statusLabel = new Label();
        private LogReader logReader;

        public LogbookForm()
        {
            this.grid.Dock = DockStyle.Fill;
            this.grid.ReadOnly = true;
            this.grid.AllowUserToAddRows = false;
            this.grid.RowHeadersVisible = false;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            foreach (string header in new[] { StringResources.Number, StringResources.Time, StringResources.Event, StringResources.Application, StringResources.ProcessID, StringResources.Facility, StringResources.Severity })
            {
                this.grid.Columns.Add(header, header);
            }

            this.statusLabel.Dock = DockStyle.Bottom;
            this.statusLabel.Height = 20;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.statusLabel);
            this.Text = StringResources.Logbook;
            this.Size = new System.Drawing.Size(800, 500);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Binds the dialog to the device whose logbook it reads.</summary>
        public void Initialize(IDevice device)
        {
            this.logReader = new LogReader(device);
            this.logReader.ShowMessage += this.LogReaderOnShowMessage;
            this.logReader.LogbookEntriesReady += this.LogReaderOnLogbookEntriesReady;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.logReader != null && !this.logReader.IsBusy)
            {
                this.logReader.RunWorkerAsync();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.logReader != null && this.logReader.IsBusy)
            {
                this.logReader.CancelAsync();
            }

            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.logReader != null)
            {
                this.logReader.ShowMessage -= this.LogReaderOnShowMessage;
                this.logReader.LogbookEntriesReady -= this.LogReaderOnLogbookEntriesReady;
                this.logReader.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>The reader reports its steps from its worker thread.</summary>
        private void LogReaderOnShowMessage(object sender, LogbookDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.statusLabel.Text = e.MessageText));
                return;
            }

            this.statusLabel.Text = e.MessageText;
        }

        /// <summary>Raised when the read completed, on the thread that started it.</summary>
        private void LogReaderOnLogbookEntriesReady(object sender, LogbookDataEventArgs e)
        {
            foreach (LogEntry entry in e.LogEntries)
            {
                this.grid.Rows.Add(entry.Number, entry.Time, entry.Message, entry.ApplicationText, entry.Process, entry.Facility, entry.Severity);
            }
        }
    }
}
