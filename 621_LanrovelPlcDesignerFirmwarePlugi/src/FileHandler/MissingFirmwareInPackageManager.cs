/*
 * Shows a fixed dialog listing field devices, one line each, with their firmware version. The
 * caller builds the form, fills the list through Init, then shows the form, which closes through
 * its OK button.
 */
using Lanrovel.PlcDesigner.Firmware.Plugin.Properties;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler
{
    /// <summary>
    /// Lists the field devices whose controller firmware version has no package in the package
    /// manager, so the upload could not take it into the project.
    /// </summary>
    internal class MissingFirmwareInPackageManager : Form
    {
        private readonly Label lbInfo = new Label();
        private readonly ListBox lbDevices = new ListBox();
        private readonly Button btOk = new Button();

        public MissingFirmwareInPackageManager()
        {
            this.Text = Resources.Firmware;
            this.lbInfo.Text = Resources.MissingFirmwareVersion;
            this.lbInfo.Dock = DockStyle.Top;
            this.lbInfo.AutoSize = true;
            this.lbDevices.Dock = DockStyle.Fill;
            this.btOk.Text = "OK";
            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Dock = DockStyle.Bottom;
            this.AcceptButton = this.btOk;
            // The Fill list is added first because WinForms docks controls in reverse order of the
            // collection. The button and label then claim their edges, and the list fills what
            // remains.
            this.Controls.Add(this.lbDevices);
            this.Controls.Add(this.lbInfo);
            this.Controls.Add(this.btOk);
        }

        public void Init(List<ProjectControllerDifferenceInformation> notHandledVersionDifferences)
        {
            foreach (ProjectControllerDifferenceInformation difference in notHandledVersionDifferences)
            {
                // Gives lines like "Drive1: V2.3". When ControllerConfigEntry is null, the ?.
                // yields null, Format writes it as empty text, and the line ends in "V".
                this.lbDevices.Items.Add(string.Format("{0}: V{1}", difference.DeviceName, difference.ControllerConfigEntry?.FirmwareVersion));
            }
        }
    }
}
