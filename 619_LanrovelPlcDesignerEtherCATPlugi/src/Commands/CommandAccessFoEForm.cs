/*
 * Collects FoE transfer settings from the user and hands them to the owning CommandAccessFoE. Init
 * must be called with the command before any button click, since both transfer handlers call into
 * it. Each handler first runs ReadTransferSettings and aborts on bad input, then passes the host
 * path and slave file name exactly as typed. Message and MessageClear maintain a timestamped log
 * in the list box.
 */
using System.Globalization;
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.Commands
{
    /// <summary>
    /// Command-Dialog zum Uebertragen einer Datei zu und von EtherCAT-Slaves(CommandAccessFoE)
    /// </summary>
    public partial class CommandAccessFoEForm : Form
    {
        /// <summary>
        /// Set only by Init; the Download and Upload handlers depend on it being assigned.
        /// </summary>
        private CommandAccessFoE m_cmd;

        public CommandAccessFoEForm()
        {
            InitializeComponent();
        }

        internal void Init(CommandAccessFoE cmd)
        {
            m_cmd = cmd;
        }

        private void btFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.FileName = tbHostFilePath.Text;
            // Turned off so the user can name a host file that does not exist yet, as needed for
            // an upload target.
            fileDialog.CheckFileExists = false;
            fileDialog.ShowDialog();

            tbHostFilePath.Text = fileDialog.FileName;
        }

        private void btDownload_Click(object sender, EventArgs e)
        {
            uint slaveAddress, password, timeout, maxFileSize;
            if (!ReadTransferSettings(out slaveAddress, out password, out timeout, out maxFileSize))
            {
                return;
            }
            string hostFile = tbHostFilePath.Text;
            string slaveFile = tbSlaveFile.Text;

            m_cmd.Download(slaveAddress, slaveFile, hostFile, password, timeout, maxFileSize);
        }

        private void btUpload_Click(object sender, EventArgs e)
        {
            uint slaveAddress, password, timeout, maxFileSize;
            if (!ReadTransferSettings(out slaveAddress, out password, out timeout, out maxFileSize))
            {
                return;
            }
            string hostFile = tbHostFilePath.Text;
            string slaveFile = tbSlaveFile.Text;

            m_cmd.Upload(slaveAddress, slaveFile, hostFile, password, timeout, maxFileSize);
        }

        /// <summary>
        /// Parse throws on empty, non-numeric or out-of-range text; the error is shown and false is
        /// returned, so nothing is transferred.
        /// </summary>
        private bool ReadTransferSettings(out uint slaveAddress, out uint password, out uint timeout, out uint maxFileSize)
        {
            // Out parameters must be assigned on every path, including the catch paths that return
            // false.
            slaveAddress = password = timeout = maxFileSize = 0;
            try
            {
                slaveAddress = UInt32.Parse(tbSlaveAddr.Text);
                // Read as hex digits, so "1A" gives 26 and the default "0" gives 0.
                password = UInt32.Parse(tbPassword.Text, NumberStyles.HexNumber);
                timeout = UInt32.Parse(tbTimeout.Text);
                // Umrechnen der Eingabe in KB           
                maxFileSize = UInt32.Parse(tbMaxFileSize.Text) * 1000;
                // Reached only when all four fields parsed; the default Max File Size of 3000
                // yields maxFileSize 3000000.
                return true;
            }
            catch (FormatException ex) { MessageBox.Show(ex.Message); }
            catch (OverflowException ex) { MessageBox.Show(ex.Message); }
            return false;
        }

        public void Message(string msg)
        {
            // TimeOfDay prints the current time of day with fractional seconds, without the date.
            string entry = string.Format("[{0}] {1}", DateTime.Now.TimeOfDay, msg);
            lbMessages.Items.Add(entry);
        }

        public void MessageClear()
        {
            lbMessages.Items.Clear();
        }
    }
}
