using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>
    /// Identifies the devices on the given connections (in no part; written from the device tree's
    /// toolbar, which opens it to refresh unidentified devices and to insert the online devices of
    /// offline devices): when shown, each connection is identified in turn and a device is created
    /// from each result that permits it; the form then closes with OK. Cancel stops it, and the
    /// connections not yet identified are marked aborted.
    /// </summary>
    public class IdentificationForm : Form
    {
        private bool cancelled;

        public IdentificationForm(IList<IdentificationInfo> identificationInfos)
        {
            this.IdentificationItems = identificationInfos.Select(i => new IdentificationItem(i)).ToList();
            this.Text = Properties.Resources.Identification;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(300, 60);
            var cancel = new Button { Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            cancel.Click += (sender, e) => this.cancelled = true;
            this.Controls.Add(cancel);
            this.CancelButton = cancel;
        }

        public IList<IdentificationItem> IdentificationItems { get; }

        /// <summary>
        /// Identifies every item's connection; a failed identification leaves its result null.
        /// </summary>
        public void Identify()
        {
            var identification = SystemManager.GetService<IIdentification>();
            var applicationLogic = SystemManager.GetService<IApplicationLogic>();
            foreach (var item in this.IdentificationItems)
            {
                Application.DoEvents();
                if (this.cancelled)
                {
                    item.Aborted = true;
                    continue;
                }

                item.IdentificationResult = identification.Identify(item.Connection, null);
                if (item.IdentificationResult != null && item.IdentificationResult.DeviceSecurity.DeviceCreationPermitted)
                {
                    item.Device = applicationLogic.CreateDevice(item.IdentificationResult);
                }
            }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            this.Identify();
            if (!this.cancelled)
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
