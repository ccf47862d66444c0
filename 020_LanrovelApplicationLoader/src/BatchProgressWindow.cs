using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Resources;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The window a command file with ShowProcessing=1 shows: each step of the batch run as a line.
    /// </summary>
    internal class BatchProgressWindow : Form
    {
        private readonly ListBox lines = new ListBox();

        public BatchProgressWindow()
        {
            Text = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", Texts.Main_Title, Assembly.GetExecutingAssembly().GetName().Version);
            Icon = Texts.L_force_Loader;
            ClientSize = new Size(640, 360);
            lines.Dock = DockStyle.Fill;
            lines.HorizontalScrollbar = true;
            Controls.Add(lines);
        }

        /// <summary>True while a line is being added.</summary>
        public bool IsBusy { get; private set; }

        /// <summary>Adds the line and shows it.</summary>
        public void UpdateWindow(string text)
        {
            if (string.IsNullOrEmpty(text) || IsDisposed)
            {
                return;
            }

            IsBusy = true;
            lines.Items.Add(text);
            lines.TopIndex = lines.Items.Count - 1;
            Application.DoEvents();
            IsBusy = false;
        }
    }
}
