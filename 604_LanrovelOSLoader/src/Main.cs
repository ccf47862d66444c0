using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Wizard;
using Lanrovel.OSLoader.Contracts;
using Lanrovel.OSLoader.Properties;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The window of the firmware loader: the wizard with the pages firmware selection,
    /// preparation, connection (with the download) and connection list, the pages of the
    /// developer add-ins, and a status bar the pages write to.
    /// </summary>
    internal class Main : Form, IStatusBarSetter
    {
        private readonly Wizard wizard = new Wizard();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar busyBar = new ToolStripProgressBar();
        private readonly List<IDefaultWizardEntry> entries = new List<IDefaultWizardEntry>();

        public Main()
        {
            Text = Resources.Main_Title;
            ClientSize = new Size(800, 520);
            StartPosition = FormStartPosition.CenterScreen;
            busyBar.Style = ProgressBarStyle.Marquee;
            busyBar.Visible = false;
            statusStrip.Items.Add(statusLabel);
            statusStrip.Items.Add(busyBar);
            wizard.Dock = DockStyle.Fill;
            Controls.Add(wizard);
            Controls.Add(statusStrip);

            StatusBar = this;
            EnvironmentInitialisation.LogFile = new OldStyleLogFile();
            new EnvironmentInitialisation().InitializeEnvironment(this);

            // The device the loader reaches here is the simulated one, described in the
            // Simulation folder beside the program; its device description is found in the
            // description folder beside the program unless one is configured.
            var folder = Path.GetDirectoryName(typeof(Main).Assembly.Location) ?? string.Empty;
            var configuration = SystemManager.GetService<IConfiguration>();
            if (configuration.GetValue("DescriptionFileFolderPath", "default") == "default")
            {
                configuration.SetValue(StorageOption.ApplicationUser, "DescriptionFileFolderPath", Path.Combine(folder, "LXD"));
            }

            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();
            SystemManager.GetService<ICommunicationAdapterPool>()?.Register(new CommunicationAdapterSimulation { ConfigDirectory = new DirectoryInfo(Path.Combine(folder, "Simulation")) });
            CommunicationHelper.ParentControl = wizard;

            entries.Add(new FwTree());
            entries.Add(new PreparationCommunication());
            entries.Add(new ConnectDevice());
            entries.Add(new LoadConnectionList());
            entries.AddRange(EnvironmentInitialisation.AddIns.OfType<IDefaultWizardEntry>());
            Controller = new MyWizardController(entries);
            Controller.Initialize(wizard);
        }

        /// <summary>Set once the window is closing: a download waiting for the device gives up.</summary>
        public static bool SignalFormClosed { get; private set; }

        /// <summary>Whether a running download has a warning to show at its end.</summary>
        public static bool DownloadWarning { get; set; }

        /// <summary>The status bar of the open window, for the pages.</summary>
        public static IStatusBarSetter StatusBar { get; private set; }

        internal static MyWizardController Controller { get; private set; }

        internal Wizard Wizard => wizard;

        internal IList<IDefaultWizardEntry> Entries => entries;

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

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            SignalFormClosed = true;
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var entry in entries.OfType<System.IDisposable>())
                {
                    entry.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
