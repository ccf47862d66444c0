// Written for the build: the dialog in which the IO pages choose the signal consumers (device
// functions) a signal feeds (no part holds it). All consumers are listed, the current ones checked;
// in view-only mode nothing can be changed.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput
{
    public class SignalConsumerSelectionForm : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public SignalConsumerSelectionForm()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            this.Controls.Add(this.list);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(420, 360);
        }

        /// <summary>The consumers checked when the dialog closes.</summary>
        public IEnumerable<IParameter> SelectedSignalConsumer => this.list.CheckedItems.Cast<Item>().Select(i => i.Parameter).ToList();

        public void Initialize(IEnumerable<IParameter> signalConsumer, IEnumerable<IParameter> currentSignalConsumers, bool viewOnly)
        {
            var current = new HashSet<IParameter>(currentSignalConsumers ?? Enumerable.Empty<IParameter>());
            this.list.Items.Clear();
            foreach (IParameter parameter in signalConsumer ?? Enumerable.Empty<IParameter>())
                this.list.Items.Add(new Item(parameter), current.Contains(parameter));
            this.list.Enabled = !viewOnly;
        }

        private sealed class Item
        {
            public Item(IParameter parameter)
            {
                this.Parameter = parameter;
            }

            public IParameter Parameter { get; }

            public override string ToString() => this.Parameter.FullName ?? this.Parameter.DisplayName;
        }
    }
}
