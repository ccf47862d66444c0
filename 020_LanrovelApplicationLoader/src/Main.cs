using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Resources;
using Lanrovel.Engineering;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The window of the loader: a wizard with the pages device selection, file selection and
    /// download, and a status bar the pages write to.
    /// </summary>
    internal class Main : Form, IStatusBarSetter
    {
        private readonly Gui.Wizard.Wizard wizard = new Gui.Wizard.Wizard();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar busyBar = new ToolStripProgressBar();
        private readonly DeviceSelection deviceSelection;
        private readonly FileSelection fileSelection;
        private readonly Download download;

        public Main(string[] cmdLine)
        {
            CmdLineInput = cmdLine;
            Text = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", Texts.Main_Title, Assembly.GetExecutingAssembly().GetName().Version);
            Icon = Texts.L_force_Loader;
            ClientSize = new Size(800, 520);
            StartPosition = FormStartPosition.CenterScreen;

            busyBar.Style = ProgressBarStyle.Marquee;
            busyBar.Visible = false;
            statusStrip.Items.Add(statusLabel);
            statusStrip.Items.Add(busyBar);
            wizard.Dock = DockStyle.Fill;
            Controls.Add(wizard);
            Controls.Add(statusStrip);

            InitEnvironment();

            deviceSelection = new DeviceSelection();
            fileSelection = new FileSelection();
            download = new Download();
            Controller = new MyWizardController(deviceSelection, fileSelection, download);
            Controller.Initialize(wizard);
        }

        /// <summary>The command line handed over by Program (null without one).</summary>
        public static string[] CmdLineInput { get; private set; }

        /// <summary>The log file of the window mode.</summary>
        public static OldStyleLogFile LogFile { get; private set; } = new OldStyleLogFile();

        /// <summary>The status bar of the open window, for the pages.</summary>
        public static IStatusBarSetter StatusBar { get; private set; }

        internal static MyWizardController Controller { get; private set; }

        internal Gui.Wizard.Wizard Wizard => wizard;

        public bool StatusBusyOnOff
        {
            get { return busyBar.Visible; }
            set { busyBar.Visible = value; }
        }

        public string StatusDisplayText
        {
            get { return statusLabel.Text; }
            set { statusLabel.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                deviceSelection?.Dispose();
                fileSelection?.Dispose();
                download?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitEnvironment()
        {
            StatusBar = this;
            if (!SystemManager.IsInitialized)
            {
                SystemManager.Initialize(this);
            }

            // the same environment as the batch: implementations, adapters, descriptions, strategy
            // libraries and the project the devices are created in
            using (var environment = new BatchHandler())
            {
                environment.InitEnvironment();
            }
        }
    }
}
