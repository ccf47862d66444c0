/*
 * Every toolbar action that yields a parameter set passes it to
 * ParameterSetManager.AddParameterSet, and the form never adds to its list directly. The manager's
 * ParameterSetsChanged event rebuilds the left list and selects a set, and that selection redraws
 * the grid on the right. Parameter.ValueChanged also redraws the grid, so edits made anywhere show
 * at once. Reading and writing the motor share one pattern: connect if needed, find the tag,
 * transfer, beep success or failure, then always reset the reader state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.SmartMotor.Model;
using Lanrovel.SmartMotor.Properties;

namespace Lanrovel.SmartMotor
{
    /// <summary>
    /// The main window: the open parameter sets on the left, the parameters of the selected set
    /// (name, value, unit) on the right; parameter sets are opened, saved, read from and written to
    /// the motor through the model's ParameterSetManager and CommunicationManager. A parameter set
    /// file named on the command line is opened at the start.
    /// </summary>
    public class MainForm : Form
    {
        private readonly ICustomization customization;
        private readonly ListBox parameterSetList = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly ListView parameterView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly ToolStrip toolStrip = new ToolStrip();

        public MainForm(ICustomization customization, string[] args)
        {
            this.customization = customization;
            Text = Resources.LanrovelSmartMotor;
            Size = new Size(800, 600);

            parameterView.Columns.Add(Resources.Name, 300);
            parameterView.Columns.Add(Resources.Value, 200);
            parameterView.Columns.Add(Resources.Unit, 100);
            // Each button raises an action defined below; the New button adds a set built from the
            // defaults, which then shows like any opened set.
            toolStrip.Items.Add(new ToolStripButton(null, Resources.ic_new_32x32, (s, e) => ParameterSetManager.AddParameterSet(NewParameterSet())) { Name = "New" });
            toolStrip.Items.Add(new ToolStripButton(null, Resources.ic_file_open_32x32, (s, e) => OpenWithDialog()) { Name = "Open" });
            toolStrip.Items.Add(new ToolStripButton(null, Resources.ic_save_32x32, (s, e) => SaveWithDialog()) { Name = "Save" });
            toolStrip.Items.Add(new ToolStripButton(null, Resources.ic_read_from_motor_32x32, (s, e) => ReadFromMotor()) { Name = "Read" });
            toolStrip.Items.Add(new ToolStripButton(null, Resources.ic_write_to_motor_32x32, (s, e) => WriteToMotor()) { Name = "Write" });
            // Docking runs from the last added control to the first, so the toolbar takes the top,
            // the list the left, and the Fill view, added first, takes the space left over.
            Controls.Add(parameterView);
            Controls.Add(parameterSetList);
            Controls.Add(toolStrip);

            // Lists each set by the value text of its name parameter rather than by the object's
            // ToString.
            parameterSetList.Format += (s, e) => e.Value = ((ParameterSet)e.ListItem).ParameterSetName.ValueText;
            parameterSetList.SelectedIndexChanged += (s, e) => ShowParameters();
            // This is a named handler so that OnFormClosed can remove it from the manager's static
            // event.
            ParameterSetManager.ParameterSetsChanged += ParameterSetsChanged;
            Parameter.ValueChanged += (s, e) => ShowParameters();

            // The handlers are attached before this point so that a set opened from the command
            // line shows like one opened later; a missing file is skipped silently.
            if (args != null && args.Length > 0 && File.Exists(args[0]))
            {
                Open(new FileInfo(args[0]));
            }
        }

        /// <summary>
        /// Gets the parameter set shown.
        /// </summary>
        public ParameterSet SelectedParameterSet
        {
            get { return parameterSetList.SelectedItem as ParameterSet; }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ParameterSetManager.ParameterSetsChanged -= ParameterSetsChanged;
            base.OnFormClosed(e);
        }

        private static ParameterSet NewParameterSet()
        {
            ParameterSet parameterSet = new ParameterSet(SmartMotorType.Unknown);
            ParameterFactory.SetDefaultValues(parameterSet);
            return parameterSet;
        }

        /// <summary>
        /// Rebuilds the whole list from the manager rather than patching it, so removals and
        /// additions both show.
        /// </summary>
        private void ParameterSetsChanged(object sender, EventArgs e)
        {
            parameterSetList.Items.Clear();
            foreach (ParameterSet parameterSet in ParameterSetManager.ParameterSets)
            {
                parameterSetList.Items.Add(parameterSet);
            }

            if (parameterSetList.Items.Count > 0)
            {
                // Selects the last set in the manager's list; the SelectedIndexChanged handler
                // then redraws the grid. An empty manager leaves nothing selected, and the next
                // redraw then shows an empty grid.
                parameterSetList.SelectedIndex = parameterSetList.Items.Count - 1;
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch on every call; BeginUpdate and EndUpdate keep it from
        /// redrawing row by row.
        /// </summary>
        private void ShowParameters()
        {
            parameterView.BeginUpdate();
            parameterView.Items.Clear();
            if (SelectedParameterSet != null)
            {
                foreach (Parameter parameter in SelectedParameterSet.SortedParameters)
                {
                    // Internal parameters are kept in the set but never shown.
                    if (parameter.Category == ParameterCategory.Internal)
                    {
                        continue;
                    }

                    // The row keeps its Parameter in Tag, so a row can be traced back to its
                    // parameter.
                    parameterView.Items.Add(new ListViewItem(new[] { parameter.DisplayName, parameter.ValueText, parameter.Unit }) { Tag = parameter });
                }
            }

            parameterView.EndUpdate();
        }

        private void Open(FileInfo file)
        {
            try
            {
                // The extension test ignores case, so "a.XML" is opened as XML; any other
                // extension, or none, goes to the binary reader.
                ParameterSet parameterSet = string.Equals(file.Extension, ".xml", StringComparison.OrdinalIgnoreCase)
                    ? ParameterSetManager.OpenParameterSetXml(file)
                    : ParameterSetManager.OpenParameterSet(file);
                ParameterSetManager.AddParameterSet(parameterSet);
            }
            catch (Exception ex)
            {
                // On failure nothing is added and the list stays as it was.
                MessageBox.Show(this, Resources.Msg_OpenFailed + Environment.NewLine + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenWithDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Open(new FileInfo(dialog.FileName));
                }
            }
        }

        private void SaveWithDialog()
        {
            // Without a selected set no dialog is shown at all.
            if (SelectedParameterSet == null)
            {
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    FileInfo file = new FileInfo(dialog.FileName);
                    // The save format is chosen the same way as in Open, so a file saved as .xml
                    // reopens as XML.
                    if (string.Equals(file.Extension, ".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        ParameterSetManager.SaveParameterSetXml(SelectedParameterSet, file);
                    }
                    else
                    {
                        ParameterSetManager.SaveParameterSet(SelectedParameterSet, file);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, Resources.Msg_SaveFailed + Environment.NewLine + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private bool ConnectReader()
        {
            // Connect is only tried when no connection is open yet.
            if (CommunicationManager.IsConnected || CommunicationManager.Connect())
            {
                return true;
            }

            // The message tells a missing driver apart from a reader that is installed but not
            // reachable.
            MessageBox.Show(this, CommunicationManager.DriverInstalled ? Resources.Msg_NFCUnavailable : Resources.Msg_NFCDriverNotInstalled, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private void ReadFromMotor()
        {
            if (!ConnectReader())
            {
                return;
            }

            try
            {
                // The tag has to be found before Read. Only RfidException is caught here; any
                // other error passes on, but ResetState still runs.
                CommunicationManager.FindTag();
                // The data read becomes a new set in the manager, which then selects and shows it.
                ParameterSetManager.AddParameterSet(new ParameterSet(CommunicationManager.Read()));
                CommunicationManager.Beep(true);
            }
            catch (RfidException ex)
            {
                CommunicationManager.Beep(false);
                MessageBox.Show(this, Resources.Error_ReadFailed + Environment.NewLine + ex.Message, Resources.UploadTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                CommunicationManager.ResetState();
            }
        }

        private void WriteToMotor()
        {
            // The selection is checked first, so without a set no connection to the reader is
            // attempted.
            if (SelectedParameterSet == null || !ConnectReader())
            {
                return;
            }

            try
            {
                CommunicationManager.FindTag();
                CommunicationManager.Write(SelectedParameterSet);
                CommunicationManager.Beep(true);
            }
            catch (RfidException ex)
            {
                CommunicationManager.Beep(false);
                // Unlike a failed read, this message shows only the exception text.
                MessageBox.Show(this, ex.Message, Resources.DownloadTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                CommunicationManager.ResetState();
            }
        }
    }
}
