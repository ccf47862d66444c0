// Written for the build: the dialog that edits the mapping of one CANopen PDO, opened from the PDO
// configuration panel (no part holds it). It lists the entries it is given; the user removes or
// reorders them, and MappingList holds the list that OK returns.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    /// <summary>
    /// MappingList is the form's own list, loaded from the given entries. Each Remove or MoveUp
    /// changes it, and Fill then rebuilds the list box, so row i of the box is always
    /// MappingList[i].
    /// </summary>
    internal class PdoMappingForm : Form
    {
        private readonly ListBox listBox = new ListBox { Dock = DockStyle.Fill };

        public PdoMappingForm()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var remove = new Button { Text = "Remove" };
            var up = new Button { Text = "Up" };
            // SelectedIndex is -1 with nothing selected; the range checks in Remove and MoveUp
            // turn that into no action.
            remove.Click += (s, e) => this.Remove(this.listBox.SelectedIndex);
            up.Click += (s, e) => this.MoveUp(this.listBox.SelectedIndex);
            // The flow runs right to left, so on screen from the right the order is Cancel, OK,
            // Remove, Up.
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, up });
            this.Controls.Add(this.listBox);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(420, 300);
        }

        public IDevice Device { get; private set; }

        /// <summary>The entries in mapping order.</summary>
        public IList<MappingEntry> MappingList { get; } = new List<MappingEntry>();

        /// <summary>
        /// Clears first so a reused form holds only the given entries; pdoString becomes the window
        /// title.
        /// </summary>
        public void Initialize(IDevice device, PdoConfigurationControl.PdoType pdoType, string pdoString, IEnumerable<MappingEntry> existingEntries)
        {
            this.Device = device;
            this.Text = pdoString;
            this.MappingList.Clear();
            foreach (MappingEntry entry in existingEntries)
                this.MappingList.Add(entry);
            this.Fill();
        }

        public void Remove(int position)
        {
            if (position < 0 || position >= this.MappingList.Count)
                return;
            this.MappingList.RemoveAt(position);
            this.Fill();
        }

        public void MoveUp(int position)
        {
            // Position 0 cannot move up. Example: position 2 of 3 is removed and reinserted at 1,
            // and the selection follows it to 1.
            if (position < 1 || position >= this.MappingList.Count)
                return;
            MappingEntry entry = this.MappingList[position];
            this.MappingList.RemoveAt(position);
            this.MappingList.Insert(position - 1, entry);
            this.Fill();
            // Set after Fill because clearing the items drops the selection.
            this.listBox.SelectedIndex = position - 1;
        }

        private void Fill()
        {
            // Each item is the entry itself, shown through its ToString, for example "0x2000:01
            // (32 bit)".
            this.listBox.Items.Clear();
            foreach (MappingEntry entry in this.MappingList)
                this.listBox.Items.Add(entry);
        }
    }
}
