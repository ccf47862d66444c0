using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls.Properties;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.DeviceInsertionControls.Files
{
    /// <summary>
    /// The insertion page that opens device files (in no part, written from its callers: the
    /// insertion form and the welcome dialog): the files chosen are read and opened as the
    /// project's offline data, in place of the data open before.
    /// </summary>
    public class SelectFileControl : UserControl, IDeviceInsertionControl
    {
        private readonly TextBox files = new TextBox { Dock = DockStyle.Fill };
        private readonly Button browse = new Button { Dock = DockStyle.Right, Text = "..." };
        private List<IProjectElement> insertedDevices = new List<IProjectElement>();
        private DeviceInsertionState currentState = new DeviceInsertionState(DialogState.Disabled);

        public SelectFileControl()
        {
            this.Height = 30;
            this.Controls.Add(this.files);
            this.Controls.Add(this.browse);
            this.browse.Click += (sender, e) => this.Browse();
            this.files.TextChanged += (sender, e) => this.SetState(new DeviceInsertionState(this.IsInsertEnabled ? DialogState.DescriptionText : DialogState.Disabled, Resources.Open));
        }

        public event EventHandler<InsertionFinishedEventArgs> InsertionFinished;

        public event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        public UserControl Control => this;

        /// <summary>Gets the files chosen, separated by semicolons in the text box.</summary>
        public IList<string> FileNames => this.files.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(name => name.Trim()).Where(name => name.Length > 0).ToList();

        public bool IsInsertEnabled => this.FileNames.Count > 0;

        public IEnumerable<IProjectElement> InsertedDevices => this.insertedDevices;

        public DeviceInsertionState CurrentState => this.currentState;

        public void Abort()
        {
        }

        public void Closing()
        {
        }

        public bool DoCancel()
        {
            return true;
        }

        public bool InsertingDevices()
        {
            return this.currentState.InsertionState == InsertionState.IsInserting;
        }

        /// <summary>Reads the files chosen and opens them; a file that cannot be read opens none.</summary>
        public void StartInsertDevices(bool isKeptOpenAfterInsert)
        {
            this.SetState(new DeviceInsertionState(InsertionState.IsInserting, Resources.Open));
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            var fileInfos = this.FileNames.Select(name => new FileInfo(name)).ToList();
            // The facade answers a file it cannot read with null.
            var deviceFiles = fileInfos.Select(file => facade.ReadDeviceFile(file)).ToList();
            if (deviceFiles.Count == 0 || deviceFiles.Contains(null))
            {
                // The user is told which files could not be read.
                var message = string.Join(Environment.NewLine, fileInfos.Where((file, index) => deviceFiles[index] == null).Select(file => file.FullName).Concat(new[] { Resources.InvalidFile }));
                this.SetState(new DeviceInsertionState(InsertionState.InsertionError, message));
                MessageBox.Show(this, message, Resources.Open, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.InsertionFinished?.Invoke(this, new InsertionFinishedEventArgs(true));
                return;
            }

            facade.CloseOfflineData();
            this.insertedDevices = facade.OpenOfflineData(fileInfos[0].Directory, deviceFiles, false, null, null).Cast<IProjectElement>().ToList();

            this.SetState(new DeviceInsertionState(InsertionState.InsertionDone, Resources.Open));
            this.InsertionFinished?.Invoke(this, new InsertionFinishedEventArgs(false));
        }

        private void Browse()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Filter = Resources.OpenFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.files.Text = string.Join(";", dialog.FileNames);
                }
            }
        }

        private void SetState(DeviceInsertionState state)
        {
            this.currentState = state;
            this.InsertionStateChanged?.Invoke(this, new DialogStateChangedEventsArgs(state));
        }
    }
}
