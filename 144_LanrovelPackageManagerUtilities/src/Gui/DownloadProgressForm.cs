/*
 * Shows download progress as two bars, one for the current package and one for the whole download,
 * and can then turn the same window into a message box with an error list. Worker threads call the
 * public setters, which move themselves onto the UI thread with Invoke. The progressEnabled flag
 * decides what closing means: while it is true, closing or pressing the button raises Cancel and
 * the window stays open. ShowMessage and CloseProgress clear the flag so the window can close.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.PackageManager.Utilities;
using Lanrovel.PackageManager.Utilities.Properties;

namespace Lanrovel.PackageManager.Utilities.Gui
{
    public partial class DownloadProgressForm : Form
    {
        /// <summary>
        /// Backing field for AllowCancel; ShowMessage enables the button directly without changing
        /// this value.
        /// </summary>
        private bool allowCancel;
        private readonly ITracing tracing;
        /// <summary>
        /// While true, the form refuses to close and turns close requests into Cancel events;
        /// ShowMessage and CloseProgress clear it and nothing sets it back.
        /// </summary>
        private bool progressEnabled = true;

        #region Properties

        /// <summary>
        /// Divisor for SetTotalBytesDownloaded; while it is zero, byte updates are ignored.
        /// </summary>
        public long TotalBytesToDownload { get; set; }
        /// <summary>
        /// Divisor for SetTotalFilesDownloaded; while it is zero, file-count updates are ignored.
        /// </summary>
        public long TotalFilesToDownload { get; set; }

        public bool AllowCancel
        {
            get
            {
                return allowCancel;
            }
            set
            {
                allowCancel = value;
                buttonCancel.Enabled = value;
            }
        }

        public ReadOnlyCollection<string> ErrorMessages
        {
            // Builds a new list from the list box items on each read, so the result is a snapshot
            // that later AddErrorMessage calls do not change.
            get { return new ReadOnlyCollection<string>(listBoxErrors.Items.Cast<object>().Select(item => item.ToString()).ToList()); }
        }

        #endregion

        #region Constructors 

        public DownloadProgressForm()
        {
            this.tracing = SystemManager.GetTracing(this);
            InitializeComponent();
            // Shrinks the window by the list box height plus a 10 pixel gap so the error area
            // starts hidden; AddErrorMessage adds the space back on the first error.
            this.Height = this.Height - listBoxErrors.Height - 10;
        }

        #endregion

        #region Methods 

        /// <summary>
        /// Changes visibility directly with no Invoke, so it has to be called on the UI thread.
        /// </summary>
        public void SetTotalProgressEnabled(bool value)
        {
            labelTotalProgress.Visible = value;
            progressBarTotal.Visible = value;
            labelTotalPercentage.Visible = value;
        }

        public void SetPackageProgess(int value)
        {
            // Invoke runs the same call again on the UI thread and blocks the caller until it
            // finishes.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetPackageProgess(value)));
                return;
            }

            // Unlike the total setters, value is not clamped, so it has to lie within the bar's
            // Minimum and Maximum or the ProgressBar setter throws.
            progressBarPackage.Value = value;
            labelPackagePercentage.Text = string.Format(CultureInfo.CurrentCulture, "{0} %", value);
        }

        public void SetTotalBytesDownloaded(long value)
        {
            // Checked before the thread switch, so a zero total stops the division below on any
            // thread.
            if (TotalBytesToDownload == 0)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetTotalBytesDownloaded(value)));
                return;
            }

            // Floors the ratio to a whole percent: 2,500 of 10,000 bytes gives 25.0 and so 25;
            // 10,999 gives 109.99 and so 109 before clamping.
            int percent = System.Convert.ToInt32(Math.Floor(((double)value / (double)TotalBytesToDownload) * 100));

            // Clamps to the bar's Maximum, since setting Value above it would throw.
            if (percent > progressBarTotal.Maximum)
            {
                percent = progressBarTotal.Maximum;
            }

            // Only moves the bar forward, so a smaller or repeated value leaves it unchanged; the
            // bytes and files setters share this bar, and the higher of the two stays.
            if (percent > progressBarTotal.Value)
            {
                progressBarTotal.Value = percent;
            }

            // Shows the bar's value rather than the computed percent, so the label always matches
            // the bar.
            labelTotalPercentage.Text = string.Format(CultureInfo.CurrentCulture, "{0} %", progressBarTotal.Value);
        }

        public void SetTotalFilesDownloaded(long value)
        {
            if (TotalFilesToDownload == 0)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetTotalFilesDownloaded(value)));
                return;
            }

            // Same arithmetic as the byte version: 3 of 8 files gives 37.5 and so 37.
            int percent = System.Convert.ToInt32(Math.Floor(((double)value / (double)TotalFilesToDownload) * 100));
            if (percent > progressBarTotal.Maximum)
            {
                percent = progressBarTotal.Maximum;
            }

            if (percent > progressBarTotal.Value)
            {
                progressBarTotal.Value = percent;
            }

            labelTotalPercentage.Text = string.Format(CultureInfo.CurrentCulture, "{0} %", progressBarTotal.Value);
        }

        public void SetPackageName(string value)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetPackageName(value)));
                return;
            }

            labelPackageName.Text = value;
        }

        public void ShowMessage(string text, MessageType type)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => ShowMessage(text, type)));
                return;
            }

            // Replaces the progress view with a message; the icon follows type, and a type other
            // than the three listed keeps the previous image.
            textBoxMessage.Text = text;
            switch (type)
            {
                case MessageType.Error:
                    pictureBoxMessage.Image = Resources.Error;
                    break;
                case MessageType.Warning:
                    pictureBoxMessage.Image = Resources.Warning;
                    break;
                case MessageType.Information:
                    pictureBoxMessage.Image = Resources.Information;
                    break;
            }

            textBoxMessage.Visible = true;
            pictureBoxMessage.Visible = true;
            this.labelTotalProgress.Visible = false;
            this.progressBarTotal.Visible = false;
            this.labelTotalPercentage.Visible = false;
            // The cancel button becomes an Accept button; with progressEnabled cleared, clicking
            // it closes the form instead of raising Cancel.
            this.buttonCancel.Enabled = true;
            this.buttonCancel.Text = Resources.Accept;
            this.progressEnabled = false;
        }

        public void AddErrorMessage(string message)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => AddErrorMessage(message)));
                return;
            }

            // Grows the window only on the first error, reversing the reduction made in the
            // constructor.
            if (listBoxErrors.Visible == false)
            {
                listBoxErrors.Visible = true;
                listBoxErrors.Height = 160;
                buttonCopyErrors.Visible = true;
                Height = Height + listBoxErrors.Height + 10;
            }

            listBoxErrors.Items.Add(message);
        }

        #endregion

        public event EventHandler Cancel;

        public void CloseProgress()
        {
            // Cleared first so the FormClosing handler lets this close go through.
            this.progressEnabled = false;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // After a message or CloseProgress, the button just closes the form.
            if (progressEnabled == false)
            {
                Close();
                return;
            }

            // The form stays open here; whoever handles Cancel decides what to stop.
            if (Cancel != null)
            {
                Cancel(this, new EventArgs());
            }
        }

        private void buttonCopyErrors_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText needs a single-threaded apartment, so the copy runs on a new
            // thread set to STA before Start.
            var thread = new System.Threading.Thread(CopyErrorMessages);
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        void CopyErrorMessages()
        {
            var errorText = new StringBuilder();
            foreach (var item in listBoxErrors.Items)
            {
                errorText.AppendLine(item.ToString());
            }
            Clipboard.SetText(errorText.ToString());
        }

        private void DownloadProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            tracing.EnterMethod();
            
            // Closing during a download raises Cancel and then sets e.Cancel so the window stays
            // open; it can only close once ShowMessage or CloseProgress has cleared
            // progressEnabled.
            if (progressEnabled)
            {
                this.tracing.Debug("progress enabled");
                if (Cancel != null)
                {
                    Cancel(this, new EventArgs());
                }

                e.Cancel = true;
            }
            
            tracing.LeaveMethod();
        }
    }
}
