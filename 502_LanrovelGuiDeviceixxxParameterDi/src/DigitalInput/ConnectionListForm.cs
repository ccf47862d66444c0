using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput
{
    /// <summary>Lists all the functions a digital input drives, for inputs that drive more than one.</summary>
    public class ConnectionListForm : Form
    {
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
