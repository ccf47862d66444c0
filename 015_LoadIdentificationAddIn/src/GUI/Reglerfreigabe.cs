/*
 * Dialog that holds the user until the drive's controller inhibit status is 0. The caller sets
 * DeviceDescription, IdentManager and the status it already read (Rfr), then shows the form. Each
 * OK reads the status again through IdentManager and either closes with Result true or shows the
 * new status. Cancel closes with Result still false.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.Manager;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// Controller enable dialog: shown while the drive's controller inhibit status (Rfr) is not 0.
    /// OK reads the status again; Result is true once it is 0, Cancel leaves it false.
    /// </summary>
    public class Reglerfreigabe : Form
    {
        private readonly Label lblHinweis = new Label { Dock = DockStyle.Fill };

        public IDeviceDescription DeviceDescription { get; set; }

        public IdentificationManager IdentManager { get; set; }

        public int Rfr { get; set; }

        public bool Result { get; private set; }

        public Reglerfreigabe()
        {
            Text = Resources.Titel_Hauptseite;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Width = 420;
            Height = 160;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            // OK has no DialogResult of its own, so a click never closes the dialog by itself;
            // only CheckEnable closes it, once the status reads 0.
            ok.Click += (s, e) => CheckEnable();
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(lblHinweis);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            // The hint is formatted on Load, so Rfr must be set before the dialog is shown;
            // otherwise it shows the default 0.
            Load += (s, e) => lblHinweis.Text = String.Format(Resources.ReglerfreigabeHinweis, Rfr);
        }

        /// <summary>
        /// The same status the page read: 443.9 on the 9400 HighLine, bit 15 of 443.1 on the 8400 TopLine.
        /// </summary>
        private void CheckEnable()
        {
            // DeviceDescription and IdentManager must be set before OK is clicked on these two
            // families. Any other device counts as enabled, so OK closes at once.
            if (DeviceCheck.Is9400HighLine(DeviceDescription))
                Rfr = Convert.ToInt32(IdentManager.GetParam(443, 9, false).ParameterValue.Value);
            else if (DeviceCheck.Is8400TopLine(DeviceDescription))
                Rfr = Convert.ToInt32(IdentManager.GetParam(443, 1, false).ParameterValue.Value) >> 15;
            else
                Rfr = 0;

            // Cancel never runs this, so Result keeps its default false.
            Result = Rfr == 0;
            if (Result)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
                lblHinweis.Text = String.Format(Resources.ReglerfreigabeHinweis, Rfr);
        }
    }
}
