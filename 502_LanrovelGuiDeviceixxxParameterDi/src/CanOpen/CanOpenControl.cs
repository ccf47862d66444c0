// Written for the build: a page that the dialog tree (Defines.ActuatingSpeedOverview) registers
// under this name for devices with CANopen. No part holds it; it shows the PDO configuration panels
// that name it as their tab: receive PDOs 1 to 3 and transmit PDOs 1 to 3, each on a tab of its own.
using System.Windows.Forms;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    public class CanOpenControl : ParameterDialogBase
    {
        private const int PdoCount = 3;
        private readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly PdoConfigurationControl[] pdoPanels = new PdoConfigurationControl[2 * PdoCount];
        private bool initialized;

        public CanOpenControl()
        {
            for (int i = 0; i < this.pdoPanels.Length; i++)
            {
                this.pdoPanels[i] = new PdoConfigurationControl { Dock = DockStyle.Fill };
                var page = new TabPage(PdoName(i));
                page.Controls.Add(this.pdoPanels[i]);
                this.tabControl.TabPages.Add(page);
            }

            this.Controls.Add(this.tabControl);
        }

        internal PdoConfigurationControl[] PdoPanels => this.pdoPanels;

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            for (int i = 0; i < this.pdoPanels.Length; i++)
            {
                this.pdoPanels[i].Initialize(device, i < PdoCount ? PdoConfigurationControl.PdoType.Receive : PdoConfigurationControl.PdoType.Transmit,
                    i % PdoCount + 1, PdoName(i));
            }

            this.initialized = true;
        }

        public override void OnShow()
        {
            base.OnShow();
            foreach (PdoConfigurationControl panel in this.pdoPanels)
                panel.OnShow();
        }

        public override void OnHide()
        {
            foreach (PdoConfigurationControl panel in this.pdoPanels)
                panel.OnHide();
            base.OnHide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.initialized)
            {
                foreach (PdoConfigurationControl panel in this.pdoPanels)
                    panel.Stop();
            }

            base.Dispose(disposing);
        }

        private static string PdoName(int i) => (i < PdoCount ? "RPDO" : "TPDO") + (i % PdoCount + 1);
    }
}
