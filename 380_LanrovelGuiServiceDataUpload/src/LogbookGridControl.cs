using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ServiceDataUpload
{
    /// <summary>
    /// Lists the logbook entries of a device in a grid with one column per logbook column. The
    /// entries come from the logbook reader that the service data upload service hands out for the
    /// device; the reader's state and progress are shown below the grid, the device's current time
    /// above it.
    /// </summary>
    public class LogbookGridControl : UserControl, ILogbookReaderObserver
    {
        private readonly Label deviceTimeLabel = new Label();
        private readonly DataGridView grid = new DataGridView();
        private readonly Label stateLabel = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        private IDevice device;
        private ILogbookReader logbookReader;
        private string currentTimeName;
        private string currentDeviceTime;

        public LogbookGridControl()
        {
            deviceTimeLabel.Dock = DockStyle.Top;
            deviceTimeLabel.Height = 20;

            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            stateLabel.Dock = DockStyle.Fill;
            stateLabel.ImageAlign = ContentAlignment.MiddleLeft;
            stateLabel.TextAlign = ContentAlignment.MiddleLeft;
            progressBar.Dock = DockStyle.Right;
            progressBar.Width = 150;
            var statusPanel = new Panel { Dock = DockStyle.Bottom, Height = 22 };
            statusPanel.Controls.Add(stateLabel);
            statusPanel.Controls.Add(progressBar);

            Controls.Add(grid);
            Controls.Add(deviceTimeLabel);
            Controls.Add(statusPanel);
        }

        /// <summary>
        /// The device whose logbook is listed; another device drops the reader and the entries of
        /// the one before.
        /// </summary>
        public IDevice Device
        {
            get => device;
            set
            {
                if (device == value)
                {
                    return;
                }

                logbookReader?.Unsubscribe(this);
                logbookReader = null;
                device = value;
                grid.Rows.Clear();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentTimeName
        {
            get => currentTimeName;
            set
            {
                currentTimeName = value;
                ShowDeviceTime();
            }
        }

        public string CurrentDeviceTime
        {
            get => currentDeviceTime;
            set
            {
                currentDeviceTime = value;
                ShowDeviceTime();
            }
        }

        /// <summary>
        /// Starts reading the logbook in the background. The observer is subscribed to the reader
        /// beside the grid, so it hears the same states, progress and entries.
        /// </summary>
        public void StartReading(ILogbookReaderObserver observer)
        {
            if (logbookReader == null)
            {
                logbookReader = SystemManager.GetService<IServiceDataUpload>().GetLogbookReader(Device);
            }

            logbookReader.Subscribe(this);
            if (observer != null)
            {
                logbookReader.Subscribe(observer);
            }

            grid.Rows.Clear();
            grid.Columns.Clear();
            foreach (LogbookColumn column in logbookReader.LogbookColumns)
            {
                grid.Columns.Add(column.Name, column.DisplayName);
            }

            progressBar.Value = 0;
            logbookReader.ReadAsync();
        }

        public void AbortReading()
        {
            logbookReader?.Abort();
        }

        /// <summary>
        /// Deletes the logbook in the device; the listed entries go only when that succeeded.
        /// </summary>
        public void DeleteLogbook()
        {
            if (logbookReader == null || !logbookReader.CanDeleteLogbook)
            {
                return;
            }

            IResult<bool> result = logbookReader.DeleteLogbook();
            if (result.HasError)
            {
                stateLabel.Text = Convert.ToString(result.ErrorObject);
                return;
            }

            grid.Rows.Clear();
        }

        /// <summary>
        /// Writes the device time (when it was read), a line of the column names and one line per
        /// listed entry, the values separated by ";".
        /// </summary>
        public void ExportLogbook(FileInfo file)
        {
            var lines = new StringBuilder();
            if (!string.IsNullOrEmpty(CurrentTimeName) && CurrentDeviceTime != null)
            {
                lines.AppendLine(CurrentTimeName + ";" + CurrentDeviceTime);
            }

            lines.AppendLine(string.Join(";", grid.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText)));
            foreach (DataGridViewRow row in grid.Rows)
            {
                lines.AppendLine(string.Join(";", ((ILogbookItem)row.Tag).Values));
            }

            File.WriteAllText(file.FullName, lines.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Opens the device help on the error of the selected entry, or the device's help page when
        /// no entry with an error code is selected.
        /// </summary>
        public void CallErrorDetailHelp()
        {
            var helpChmFiles = SystemManager.GetService<IHelpChmFiles>();
            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            if (helpChmFiles == null || helpProviderFactory == null || Device == null)
            {
                return;
            }

            uint? errorCode = (grid.CurrentRow?.Tag as ILogbookItem)?.ErrorCode;
            helpChmFiles.ShowHelp(errorCode.HasValue
                ? helpProviderFactory.GetDeviceHelpProvider(Device, errorCode.Value)
                : helpProviderFactory.GetDeviceHelpProvider(Device));
        }

        /// <summary>
        /// The device time is shown only while the device is online, where it can be read.
        /// </summary>
        public void Update(ConnectionState connectionState)
        {
            deviceTimeLabel.Visible = connectionState == ConnectionState.Online;
        }

        public void OnStateChanged(LogbookReaderState state, string text, Image stateImage)
        {
            RunOnControlThread(() =>
            {
                stateLabel.Text = text;
                stateLabel.Image = stateImage;
            });
        }

        public void OnProgressChanged(int maximum, int progressValue)
        {
            RunOnControlThread(() =>
            {
                progressBar.Maximum = Math.Max(maximum, 1);
                progressBar.Value = Math.Min(Math.Max(progressValue, 0), progressBar.Maximum);
            });
        }

        public void OnItemRead(ILogbookItem logbookItem)
        {
            RunOnControlThread(() =>
            {
                int index = grid.Rows.Add(logbookItem.Values.Cast<object>().Take(grid.Columns.Count).ToArray());
                grid.Rows[index].Tag = logbookItem;
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                logbookReader?.Unsubscribe(this);
            }

            base.Dispose(disposing);
        }

        private void ShowDeviceTime()
        {
            deviceTimeLabel.Text = CurrentTimeName + ": " + CurrentDeviceTime;
        }

        /// <summary>
        /// The reader calls from its own thread; the grid is changed on the control's thread.
        /// </summary>
        private void RunOnControlThread(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
