// Written from its caller (NWLEditor.GoTo; no part holds it): the dialog in which the user types the number of a network
// or picks one of the networks' labels.
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class GoToDialog : Form
    {
        private readonly ComboBox _comboTarget = new ComboBox();

        /// <param name="nNetworkCount">The number of networks: the prompt names the range 1 to it.</param>
        /// <param name="labels">The networks' labels (to their numbers), offered in the list.</param>
        public GoToDialog(int nNetworkCount, IDictionary<string, int> labels)
        {
            Text = "Go To";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 96);

            Label prompt = new Label();
            prompt.Text = string.Format("Network (1 - {0}) or label:", nNetworkCount);
            prompt.SetBounds(10, 10, 280, 18);

            _comboTarget.SetBounds(10, 30, 280, 21);
            _comboTarget.DropDownStyle = ComboBoxStyle.DropDown;
            foreach (string stLabel in labels.Keys)
                _comboTarget.Items.Add(stLabel);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(134, 62, 75, 23);

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(215, 62, 75, 23);

            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { prompt, _comboTarget, ok, cancel });
        }

        /// <summary>The text the user typed or picked: a network number or a label.</summary>
        public string TargetNetwork
        {
            get { return _comboTarget.Text.Trim(); }
        }
    }
}
