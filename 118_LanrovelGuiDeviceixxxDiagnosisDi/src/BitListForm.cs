// Written for the build: the bit list dialog that the i5xx diagnosis pages open for an analog input's status is in no
// part. Written from its callers: it lists the bits of the parameter's bit field, each with its text and whether it
// is set in the value.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    public class BitListForm : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public BitListForm()
        {
            this.list.Columns.Add("Bit", 50);
            this.list.Columns.Add("", 280);
            this.list.Columns.Add("", 60);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Controls.Add(this.list);
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.Size = new Size(420, 400);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Lists the bits that the text parameter's bit field describes, set or not in the value of the parameter.
        /// </summary>
        public void Initialize(IParameter parameter, IParameter textParameter, IParameterValue value)
        {
            this.Text = parameter?.FullName;
            this.list.Items.Clear();
            var bitField = textParameter?.Option as IBitField;
            if (bitField == null)
            {
                return;
            }

            BitArray bits = value?.Value == null ? null : bitField.GetBitArray(value.Value);
            for (int bit = 0; bit < bitField.BitCount; bit++)
            {
                bool set = bits != null && bit < bits.Length && bits[bit];
                this.list.Items.Add(new ListViewItem(new[] { bit.ToString(), bitField.GetBitText(bit), set ? "1" : "0" }));
            }
        }
    }
}
