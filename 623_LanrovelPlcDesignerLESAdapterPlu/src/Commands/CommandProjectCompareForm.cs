using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    /// <summary>
    /// The notice the project compare override shows before the compare runs; its check box asks
    /// that the notice is not shown again. The texts are ours (no resource of the part gives them).
    /// </summary>
    public class CommandProjectCompareForm : Form
    {
        private readonly Label labelMessage = new Label();

        private readonly CheckBox checkBoxDontShowMessage = new CheckBox();

        private readonly Button buttonOk = new Button();

        public CommandProjectCompareForm()
        {
            Text = "Project compare";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 130);
            labelMessage.SetBounds(12, 12, 376, 50);
            labelMessage.Text = "The project compare compares the project objects. The parameter values of the LES devices are compared in the devices' parameter compare.";
            checkBoxDontShowMessage.SetBounds(12, 70, 376, 20);
            checkBoxDontShowMessage.Text = "Do not show this message again";
            buttonOk.SetBounds(313, 96, 75, 23);
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            AcceptButton = buttonOk;
            Controls.AddRange(new Control[] { labelMessage, checkBoxDontShowMessage, buttonOk });
        }

        public void Init(bool stateDontShowMessage)
        {
            checkBoxDontShowMessage.Checked = stateDontShowMessage;
        }

        public bool StateCheckBoxDontShowMessage => checkBoxDontShowMessage.Checked;
    }
}
