using System.Windows.Forms;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords
{
    /// <summary>
    /// The fieldbus pages' section for the freely assignable process data words. No part holds
    /// its fields; it keeps its own parameter monitor for the device, which the hosting page
    /// starts while the section is expanded and stops otherwise.
    /// </summary>
    public class FieldbusCustomWordsControl : UserControl
    {
        public FieldbusCustomWordsControl()
        {
            this.ParameterMonitorComponent = new ParameterMonitorComponent();
        }

        public ParameterMonitorComponent ParameterMonitorComponent { get; }

        protected IDevice Device { get; private set; }

        protected IParameterDialogContainer ParameterDialogContainer { get; private set; }

        public void Initialize(IDevice device, IParameterDialogContainer container)
        {
            this.Device = device;
            this.ParameterDialogContainer = container;
            this.ParameterMonitorComponent.Initialize(device);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ParameterMonitorComponent.Stop();
                this.ParameterMonitorComponent.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
