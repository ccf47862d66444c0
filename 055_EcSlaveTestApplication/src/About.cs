/*
 * Builds the About dialog in code: a label with the program name and version, and an OK button
 * that closes it.
 */
using System;
using System.Windows.Forms;

namespace EcSlaveTestApplication
{
    /// <summary>
    /// The about box of the Help menu: program name and version.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            Label lblText = new Label();
            Button btnOk = new Button();

            lblText.AutoSize = true;
            lblText.Location = new System.Drawing.Point(12, 12);
            // The version shown is Application.ProductVersion, read when the form is constructed.
            lblText.Text = "EtherCAT Slave Test Application" + Environment.NewLine
                + "Version " + Application.ProductVersion;
            btnOk.Text = "OK";
            // Clicking OK sets this DialogResult, which closes the form when it is shown modally;
            // AcceptButton below also maps Enter to it.
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new System.Drawing.Point(200, 60);

            Text = "About";
            ClientSize = new System.Drawing.Size(290, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // CenterParent places the form over its owner when it is shown with ShowDialog.
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOk;
            Controls.Add(lblText);
            Controls.Add(btnOk);
        }
    }
}
