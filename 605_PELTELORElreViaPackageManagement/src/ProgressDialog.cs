/*
 * Shows a fixed dialog that downloads one package file and a helper that finds release or teaser
 * notes pages for a package. The dialog starts in the cancelled state; the start button switches
 * it to downloading and hands the URL and the dialog itself to the download manager singleton.
 * UpdateProgress and Canceled are the public members a holder of the dialog can use while the
 * download runs. The helper builds a notes URL from a cached server base, the package id and
 * version, and optionally the UI culture. It then probes the localized address first and falls
 * back to the culture-free one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
    public class ProgressDialog : Form
    {
        /// <summary>
        /// Set only by the two-argument constructor; the parameterless one leaves it null, and that
        /// null would still be passed to the download manager.
        /// </summary>
        private Uri _url;

        #region Progress dialog state enum and its variable
        public enum DialogState
        {
            DOWNLOAD = 0,
            CANCEL = 1,
        }

        /// <summary>
        /// Starts as CANCEL, so Canceled reads true until the start button is clicked.
        /// </summary>
        private DialogState _state = DialogState.CANCEL;
        #endregion

        #region Constructor
        public ProgressDialog()
        {
            InitializeComponent();
            // Pumps pending window messages and repaints right after the controls are built,
            // before any caller shows the form.
            Application.DoEvents();
            Refresh();
        }

        /// <summary>
        /// First time uses the GUI. Sets strings from the resources for the GUI parts.
        /// </summary>
        /// <param name="url"> URL of the package's file that will be downloaded.</param>
        /// <param name="infoText"> The text that is shown in the "update info box".</param>
        public ProgressDialog(Uri url, string infoText)
            : this()
        {
            this._url = url;

            //Info about the update
            if (!string.IsNullOrEmpty(infoText))
            {
                _richTextBox.Text = infoText;
            }
            // The cancel link stays disabled until a download starts, so Cancel cannot be
            // triggered while idle.
            _downloadStatus.Text = Properties.Resources.DownloadIdle;
            _cancelLabel.Enabled = false;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Updates the GUI progress.
        /// </summary>
        /// <param name="value"> New progress value.</param>
        /// <param name="maxValue"> Maximum value for the progress bar in GUI.</param>
        public void UpdateProgress(int value, int maxValue)
        {
            // Maximum is set before Value, and value must lie between 0 and maxValue, or the
            // ProgressBar throws ArgumentOutOfRangeException.
            _progressBar.Maximum = maxValue;
            _progressBar.Minimum = 0;
            _progressBar.Value = value;
            // Lets the form repaint and handle queued clicks, such as the cancel link, between
            // progress updates.
            Application.DoEvents();

        }

        //Marks the download as canceled.
		public void Cancel()
        {
            _closeButton.Enabled = true;
            _cancelLabel.Enabled = false;
            // Switching back to CANCEL is what makes Canceled report true.
            this._state = DialogState.CANCEL;
            _downloadStatus.Text = Properties.Resources.DownloadCanceled;
        }

        //Indicates whether the download process has been canceled by the user.
        public bool Canceled
        {
            get { return DialogState.CANCEL == this._state; }
        }
        #endregion

        #region event handler
        /// <summary>
        /// Click on the cancel button.
        /// </summary>
        private void _cancelLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Click on start button.
        /// </summary>
        private void _startDownloadButton_Click(object sender, EventArgs e)
        {
            _cancelLabel.Enabled = true;
            _closeButton.Enabled = false;
            _downloadStatus.Text = Properties.Resources.DownloadInProgress;
            this._state = DialogState.DOWNLOAD;
            // The UI is put into the downloading state before the call, so the cancel link is
            // already live while the manager works.
            DownloadManager.Instance().Download(this._url, this);
        }
		
        /// <summary>
        /// Click on OK button.
        /// </summary>
		private void _closeButton_Click(object sender, EventArgs e)
        {
            // The close button is also the form's CancelButton, so pressing Escape runs this
            // handler and disposes the dialog.
            Dispose();
        }

        #endregion

        #region Designer
        private IContainer components;
        private ProgressBar _progressBar;
        private Panel panel1;
        private Label _downloadStatus;
        private LinkLabel _cancelLabel;
        private GroupBox _downloadBox;
        private Button _startDownloadButton;
        private Button _closeButton;
        private GroupBox _updateInfoBox;
        private RichTextBox _richTextBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The controls take their texts, sizes and positions from the form's resource file via
        /// ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressDialog));
            this._progressBar = new ProgressBar();
            this.panel1 = new Panel();
            this._updateInfoBox = new GroupBox();
            this._richTextBox = new RichTextBox();
            this._downloadBox = new GroupBox();
            this._downloadStatus = new Label();
            this._cancelLabel = new LinkLabel();
            this._startDownloadButton = new Button();
            this._closeButton = new Button();
            this.panel1.SuspendLayout();
            this._updateInfoBox.SuspendLayout();
            this._downloadBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this._updateInfoBox);
            this.panel1.Controls.Add(this._downloadBox);
            this.panel1.Controls.Add(this._startDownloadButton);
            this.panel1.Controls.Add(this._closeButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _updateInfoBox
            // 
            this._updateInfoBox.Controls.Add(this._richTextBox);
            resources.ApplyResources(this._updateInfoBox, "_updateInfoBox");
            this._updateInfoBox.Name = "_updateInfoBox";
            this._updateInfoBox.TabStop = false;
            // 
            // _richTextBox
            // 
            this._richTextBox.BackColor = Color.White;
            this._richTextBox.BorderStyle = BorderStyle.FixedSingle;
            this._richTextBox.ForeColor = Color.Black;
            resources.ApplyResources(this._richTextBox, "_richTextBox");
            this._richTextBox.Name = "_richTextBox";
            this._richTextBox.ReadOnly = true;
            // 
            // _downloadBox
            // 
            this._downloadBox.Controls.Add(this._downloadStatus);
            this._downloadBox.Controls.Add(this._progressBar);
            this._downloadBox.Controls.Add(this._cancelLabel);
            resources.ApplyResources(this._downloadBox, "_downloadBox");
            this._downloadBox.Name = "_downloadBox";
            this._downloadBox.TabStop = false;
            // 
            // _downloadStatus
            // 
            resources.ApplyResources(this._downloadStatus, "_downloadStatus");
            this._downloadStatus.Name = "_downloadStatus";
            // 
            // _cancelLabel
            // 
            resources.ApplyResources(this._cancelLabel, "_cancelLabel");
            this._cancelLabel.Name = "_cancelLabel";
            this._cancelLabel.TabStop = true;
            this._cancelLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this._cancelLabel_LinkClicked);
            // 
            // _startDownloadButton
            // 
            resources.ApplyResources(this._startDownloadButton, "_startDownloadButton");
            this._startDownloadButton.Name = "_startDownloadButton";
            this._startDownloadButton.UseVisualStyleBackColor = true;
            this._startDownloadButton.Click += new EventHandler(this._startDownloadButton_Click);
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new EventHandler(this._closeButton_Click);
            // 
            // ProgressDialog
            // 
            this.AcceptButton = this._startDownloadButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.panel1.ResumeLayout(false);
            this._updateInfoBox.ResumeLayout(false);
            this._downloadBox.ResumeLayout(false);
            this._downloadBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

    static class ReleaseNotesHelper
    {
        //Basic url, which does not contain the version, name or localization of the files.
        private static string ServerUrl
        {
            get
            {
                // The result is computed once and cached. If the OEM value comes back null, the
                // cache stays null and the lookup repeats on each access.
                if(s_serverUrl == null)
                {
                    string url = "https://release-notes.example";
                    // The OEM customization setting wins over the application config entry, which
                    // wins over the built-in default.
                    if(((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("PackageManager", "ReleaseNotesServerUrl"))
                    {
                        url = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("PackageManager", "ReleaseNotesServerUrl");
                    }
                    else if(System.Configuration.ConfigurationManager.AppSettings["ReleaseNotesServerUrl"] != null)
                    {
                        url = System.Configuration.ConfigurationManager.AppSettings["ReleaseNotesServerUrl"];
                    }
                    // A trailing slash is guaranteed so the path segments can be appended
                    // directly.
                    if (url != null && !url.EndsWith("/")) url += "/";
                    s_serverUrl = url;
                }
                return s_serverUrl;
            }
        }

        //Function, which combines the urls with its locations, version, name and localization (culture).
        private static string BuildUrl(IPackage package, bool teaser, bool localized)
        {
            if (ServerUrl == null) return null;
            string url;
            if (localized)
            {
                url = ServerUrl + package.Id.ToString().ToLower() + "/" + package.Version + "/" + s_culture + "/" + (teaser ? s_teaserNotes : s_releaseNotes);
            }
            else
            {
                url = ServerUrl + package.Id.ToString().ToLower() + "/" + package.Version +  "/" + (teaser ? s_teaserNotes : s_releaseNotes);
            }
            // Each provider may replace the computed URL. FirstOrDefault is lazy, so providers
            // after the first non-null answer are never asked.
            string urlFromProvider = APEnvironment.CreatePackageNotesUrlProviders().Select(provider => provider.CalculateNotesUrl(package, url, teaser, localized ? s_culture : null)).FirstOrDefault(notesUrl => notesUrl != null);
            if (urlFromProvider != null)
            {
                url = urlFromProvider;
            }
            return url;
        }
        internal static string CalculateReleaseNotesUrl(IPackage package)
        {
            return CalculateNotesUri(package, false);
        }

        internal static string CalculateTeaserNotesUrl(IPackage package)
        {
            return CalculateNotesUri(package, true);
        }

        //Main-method, which is called for setting the RELEASE NOTES.
        private static string CalculateNotesUri(IPackage package, bool teaser)
        {
            //Localized url and check if the file exists.
            string notesUrl = BuildUrl(package, teaser, true);
            if (WebsiteExists(notesUrl))
            {
                return notesUrl;
            }

            //If the localized url points to a non existent file, it will be checked as an not localized file.
            notesUrl = BuildUrl(package, teaser, false);
            // Reached only when the localized page does not respond, so a missing page can cost
            // two probes.
            if (WebsiteExists(notesUrl))
            {
                return notesUrl;
            }
            return null;
        }

        //Tests if a website exists. Klick on the link takes far much time, if the userlink doesnt exist. Therefore has the WebRequest a timeout of 500ms.
        private static bool WebsiteExists(string url)
        {
            // Any exception from GetResponse, including an HTTP error status or the timeout,
            // counts as a missing page.
            if (url == null) return false;
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            try { request.Timeout = 500; using (request.GetResponse()) { } }  //Set timeout to 500ms. Default is over 100 seconds, which results in a wait of 4 minutes if the file is not localized.
            catch { return false; }
            return true;
        }
        private static string s_serverUrl = null;
        private static readonly string s_teaserNotes = "teaser_notes.html";
        private static readonly string s_releaseNotes = "release_notes.html";
        /// <summary>
        /// Captured once at type initialization from the thread that first touches the class; later
        /// culture changes are not seen.
        /// </summary>
        private static readonly string s_culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
    }
}
