using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput
{
    /// <summary>Lists all the functions a digital input drives, for inputs that drive more than one.</summary>
    public class ConnectionListForm : Form
    {
        /// <summary>
        /// The kind of input whose connections are listed: the default, or the analog inputs of the i5xx diagnosis pages,
        /// which the i510 page names function blocks and the i550 page analog inputs.
        /// </summary>
        public enum InputType
        {
            DigitalInput,
            FunctionBlock,
            AnalogInput = FunctionBlock
        }

        public ConnectionListForm(IList<string> connections, InputType inputType)
            : this(connections)
        {
            this.Input = inputType;
        }

        public InputType Input { get; }

        public ConnectionListForm(IList<string> connections)
        {
            var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            foreach (string connection in connections)
            {
                list.Items.Add(connection);
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Controls.Add(list);
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.Size = new Size(400, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        }
    }
}
